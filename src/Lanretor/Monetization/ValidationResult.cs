namespace Lanretor.Monetization
{
	/// <summary>
	/// The verdict on a purchase receipt. Only OK grants the goods; the other names match the
	/// store failure reasons the purchase screens already explain.
	/// </summary>
	public enum ValidationResult
	{
		OK,
		SignatureInvalid,
		PurchasingUnavailable,
		Unknown
	}
}
