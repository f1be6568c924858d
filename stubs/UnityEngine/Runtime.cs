// Stand-in for the Unity engine's runtime services (UnityEngine): time, input, screen, application,
// PlayerPrefs, layers, resources and attributes, plus the Host that plays the engine for the start
// and the tests. Not Unity.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	/// <summary>
	/// The stand-in's own host API, not Unity's: builds scenes, runs frames and feeds input.
	/// </summary>
	public static class Host
	{
		/// <summary>Unscaled seconds of one frame.</summary>
		const float frameTime = 1f / 30f;

		/// <summary>What builds each scene by name, as the scene file would hold it.</summary>
		public static Dictionary<string, Action> Scenes = new Dictionary<string, Action>();

		/// <summary>Scene names by build index.</summary>
		public static List<string> BuildScenes = new List<string>();

		/// <summary>A fresh world: no objects, no saved prefs, time 0, no input, plug-ins as new.</summary>
		public static void Reset()
		{
			Engine.Reset();
			Scenes.Clear();
			BuildScenes.Clear();
			Time.Reset();
			Input.Reset();
			PlayerPrefs.DeleteAll();
			Application.Reset();
			Screen.width = 480;
			Screen.height = 800;
			Screen.sleepTimeout = 0;
			Random.InitState(0);
			Microphone.Reset();
			SceneManagement.SceneManager.Reset();
			Resources.cache.Clear();
			UnityEngine.Advertisements.Advertisement.Reset();
			GoogleMobileAd.Reset();
			AndroidNativeUtility.Reset();
			UM_ShareUtility.shared.Clear();
		}

		/// <summary>Loads a scene at once, as the engine loads the first one.</summary>
		public static void Open(string scene) { SceneManagement.SceneManager.Load(scene); }

		public static void Frame() { Engine.Frame(frameTime); }

		/// <summary>Runs frames until that much unscaled time has passed.</summary>
		public static void Run(float seconds)
		{
			for (int frames = Math.Max(1, (int)Math.Round(seconds / frameTime)); frames > 0; frames--) Frame();
		}

		public static void Pointer(float x, float y) { Input.mousePosition = new Vector3(x, y, 0); }

		/// <summary>The mouse button goes down on the next frame.</summary>
		public static void Press() { Input.pressed = true; }

		public static void Release() { Input.released = true; }

		public static void Key(KeyCode key) { Input.keys.Add(key); }

		/// <summary>Runs an action at the start of the next frame.</summary>
		internal static void Later(Action action) { Engine.later.Add(action); }

		/// <summary>Runs a tick at the start of every frame until it returns false.</summary>
		internal static void EveryFrame(Func<bool> tick) { Engine.tickers.Add(tick); }
	}

	public static class Time
	{
		public static float time { get { return (float)timeAsDouble; } }
		public static double timeAsDouble { get; private set; }
		public static float deltaTime { get; private set; }
		public static float unscaledDeltaTime { get; private set; }
		public static int frameCount { get; private set; }
		public static float timeScale = 1f;

		internal static void Advance(float unscaled)
		{
			frameCount++;
			unscaledDeltaTime = unscaled;
			deltaTime = unscaled * timeScale;
			timeAsDouble += deltaTime;
		}

		internal static void Reset()
		{
			timeAsDouble = deltaTime = unscaledDeltaTime = 0;
			frameCount = 0;
			timeScale = 1f;
		}
	}

	public enum KeyCode { Escape }

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool pressed, released, held, down, up;
		internal static HashSet<KeyCode> keys = new HashSet<KeyCode>(), keysDown = new HashSet<KeyCode>();

		public static bool GetMouseButtonDown(int button) { return button == 0 && down; }
		public static bool GetMouseButtonUp(int button) { return button == 0 && up; }
		public static bool GetMouseButton(int button) { return button == 0 && held; }
		public static bool GetKeyDown(KeyCode key) { return keysDown.Contains(key); }

		internal static void BeginFrame()
		{
			down = pressed;
			up = released;
			held = (held || pressed) && !released;
			pressed = released = false;
			keysDown = keys;
			keys = new HashSet<KeyCode>();
		}

		internal static void Reset()
		{
			mousePosition = Vector3.zero;
			pressed = released = held = down = up = false;
			keys.Clear();
			keysDown.Clear();
		}
	}

	public static class Screen
	{
		public static int width = 480, height = 800;
		public static int sleepTimeout;
	}

	public static class SleepTimeout
	{
		public const int NeverSleep = -1;
	}

	public static class Application
	{
		public static string productName = "", identifier = "";
		public static int targetFrameRate = -1;

		/// <summary>The links asked to open, in order.</summary>
		public static List<string> openedUrls = new List<string>();
		public static bool quitRequested;

		public static void OpenURL(string url) { openedUrls.Add(url); }
		public static void Quit() { quitRequested = true; }

		internal static void Reset()
		{
			productName = identifier = "";
			targetFrameRate = -1;
			openedUrls.Clear();
			quitRequested = false;
		}
	}

	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();

		public static int GetInt(string key, int defaultValue = 0) { return values.TryGetValue(key, out object v) && v is int i ? i : defaultValue; }
		public static void SetInt(string key, int value) { values[key] = value; }
		public static string GetString(string key, string defaultValue = "") { return values.TryGetValue(key, out object v) && v is string s ? s : defaultValue; }
		public static void SetString(string key, string value) { values[key] = value; }
		public static bool HasKey(string key) { return values.ContainsKey(key); }
		public static void DeleteAll() { values.Clear(); }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void Log(object message, Object context) { Log(message); }
		public static void LogError(object message) { Console.Error.WriteLine(message); }
		public static void LogError(object message, Object context) { LogError(message); }
	}

	public struct LayerMask
	{
		static string[] layers;

		/// <summary>The layers that the project declares in ProjectSettings/TagManager.asset, by index.</summary>
		public static int NameToLayer(string layerName)
		{
			if (layers == null)
			{
				string path = Path.Combine(AppContext.BaseDirectory, "ProjectSettings", "TagManager.asset");
				layers = File.ReadAllLines(path).SkipWhile(l => l.Trim() != "layers:").Skip(1)
					.TakeWhile(l => l.TrimStart().StartsWith("-")).Select(l => l.Trim().TrimStart('-').Trim()).ToArray();
			}
			return Array.IndexOf(layers, layerName);
		}
	}

	public enum TextAnchor { UpperCenter, LowerCenter }

	[AttributeUsage(AttributeTargets.Field)] public class HeaderAttribute : Attribute { public HeaderAttribute(string header) { } }
	[AttributeUsage(AttributeTargets.Field)] public class TooltipAttribute : Attribute { public TooltipAttribute(string tooltip) { } }
	[AttributeUsage(AttributeTargets.Field)] public class SerializeField : Attribute { }
	[AttributeUsage(AttributeTargets.Field)] public class HideInInspector : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class ExecuteInEditMode : Attribute { }
	[AttributeUsage(AttributeTargets.Class)] public class AddComponentMenu : Attribute { public AddComponentMenu(string menuName) { } }

	public class Material : Object
	{
		public Color color = Color.white;
	}

	public class Texture : Object { }

	public class Sprite : Object { }

	public static class Resources
	{
		internal static readonly Dictionary<(string, Type), Object> cache = new Dictionary<(string, Type), Object>();

		/// <summary>The art is not here: a blank placeholder of the asked type, named after the path.</summary>
		public static Object Load(string path, Type systemTypeInstance)
		{
			if (cache.TryGetValue((path, systemTypeInstance), out Object found)) return found;
			Object asset;
			if (systemTypeInstance == typeof(GameObject)) asset = new GameObject(path) { asset = true };
			else if (systemTypeInstance == typeof(Object)) asset = new Object();
			else asset = (Object)Activator.CreateInstance(systemTypeInstance, true);
			asset.name = path;
			asset.asset = true;
			return cache[(path, systemTypeInstance)] = asset;
		}

		public static Object Load(string path) { return Load(path, typeof(Object)); }

		public static T Load<T>(string path) where T : Object { return (T)Load(path, typeof(T)); }
	}

	public class CanvasGroup : Behaviour
	{
		public float alpha = 1f;
	}
}
