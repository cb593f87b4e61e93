/*
 * Switches a detail row among three layouts: one full-width text, a titled previous-to-current
 * pair, or a titled single value. Each method shows one layout's containers, hides the rest, then
 * fills only that layout's texts, so hidden texts keep whatever an earlier call set.
 */
using UnityEngine;
using UnityEngine.UI;

public class GachaDetailRow : MonoBehaviour {

	public GameObject singleRow;
	public GameObject doubleRow;
	public GameObject doubleSingleValue;
	public GameObject doubleArrowValue;

	public Text doubleTitleText;
	public Text doublePreviousText;
	public Text doubleCurrentText;
	public Text doubleSingleText;
	public Text singleRowText;

	public void UseSingleRow(string text)
	{
		doubleRow.SetActive(false);
		singleRow.SetActive(true);

		singleRowText.text = text;
	}

	public void UseDoubleRowDoubleValue(string title, string previous, string current)
	{
		doubleRow.SetActive(true);
		singleRow.SetActive(false);

		// Within the double row, the arrow pair and the single value swap visibility; the other
		// method flips both.
		doubleArrowValue.SetActive(true);
		doubleSingleValue.SetActive(false);

		doubleTitleText.text = title;
		doublePreviousText.text = previous;
		doubleCurrentText.text = current;
	}

	public void UseDoubleRowSingleValue(string title, string value)
	{
		doubleRow.SetActive(true);
		singleRow.SetActive(false);

		doubleArrowValue.SetActive(false);
		doubleSingleValue.SetActive(true);

		doubleTitleText.text = title;
		doubleSingleText.text = value;
	}
}
