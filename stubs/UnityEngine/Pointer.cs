// Stand-in for the Unity engine: the touch screen. The pointer's touches send OnMouseDown,
// OnMouseDrag, OnMouseUp and OnMouseUpAsButton, and the UI pointer events, to the touched object.
using UnityEngine.EventSystems;
using UnityEngine.UI;

namespace UnityEngine
{
	public static class Pointer
	{
		static GameObject pressed;

		public static void Down(GameObject target) {
			pressed = target;
			Input.mousePosition = Camera.main == null ? target.transform.position : Camera.main.WorldToScreenPoint(target.transform.position);
			var data = new PointerEventData { position = Input.mousePosition, pointerPress = target };
			foreach (IPointerDownHandler h in target.GetComponents<IPointerDownHandler>()) h.OnPointerDown(data);
			Send(target, "OnMouseDown");
		}

		public static void Drag(Vector3 worldPosition) {
			Input.mousePosition = Camera.main == null ? worldPosition : Camera.main.WorldToScreenPoint(worldPosition);
			if (pressed != null) Send(pressed, "OnMouseDrag");
		}

		/// <summary>Releases the pointer; over the pressed object the release counts as a click.</summary>
		public static void Up(bool overPressed) {
			GameObject target = pressed;
			pressed = null;
			if (target == null) return;
			var data = new PointerEventData { position = Input.mousePosition, pointerPress = target };
			Send(target, "OnMouseUp");
			foreach (IPointerUpHandler h in target.GetComponents<IPointerUpHandler>()) h.OnPointerUp(data);
			if (!overPressed) return;
			Send(target, "OnMouseUpAsButton");
			Button button = target.GetComponent<Button>();
			if (button != null) button.Press();
		}

		static void Send(GameObject target, string message) {
			foreach (Component c in target.GetComponents<Component>()) {
				if (c is MonoBehaviour mb && mb.isActiveAndEnabled) mb.Call(message);
			}
		}
	}
}
