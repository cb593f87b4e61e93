/*
 * Frame that slides one RectTransform between a hidden and a shown anchored position. The move is
 * eased with a cubic Bezier of progress and timed with unscaled time, so it still moves when the
 * time scale is zero.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Bribedex.Math;

namespace Lanretor 
{
	namespace UI 
	{
		public class MovingFrame : Frame 
		{
			[SerializeField]
			private RectTransform movingTransform;
			protected bool isShown;
			public float showDuration = 1f;
			public float hideDuration = 1f;
			[SerializeField]
			private Vector2 shownPosition = Vector2.zero;
			[SerializeField]
			private Vector2 hiddenPosition = Vector2.zero;

			private IEnumerator Lerp(Vector2 start, Vector2 target, float duration){
				float i = 0f;
				while (i < duration) {
					float progress = Mathf.Clamp ( i / duration, 0f, 1f);
					// The eased fraction is fed to Vector2.Lerp; the line after the loop snaps to
					// target, because the loop ends short of progress 1.
					float smoothing = Bezier.CubicBezier ( 0f, 0.75f, 0.9f, 1f , progress );
					movingTransform.anchoredPosition = Vector2.Lerp(start, target, smoothing);
					i += Time.unscaledDeltaTime;
					yield return null;
				}
				movingTransform.anchoredPosition = target;
			}

			protected override IEnumerator ShowRoutine () 
			{
				yield return StartCoroutine (Lerp (hiddenPosition, shownPosition, showDuration));
			}

			protected override IEnumerator HideRoutine () 
			{
				// Starts from the current position, so a hide begun during a show continues
				// without a jump; showing always starts from hiddenPosition.
				yield return StartCoroutine (Lerp (movingTransform.anchoredPosition, hiddenPosition, hideDuration));
			}
			protected override void DidShow () {
				isShown = true;
				base.DidShow ();
			}
			protected override void DidHide () 
			{
				isShown = false;
				base.DidHide ();
			}
		}
	}
}
