// Stand-in for the Unity engine (UnityEngine): the host entry that does the player's part (frames,
// scenes, prefabs, screen, touches, keys and the app's going to the background) for the example and
// the tests.
using System;

namespace UnityEngine
{
	public static class Host
	{
		static bool paused;

		// Empties the world without calling any message; PlayerPrefs then read from prefsFile.
		public static void Reset(string prefsFile = null)
		{
			World.Reset();
			Input.Reset();
			Physics.Reset();
			SetScreen(1080, 1920);
			SystemInfo.model = null;
			paused = false;
			PlayerPrefs.Open(prefsFile);
		}

		public static void RegisterScene(string name, Action build) { World.scenes[name] = build; }
		public static void LoadScene(string name) { World.Load(name); }

		public static GameObject MarkPrefab(GameObject go)
		{
			go.asset = true;
			return go;
		}

		// In the background no frame runs.
		public static void Frame() { if (!paused) World.Frame(); }

		public static void Run(float seconds)
		{
			if (paused) return;
			int end = World.frame + Math.Max(1, (int)Math.Ceiling(seconds * 60f - 1e-3f));
			while (World.frame < end) World.Frame();
		}

		public static bool QuitRequested { get { return World.quit; } }

		public static void SetScreen(int width, int height)
		{
			Screen.w = width;
			Screen.h = height;
		}

		// What SystemInfo.deviceModel answers (null: the stand-in device).
		public static void SetDeviceModel(string model) { SystemInfo.model = model; }

		public static void SetTouch(Vector2? position) { Input.SetTouch(position); }
		public static void PressKey(KeyCode key) { Input.PressKey(key); }

		// Calls the message on every behaviour of every active scene object.
		public static void Broadcast(string message, object arg = null)
		{
			foreach (MonoBehaviour b in World.Behaviours()) if (!b.destroyed) Messages.Call(b, message, arg);
		}

		// The app goes to the background (true) or comes back.
		public static void Pause(bool pause)
		{
			paused = pause;
			Broadcast("OnApplicationPause", pause);
		}

		public static void Send(GameObject target, string message, object arg = null) { target.SendMessage(message, arg); }
	}
}
