// Stand-in for the Unity engine (GameObject): components, activation with the MonoBehaviour life
// cycle (Awake deferred while inactive), tags and lookups. Prefab assets never run.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public enum SendMessageOptions { RequireReceiver, DontRequireReceiver }

	public sealed class GameObject : Object
	{
		static readonly List<GameObject> live = new List<GameObject>();

		internal readonly List<Component> components = new List<Component>();
		readonly Transform ownTransform;
		bool activeSelfFlag = true;
		bool wasActive;
		internal bool isAsset;
		internal bool keptAcrossScenes;
		internal string sceneName;

		/// <summary>
		/// Any string is accepted here, whereas Unity throws when a tag that is not defined in the
		/// project is set.
		/// </summary>
		public string tag { get; set; } = "Untagged";
		/// <summary>
		/// Any int is stored here, whereas Unity accepts only layers 0 to 31.
		/// </summary>
		public int layer { get; set; }

		public GameObject() : this("New Game Object") {}
		public GameObject(string name) : this(name, true, false) {}
		public GameObject(string name, params Type[] types) : this(name, true, types.Contains(typeof(RectTransform))) {
			foreach (Type t in types) {
				if (t != typeof(Transform) && t != typeof(RectTransform)) AddComponent(t);
			}
		}

		internal GameObject(string name, bool register, bool rect) {
			this.name = name;
			ownTransform = rect ? new RectTransform() : new Transform();
			ownTransform.Attach(this);
			components.Add(ownTransform);
			sceneName = SceneManagement.SceneManager.SceneOfNewObjects;
			live.Add(this);
			if (register) RefreshActivation();
		}

		/// <summary>While a scene is built, objects wake only once the whole scene exists.</summary>
		internal static bool deferLifecycle;

		internal static List<GameObject> Live() { return live.Where(g => !g.destroyed).ToList(); }
		internal static void ForgetAll() { live.Clear(); }

		public Transform transform { get { return ownTransform; } }
		public GameObject gameObject { get { return this; } }
		public SceneManagement.Scene scene { get { return new SceneManagement.Scene(transform.root.gameObject.sceneName); } }

		public bool activeSelf { get { return activeSelfFlag; } }
		public bool activeInHierarchy {
			get {
				if (destroyed || !activeSelfFlag) return false;
				Transform p = ownTransform.parent;
				if (p == null) return !isAsset;
				return p.gameObject.activeInHierarchy;
			}
		}

		public void SetActive(bool value) {
			if (activeSelfFlag == value) return;
			activeSelfFlag = value;
			RefreshActivation();
		}
		internal void SetActiveSilently(bool value) { activeSelfFlag = value; }

		/// <summary>Runs Awake/OnEnable or OnDisable on the subtree where activity changed.</summary>
		internal void RefreshActivation() {
			if (destroyed || deferLifecycle) return;
			bool now = activeInHierarchy;
			if (now != wasActive) {
				wasActive = now;
				foreach (Component c in components.ToList()) {
					if (!(c is MonoBehaviour mb) || mb.destroyed) continue;
					if (now) mb.Activate(); else mb.Deactivate();
				}
			}
			foreach (Transform child in ownTransform.children.ToList()) child.gameObject.RefreshActivation();
		}

		//--- components
		internal Component AttachUnawakened(Type type) {
			var c = (Component)Activator.CreateInstance(type, true);
			Cloner.InitSerialized(c);
			c.Attach(this);
			components.Add(c);
			return c;
		}

		public Component AddComponent(Type type) {
			foreach (RequireComponent req in type.GetCustomAttributes(typeof(RequireComponent), true)) {
				foreach (Type needed in new[] { req.m_Type0, req.m_Type1, req.m_Type2 }) {
					if (needed != null && GetComponent(needed) == null) AddComponent(needed);
				}
			}
			if (type == typeof(RectTransform) || type == typeof(Transform)) return ownTransform;
			Component c = AttachUnawakened(type);
			if (c is MonoBehaviour mb && activeInHierarchy && !deferLifecycle) mb.Activate();
			return c;
		}
		public T AddComponent<T>() where T : Component { return (T)AddComponent(typeof(T)); }

		IEnumerable<Component> Alive() { return components.Where(c => !c.destroyed); }

		public Component GetComponent(Type type) { return Alive().FirstOrDefault(type.IsInstanceOfType); }
		public T GetComponent<T>() { return (T)(object)GetComponent(typeof(T)); }
		public T[] GetComponents<T>() { return Alive().Where(c => c is T).Cast<T>().ToArray(); }

		internal IEnumerable<GameObject> Subtree(bool includeInactive) {
			yield return this;
			foreach (Transform child in ownTransform.children.ToList()) {
				if (!includeInactive && !child.gameObject.activeSelf) continue;
				foreach (GameObject g in child.gameObject.Subtree(includeInactive)) yield return g;
			}
		}

		/// <summary>
		/// The object itself is searched even when inactive, whereas Unity skips inactive objects
		/// unless includeInactive is true.
		/// </summary>
		public Component GetComponentInChildren(Type type, bool includeInactive = false) {
			return Subtree(includeInactive).SelectMany(g => g.Alive()).FirstOrDefault(type.IsInstanceOfType);
		}
		public T GetComponentInChildren<T>(bool includeInactive = false) { return (T)(object)GetComponentInChildren(typeof(T), includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) {
			return Subtree(includeInactive).SelectMany(g => g.Alive()).Where(c => c is T).Cast<T>().ToArray();
		}

		//--- messages and tags
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) {
			bool received = false;
			foreach (Component c in Alive().ToList()) {
				if (c is MonoBehaviour mb) received |= mb.Call(methodName, value);
			}
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + methodName + " has no receiver!");
		}
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, null, options); }

		public bool CompareTag(string value) { return tag == value; }

		public static GameObject Find(string name) {
			foreach (GameObject go in Live()) {
				if (!go.activeInHierarchy) continue;
				if (name.Contains('/')) {
					if (go.transform.parent == null && go.transform.Find(name.Substring(name.IndexOf('/') + 1)) is Transform t && name.StartsWith(go.name + "/")) return t.gameObject;
				} else if (go.name == name) return go;
			}
			return null;
		}
		public static GameObject FindWithTag(string tag) { return FindGameObjectWithTag(tag); }
		public static GameObject FindGameObjectWithTag(string tag) {
			return Live().FirstOrDefault(g => g.activeInHierarchy && g.tag == tag);
		}
		//--- destruction
		internal override void DestroyNow() {
			if (destroyed) return;
			foreach (Transform child in ownTransform.children.ToList()) child.gameObject.DestroyNow();
			foreach (Component c in components.ToList()) {
				if (c is MonoBehaviour mb) mb.Teardown();
			}
			if (ownTransform.parent != null) ownTransform.Detach();
			foreach (Component c in components) c.destroyed = true;
			destroyed = true;
			live.Remove(this);
		}
		internal void RemoveComponent(Component c) { components.Remove(c); }
	}
}
