using UnityEngine;
using UnityEngine.UI;
using TalnoRa.Constants;

/// <summary>
/// The prize list of a quest reward: one row per currency, shown only when that currency is part
/// of the prize.
/// </summary>
public class QuestPrize : MonoBehaviour {

	[SerializeField] private GameObject coinRow;
	[SerializeField] private Text coinText;
	[SerializeField] private GameObject rubyRow;
	[SerializeField] private Text rubyText;
	[SerializeField] private GameObject sapphireRow;
	[SerializeField] private Text sapphireText;
	[SerializeField] private GameObject eventDropRow;
	[SerializeField] private Text eventDropText;

	public void SetData(int coins, int rubies, int sapphires, int eventDrops) {
		SetRow(coinRow, coinText, coins);
		SetRow(rubyRow, rubyText, rubies);
		SetRow(sapphireRow, sapphireText, sapphires);
		SetRow(eventDropRow, eventDropText, eventDrops);
	}

	private void SetRow(GameObject row, Text text, int amount) {
		row.SetActive(amount > 0);
		text.text = Constants.FormattedCoins(amount);
	}
}
