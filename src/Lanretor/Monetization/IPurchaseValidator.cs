using System;
using UnityEngine.Purchasing;

namespace Lanretor.Monetization
{
	/// <summary>
	/// Checks the receipt of a bought product, usually with a server, and answers once.
	/// </summary>
	public interface IPurchaseValidator
	{
		void ValidatePurchase(Product product, Action<ValidationResult> callback);
	}
}
