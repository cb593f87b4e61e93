/*
 * Frame whose show and hide animations fade the CanvasGroup alpha linearly over one second each,
 * using scaled frame time.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

namespace Lanretor 
{
	namespace UI 
	{
		public class FadeInFrame : Frame 
		{
			private float fadeInTime = 1f;
			private float fadeOutTime = 1f;
			protected override IEnumerator ShowRoutine () {
				float i = 0f;
				float maxTime = fadeInTime;
				// Alpha is set before time advances, so the first frame shows 0. With fadeInTime
				// 1, alpha is 0.25 after 0.25 s. The line after the loop forces exactly 1, since
				// the loop stops short of it.
				while (i < maxTime) {
					float progress = Mathf.Clamp ( i / maxTime, 0f, 1f);
					menuGroup.alpha = progress;
					i += Time.deltaTime;
					yield return null;
				}
				menuGroup.alpha = 1f;
			}

			protected override IEnumerator HideRoutine ()
			{
				float i = 0f;
				float maxTime = fadeOutTime;
				while (i < maxTime) {
					float progress = 1 - Mathf.Clamp ( i / maxTime, 0f, 1f);
					menuGroup.alpha = progress;
					i += Time.deltaTime;
					yield return null;
				}
				menuGroup.alpha = 0f;
			}
		}
	}
}
