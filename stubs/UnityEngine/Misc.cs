// Stand-in for the Unity engine (UnityEngine): Time, Application (scene loads, OpenURL, Quit),
// AsyncOperation, Screen, SystemInfo, Debug (prints to standard output), PlayerPrefs (kept in the
// file the host names) and Input (touches, mouse position, keys, set by the host).
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text.RegularExpressions;

namespace UnityEngine
{
	public static class Time
	{
		// 60 frames a second; inside FixedUpdate deltaTime and time are the fixed step's, as in Unity.
		public static float deltaTime { get { return World.inFixed ? fixedDeltaTime : 1f / 60f; } }
		public static float fixedDeltaTime { get { return 0.02f; } }
		public static float time { get { return (float)(World.inFixed ? World.fixedSteps * 0.02 : World.frame / 60.0); } }
		public static int frameCount { get { return World.frame; } }
		public static float timeScale { get { return 1f; } }
	}

	public class AsyncOperation : YieldInstruction
	{
		internal string scene;
		public bool isDone { get; internal set; }
		public bool allowSceneActivation = true;
	}

	public static class Application
	{
		public static int targetFrameRate = -1;
		public static bool isEditor { get { return false; } }
		public static string loadedLevelName { get { return World.level; } }

		// The load happens at the end of the frame, once the async loads asked for before it are done.
		public static void LoadLevel(string name) { World.levelRequest = name; }

		// Loads at a frame's end once allowSceneActivation is true (one load per frame).
		public static AsyncOperation LoadLevelAsync(string name)
		{
			AsyncOperation op = new AsyncOperation { scene = name };
			World.loads.Add(op);
			return op;
		}

		public static void OpenURL(string url) { Console.WriteLine("[open url] " + url); }
		public static void Quit() { World.quit = true; }
	}

	public static class Screen
	{
		internal static int w = 1080, h = 1920;
		public static int width { get { return w; } }
		public static int height { get { return h; } }
	}

	public static class SystemInfo
	{
		internal static string model;
		public static string deviceModel { get { return model ?? "Stand-in device"; } }
	}

	public static class Debug
	{
		public static void Log(object message) { Console.WriteLine(message); }
		public static void LogError(object message) { Console.WriteLine("Error: " + message); }
	}

	// Values by key; unset keys read 0, 0.0 or "". With a file named, every change is written to it,
	// one key a line: key, a type letter and the value, tab-separated.
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, object> values = new Dictionary<string, object>();
		static string file;

		internal static void Open(string path)
		{
			values.Clear();
			file = path;
			if (path == null || !File.Exists(path)) return;
			foreach (string line in File.ReadAllLines(path))
			{
				string[] p = line.Split('\t');
				if (p.Length < 3) continue;
				string v = Regex.Replace(p[2], @"\\(.)", m => m.Groups[1].Value == "n" ? "\n" : m.Groups[1].Value == "t" ? "\t" : m.Groups[1].Value);
				values[p[0]] = p[1] == "i" ? int.Parse(v, CultureInfo.InvariantCulture) : p[1] == "f" ? (object)float.Parse(v, CultureInfo.InvariantCulture) : v;
			}
		}

		static T Get<T>(string key, T unset) { object v; return values.TryGetValue(key, out v) && v is T ? (T)v : unset; }
		static void Set(string key, object value) { values[key] = value; Save(); }

		public static int GetInt(string key, int defaultValue = 0) { return Get(key, defaultValue); }
		public static float GetFloat(string key, float defaultValue = 0f) { return Get(key, defaultValue); }
		public static string GetString(string key, string defaultValue = "") { return Get(key, defaultValue); }
		public static void SetInt(string key, int value) { Set(key, value); }
		public static void SetFloat(string key, float value) { Set(key, value); }
		public static void SetString(string key, string value) { Set(key, value ?? ""); }

		public static void Save()
		{
			if (file == null) return;
			File.WriteAllLines(file, values.Select(kv => kv.Key + "\t" + (kv.Value is int ? "i" : kv.Value is float ? "f" : "s") + "\t" +
				Convert.ToString(kv.Value is float ? ((float)kv.Value).ToString("R", CultureInfo.InvariantCulture) : kv.Value, CultureInfo.InvariantCulture)
					.Replace("\\", "\\\\").Replace("\n", "\\n").Replace("\t", "\\t")));
		}
	}

	public enum KeyCode { None = 0, Escape = 27 }

	public struct Touch
	{
		public Vector2 position;
	}

	public static class Input
	{
		static Touch[] touchList = new Touch[0];
		static Vector3 mouse;
		static HashSet<KeyCode> down = new HashSet<KeyCode>(), next = new HashSet<KeyCode>();

		public static Touch[] touches { get { return (Touch[])touchList.Clone(); } }
		public static Vector3 mousePosition { get { return mouse; } }
		public static bool GetKeyDown(KeyCode key) { return down.Contains(key); }

		internal static void SetTouch(Vector2? position)
		{
			touchList = position == null ? new Touch[0] : new[] { new Touch { position = position.Value } };
			if (position != null) mouse = position.Value;
		}

		internal static void PressKey(KeyCode key) { next.Add(key); }
		internal static void BeginFrame() { down = next; next = new HashSet<KeyCode>(); }
		internal static void EndFrame() { down.Clear(); }

		internal static void Reset()
		{
			touchList = new Touch[0];
			mouse = Vector3.zero;
			down.Clear();
			next.Clear();
		}
	}
}
