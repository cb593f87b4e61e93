using System.Collections.Generic;

namespace Lanretor.Touch
{
	/// <summary>
	/// Gates touches on game objects. With no enabled category every category may be touched;
	/// once categories are added, only those may.
	/// </summary>
	public static class TouchManager
	{
		private static bool touchEnabled = true;
		private static readonly HashSet<string> enabledCategories = new HashSet<string>();

		public static bool AllowTouches {
			get { return touchEnabled; }
		}

		public static bool AllowCategoryTouch(string category) {
			if (!touchEnabled) {
				return false;
			}
			return enabledCategories.Count == 0 || (category != null && enabledCategories.Contains(category));
		}

		public static void SetTouchEnabled(bool enabled) {
			touchEnabled = enabled;
		}

		public static void ClearCategories() {
			enabledCategories.Clear();
		}

		public static void AddEnabledCategory(string category) {
			enabledCategories.Add(category);
		}
	}
}
