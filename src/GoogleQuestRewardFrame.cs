/*
 * Quest reward dialog. SetRewardText parses a reward string into a table, reads the coin, ruby,
 * sapphire and event-drop amounts, and shows them in the prize view. It then credits each positive
 * amount and saves. Each balance is recorded before crediting, so ReceiveReward can later spawn
 * currency animations that count up from the old balance. SetRewardText must therefore run before
 * ReceiveReward. Back closes this frame, reshows the frame one from the top of the stack and hides
 * the blur.
 */
using System.Collections;
using UnityEngine;
using TalnoRa.UI;
using SmartLocalization;
using SmartLocalization.Editor;

public class GoogleQuestRewardFrame : ScalingFrame
{
	[SerializeField] private QuestPrize questPrize;
	[SerializeField] private Transform rewardOrigin;

	private int coinCount;
	private int rubyCount;
	private int sapphireCount;
	private int eventDropCount;

	private float currentCoinCount;
	private float currentRubyCount;
	private float currentSapphireCount;
	private float currentEventDropCount;

	public void SetRewardText(string rewardText)
	{
		Hashtable rewardTable = Balance.ConvertStringToHashtable(rewardText, true);

		coinCount = GetRewardValueForCategory(rewardTable, "coin");
		rubyCount = GetRewardValueForCategory(rewardTable, "ruby");
		sapphireCount = GetRewardValueForCategory(rewardTable, "sapphire");
		// The event-drop amount is read from the "halloween_pumpkin" key and credited as pumpkins.
		eventDropCount = GetRewardValueForCategory(rewardTable, "halloween_pumpkin");

		questPrize.SetData(coinCount, rubyCount, sapphireCount, eventDropCount);

		// Amounts of zero or less are neither credited nor animated, and their pre-reward balance
		// is left unset.
		if (coinCount > 0)
		{
			currentCoinCount = PlayerSaveData.Instance.CurrentCoins;
			PlayerSaveData.Instance.EarnCoins(coinCount);
		}
		if (rubyCount > 0)
		{
			currentRubyCount = PlayerSaveData.Instance.CurrentRubies;
			PlayerSaveData.Instance.EarnRubyGems(rubyCount);
		}
		if (sapphireCount > 0)
		{
			currentSapphireCount = PlayerSaveData.Instance.CurrentSapphires;
			PlayerSaveData.Instance.EarnSapphireGems(sapphireCount);
		}
		if (eventDropCount > 0)
		{
			currentEventDropCount = PlayerSaveData.Instance.CurrentHalloweenPumpkins;
			PlayerSaveData.Instance.EarnHalloweenPumpkins (eventDropCount);
		}

		PlayerManager.Instance.Save();
	}

	int GetRewardValueForCategory(Hashtable rewardTable, string key)
	{
		if (rewardTable.ContainsKey(key))
		{
			// A missing key yields 0. A present value is unboxed straight to int, so the parsed
			// table must hold int values for these keys.
			return (int)rewardTable[key];
		}

		return 0;
	}

	public void ReceiveReward()
	{
		Vector3 rewardOriginPosition = rewardOrigin.position;

		PPCurrencySpawner spawner = GameObject.FindWithTag("CoinLayer").GetComponent<PPCurrencySpawner>();

		if (coinCount > 0)
		{
			CurrencyValueCount countTwo = PPCurrencySpawner.CoinCountForValue(coinCount);

			spawner.SpawnItem(rewardOriginPosition, currentCoinCount, countTwo, CurrencyType.Coin, 1f);
		}
		if (rubyCount > 0)
		{
			CurrencyValueCount countTwo = PPCurrencySpawner.GemCountForValue(rubyCount);

			spawner.SpawnItem(rewardOriginPosition, currentRubyCount, countTwo, CurrencyType.Ruby, 1f);
		}
		if (sapphireCount > 0)
		{
			CurrencyValueCount countTwo = PPCurrencySpawner.GemCountForValue(sapphireCount);

			spawner.SpawnItem(rewardOriginPosition, currentSapphireCount, countTwo, CurrencyType.Sapphire, 1f);
		}
		if (eventDropCount > 0)
		{
			// Event drops spawn one item per unit, each worth 1, and they start from this frame's
			// position rather than rewardOrigin.
			CurrencyValueCount countTwo = new CurrencyValueCount(eventDropCount, 1f);

			spawner.SpawnSpecialDrops(gameObject.transform.position, currentEventDropCount, countTwo, CurrencyType.HalloweenPumpkins, 1f);
		}
	}

	public override void DidPressBack()
	{
		base.DidPressBack();

		PPFrameManager.Instance.HideCurrent(true);
		PPFrameManager.Instance.FrameFromTop(1).Show(true);
		GameObject blurBackground = GameObject.FindGameObjectWithTag("BlurBackground");
		// The blur is hidden only when the tagged object exists and carries a BlurShaderPanel.
		if (blurBackground != null && blurBackground.GetComponent<BlurShaderPanel>() != null)
		{
			blurBackground.GetComponent<BlurShaderPanel>().HideBlur(true);
		}
	}
}
