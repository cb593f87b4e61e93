// Stand-in for the Unity engine: art, rendering, animation, particles, audio and 2D colliders as
// plain holders that keep what is set on them and draw or play nothing.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>Blank placeholders for art that is not here (sprites, textures, sounds, materials, skeletons).</summary>
	public static class Placeholder
	{
		public static bool IsArt(Type t) {
			return typeof(Sprite).IsAssignableFrom(t) || typeof(Texture).IsAssignableFrom(t) || typeof(AudioClip).IsAssignableFrom(t)
				|| typeof(Material).IsAssignableFrom(t) || typeof(Video.VideoClip).IsAssignableFrom(t) || typeof(Spine.Unity.SkeletonDataAsset).IsAssignableFrom(t);
		}

		/// <summary>
		/// Fills each null serialized reference that the code only displays through (UI and
		/// rendering components, objects, art) with a blank one, as a scene file would have it.
		/// </summary>
		public static void Fill(GameObject root) {
			foreach (MonoBehaviour mb in root.GetComponentsInChildren<MonoBehaviour>(true)) {
				if (mb.GetType().Assembly == typeof(Object).Assembly) continue;
				foreach (System.Reflection.FieldInfo f in Cloner.SerializedFields(mb.GetType())) {
					if (f.GetValue(mb) is Object o && o != null) continue;
					Type t = f.FieldType;
					if (IsArt(t)) f.SetValue(mb, Make(t, f.Name));
					else if (t == typeof(GameObject)) f.SetValue(mb, Prefabs.NewChild(mb.gameObject, f.Name));
					else if (typeof(Component).IsAssignableFrom(t) && t.Assembly == typeof(Object).Assembly && !t.IsAbstract) {
						GameObject child = Prefabs.NewChild(mb.gameObject, f.Name, typeof(RectTransform).IsAssignableFrom(t));
						f.SetValue(mb, t == typeof(Transform) || t == typeof(RectTransform) ? child.transform : child.AddComponent(t));
					}
				}
			}
		}

		public static Object Make(Type type, string name) {
			Object art;
			if (typeof(Sprite).IsAssignableFrom(type)) art = Sprite.Create(new Texture2D(1, 1), new Rect(0f, 0f, 1f, 1f), new Vector2(0.5f, 0.5f));
			else if (typeof(Material).IsAssignableFrom(type)) art = new Material();
			else art = (Object)Activator.CreateInstance(type, true);
			art.name = name;
			return art;
		}
	}

	public class Texture : Object
	{
		public virtual int width { get; set; } = 1;
		public virtual int height { get; set; } = 1;
	}

	public enum FilterMode { Point, Bilinear, Trilinear }
	public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }

	public class Texture2D : Texture
	{
		Color[] pixels;

		public Texture2D(int width, int height) : this(width, height, TextureFormat.RGBA32, false) {}
		public Texture2D(int width, int height, TextureFormat format, bool mipChain) {
			this.width = width;
			this.height = height;
			pixels = new Color[Math.Max(1, width * height)];
		}
		Texture2D() : this(1, 1) {}

		public Texture2D(int width, int height, TextureFormat format, bool mipChain, bool linear) : this(width, height, format, mipChain) {}
		public int anisoLevel { get; set; }

		public Color GetPixel(int x, int y) { return pixels[Mathf.Clamp(y, 0, height - 1) * width + Mathf.Clamp(x, 0, width - 1)]; }
		public Color GetPixelBilinear(float u, float v) { return GetPixel((int)(u * width), (int)(v * height)); }
		public void SetPixel(int x, int y, Color c) { pixels[y * width + x] = c; }
		public void SetPixels(Color[] colors) { pixels = (Color[])colors.Clone(); }
		public bool Resize(int w, int h) { width = w; height = h; pixels = new Color[Math.Max(1, w * h)]; return true; }
		public void Apply() {}
		public void Apply(bool updateMipmaps) {}
		/// <summary>
		/// Copies nothing in this stub; Unity reads pixels from the active render target into the
		/// texture.
		/// </summary>
		public void ReadPixels(Rect source, int destX, int destY) {}
		/// <summary>Keeps the bytes; nothing is decoded.</summary>
		public bool LoadImage(byte[] data) { encoded = data; return data != null && data.Length > 0; }
		/// <summary>
		/// Unity encodes the texture's pixels; this stub returns the bytes last given to LoadImage,
		/// or a fixed short array when there are none.
		/// </summary>
		public byte[] EncodeToPNG() { return encoded ?? new byte[] { 0x89, 0x50, 0x4E, 0x47 }; }
		public byte[] EncodeToJPG() { return EncodeToPNG(); }
		byte[] encoded;
	}

	public class Sprite : Object
	{
		public Texture2D texture { get; private set; }
		public Rect rect { get; private set; }
		public Vector2 pivot { get; private set; }
		/// <summary>
		/// Unity's sprite bounds follow the pixelsPerUnit given to Create and the pivot; this stub
		/// always divides by 100, centres on zero, and its Create overload drops pixelsPerUnit.
		/// </summary>
		public Bounds bounds { get { return new Bounds(Vector3.zero, new Vector3(rect.width / 100f, rect.height / 100f, 0f)); } }

		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) { return new Sprite { texture = texture, rect = rect, pivot = pivot, name = texture?.name }; }
		public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) { return Create(texture, rect, pivot); }
	}

	public class Material : Object
	{
		readonly Dictionary<string, object> properties = new Dictionary<string, object>();

		public Material(Material source) { color = source.color; mainTexture = source.mainTexture; foreach (var p in source.properties) properties[p.Key] = p.Value; }
		internal Material() {}

		public Color color { get; set; } = Color.white;
		public Texture mainTexture { get; set; }

		public void SetFloat(string name, float value) { properties[name] = value; }
		public float GetFloat(string name) { return properties.TryGetValue(name, out object v) ? (float)v : 0f; }
		public void SetColor(string name, Color value) { properties[name] = value; }
		public void SetTexture(string name, Texture value) { properties[name] = value; }
		public void SetVector(string name, Vector4 value) { properties[name] = value; }
		public void SetTextureScale(string name, Vector2 value) { properties[name + "_ST"] = value; }
		public void SetTextureOffset(string name, Vector2 value) { properties[name + "_Offset"] = value; }
		public Vector2 mainTextureOffset { get { return GetTextureOffset("_MainTex"); } set { SetTextureOffset("_MainTex", value); } }
		public Vector2 GetTextureOffset(string name) { return properties.TryGetValue(name + "_Offset", out object v) ? (Vector2)v : Vector2.zero; }
	}

	public class Renderer : Component
	{
		Material sharedMat;
		Material instanceMat;

		public bool enabled { get; set; } = true;
		public int sortingOrder { get; set; }
		/// <summary>
		/// Unity gives the world box of the drawn mesh; here it is always a unit box at the
		/// object's position.
		/// </summary>
		public Bounds bounds { get { return new Bounds(transform.position, Vector3.one); } }

		/// <summary>The first read makes an instance of the shared material, as Unity does.</summary>
		public Material material {
			get {
				if (instanceMat == null) instanceMat = sharedMat == null ? new Material() : new Material(sharedMat);
				return instanceMat;
			}
			set { instanceMat = value; }
		}
		public Material[] materials { get { return new[] { material }; } set { if (value.Length > 0) material = value[0]; } }
		/// <summary>
		/// Unity counts a renderer as visible only when some camera sees it; here being enabled and
		/// active in the hierarchy is enough.
		/// </summary>
		public bool isVisible { get { return enabled && gameObject.activeInHierarchy; } }
	}

	public class SpriteRenderer : Renderer
	{
		public Sprite sprite { get; set; }
		public Color color { get; set; } = Color.white;
		public Vector2 size { get; set; } = Vector2.one;
	}

	public class MeshRenderer : Renderer {}

	public class Camera : Behaviour
	{
		/// <summary>The first enabled camera tagged MainCamera.</summary>
		public static Camera main {
			get {
				// Unlike Unity, this stub does not check whether the tagged object's camera is
				// enabled.
				GameObject go = GameObject.FindGameObjectWithTag("MainCamera");
				return go == null ? null : go.GetComponent<Camera>();
			}
		}
		public float aspect { get { return (float)Screen.width / Screen.height; } }
		public Rect rect { get; set; } = new Rect(0f, 0f, 1f, 1f);

		/// <summary>Screen and world coordinates are the same plane here.</summary>
		public Vector3 ScreenToWorldPoint(Vector3 position) { return position; }
		public Vector3 WorldToScreenPoint(Vector3 position) { return position; }
		public Vector3 WorldToViewportPoint(Vector3 position) { return new Vector3(position.x / Screen.width, position.y / Screen.height, position.z); }
	}

	public class Canvas : Behaviour
	{
		public Camera worldCamera { get; set; }
		public int sortingOrder { get; set; }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha { get; set; } = 1f;
		public bool interactable { get; set; } = true;
	}

	public class ParticleSystem : Component
	{
		public Color startColor { get; set; } = Color.white;
		public float time { get; set; }
		public bool isPlaying { get; private set; }
		public void Play() { isPlaying = true; }
		public void Play(bool withChildren) { isPlaying = true; }
		public void Stop() { isPlaying = false; }
		public void Stop(bool withChildren) { isPlaying = false; }
		public void Pause() { isPlaying = false; }
		public void Clear() {}
	}

	public class ParticleSystemRenderer : Renderer {}

	public class Animator : Behaviour
	{
		readonly Dictionary<string, object> parameters = new Dictionary<string, object>();
		/// <summary>Triggers set so far, in order, for whoever checks what played.</summary>
		public readonly List<string> triggers = new List<string>();

		public float speed { get; set; } = 1f;

		public void SetTrigger(string name) { triggers.Add(name); }
		public void SetBool(string name, bool value) { parameters[name] = value; }
		public void SetFloat(string name, float value) { parameters[name] = value; }
		public float GetFloat(string name) { return parameters.TryGetValue(name, out object v) ? (float)v : 0f; }
		/// <summary>
		/// Unity switches to the state; here the name is only appended to triggers, mixed in with
		/// trigger names.
		/// </summary>
		public void Play(string stateName) { triggers.Add(stateName); }
		public void Play(string stateName, int layer, float normalizedTime) { triggers.Add(stateName); }
	}

	public class AudioClip : Object
	{
		/// <summary>
		/// Always one second here; Unity gives the clip's real length.
		/// </summary>
		public float length { get { return 1f; } }
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip { get; set; }
		public float volume { get; set; } = 1f;
		public bool loop { get; set; }
		public bool mute { get; set; }
		public float time { get; set; }
		public bool isPlaying { get; private set; }

		public void Play() { isPlaying = true; }
		/// <summary>
		/// Plays and records nothing and leaves isPlaying unchanged; Unity plays the clip once
		/// alongside whatever is already playing.
		/// </summary>
		public void PlayOneShot(AudioClip clip) {}
		public void PlayOneShot(AudioClip clip, float volumeScale) {}
		public void Stop() { isPlaying = false; }
		public void Pause() { isPlaying = false; }
	}

	[Serializable]
	public struct Keyframe
	{
		public float time, value;
		public Keyframe(float time, float value) { this.time = time; this.value = value; }
	}

	[Serializable]
	public class AnimationCurve
	{
		public Keyframe[] keys = new Keyframe[0];
		public AnimationCurve() {}
		AnimationCurve(params Keyframe[] keys) { this.keys = keys; }
		public static AnimationCurve Linear(float t0, float v0, float t1, float v1) { return new AnimationCurve(new Keyframe(t0, v0), new Keyframe(t1, v1)); }

		/// <summary>Linear between keys; an empty curve is 0, as in Unity.</summary>
		public float Evaluate(float time) {
			if (keys == null || keys.Length == 0) return 0f;
			if (time <= keys[0].time) return keys[0].value;
			for (int i = 1; i < keys.Length; i++) {
				// Unity interpolates with each key's tangents; this stub draws a straight line
				// between keys, so curved keys give other values.
				if (time <= keys[i].time) {
					float span = keys[i].time - keys[i - 1].time;
					float t = span <= 0f ? 1f : (time - keys[i - 1].time) / span;
					return keys[i - 1].value + (keys[i].value - keys[i - 1].value) * t;
				}
			}
			return keys[keys.Length - 1].value;
		}
	}

	public class Collider2D : Behaviour
	{
		public Vector2 offset { get; set; }
		public virtual Bounds bounds { get { return new Bounds(transform.position + (Vector3)offset, Vector3.one); } }
		public bool OverlapPoint(Vector2 point) { return bounds.Contains(new Vector3(point.x, point.y, bounds.center.z)); }
	}

	public class BoxCollider2D : Collider2D
	{
		public Vector2 size { get; set; } = Vector2.one;
		public override Bounds bounds {
			get {
				Vector3 s = transform.lossyScale;
				// Unity's bounds enclose the rotated box; this stub ignores rotation, so
				// OverlapPoint tests an unrotated box where Unity tests the collider's real shape.
				return new Bounds(transform.position + (Vector3)offset, new Vector3(size.x * Mathf.Abs(s.x), size.y * Mathf.Abs(s.y), 1f));
			}
		}
	}
}

namespace UnityEngine.Video
{
	public class VideoClip : Object {}
}
