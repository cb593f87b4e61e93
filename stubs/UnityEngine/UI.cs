// Stand-in for the Unity engine: UnityEngine.Events, UnityEngine.UI and UnityEngine.EventSystems as
// plain holders. A Button's persistent listeners are how the start presses a wired handler.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine.EventSystems;

namespace UnityEngine.Events
{
	public delegate void UnityAction();
	public delegate void UnityAction<T0>(T0 arg0);

	/// <summary>A listener set in the scene: target, method and an optional argument.</summary>
	[Serializable]
	public class PersistentCall
	{
		public Object target;
		public string methodName;
		public string argument;
	}

	[Serializable]
	public class UnityEventBase
	{
		public List<PersistentCall> persistentCalls = new List<PersistentCall>();

		public void AddPersistentListener(Object target, string methodName, string argument = null) {
			persistentCalls.Add(new PersistentCall { target = target, methodName = methodName, argument = argument });
		}

		protected void InvokePersistent() {
			foreach (PersistentCall call in persistentCalls.ToList()) {
				if (call.target == null) continue;
				MethodInfo m = call.target.GetType().GetMethods(BindingFlags.Instance | BindingFlags.Public)
					.FirstOrDefault(x => x.Name == call.methodName && x.GetParameters().Length == (call.argument == null ? 0 : 1));
				if (m == null) { Debug.LogError("Missing handler " + call.target.GetType().Name + "." + call.methodName); continue; }
				object[] args = call.argument == null ? null : new[] { Convert.ChangeType(call.argument, m.GetParameters()[0].ParameterType) };
				try { m.Invoke(call.target, args); } catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
			}
		}
	}

	[Serializable]
	public class UnityEvent : UnityEventBase
	{
		[NonSerialized] List<UnityAction> listeners = new List<UnityAction>();

		public void AddListener(UnityAction call) { (listeners ??= new List<UnityAction>()).Add(call); }
		public void RemoveListener(UnityAction call) { listeners?.Remove(call); }
		public void Invoke() {
			InvokePersistent();
			foreach (UnityAction a in (listeners ?? new List<UnityAction>()).ToList()) {
				try { a(); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}

	[Serializable]
	public class UnityEvent<T0> : UnityEventBase
	{
		[NonSerialized] List<UnityAction<T0>> listeners = new List<UnityAction<T0>>();

		public void AddListener(UnityAction<T0> call) { (listeners ??= new List<UnityAction<T0>>()).Add(call); }
		public void RemoveListener(UnityAction<T0> call) { listeners?.Remove(call); }
		public void Invoke(T0 arg) {
			InvokePersistent();
			foreach (UnityAction<T0> a in (listeners ?? new List<UnityAction<T0>>()).ToList()) {
				try { a(arg); } catch (Exception e) { Debug.LogException(e); }
			}
		}
	}
}

namespace UnityEngine.EventSystems
{
	public class UIBehaviour : MonoBehaviour
	{
		protected virtual void Start() {}
	}


	public class PointerEventData
	{
		public Vector2 position { get; set; }
		public GameObject pointerPress { get; set; }
	}

	public interface IEventSystemHandler {}
	public interface IPointerDownHandler : IEventSystemHandler { void OnPointerDown(PointerEventData eventData); }
	public interface IPointerUpHandler : IEventSystemHandler { void OnPointerUp(PointerEventData eventData); }

}

namespace UnityEngine.UI
{
	using UnityEngine.Events;

	public class Graphic : UIBehaviour
	{
		public Color color { get; set; } = Color.white;
		Material assignedMaterial;
		static Material defaultGraphicMaterial;
		/// <summary>The material set, else the shared default UI material.</summary>
		public Material material {
			get { return assignedMaterial != null ? assignedMaterial : defaultGraphicMaterial ??= new Material() { name = "Default UI Material" }; }
			set { assignedMaterial = value; }
		}
		public RectTransform rectTransform { get { return transform as RectTransform; } }
		/// <summary>
		/// Sets the alpha of color at once, ignoring duration and ignoreTimeScale; Unity tweens the
		/// canvas renderer's alpha over the duration and leaves color unchanged.
		/// </summary>
		public void CrossFadeAlpha(float alpha, float duration, bool ignoreTimeScale) { color = new Color(color.r, color.g, color.b, alpha); }
	}

	public class MaskableGraphic : Graphic {}

	public class Text : MaskableGraphic
	{
		[SerializeField] protected string m_Text = "";
		public virtual string text { get { return m_Text; } set { m_Text = value; } }
		public int fontSize { get; set; } = 14;
	}

	public class Image : MaskableGraphic
	{
		public enum Type { Simple, Sliced, Tiled, Filled }

		public Sprite sprite { get; set; }
		public float fillAmount { get; set; } = 1f;
		public Type type { get; set; }
		/// <summary>
		/// Does nothing here; Unity resizes the rect to the sprite's native pixel size.
		/// </summary>
		public void SetNativeSize() {}
	}

	public class Selectable : UIBehaviour
	{
		public bool interactable { get; set; } = true;
		public Graphic targetGraphic { get; set; }
		public Image image { get { return targetGraphic as Image; } set { targetGraphic = value; } }
	}

	public class Button : Selectable
	{
		[Serializable] public class ButtonClickedEvent : UnityEvent {}

		public ButtonClickedEvent onClick = new ButtonClickedEvent();

		/// <summary>What a touch on the button does: its listeners run when it can be pressed.</summary>
		public void Press() {
			if (interactable && isActiveAndEnabled) onClick.Invoke();
		}
	}

	public class Slider : Selectable
	{
		[Serializable] public class SliderEvent : UnityEvent<float> {}
		public SliderEvent onValueChanged = new SliderEvent();
		float current;
		public float minValue { get; set; }
		public float maxValue { get; set; } = 1f;
		public float value {
			get { return current; }
			set {
				float v = Mathf.Clamp(value, minValue, maxValue);
				if (v == current) return;
				current = v;
				onValueChanged.Invoke(v);
			}
		}
	}

	public class Dropdown : Selectable
	{
		public class OptionData
		{
			public string text;
			public Sprite image;
			public OptionData(string text) { this.text = text; }
		}
		[Serializable] public class DropdownEvent : UnityEvent<int> {}

		public List<OptionData> options = new List<OptionData>();
		public DropdownEvent onValueChanged = new DropdownEvent();
		int current;
		/// <summary>
		/// Stores any value, even outside the option list, whereas Unity clamps it to the options'
		/// range before raising onValueChanged.
		/// </summary>
		public int value { get { return current; } set { if (current == value) return; current = value; onValueChanged.Invoke(value); } }
		public void AddOptions(List<string> names) { options.AddRange(names.Select(n => new OptionData(n))); }
		public void ClearOptions() { options.Clear(); }
		/// <summary>
		/// Empty here; Unity shows the selected option's text and image in the caption.
		/// </summary>
		public void RefreshShownValue() {}
	}

	public class ScrollRect : UIBehaviour
	{
		public virtual void OnBeginDrag(PointerEventData eventData) {}
		public virtual void OnEndDrag(PointerEventData eventData) {}
		[Serializable] public class ScrollRectEvent : UnityEvent<Vector2> {}
		public RectTransform content { get; set; }
		public RectTransform viewport { get; set; }
		public bool horizontal { get; set; } = true;
		public bool vertical { get; set; } = true;
		/// <summary>
		/// Stored values only, neither derived from nor moving content as they are in Unity.
		/// </summary>
		public float horizontalNormalizedPosition { get; set; }
		public float verticalNormalizedPosition { get; set; } = 1f;
		public Vector2 velocity { get; set; }
		public ScrollRectEvent onValueChanged = new ScrollRectEvent();
	}

	public class LayoutGroup : UIBehaviour
	{
		public RectOffset padding { get; set; } = new RectOffset();
	}

	public class HorizontalOrVerticalLayoutGroup : LayoutGroup
	{
		public float spacing { get; set; }
	}
	public class HorizontalLayoutGroup : HorizontalOrVerticalLayoutGroup {}
	public class GridLayoutGroup : LayoutGroup
	{
		public Vector2 cellSize { get; set; } = new Vector2(100f, 100f);
		public Vector2 spacing { get; set; }
	}

	public class LayoutElement : UIBehaviour
	{
		public float preferredHeight { get; set; } = -1f;
	}

	public class Outline : UIBehaviour
	{
		public Color effectColor { get; set; } = Color.black;
	}

}

namespace UnityEngine
{
	public class RectOffset
	{
		public int left, right;
	}
}
