/*
 * Frame that scales several RectTransforms from hiddenScale to shownScale on show and back on
 * hide. Each item has its own delay, duration and AnimationCurve. A shared counter of running
 * LerpScale coroutines tells the routines when the last item is done.
 */
using System;
using System.Collections;
using Lanretor.UI;
using UnityEngine;

namespace TalnoRa.UI
{
	[Serializable]
	public class ScalingFrameItem 
	{
		public RectTransform scalingTransform;

		public float showDelay;
		public float hideDelay;

		public AnimationCurve showCurve;
		public AnimationCurve hideCurve;

		public Vector3 shownScale = Vector3.zero;
		public Vector3 hiddenScale = Vector3.one;
		public float showDuration = 1f;
		public float hideDuration = 1f;
	} 
    public class ScalingFrame : Frame 
	{
		[SerializeField]
		private ScalingFrameItem[] scalingItems;

		private int loadedRoutines = 0;

		private System.Collections.IEnumerator LerpScale(RectTransform scalingTransform, Vector3 start, Vector3 target, float duration, AnimationCurve curve, float delay = 0f)
		{
            loadedRoutines++;
            // Sets the start scale before the delay, so a delayed item holds its start scale while
            // it waits.
            scalingTransform.localScale = start;
			// The delay uses scaled time, while the scaling loop below uses unscaled time.
			yield return new WaitForSeconds(delay);
			float i = 0f;
			while (i < duration) 
			{
				// The curve maps progress to the lerp fraction. Example: with duration 0.5 and a
				// linear curve, progress is 0.5 at i = 0.25, so the scale is halfway; the line
				// after the loop sets target exactly.
				float progress =  Mathf.Clamp ( i / duration, 0.001f, 1f);

				float curveProgress = curve.Evaluate(progress);

				Vector3 lerped = Vector3.Lerp(start, target, curveProgress);
				scalingTransform.localScale = lerped;
				i += Time.unscaledDeltaTime;
				yield return null;
			}
			scalingTransform.localScale = target;
            loadedRoutines--;
		}

		protected override void WillShow ()
		{
			base.WillShow ();
			foreach (var item in scalingItems) {
				// Every item starts at hiddenScale before any animation runs.
				item.scalingTransform.localScale = item.hiddenScale;
			}
		}

		protected override System.Collections.IEnumerator ShowRoutine () {
			foreach (var item in scalingItems)
			{
					StartCoroutine (LerpScale (
						item.scalingTransform, 
						item.hiddenScale, item.shownScale, 
						item.showDuration, 
						item.showCurve, item.showDelay));
            }
			while (loadedRoutines > 0 ) {
				yield return null;
			}
        }

		protected override System.Collections.IEnumerator HideRoutine () {
			foreach (var item in scalingItems)
			{
				StartCoroutine (LerpScale( 
					item.scalingTransform, 
					item.shownScale, item.hiddenScale, 
					item.hideDuration, 
					item.hideCurve, item.hideDelay));
            }
			while (loadedRoutines > 0 ) {
				yield return null;
			}
        }
	}
}
