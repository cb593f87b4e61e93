using System;

namespace Lanretor.Monetization
{
	/// <summary>
	/// A product's id in one store.
	/// </summary>
	[Serializable]
	public class StoreProductDefinition
	{
		public string id;
		public StoreType type;
	}
}
