// Replacement for the EnhancedScroller library: a list view over a ScrollRect that asks its
// delegate for the number of cells, their sizes and their views, reuses views of the same prefab,
// and jumps or snaps to a cell. It builds every cell (the lists here are short) and draws nothing.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace EnhancedUI.EnhancedScroller
{
	public interface IEnhancedScrollerDelegate
	{
		int GetNumberOfCells(EnhancedScroller scroller);
		float GetCellViewSize(EnhancedScroller scroller, int dataIndex);
		EnhancedScrollerCellView GetCellView(EnhancedScroller scroller, int dataIndex, int cellIndex);
	}

	public class EnhancedScrollerCellView : MonoBehaviour
	{
		[NonSerialized] public int cellIndex;
		[NonSerialized] public int dataIndex;
	}

	public delegate void CellViewVisibilityChangedDelegate(EnhancedScrollerCellView cellView);
	public delegate void CellViewWillRecycleDelegate(EnhancedScrollerCellView cellView);
	public delegate void ScrollerSnappedDelegate(EnhancedScroller scroller, int cellIndex, int dataIndex);
	public delegate void ScrollerScrollingChangedDelegate(EnhancedScroller scroller, bool scrolling);

	[RequireComponent(typeof(ScrollRect))]
	public class EnhancedScroller : MonoBehaviour
	{
		public enum ScrollDirectionEnum { Vertical, Horizontal }
		public enum TweenType { immediate, easeOutSine }

		public ScrollDirectionEnum scrollDirection;
		/// <summary>
		/// snapping and snapVelocityThreshold are never read in this stub. The library snaps by
		/// itself once scrolling slows below the threshold, while here only a call to Snap does.
		/// </summary>
		public bool snapping;
		public float snapVelocityThreshold;
		public float snapWatchOffset;
		public float snapCellCenterOffset;

		public CellViewVisibilityChangedDelegate cellViewVisibilityChanged;
		public CellViewWillRecycleDelegate cellViewWillRecycle;
		public ScrollerSnappedDelegate scrollerSnapped;
		/// <summary>
		/// scrollerScrollingChanged is never raised in this stub, unlike the library, which reports
		/// when scrolling starts and stops.
		/// </summary>
		public ScrollerScrollingChangedDelegate scrollerScrollingChanged;

		[NonSerialized] readonly List<float> sizes = new List<float>();
		[NonSerialized] readonly List<EnhancedScrollerCellView> active = new List<EnhancedScrollerCellView>();
		[NonSerialized] readonly Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView> prefabOf = new Dictionary<EnhancedScrollerCellView, EnhancedScrollerCellView>();
		[NonSerialized] readonly List<EnhancedScrollerCellView> recycled = new List<EnhancedScrollerCellView>();
		[NonSerialized] Coroutine tween;
		[NonSerialized] float scrollPosition;

		public IEnhancedScrollerDelegate Delegate { get; set; }
		public ScrollRect ScrollRect { get { return GetComponent<ScrollRect>(); } }
		public Vector2 Velocity { get { return ScrollRect.velocity; } set { ScrollRect.velocity = value; } }
		public int NumberOfCells { get { return Delegate == null ? 0 : Delegate.GetNumberOfCells(this); } }

		public float ScrollPosition {
			get { return scrollPosition; }
			// This setter only stores the clamped value; in the library, setting ScrollPosition
			// also moves the ScrollRect's content.
			set { scrollPosition = Mathf.Clamp(value, 0f, Mathf.Max(0f, ContentSize - ViewportSize)); }
		}

		float ViewportSize {
			get {
				RectTransform viewport = ScrollRect.transform as RectTransform;
				if (viewport == null) return 0f;
				return scrollDirection == ScrollDirectionEnum.Vertical ? viewport.rect.height : viewport.rect.width;
			}
		}

		float ContentSize {
			get {
				float total = 0f;
				foreach (float size in sizes) total += size;
				return total;
			}
		}

		/// <summary>Recycles the shown cells, then builds one view per cell through the delegate, from the start of the list.</summary>
		public void ReloadData() {
			StopTween();
			foreach (EnhancedScrollerCellView view in active.ToArray()) Recycle(view);
			active.Clear();
			sizes.Clear();
			int count = NumberOfCells;
			for (int i = 0; i < count; i++) sizes.Add(Delegate.GetCellViewSize(this, i));
			Transform container = ScrollRect.content != null ? ScrollRect.content : transform;
			for (int i = 0; i < count; i++) {
				EnhancedScrollerCellView view = Delegate.GetCellView(this, i, i);
				view.dataIndex = i;
				view.cellIndex = i;
				view.transform.SetParent(container, false);
				if (view.transform is RectTransform rect) {
					rect.SetSizeWithCurrentAnchors(scrollDirection == ScrollDirectionEnum.Vertical ? RectTransform.Axis.Vertical : RectTransform.Axis.Horizontal, sizes[i]);
				}
				view.gameObject.SetActive(true);
				active.Add(view);
				cellViewVisibilityChanged?.Invoke(view);
			}
			scrollPosition = 0f;
		}

		/// <summary>A view of the prefab: a recycled one when there is one, else a new copy.</summary>
		public EnhancedScrollerCellView GetCellView(EnhancedScrollerCellView cellPrefab) {
			// Recycled views are matched by the prefab they were copied from, whereas the library
			// matches them by the cell view's cellIdentifier string.
			EnhancedScrollerCellView view = recycled.Find(v => v != null && prefabOf.TryGetValue(v, out EnhancedScrollerCellView p) && p == cellPrefab);
			if (view != null) {
				recycled.Remove(view);
				return view;
			}
			view = Instantiate(cellPrefab.gameObject, ScrollRect.content != null ? ScrollRect.content : transform).GetComponent<EnhancedScrollerCellView>();
			prefabOf[view] = cellPrefab;
			return view;
		}

		/// <summary>Scrolls so the cell's point at cellOffset (0 start, 1 end) sits at scrollerOffset of the viewport.</summary>
		public void JumpToDataIndex(int dataIndex, float scrollerOffset, float cellOffset, bool useSpacing, TweenType tweenType, float tweenTime, Action jumpComplete) {
			if (sizes.Count == 0) return;
			dataIndex = Mathf.Clamp(dataIndex, 0, sizes.Count - 1);
			float start = 0f;
			for (int i = 0; i < dataIndex; i++) start += sizes[i];
			float target = start + sizes[dataIndex] * cellOffset - ViewportSize * scrollerOffset;
			StopTween();
			if (tweenType == TweenType.immediate || tweenTime <= 0f || !gameObject.activeInHierarchy) {
				ScrollPosition = target;
				jumpComplete?.Invoke();
				return;
			}
			tween = StartCoroutine(Tween(ScrollPosition, target, tweenTime, jumpComplete));
		}

		/// <summary>Jumps to the cell under the snap watch point and reports it.</summary>
		public void Snap() {
			if (sizes.Count == 0) return;
			float watch = ScrollPosition + ViewportSize * snapWatchOffset;
			int index = 0;
			for (float end = sizes[0]; index < sizes.Count - 1 && end <= watch; end += sizes[index]) index++;
			int snapped = index;
			JumpToDataIndex(snapped, snapWatchOffset, snapCellCenterOffset, true, TweenType.immediate, 0f,
				() => scrollerSnapped?.Invoke(this, snapped, snapped));
		}

		public void StopTween() {
			if (tween != null) StopCoroutine(tween);
			tween = null;
		}

		/// <summary>Removes every cell view, shown and recycled.</summary>
		public void ClearAll() {
			StopTween();
			foreach (EnhancedScrollerCellView view in active) if (view != null) Destroy(view.gameObject);
			foreach (EnhancedScrollerCellView view in recycled) if (view != null) Destroy(view.gameObject);
			active.Clear();
			recycled.Clear();
			prefabOf.Clear();
			sizes.Clear();
			scrollPosition = 0f;
		}

		void Recycle(EnhancedScrollerCellView view) {
			if (view == null) return;
			cellViewWillRecycle?.Invoke(view);
			view.gameObject.SetActive(false);
			recycled.Add(view);
			cellViewVisibilityChanged?.Invoke(view);
		}

		IEnumerator Tween(float from, float to, float time, Action done) {
			for (float t = 0f; t < time; t += Time.unscaledDeltaTime) {
				ScrollPosition = from + (to - from) * Mathf.Sin(t / time * Mathf.PI * 0.5f);
				yield return null;
			}
			ScrollPosition = to;
			tween = null;
			done?.Invoke();
		}
	}
}
