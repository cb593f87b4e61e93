// Replacement for the EnhancedScroller library's small list used as a scroller's data.
using System.Collections.Generic;

namespace EnhancedUI
{
	public class SmallList<T>
	{
		readonly List<T> items = new List<T>();

		public int Count { get { return items.Count; } }
		public T this[int i] { get { return items[i]; } set { items[i] = value; } }
		public void Add(T item) { items.Add(item); }
	}
}
