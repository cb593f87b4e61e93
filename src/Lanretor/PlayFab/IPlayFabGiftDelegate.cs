using System;

namespace Lanretor.PlayFab
{
	/// <summary>
	/// The player facts the gift filters test, supplied by the game.
	/// </summary>
	public interface IPlayFabGiftDelegate
	{
		bool HasClaimedGift(string giftID);
		string GetPlayFabId();
		DateTime GetFirstLoginDate();
		int GetPurchaseCount();
	}
}
