// Stand-in for the Unity engine (Component, Behaviour, MonoBehaviour): the life cycle messages
// and coroutines, run by the PlayerLoop.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Component : Object
	{
		GameObject owner;

		internal void Attach(GameObject go) { owner = go; }

		public GameObject gameObject { get { return owner; } }
		public Transform transform { get { return owner.transform; } }
		public override string name { get { return owner.name; } set { owner.name = value; } }
		public string tag { get { return owner.tag; } set { owner.tag = value; } }

		public Component GetComponent(Type type) { return owner.GetComponent(type); }
		public T GetComponent<T>() { return owner.GetComponent<T>(); }
		public T GetComponentInChildren<T>(bool includeInactive = false) { return owner.GetComponentInChildren<T>(includeInactive); }
		public T[] GetComponentsInChildren<T>(bool includeInactive = false) { return owner.GetComponentsInChildren<T>(includeInactive); }
		public bool CompareTag(string value) { return owner.CompareTag(value); }
		public void SendMessage(string methodName, object value = null, SendMessageOptions options = SendMessageOptions.RequireReceiver) { owner.SendMessage(methodName, value, options); }

		internal override void DestroyNow() {
			if (destroyed) return;
			// Destroying the Transform destroys its whole GameObject here, whereas Unity refuses
			// to destroy a Transform, logs an error and destroys nothing.
			if (this is Transform) { owner.DestroyNow(); return; }
			if (this is MonoBehaviour mb) mb.Teardown();
			owner.RemoveComponent(this);
			destroyed = true;
		}
	}

	public class Behaviour : Component
	{
		bool enabledFlag = true;

		public bool enabled {
			get { return enabledFlag; }
			set {
				if (enabledFlag == value) return;
				enabledFlag = value;
				if (this is MonoBehaviour mb) mb.EnabledChanged();
			}
		}
		public bool isActiveAndEnabled { get { return enabledFlag && gameObject.activeInHierarchy; } }
	}

	public class MonoBehaviour : Behaviour
	{
		internal bool awakened, started, onEnableCalled;

		//--- life cycle
		internal void Activate() {
			if (!awakened) {
				awakened = true;
				PlayerLoop.Register(this);
				Call("Awake");
				if (destroyed || !gameObject.activeInHierarchy) return;
			}
			if (enabled) CallOnEnable();
		}

		internal void Deactivate() {
			CallOnDisable();
			PlayerLoop.StopCoroutines(this);
		}

		internal void EnabledChanged() {
			if (!awakened || !gameObject.activeInHierarchy) return;
			if (enabled) CallOnEnable();
			else CallOnDisable();
		}

		internal void Teardown() {
			if (destroyed) return;
			CallOnDisable();
			if (awakened) Call("OnDestroy");
			PlayerLoop.StopCoroutines(this);
			PlayerLoop.Unregister(this);
			destroyed = true;
		}

		void CallOnEnable() {
			if (onEnableCalled) return;
			onEnableCalled = true;
			Call("OnEnable");
		}

		void CallOnDisable() {
			if (!onEnableCalled) return;
			onEnableCalled = false;
			Call("OnDisable");
		}

		internal bool ShouldStart { get { return awakened && !started && !destroyed && !destroyPending && !gameObject.destroyPending && enabled && gameObject.activeInHierarchy; } }
		internal bool ShouldUpdate { get { return started && !destroyed && enabled && gameObject.activeInHierarchy; } }

		internal void RunStart() {
			started = true;
			MethodInfo m = Find(GetType(), "Start", 0);
			if (m == null) return;
			object result = Invoke(m, null);
			if (result is IEnumerator routine && !destroyed) StartCoroutine(routine);
		}

		//--- reflection
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo>();

		internal static MethodInfo Find(Type type, string name, int args) {
			if (methods.TryGetValue((type, name, args), out MethodInfo found)) return found;
			for (Type t = type; t != null && t != typeof(MonoBehaviour); t = t.BaseType) {
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length == args && !m.IsGenericMethod);
				if (found != null) break;
			}
			methods[(type, name, args)] = found;
			return found;
		}

		internal object Invoke(MethodInfo m, object[] args) { return Invoke(this, m, args); }

		/// <summary>Invokes the method on the target; an exception it throws is logged, as Unity logs and goes on.</summary>
		internal static object Invoke(object target, MethodInfo m, object[] args) {
			try {
				return m.Invoke(target, args);
			} catch (TargetInvocationException e) {
				Debug.LogException(e.InnerException ?? e);
				return null;
			}
		}

		/// <summary>Calls a message method by name; false when the object has none.</summary>
		internal bool Call(string name, object arg = null) {
			MethodInfo m = arg == null ? Find(GetType(), name, 0) : null;
			if (m == null) m = Find(GetType(), name, 1);
			if (m == null) return false;
			object result = Invoke(m, m.GetParameters().Length == 0 ? null : new[] { arg });
			if (result is IEnumerator routine && !destroyed && gameObject.activeInHierarchy) StartCoroutine(routine);
			return true;
		}

		//--- coroutines
		public Coroutine StartCoroutine(IEnumerator routine) {
			if (!gameObject.activeInHierarchy) {
				Debug.LogError("Coroutine couldn't be started because the the game object '" + name + "' is inactive!");
				return null;
			}
			return PlayerLoop.StartCoroutine(this, routine);
		}
		public void StopCoroutine(Coroutine routine) { PlayerLoop.StopCoroutine(routine); }
		public void StopAllCoroutines() { PlayerLoop.StopCoroutines(this); }

		public static void print(object message) { Debug.Log(message); }
	}
}
