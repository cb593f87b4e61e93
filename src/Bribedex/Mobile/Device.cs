using System.Collections.Generic;

namespace Bribedex.Mobile {
	public static class Device {
		static readonly List<AspectPair> pairs = new List<AspectPair> {
			new AspectPair(4f / 3f, 0.05f, 0.05f, AspectRatio._4x3),
			new AspectPair(3f / 2f, 0.05f, 0.05f, AspectRatio._3x2),
			new AspectPair(16f / 10f, 0.04f, 0.04f, AspectRatio._16x10),
			new AspectPair(16f / 9f, 0.05f, 0.05f, AspectRatio._16x9),
		};

		/// <summary>
		/// Long edge over short edge, so orientation does not matter; a ratio outside every band
		/// gets the nearest one.
		/// </summary>
		public static AspectRatio RatioForSize(float width, float height) {
			float ratio = UnityEngine.Mathf.Max(width, height) / UnityEngine.Mathf.Min(width, height);
			AspectPair nearest = pairs[0];
			foreach (AspectPair pair in pairs) {
				if (pair.Contains(ratio)) {
					return pair.returnRatio;
				}
				if (UnityEngine.Mathf.Abs(pair.aspectRatio - ratio) < UnityEngine.Mathf.Abs(nearest.aspectRatio - ratio)) {
					nearest = pair;
				}
			}
			return nearest.returnRatio;
		}
	}
}
