/*
 * Animates each rating image's fill toward a new value instead of setting it at once. SetRating
 * stores the new target in the base panel's currentValues and starts one coroutine per rating
 * level. AnimateRoutine eases the fill toward that target and clears its slot in routines when
 * done.
 */
using UnityEngine;
using UnityEngine.UI;
using BitStrap;
using Bribedex;
using System.Collections;
using System.Collections.Generic;

public class AnimatedRatingPanel : RatingPanel
{
	/// <summary>
	/// One running animation per rating level, indexed like ratings. A slot is null when that level
	/// is idle.
	/// </summary>
	private Coroutine[] routines;

	protected override void Awake ()
	{
		base.Awake ();
		routines = new Coroutine[ratings.Length];
	}

	public override void SetRating (float progress, int ratingLevel)
	{
		// Levels outside the ratings array are ignored, so nothing is stored or animated for them.
		if (ratingLevel >= 0 && ratingLevel < ratings.Length) {
			// The animation starts from the value stored by the previous call, not from the fill
			// shown on screen. An interrupted animation therefore jumps to the old target before
			// easing on.
			float currentProgress = this.currentValues [ratingLevel];
			currentValues [ratingLevel] = progress;

			Coroutine routine = routines [ratingLevel];

			if (routine != null) {
				StopCoroutine (routine);
				routines [ratingLevel] = null;
			}

			routines [ratingLevel] = StartCoroutine (AnimateRoutine (ratingLevel, currentProgress, progress));
		}
	}

	private IEnumerator AnimateRoutine(int ratingLevel, float startAmount, float endAmount)
	{
		Image image = this.ratings [ratingLevel];
		image.fillAmount = startAmount;

		float distance = Mathf.Abs (image.fillAmount - endAmount);

		while (distance > 0.005f) 
		{
			// Each frame covers 5×deltaTime of the remaining gap. At 60 fps that is about 8% of
			// the gap. The loop stops once the gap is within 0.005, and the fill is then snapped
			// to the target.
			image.fillAmount = Mathf.Lerp (image.fillAmount, endAmount, 5.0f * Time.deltaTime);
			distance = Mathf.Abs (image.fillAmount - endAmount);
			yield return null;
		}
		image.fillAmount = endAmount;
		routines [ratingLevel] = null;
	}
}
