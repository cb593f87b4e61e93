/*
 * Frame that moves several RectTransforms at once, each with its own positions and durations from
 * a MovingFrameItem. A show or hide ends when all the moves have ended. The moves use scaled frame
 * time, unlike MovingFrame.
 */
using System;
using Bribedex.Math;
using Lanretor.UI;
using UnityEngine;

namespace TalnoRa.UI
{
	[Serializable]
	public class MovingFrameItem 
	{
		public RectTransform movingTransform;
		public Vector2 shownPosition = Vector2.zero;
		public Vector2 hiddenPosition = Vector2.zero;
		public float showDuration = 1f;
		public float hideDuration = 1f;
	} 
    public class MultiMovingFrame : Frame 
	{
		[SerializeField]
		private MovingFrameItem[] movingItems;

		private int loadedRoutines = 0;

		private System.Collections.IEnumerator Lerp(RectTransform movingTransform, Vector2 start, Vector2 target, float duration){
            // StartCoroutine runs this up to its first yield, so the count rises for every item
            // before ShowRoutine's wait loop checks it.
            loadedRoutines++;
			float i = 0f;
			while (i < duration) {
				float progress = Mathf.Clamp ( i / duration, 0f, 1f);
				float smoothing = Bezier.CubicBezier ( 0f, 0.75f, 0.9f, 1f , progress );
				movingTransform.anchoredPosition = Vector2.Lerp(start, target, smoothing);
				i += Time.deltaTime;
				yield return null;
			}
			movingTransform.anchoredPosition = target;
            loadedRoutines--;
		}

		protected override System.Collections.IEnumerator ShowRoutine () 
		{
			foreach ( var item in movingItems )
            {
				StartCoroutine (Lerp (item.movingTransform, item.hiddenPosition, item.shownPosition, item.showDuration));
            }
			// Waits until every started Lerp has decremented the counter; an item with zero
			// duration finishes at once.
			while (loadedRoutines > 0 ) 
			{
				yield return null;
			}
        }

		protected override System.Collections.IEnumerator HideRoutine () 
		{
			foreach ( var item in movingItems )
            {
				// Hiding starts each item from shownPosition, not from its current position.
				StartCoroutine (Lerp (item.movingTransform, item.shownPosition, item.hiddenPosition, item.hideDuration));
            }
			while (loadedRoutines > 0 ) 
			{
				yield return null;
			}
        }
	}
}
