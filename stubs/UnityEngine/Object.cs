// Stand-in for the Unity engine (UnityEngine.Object): destroyed objects compare equal to null,
// Destroy takes effect at the end of the frame, Instantiate clones a tree and re-points references.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public class Object
	{
		static int nextId = 1;
		readonly int instanceId = nextId++;
		internal bool destroyed;
		internal bool destroyPending;
		string objectName;

		public virtual string name {
			get { return objectName; }
			set { objectName = value; }
		}



		static bool IsNull(Object o) { return ReferenceEquals(o, null) || o.destroyed; }

		public static bool operator ==(Object a, Object b) {
			bool an = IsNull(a), bn = IsNull(b);
			if (an || bn) return an && bn;
			return ReferenceEquals(a, b);
		}
		public static bool operator !=(Object a, Object b) { return !(a == b); }
		public static implicit operator bool(Object o) { return !IsNull(o); }
		public override bool Equals(object other) { return other is Object o ? this == o : (other == null && IsNull(this)); }
		public override int GetHashCode() { return instanceId; }
		public override string ToString() { return name + " (" + GetType().Name + ")"; }

		//--- destruction
		public static void Destroy(Object obj) { Destroy(obj, 0f); }
		public static void Destroy(Object obj, float t) {
			if (IsNull(obj) || obj.destroyPending) return;
			if (t > 0f) { PlayerLoop.Schedule(t, () => Destroy(obj)); return; }
			obj.destroyPending = true;
			PlayerLoop.QueueDestroy(obj);
		}
		internal virtual void DestroyNow() { destroyed = true; }

		/// <summary>
		/// Here a child object marks its root as kept, whereas Unity only logs a warning for
		/// objects that are not roots and keeps nothing.
		/// </summary>
		public static void DontDestroyOnLoad(Object target) {
			GameObject go = target as GameObject ?? (target as Component)?.gameObject;
			if (go != null) go.transform.root.gameObject.keptAcrossScenes = true;
		}

		//--- lookup
		public static Object FindObjectOfType(Type type) {
			return FindObjectsOfType(type).FirstOrDefault();
		}
		public static T FindObjectOfType<T>() where T : Object { return (T)FindObjectOfType(typeof(T)); }
		public static Object[] FindObjectsOfType(Type type) {
			var found = new List<Object>();
			foreach (GameObject go in GameObject.Live()) {
				if (!go.activeInHierarchy) continue;
				if (type.IsInstanceOfType(go)) found.Add(go);
				foreach (Component c in go.components) {
					if (type.IsInstanceOfType(c) && !c.destroyed) found.Add(c);
				}
			}
			// The array's element type is the one asked for, so callers may cast it (as Tip[]).
			var typed = (Object[])Array.CreateInstance(typeof(Object).IsAssignableFrom(type) ? type : typeof(Object), found.Count);
			found.CopyTo(typed);
			return typed;
		}
		public static T[] FindObjectsOfType<T>() where T : Object { return FindObjectsOfType(typeof(T)).Cast<T>().ToArray(); }

		//--- instantiation
		public static Object Instantiate(Object original) { return Cloner.Clone(original, null, null, null); }
		public static Object Instantiate(Object original, Transform parent) { return Cloner.Clone(original, parent, null, null); }
		public static Object Instantiate(Object original, Transform parent, bool instantiateInWorldSpace) { return Cloner.Clone(original, parent, null, null, instantiateInWorldSpace); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) { return Cloner.Clone(original, null, position, rotation); }
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation, Transform parent) { return Cloner.Clone(original, parent, position, rotation); }
		public static T Instantiate<T>(T original) where T : Object { return (T)Cloner.Clone(original, null, null, null); }
		public static T Instantiate<T>(T original, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, null, null); }
		public static T Instantiate<T>(T original, Transform parent, bool instantiateInWorldSpace) where T : Object { return (T)Cloner.Clone(original, parent, null, null, instantiateInWorldSpace); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation) where T : Object { return (T)Cloner.Clone(original, null, position, rotation); }
		public static T Instantiate<T>(T original, Vector3 position, Quaternion rotation, Transform parent) where T : Object { return (T)Cloner.Clone(original, parent, position, rotation); }
	}

	/// <summary>Copies objects the way Unity's serializer does: public and [SerializeField] fields,
	/// with references into the cloned tree pointed at their clones.</summary>
	static class Cloner
	{
		public static Object Clone(Object original, Transform parent, Vector3? position, Quaternion? rotation, bool worldSpace = false) {
			if (original == null) throw new ArgumentException("The Object you want to instantiate is null.");
			GameObject sourceGo = original as GameObject ?? (original as Component)?.gameObject;
			if (sourceGo == null) {
				var copy = (Object)Activator.CreateInstance(original.GetType(), true);
				CopyFields(original, copy, new Dictionary<Object, Object>());
				copy.name = original.name + "(Clone)";
				return copy;
			}
			var map = new Dictionary<Object, Object>();
			GameObject clone = CloneTree(sourceGo, map);
			foreach (var pair in map.ToList()) {
				if (pair.Key is Component && !(pair.Key is Transform)) CopyFields(pair.Key, pair.Value, map);
				if (pair.Key is Behaviour b) ((Behaviour)pair.Value).enabled = b.enabled;
			}
			foreach (var pair in map) {
				if (pair.Key is Transform t) ((Transform)pair.Value).CopyLocal(t);
			}
			clone.name = sourceGo.name + "(Clone)";
			if (parent != null) clone.transform.SetParent(parent, worldSpace);
			if (position.HasValue) clone.transform.position = position.Value;
			if (rotation.HasValue) clone.transform.rotation = rotation.Value;
			clone.RefreshActivation();
			return original is GameObject ? clone : map[original];
		}

		static GameObject CloneTree(GameObject source, Dictionary<Object, Object> map) {
			var go = new GameObject(source.name, false, source.transform is RectTransform);
			go.tag = source.tag;
			go.layer = source.layer;
			go.SetActiveSilently(source.activeSelf);
			map[source] = go;
			map[source.transform] = go.transform;
			foreach (Component c in source.components) {
				if (c is Transform || c.destroyed) continue;
				var copy = go.AttachUnawakened(c.GetType());
				map[c] = copy;
			}
			foreach (Transform child in source.transform.children.ToList()) {
				GameObject childCopy = CloneTree(child.gameObject, map);
				childCopy.transform.AttachTo(go.transform);
			}
			return go;
		}

		internal static IEnumerable<FieldInfo> SerializedFields(Type type) {
			for (Type t = type; t != null && t != typeof(MonoBehaviour) && t != typeof(Behaviour) && t != typeof(Component) && t != typeof(Object) && t != typeof(object); t = t.BaseType) {
				bool standIn = t.Assembly == typeof(Object).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
					if (f.IsNotSerialized || (f.IsInitOnly && !standIn)) continue;
					bool serialized = standIn || f.IsPublic || f.IsDefined(typeof(SerializeField), true);
					if (!serialized || (!standIn && f.IsDefined(typeof(System.Runtime.CompilerServices.CompilerGeneratedAttribute), false))) continue;
					yield return f;
				}
			}
		}

		internal static void CopyFields(object source, object target, Dictionary<Object, Object> map, int depth = 0) {
			foreach (FieldInfo f in SerializedFields(source.GetType())) {
				if (!Serializable(f.FieldType)) continue;
				f.SetValue(target, CopyValue(f.GetValue(source), map, depth));
			}
		}

		/// <summary>As Unity's serializer leaves them: no null string, list, array or serializable class,
		/// also inside the serializable classes and lists already there.</summary>
		internal static void InitSerialized(object target, int depth = 0) {
			if (depth > 7) return;
			foreach (FieldInfo f in SerializedFields(target.GetType())) {
				Type t = f.FieldType;
				if (!Serializable(t) || typeof(Object).IsAssignableFrom(t)) continue;
				object current = f.GetValue(target);
				if (current != null) {
					if (current is IList items) {
						foreach (object item in items) {
							if (item != null && !(item is Object) && !(item is string) && !item.GetType().IsValueType) InitSerialized(item, depth + 1);
						}
					} else if (!t.IsValueType && !(current is string)) {
						InitSerialized(current, depth + 1);
					}
					continue;
				}
				object value = null;
				if (t == typeof(string)) value = "";
				else if (t.IsArray) value = Array.CreateInstance(t.GetElementType(), 0);
				else if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) value = Activator.CreateInstance(t);
				else if (!t.IsValueType && t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null) {
					value = Activator.CreateInstance(t, true);
					InitSerialized(value, depth + 1);
				}
				if (value != null) f.SetValue(target, value);
			}
		}

		static bool Serializable(Type t) {
			if (t.IsPrimitive || t.IsEnum || t == typeof(string) || typeof(Object).IsAssignableFrom(t)) return true;
			if (t.IsArray) return Serializable(t.GetElementType());
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) return Serializable(t.GetGenericArguments()[0]);
			if (t.IsInterface || typeof(Delegate).IsAssignableFrom(t) || t.IsAbstract) return false;
			return t.IsValueType || t.IsSerializable;
		}

		static object CopyValue(object value, Dictionary<Object, Object> map, int depth) {
			if (value == null) return null;
			if (value is Object uo) return map.TryGetValue(uo, out Object mapped) ? mapped : uo;
			Type t = value.GetType();
			if (t.IsPrimitive || t.IsEnum || value is string) return value;
			// Nesting is cut off to null past seven levels here, whereas Unity's serializer allows
			// a depth of ten.
			if (depth > 7) return null;
			if (value is Array array) {
				Array copy = Array.CreateInstance(t.GetElementType(), array.Length);
				for (int i = 0; i < array.Length; i++) copy.SetValue(CopyValue(array.GetValue(i), map, depth + 1), i);
				return copy;
			}
			if (value is IList list && t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>)) {
				var copy = (IList)Activator.CreateInstance(t);
				foreach (object item in list) copy.Add(CopyValue(item, map, depth + 1));
				return copy;
			}
			if (t.IsValueType && t.Namespace == "UnityEngine") return value;
			object result = t.IsValueType || t.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) != null
				? Activator.CreateInstance(t, true) : System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(t);
			CopyFields(value, result, map, depth + 1);
			return result;
		}
	}
}
