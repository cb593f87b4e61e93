// Stand-in for the Unity engine: Time, Input, Debug, Application, Screen, SystemInfo, Handheld
// and the attributes the game's classes carry.
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
	public static class Time
	{
		public static float deltaTime { get; private set; }
		public static float time { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static float unscaledTime { get; private set; }
		public static float timeScale { get; set; } = 1f;
		public static int frameCount { get; private set; }

		internal static void Advance(float step) {
			frameCount++;
			unscaledDeltaTime = step;
			unscaledTime += step;
			deltaTime = step * timeScale;
			time += deltaTime;
		}
		internal static void ResetClock() {
			deltaTime = time = unscaledDeltaTime = unscaledTime = 0f;
			timeScale = 1f;
			frameCount = 0;
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	/// <summary>The back key and the pointer come from the start's input lines.</summary>
	public static class Input
	{
		static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode>();
		static readonly HashSet<KeyCode> down = new HashSet<KeyCode>();

		public static Vector3 mousePosition { get; set; }

		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		/// <summary>The key counts as pressed down during the next frame.</summary>
		public static void PressKey(KeyCode key) { pressed.Add(key); }

		internal static void BeginFrame() {
			down.Clear();
			down.UnionWith(pressed);
			pressed.Clear();
		}
		internal static void Clear() { pressed.Clear(); down.Clear(); mousePosition = Vector3.zero; }
	}

	public static class Debug
	{
		/// <summary>
		/// Always true here, whereas Unity gives true only in the editor and in development builds.
		/// </summary>
		public static bool isDebugBuild { get { return true; } }
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogWarning(object message) { Console.WriteLine("Warning: " + message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
		/// <summary>
		/// The context object is ignored here, whereas Unity uses it to tie the message to that
		/// object in the editor.
		/// </summary>
		public static void LogError(object message, Object context) { LogError(message); }
		public static void LogException(Exception exception) {
			Console.WriteLine("Exception: " + exception);
		}
	}

	public enum RuntimePlatform { OSXEditor = 0, OSXPlayer = 1, WindowsPlayer = 2, WindowsEditor = 7, IPhonePlayer = 8, Android = 11, LinuxPlayer = 13 }
	public enum SystemLanguage { ChineseSimplified = 40, ChineseTraditional = 41, English = 10, French = 14, German = 15, Italian = 21, Japanese = 22, Korean = 23, Portuguese = 28, Russian = 30, Unknown = 42 }

	public static class Application
	{
		/// <summary>The one data folder: GAME_DATA_DIR, else a folder in the system temp dir.</summary>
		static string DataRoot {
			get {
				string root = Environment.GetEnvironmentVariable("GAME_DATA_DIR");
				if (string.IsNullOrEmpty(root)) root = Path.Combine(Path.GetTempPath(), "game-data");
				return root;
			}
		}
		static string Folder(string name) {
			string path = Path.Combine(DataRoot, name);
			Directory.CreateDirectory(path);
			return path;
		}

		public static string persistentDataPath { get { return Folder("persistent"); } }
		public static string temporaryCachePath { get { return Folder("cache"); } }
		public static string streamingAssetsPath { get { return Path.Combine(AppContext.BaseDirectory, "StreamingAssets"); } }
		/// <summary>
		/// The platform is fixed at Android, and the values around it are fixed too, where Unity
		/// reports the real device and the project's settings.
		/// </summary>
		public static RuntimePlatform platform { get { return RuntimePlatform.Android; } }
		public static bool isMobilePlatform { get { return true; } }
		public static bool isConsolePlatform { get { return false; } }
		public static string version { get { return "1.0.0"; } }
		public static SystemLanguage systemLanguage { get { return SystemLanguage.English; } }
		public static int targetFrameRate { get; set; }

		/// <summary>
		/// Unity's Quit shuts the player down; here it only sets QuitRequested.
		/// </summary>
		public static void Quit() { PlayerLoop.QuitRequested = true; }
		/// <summary>The address opens in another app: the game goes to the background, and the player comes back on the next frame.</summary>
		public static void OpenURL(string url) {
			Console.WriteLine("OpenURL: " + url);
			PlayerLoop.Pause(true);
			PlayerLoop.Schedule(0f, () => PlayerLoop.Pause(false));
		}
	}

	public static class Screen
	{
		/// <summary>
		/// Fixed size and dpi, where Unity reports the current screen.
		/// </summary>
		public static int width { get { return 1920; } }
		public static int height { get { return 1080; } }
		public static float dpi { get { return 320f; } }
	}

	public enum DeviceType { Unknown, Handheld, Console, Desktop }

	public static class SystemInfo
	{
		public static string deviceModel { get { return "Stand-in Device"; } }
		public static DeviceType deviceType { get { return DeviceType.Handheld; } }
		/// <summary>
		/// The same string on every run, where Unity gives an identifier particular to the device.
		/// </summary>
		public static string deviceUniqueIdentifier { get { return "stand-in-device-id"; } }
		public static int graphicsMemorySize { get { return 1024; } }
		public static int maxTextureSize { get { return 4096; } }
		public static int systemMemorySize { get { return 2048; } }
		public static string operatingSystem { get { return "Android OS"; } }
	}

	public enum FullScreenMovieControlMode { Full, Minimal, CancelOnInput, Hidden }
	public enum FullScreenMovieScalingMode { None, AspectFit, AspectFill, Fill }

	public static class Handheld
	{
		/// <summary>Nothing is played: the call returns as if the movie had ended.</summary>
		public static bool PlayFullScreenMovie(string path, Color bgColor, FullScreenMovieControlMode controlMode, FullScreenMovieScalingMode scalingMode) {
			Console.WriteLine("Movie: " + path);
			return true;
		}
	}

	//--- attributes
	[AttributeUsage(AttributeTargets.Field)] public sealed class SerializeField : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public sealed class HideInInspector : Attribute {}
	[AttributeUsage(AttributeTargets.Field)] public class PropertyAttribute : Attribute {}
	public sealed class TooltipAttribute : PropertyAttribute { public TooltipAttribute(string tooltip) {} }
	public sealed class RangeAttribute : PropertyAttribute { public RangeAttribute(float min, float max) {} }
	public sealed class HeaderAttribute : PropertyAttribute { public HeaderAttribute(string header) {} }
	[AttributeUsage(AttributeTargets.Class)] public sealed class ExecuteInEditMode : Attribute {}
	[AttributeUsage(AttributeTargets.Class)] public sealed class DisallowMultipleComponent : Attribute {}
	[AttributeUsage(AttributeTargets.Class)] public sealed class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) {} }
	[AttributeUsage(AttributeTargets.Method)] public sealed class ContextMenu : Attribute { public ContextMenu(string itemName) {} }
	[AttributeUsage(AttributeTargets.Class)]
	public sealed class CreateAssetMenuAttribute : Attribute
	{
		public string fileName { get; set; }
		public string menuName { get; set; }
		public int order { get; set; }
	}
	[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
	public sealed class RequireComponent : Attribute
	{
		public Type m_Type0, m_Type1, m_Type2;
		public RequireComponent(Type requiredComponent) { m_Type0 = requiredComponent; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; }
		public RequireComponent(Type requiredComponent, Type requiredComponent2, Type requiredComponent3) { m_Type0 = requiredComponent; m_Type1 = requiredComponent2; m_Type2 = requiredComponent3; }
	}
}
