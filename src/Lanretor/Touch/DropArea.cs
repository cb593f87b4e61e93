using System.Collections.Generic;
using UnityEngine;

namespace Lanretor.Touch
{
	/// <summary>
	/// A place draggables can be dropped on: the Collider2D on the same object is its touch area
	/// and dropDelegate decides. It keeps the draggables dropped on it until another area takes
	/// them.
	/// </summary>
	public class DropArea : MonoBehaviour
	{
		public IDropDelegate dropDelegate;

		private List<Draggable> draggables = new List<Draggable>();
		private Collider2D area;

		void Awake() {
			area = GetComponent<Collider2D>();
		}

		/// <summary>
		/// Takes the draggable in without asking the delegate. The area it was in before is told
		/// through DidRemove.
		/// </summary>
		public void AddDraggable(Draggable draggable) {
			DropArea previous = draggable.Area;
			if (previous != null && previous != this) {
				previous.RemoveDraggable(draggable);
			}
			draggables.RemoveAll(d => d == null);
			if (!draggables.Contains(draggable)) {
				draggables.Add(draggable);
			}
			draggable.Area = this;
		}

		internal void RemoveDraggable(Draggable draggable) {
			draggables.Remove(draggable);
			if (draggable.Area == this) {
				draggable.Area = null;
			}
			if (dropDelegate != null) {
				dropDelegate.DidRemove(draggable);
			}
		}

		internal bool IsActive {
			get { return isActiveAndEnabled && dropDelegate != null; }
		}

		internal bool ContainsPoint(Vector3 worldPoint) {
			if (area == null) {
				area = GetComponent<Collider2D>();
			}
			return area != null && area.enabled && area.OverlapPoint(new Vector2(worldPoint.x, worldPoint.y));
		}

		internal bool ShouldAllowDrop(Draggable draggable) {
			return IsActive && dropDelegate.ShouldAllowDrop(draggable);
		}

		internal void Drop(Draggable draggable) {
			AddDraggable(draggable);
			dropDelegate.DidDrop(draggable);
		}

		internal void Select() {
			if (dropDelegate != null) {
				dropDelegate.OnDropAreaSelect();
			}
		}

		internal void Deselect() {
			if (dropDelegate != null) {
				dropDelegate.OnDropAreaDeselect();
			}
		}

		internal float Size {
			get {
				Bounds bounds = area.bounds;
				return bounds.size.x * bounds.size.y;
			}
		}
	}
}
