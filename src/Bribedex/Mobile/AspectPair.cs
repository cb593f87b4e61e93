/*
 * Holds an aspect-ratio band, a center with separate upper and lower tolerances, plus the
 * AspectRatio it stands for.
 */
using UnityEngine;


namespace Bribedex.Mobile {
	public class AspectPair {
		public AspectRatio returnRatio;
		public float aspectRatio = 1.5f;
		public float upperThreshold = 1;
		public float lowerThreshold = 1;
	
		public AspectPair(float aspectRatio, float upperThreshold, float lowerThreshold, AspectRatio ratio){
			this.aspectRatio = aspectRatio;
			this.upperThreshold = upperThreshold;
			this.lowerThreshold = lowerThreshold;
			this.returnRatio   = ratio;
		}
	
		/// <summary>
		/// Both bounds are inclusive: center 1.5, upper 0.1, lower 0.2 accepts 1.3 to 1.6.
		/// </summary>
		public bool Contains(float aspectRatio) {
			return aspectRatio <= (this.aspectRatio + upperThreshold) && aspectRatio >= (this.aspectRatio - lowerThreshold);
		}
	}
}
