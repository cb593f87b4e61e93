/*
 * Results row with a title, a value and a "+amount" extra. ChangeValue fires the Show animation
 * and counts the value up over the given time; ChangeTitle switches the title to a localization
 * key with the Bonus animation.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using SmartLocalization.Editor;

public class EvalFrameRow : MonoBehaviour
{
	[SerializeField]
	private Text title;

	[SerializeField]
	private LocalizedText localizedText;

	[SerializeField]
	public Text value;

	[SerializeField]
	public Text extra;

	[SerializeField]
	private Image thumbnail;

	[SerializeField]
	private Animator animator;

    [SerializeField]
    private RectTransform valueParent;

    [SerializeField]
    private float spacing = 10;

	public void SetValues(string title, string value, Sprite thumbnail)
	{
		this.thumbnail.sprite = thumbnail; 
		this.title.text = title;
		this.value.text = value;
		this.extra.text = string.Empty;
	}

	public void ChangeValue(float origValue, float addValue, float totalDuration)
	{
		this.animator.SetTrigger ("Show");

		StartCoroutine(GainCoinsAnimation(origValue, addValue, totalDuration));
	}

	/// <summary>
	/// Lerps by elapsed frame time and truncates to an integer, e.g. 500 plus 120 over 0.6 seconds
	/// shows 560 at 0.3 seconds. The loop can end short of the target, so the exact total is
	/// written afterwards, and a duration of zero or less jumps straight to it.
	/// </summary>
	IEnumerator GainCoinsAnimation(float origValue, float addValue, float totalDuration)
	{
		extra.text = "+" + addValue;

		float duration = totalDuration;
		if (duration > 0.0f)
		{
			var durationMult = 1f / duration;
			for (float i = 0f; i < duration; i += Time.deltaTime)
			{
				var progress = Mathf.Clamp(i * durationMult, 0f, 1f);
				var valueTemp = Mathf.Lerp(origValue, (origValue + addValue), progress);

				value.text = (int)valueTemp + string.Empty;
				yield return null;
			}
		}

		float finalValue = origValue + addValue;
		value.text = ((int)(finalValue)).ToString();
	}

    public void RemoveExtraText()
    {
        extra.text = string.Empty;
    }

	public void ChangeTitle(string newTitle)
	{
		this.animator.SetTrigger ("Bonus");
		this.localizedText.SetKey(newTitle);
	}
}
