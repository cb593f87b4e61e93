// Stand-in for the Unity engine: scenes, prefabs, Resources, ScriptableObject and JsonUtility.
// A scene or prefab is a builder that the program's start registers; data files are read from
// the Resources folder copied beside the program.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;

namespace UnityEngine.SceneManagement
{
	public enum LoadSceneMode { Single, Additive }

	public struct Scene
	{
		public Scene(string name) { this.name = name; }
		public string name { get; }
	}

	public static class SceneManager
	{
		static readonly Dictionary<string, Action> builders = new Dictionary<string, Action>();
		static string active = "";
		static string building;
		static (string name, AsyncOperation op, bool additive)? pending;

		/// <summary>Registers what builds a scene, as the scene file would.</summary>
		public static void Register(string sceneName, Action build) { builders[sceneName] = build; }

		public static Scene GetActiveScene() { return new Scene(active); }

		/// <summary>The scene a new object belongs to: the one being built, else the active one.</summary>
		internal static string SceneOfNewObjects { get { return building ?? active; } }

		public static void LoadScene(string sceneName) { LoadSceneAsync(sceneName); }
		public static void LoadScene(string sceneName, LoadSceneMode mode) { LoadSceneAsync(sceneName, mode); }
		public static AsyncOperation LoadSceneAsync(string sceneName, LoadSceneMode mode = LoadSceneMode.Single) {
			if (!builders.ContainsKey(sceneName)) {
				Debug.LogError("Scene '" + sceneName + "' couldn't be loaded because it has not been added to the build settings");
				return new AsyncOperation { isDone = true };
			}
			var op = new AsyncOperation();
			pending = (sceneName, op, mode == LoadSceneMode.Additive);
			return op;
		}

		/// <summary>Destroys the root objects of a scene loaded beside the active one.</summary>
		public static bool UnloadScene(string sceneName) {
			if (sceneName == active) return false;
			List<GameObject> roots = GameObject.Live().Where(go => go.transform.parent == null && go.sceneName == sceneName && !go.keptAcrossScenes).ToList();
			foreach (GameObject go in roots) Object.Destroy(go);
			return roots.Count > 0;
		}

		/// <summary>Loads a scene now: the first scene of a run, or a test that starts in a scene.</summary>
		public static void Load(string sceneName) { Load(sceneName, false); }

		/// <summary>An additive load keeps the loaded scenes and the active one.</summary>
		static void Load(string sceneName, bool additive) {
			if (!additive) {
				foreach (GameObject go in GameObject.Live()) {
					if (go.transform.parent == null && !go.keptAcrossScenes && !go.isAsset) go.DestroyNow();
				}
				active = sceneName;
			}
			building = sceneName;
			GameObject.deferLifecycle = true;
			try {
				builders[sceneName]();
			} finally {
				GameObject.deferLifecycle = false;
				building = null;
			}
			foreach (GameObject go in GameObject.Live()) {
				if (go.transform.parent == null) go.RefreshActivation();
			}
		}

		internal static void RunPendingLoad() {
			if (pending == null) return;
			var (name, op, additive) = pending.Value;
			pending = null;
			Load(name, additive);
			op.isDone = true;
		}

		internal static void Clear() { pending = null; active = ""; }
	}
}

namespace UnityEngine
{
	/// <summary>Prefab assets: built once by the builder the start registered, never run themselves.</summary>
	public static class Prefabs
	{
		static readonly Dictionary<string, Func<GameObject>> builders = new Dictionary<string, Func<GameObject>>();
		static readonly Dictionary<string, GameObject> built = new Dictionary<string, GameObject>();

		public static void Register(string key, Func<GameObject> build) { builders[key] = build; built.Remove(key); }
		public static bool Has(string key) { return builders.ContainsKey(key); }

		public static GameObject Get(string key) {
			if (built.TryGetValue(key, out GameObject go) && go != null) return go;
			if (!builders.TryGetValue(key, out Func<GameObject> build)) return null;
			go = build();
			built[key] = go;
			return go;
		}

		/// <summary>A new prefab root: components added to it or its children stay asleep.</summary>
		public static GameObject NewAsset(string name, bool rect = false) {
			var go = new GameObject(name, false, rect);
			go.isAsset = true;
			return go;
		}

		/// <summary>A child object, parented before any component is added.</summary>
		public static GameObject NewChild(GameObject parent, string name, bool rect = false) {
			var go = new GameObject(name, false, rect);
			go.transform.AttachTo(parent.transform);
			go.RefreshActivation();
			return go;
		}
	}

	public class ScriptableObject : Object
	{
		public static ScriptableObject CreateInstance(Type type) {
			ScriptableObject so = New(type);
			so.Enable();
			return so;
		}
		public static T CreateInstance<T>() where T : ScriptableObject { return (T)CreateInstance(typeof(T)); }

		internal static ScriptableObject New(Type type) {
			var so = (ScriptableObject)Activator.CreateInstance(type, true);
			Cloner.InitSerialized(so);
			so.name = type.Name;
			return so;
		}

		/// <summary>A created or loaded asset hears Awake, then OnEnable, as in Unity.</summary>
		internal void Enable() {
			foreach (string message in new[] { "Awake", "OnEnable" }) {
				MethodInfo m = MonoBehaviour.Find(GetType(), message, 0);
				if (m != null) MonoBehaviour.Invoke(this, m, null);
			}
		}
	}

	public class TextAsset : Object
	{
		public TextAsset(string text) { this.text = text; }
		public string text { get; }
		public byte[] bytes { get { return System.Text.Encoding.UTF8.GetBytes(text); } }
	}

	public static class Resources
	{
		/// <summary>The Resources folder copied beside the program.</summary>
		public static string Root { get { return Path.Combine(AppContext.BaseDirectory, "Resources"); } }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static Object Load(string path, Type type) {
			if (typeof(GameObject).IsAssignableFrom(type) || (type == typeof(Object) && Prefabs.Has(path))) return Prefabs.Get(path);
			if (Placeholder.IsArt(type)) return Placeholder.Make(type, path);
			string full = Path.Combine(Root, path);
			string dir = Path.GetDirectoryName(full);
			string file = Directory.Exists(dir) ? Directory.GetFiles(dir, Path.GetFileName(full) + ".*").FirstOrDefault() : null;
			if (file == null) return null;
			string text = File.ReadAllText(file);
			if (typeof(ScriptableObject).IsAssignableFrom(type)) {
				ScriptableObject so = ScriptableObject.New(type);
				JsonUtility.FromJsonOverwrite(text, so);
				Cloner.InitSerialized(so);
				so.name = Path.GetFileName(path);
				so.Enable();
				return so;
			}
			return new TextAsset(text) { name = Path.GetFileName(path) };
		}

		public static void UnloadAsset(Object assetToUnload) {}
	}

	/// <summary>Unity's JSON rules: public and [SerializeField] fields, no properties.</summary>
	public static class JsonUtility
	{
		class FieldResolver : DefaultContractResolver
		{
			protected override List<MemberInfo> GetSerializableMembers(Type objectType) {
				var members = new List<MemberInfo>();
				for (Type t = objectType; t != null && t != typeof(object) && t != typeof(Object); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						if (f.IsNotSerialized) continue;
						if (f.IsPublic || f.IsDefined(typeof(SerializeField), true)) members.Add(f);
					}
				}
				return members;
			}
			/// <summary>Unity calls no constructor that takes arguments: such a class starts blank.</summary>
			protected override JsonObjectContract CreateObjectContract(Type objectType) {
				JsonObjectContract contract = base.CreateObjectContract(objectType);
				if (!objectType.IsValueType && !objectType.IsAbstract && objectType.GetConstructor(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null) == null) {
					contract.DefaultCreator = () => System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(objectType);
					contract.DefaultCreatorNonPublic = false;
				}
				return contract;
			}

			/// <summary>Only arrays and List&lt;T&gt; are JSON arrays; a game class is an object of its fields even when enumerable.</summary>
			protected override JsonContract CreateContract(Type objectType) {
				if (typeof(System.Collections.IEnumerable).IsAssignableFrom(objectType) && objectType.IsSerializable && objectType.Assembly != typeof(object).Assembly
					&& !objectType.IsArray && !(objectType.IsGenericType && objectType.GetGenericTypeDefinition() == typeof(List<>))) {
					return CreateObjectContract(objectType);
				}
				return base.CreateContract(objectType);
			}
			protected override JsonProperty CreateProperty(MemberInfo member, MemberSerialization memberSerialization) {
				JsonProperty p = base.CreateProperty(member, memberSerialization);
				p.Readable = p.Writable = true;
				if (typeof(Object).IsAssignableFrom(p.PropertyType)) p.Converter = new AssetReference();
				return p;
			}
		}

		/// <summary>
		/// A reference to another asset, as a data file in Resources writes it: the asset's
		/// Resources path, loaded when the file is read. References are never written.
		/// </summary>
		class AssetReference : JsonConverter
		{
			public override bool CanConvert(Type objectType) { return typeof(Object).IsAssignableFrom(objectType); }
			public override bool CanWrite { get { return false; } }
			public override object ReadJson(JsonReader reader, Type objectType, object existingValue, JsonSerializer serializer) {
				if (reader.TokenType == JsonToken.String) return Resources.Load((string)reader.Value, objectType);
				if (reader.TokenType == JsonToken.Null) return null;
				reader.Skip();
				return existingValue;
			}
			public override void WriteJson(JsonWriter writer, object value, JsonSerializer serializer) { throw new NotSupportedException(); }
		}

		static readonly JsonSerializerSettings settings = new JsonSerializerSettings {
			ContractResolver = new FieldResolver(),
			ObjectCreationHandling = ObjectCreationHandling.Replace,
		};

		public static T FromJson<T>(string json) { return JsonConvert.DeserializeObject<T>(json, settings); }
		public static void FromJsonOverwrite(string json, object objectToOverwrite) { JsonConvert.PopulateObject(json, objectToOverwrite, settings); }
	}
}

namespace UnityEngine
{
	public class AssetBundleCreateRequest : AsyncOperation
	{
		public AssetBundle assetBundle { get; internal set; }
	}

	/// <summary>A bundle holds what Resources can give by name: prefabs, data files and blank art.</summary>
	public class AssetBundle : Object
	{
		public static AssetBundleCreateRequest LoadFromFileAsync(string path) {
			var bundle = new AssetBundle { name = System.IO.Path.GetFileName(path) };
			return new AssetBundleCreateRequest { assetBundle = bundle, isDone = true };
		}

		public Object LoadAsset(string name, Type type) { return Resources.Load(name, type); }
		public void Unload(bool unloadAllLoadedObjects) {}
	}
}
