// Engine stand-in: the frame loop, Time, Application, PlayerPrefs, Screen, Input, Debug and Resources; Host is the part a host program drives.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Text.Json;

namespace UnityEngine
{
	/// <summary>For the host program alone: loads a scene, runs frames, presses keys, sets the screen and the pointer.</summary>
	public static class Host
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Behaviour> behaviours = new List<Behaviour>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<(Type, string), MethodInfo> messages = new Dictionary<(Type, string), MethodInfo>();

		/// <summary>Every line that Debug printed since the scene loaded.</summary>
		public static readonly List<string> Log = new List<string>();
		/// <summary>How many exceptions the scripts threw since the scene loaded.</summary>
		public static int ErrorCount;
		/// <summary>Set by Application.Quit: the host ends the loop.</summary>
		public static bool QuitRequested;
		public static IEnumerable<GameObject> Objects => objects.Where(o => !o.destroyed).ToArray();

		/// <summary>Drops every object and resets time, input, the log and the random seed.</summary>
		public static void LoadScene(int seed)
		{
			foreach (GameObject o in objects.ToArray()) MarkDestroyed(o);
			objects.Clear();
			behaviours.Clear();
			coroutines.Clear();
			Camera.all.Clear();
			Log.Clear();
			ErrorCount = 0;
			QuitRequested = false;
			Application.targetFrameRate = -1;
			Time.timeScale = 1;
			Time.timeSinceLevelLoad = 0;
			Input.keys.Clear();
			Input.mousePosition = Vector3.zero;
			Random.Seed(seed);
		}

		public static void Frame()
		{
			Time.frameCount++;
			// deltaTime is fixed at timeScale divided by the target rate, or by 60 when no rate is
			// set, rather than measured as Unity does; at timeScale 0.5 and no target it is 0.5 /
			// 60.
			Time.deltaTime = Time.timeScale / (Application.targetFrameRate > 0 ? Application.targetFrameRate : 60);
			Time.timeSinceLevelLoad += Time.deltaTime;
			behaviours.RemoveAll(b => b.destroyed);
			Behaviour[] all = behaviours.ToArray();
			foreach (Behaviour b in all)
				if (Live(b) && !b.started)
				{
					b.started = true;
					Send(b, "Start");
				}
			foreach (Behaviour b in all)
				if (Live(b) && b.started) Send(b, "Update");
			// FixedUpdate runs exactly once per frame, right after Update, whereas Unity calls it
			// on its own fixed timestep, zero or more times per frame and before Update.
			foreach (Behaviour b in all)
				if (Live(b) && b.started) Send(b, "FixedUpdate");
			// Each coroutine resumes once per frame whatever it yielded, unlike Unity, which waits
			// on WaitForSeconds and similar instructions.
			foreach (Coroutine co in coroutines.ToArray())
				if (co.owner.destroyed || !co.owner.gameObject.activeInHierarchy || !Step(co))
					coroutines.Remove(co);
			Input.keys.Clear();
		}

		public static void PressKey(KeyCode key) => Input.keys.Add(key);
		public static void SetPointer(Vector3 position) => Input.mousePosition = position;

		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}

		/// <summary>The device pausing or resuming the app.</summary>
		public static void Pause(bool paused)
		{
			foreach (Behaviour b in behaviours.ToArray())
				if (Live(b)) Send(b, "OnApplicationPause", paused);
		}

		static bool Live(Behaviour b) => !b.destroyed && b.isEnabled && b.gameObject.activeInHierarchy;

		internal static bool Step(Coroutine co)
		{
			try { return co.routine.MoveNext(); }
			catch (Exception e) { Debug.LogException(e); return false; }
		}

		/// <summary>Calls a message method found by name at any access level, as Unity does; a script's exception is logged.</summary>
		internal static void Send(Behaviour b, string message, params object[] args)
		{
			Type type = b.GetType();
			if (!messages.TryGetValue((type, message), out MethodInfo method))
			{
				for (Type t = type; method == null && t != typeof(Behaviour); t = t.BaseType)
					method = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(m => m.Name == message && m.GetParameters().Length == args.Length);
				messages[(type, message)] = method;
			}
			if (method == null) return;
			try { method.Invoke(b, args); }
			catch (TargetInvocationException e) { Debug.LogException(e.InnerException); }
		}

		internal static void Activate(Component c)
		{
			if (!(c is Behaviour b) || b.destroyed) return;
			if (!b.awoken)
			{
				b.awoken = true;
				Send(b, "Awake");
				if (b.isEnabled && !b.onEnableSent && b.gameObject.activeInHierarchy)
				{
					b.onEnableSent = true;
					Send(b, "OnEnable");
				}
				Send(b, "OnApplicationPause", false);
			}
			else if (b.isEnabled && !b.onEnableSent)
			{
				b.onEnableSent = true;
				Send(b, "OnEnable");
			}
		}

		internal static void Deactivate(Component c)
		{
			if (c is Behaviour b && b.onEnableSent)
			{
				b.onEnableSent = false;
				Send(b, "OnDisable");
			}
		}

		/// <summary>Awake and OnEnable, or OnDisable, for an object and the children that follow it.</summary>
		internal static void Propagate(GameObject o, bool activating)
		{
			foreach (Component c in o.components.ToArray())
				if (activating) Activate(c);
				else Deactivate(c);
			foreach (Transform child in o.transform.children.ToArray())
				if (child.gameObject.activeSelf) Propagate(child.gameObject, activating);
		}

		/// <summary>
		/// Destruction takes effect at once and no OnDestroy is sent, unlike Unity, which defers it
		/// to the end of the frame and calls OnDestroy.
		/// </summary>
		internal static void Destroy(Object obj)
		{
			GameObject o = obj as GameObject;
			if (o == null)
			{
				if (obj is Component c && !(c is Transform))
				{
					Deactivate(c);
					c.destroyed = true;
					c.gameObject.components.Remove(c);
				}
				return;
			}
			if (o.activeInHierarchy) Propagate(o, false);
			MarkDestroyed(o);
			o.transform.parent = null;
		}

		static void MarkDestroyed(GameObject o)
		{
			o.destroyed = true;
			foreach (Component c in o.components) c.destroyed = true;
			foreach (Transform child in o.transform.children) MarkDestroyed(child.gameObject);
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; } = 1f / 60;
		public static float timeSinceLevelLoad { get; internal set; }
		public static int frameCount { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public static class Application
	{
		public static int targetFrameRate { get; set; } = -1;
		/// <summary>Unity's default for a new project; nothing changes it.</summary>
		public static string bundleIdentifier => "com.Company.ProductName";
		public static bool isPlaying => true;
		public static bool isEditor => false;

		/// <summary>Where Unity keeps a Linux player's data: ~/.config/unity3d/Company/ProductName.</summary>
		public static string persistentDataPath
		{
			get
			{
				string path = Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.UserProfile), ".config", "unity3d", "Company", "ProductName");
				Directory.CreateDirectory(path);
				return path;
			}
		}

		public static void Quit() => Host.QuitRequested = true;
		/// <summary>
		/// Only logs the address, where Unity opens it.
		/// </summary>
		public static void OpenURL(string url) => Debug.Log("OpenURL: " + url);
	}

	/// <summary>Kept in memory and written to prefs.json under persistentDataPath by Save.</summary>
	public static class PlayerPrefs
	{
		class Store
		{
			public Dictionary<string, int> Ints { get; set; } = new Dictionary<string, int>();
			public Dictionary<string, string> Strings { get; set; } = new Dictionary<string, string>();
		}

		static Store store;
		static string FilePath => Path.Combine(Application.persistentDataPath, "prefs.json");
		static Store Prefs => store ??= File.Exists(FilePath) ? JsonSerializer.Deserialize<Store>(File.ReadAllText(FilePath)) : new Store();

		public static int GetInt(string key, int defaultValue = 0) => Prefs.Ints.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => Prefs.Ints[key] = value;
		public static string GetString(string key, string defaultValue = "") => Prefs.Strings.TryGetValue(key, out string v) ? v : defaultValue;
		public static void SetString(string key, string value) => Prefs.Strings[key] = value;
		public static void DeleteAll() => store = new Store();
		/// <summary>
		/// Changes stay in memory until Save is called; Unity also writes prefs to disk during
		/// OnApplicationQuit, which nothing does here.
		/// </summary>
		public static void Save() => File.WriteAllText(FilePath, JsonSerializer.Serialize(Prefs));
	}

	public static class Screen
	{
		public static int width { get; internal set; } = 1280;
		public static int height { get; internal set; } = 720;
	}

	public enum KeyCode { Escape = 27 }

	public static class Input
	{
		internal static readonly HashSet<KeyCode> keys = new HashSet<KeyCode>();
		public static Vector3 mousePosition { get; internal set; }
		public static bool GetKeyDown(KeyCode key) => keys.Contains(key);
	}

	public static class Debug
	{
		public static void Log(object message)
		{
			string line = message?.ToString();
			Host.Log.Add(line);
			Console.WriteLine(line);
		}

		public static void LogException(Exception exception)
		{
			Host.ErrorCount++;
			Host.Log.Add(exception.GetType().Name + ": " + exception.Message);
			Console.Error.WriteLine(exception);
		}
	}

	public static class Resources
	{
		/// <summary>Loads from the Resources folder that the build copies beside the game.</summary>
		public static T Load<T>(string path) where T : Object
		{
			// Only sprites are found, and only from .png or .jpg files beside the game; Unity
			// loads any asset type from the built Resources.
			string file = Path.Combine(AppContext.BaseDirectory, "Resources", path);
			if (typeof(T) == typeof(Sprite) && new[] { ".png", ".jpg" }.Any(ext => File.Exists(file + ext)))
				return (T)(Object)new Sprite { name = Path.GetFileName(path) };
			return null;
		}
	}
}
