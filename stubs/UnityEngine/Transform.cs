// Stand-in for the Unity engine (Transform, RectTransform): a hierarchy with local position,
// rotation and scale; world values are composed through the parents.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	public class Transform : Component, IEnumerable
	{
		internal readonly List<Transform> children = new List<Transform>();
		Transform parentTransform;

		public Vector3 localPosition { get; set; }
		public Quaternion localRotation { get; set; } = Quaternion.identity;
		public Vector3 localScale { get; set; } = Vector3.one;

		internal void CopyLocal(Transform source) {
			localPosition = source.localPosition;
			localRotation = source.localRotation;
			localScale = source.localScale;
			if (this is RectTransform rt && source is RectTransform srt) rt.CopyRect(srt);
		}

		//--- hierarchy
		public Transform parent {
			get { return parentTransform; }
			set { SetParent(value, true); }
		}
		public Transform root { get { return parentTransform == null ? this : parentTransform.root; } }
		public int childCount { get { return children.Count; } }
		public IEnumerator GetEnumerator() { return new List<Transform>(children).GetEnumerator(); }

		internal void AttachTo(Transform newParent) {
			parentTransform = newParent;
			newParent.children.Add(this);
		}
		internal void Detach() {
			parentTransform.children.Remove(this);
			parentTransform = null;
		}

		public void SetParent(Transform newParent) { SetParent(newParent, true); }
		public void SetParent(Transform newParent, bool worldPositionStays) {
			if (newParent == parentTransform) return;
			Vector3 worldPos = position;
			Quaternion worldRot = rotation;
			Vector3 worldScale = lossyScale;
			if (parentTransform != null) Detach();
			if (newParent != null) AttachTo(newParent);
			if (worldPositionStays) {
				position = worldPos;
				rotation = worldRot;
				Vector3 ps = parentTransform == null ? Vector3.one : parentTransform.lossyScale;
				localScale = new Vector3(Div(worldScale.x, ps.x), Div(worldScale.y, ps.y), Div(worldScale.z, ps.z));
			}
			gameObject.RefreshActivation();
		}

		public Transform Find(string path) {
			Transform current = this;
			foreach (string part in path.Split('/')) {
				Transform next = null;
				foreach (Transform child in current.children) {
					if (child.name == part) { next = child; break; }
				}
				if (next == null) return null;
				current = next;
			}
			return current;
		}

		public bool IsChildOf(Transform other) {
			for (Transform t = this; t != null; t = t.parentTransform) {
				if (t == other) return true;
			}
			return false;
		}

		public int GetSiblingIndex() { return parentTransform == null ? 0 : parentTransform.children.IndexOf(this); }
		public void SetSiblingIndex(int index) {
			if (parentTransform == null) return;
			parentTransform.children.Remove(this);
			parentTransform.children.Insert(Mathf.Clamp(index, 0, parentTransform.children.Count), this);
		}
		public void SetAsFirstSibling() { SetSiblingIndex(0); }
		public void SetAsLastSibling() { SetSiblingIndex(int.MaxValue); }

		//--- world space
		public Vector3 position {
			get { return parentTransform == null ? localPosition : parentTransform.TransformPoint(localPosition); }
			set { localPosition = parentTransform == null ? value : parentTransform.InverseTransformPoint(value); }
		}
		public Quaternion rotation {
			get { return parentTransform == null ? localRotation : parentTransform.rotation * localRotation; }
			set { localRotation = parentTransform == null ? value : Quaternion.Inverse(parentTransform.rotation) * value; }
		}
		public Vector3 lossyScale {
			get { return parentTransform == null ? localScale : Vector3.Scale(parentTransform.lossyScale, localScale); }
		}
		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }

		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 up { get { return rotation * Vector3.up; } }
		public Vector3 right { get { return rotation * Vector3.right; } }

		public Vector3 TransformPoint(Vector3 point) {
			Vector3 p = localPosition + localRotation * Vector3.Scale(localScale, point);
			return parentTransform == null ? p : parentTransform.TransformPoint(p);
		}
		public Vector3 InverseTransformPoint(Vector3 point) {
			Vector3 p = parentTransform == null ? point : parentTransform.InverseTransformPoint(point);
			p = Quaternion.Inverse(localRotation) * (p - localPosition);
			return new Vector3(Div(p.x, localScale.x), Div(p.y, localScale.y), Div(p.z, localScale.z));
		}

		public void Translate(Vector3 translation) { position += translation; }
		public void Translate(float x, float y, float z) { Translate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 eulers) { localRotation = localRotation * Quaternion.Euler(eulers); }
		public void Rotate(float x, float y, float z) { Rotate(new Vector3(x, y, z)); }
		public void Rotate(Vector3 axis, float angle) { localRotation = localRotation * Quaternion.AngleAxis(angle, axis); }

		static float Div(float a, float b) { return b == 0f ? 0f : a / b; }
	}

	public class RectTransform : Transform
	{
		public Vector2 anchorMin { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 anchorMax { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 pivot { get; set; } = new Vector2(0.5f, 0.5f);
		public Vector2 sizeDelta { get; set; } = new Vector2(100f, 100f);
		/// <summary>
		/// Plain stored values here, not tied to sizeDelta, pivot or anchoredPosition as in Unity,
		/// where changing one moves the others.
		/// </summary>
		public Vector2 offsetMin { get; set; }
		public Vector2 offsetMax { get; set; }

		/// <summary>
		/// Simply the x and y of localPosition in this stub; Unity measures it from the anchors'
		/// reference point, so the two differ unless that point is the parent's pivot.
		/// </summary>
		public Vector2 anchoredPosition {
			get { return new Vector2(localPosition.x, localPosition.y); }
			set { localPosition = new Vector3(value.x, value.y, localPosition.z); }
		}
		public Vector3 anchoredPosition3D {
			get { return localPosition; }
			set { localPosition = value; }
		}
		/// <summary>
		/// Always sizeDelta placed around the pivot, ignoring anchors and the parent's size; in
		/// Unity sizeDelta is the size only when both anchors coincide, so stretched elements get
		/// another rect.
		/// </summary>
		public Rect rect { get { return new Rect(-sizeDelta.x * pivot.x, -sizeDelta.y * pivot.y, sizeDelta.x, sizeDelta.y); } }

		internal void CopyRect(RectTransform s) {
			anchorMin = s.anchorMin; anchorMax = s.anchorMax; pivot = s.pivot;
			sizeDelta = s.sizeDelta; offsetMin = s.offsetMin; offsetMax = s.offsetMax;
		}

		public enum Axis { Horizontal, Vertical }
		public void SetSizeWithCurrentAnchors(Axis axis, float size) {
			sizeDelta = axis == Axis.Horizontal ? new Vector2(size, sizeDelta.y) : new Vector2(sizeDelta.x, size);
		}
		public void GetWorldCorners(Vector3[] corners) {
			Rect r = rect;
			corners[0] = TransformPoint(new Vector3(r.xMin, r.yMin));
			corners[1] = TransformPoint(new Vector3(r.xMin, r.yMax));
			corners[2] = TransformPoint(new Vector3(r.xMax, r.yMax));
			corners[3] = TransformPoint(new Vector3(r.xMax, r.yMin));
		}
	}
}
