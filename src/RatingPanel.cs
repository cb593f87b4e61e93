using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// A row of rating fills. Each image is one rating level and shows its own progress from 0 to 1.
/// </summary>
public class RatingPanel : MonoBehaviour {

	[SerializeField]
	protected Image[] ratings;

	protected float[] currentValues;

	protected virtual void Awake() {
		currentValues = new float[ratings.Length];
	}

	public virtual void SetRating(float progress, int ratingLevel) {
		if (ratingLevel >= 0 && ratingLevel < ratings.Length) {
			currentValues[ratingLevel] = progress;
			ratings[ratingLevel].fillAmount = progress;
		}
	}

	/// <summary>
	/// Spreads one overall progress over the levels in order, e.g. 0.5 on four levels fills the
	/// first two and empties the rest.
	/// </summary>
	public void SetRating(float progress) {
		for (int i = 0; i < ratings.Length; i++) {
			SetRating(Mathf.Clamp01(progress * ratings.Length - i), i);
		}
	}
}
