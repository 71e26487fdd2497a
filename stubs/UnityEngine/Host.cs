// Stand-in for the engine (Unity): what the player itself does, for the console host and the
// tests. Scenes are builders, the clock ticks a fixed frame time, input is set from outside.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Host
	{
		public static Action<string> Log = Console.WriteLine;
		public static float FrameTime = 1f / 60;
		public static bool IsEditor { get; set; }
		public static string DataPath { get; set; } = ".";
		public static Vector3 MousePosition { get; set; }

		// Everything goes, kept objects and prefabs too; the clock, input and registries restart.
		public static void Reset()
		{
			Engine.Reset();
			Time.Reset();
			Input.Reset();
			GUI.ResetAll();
			Screen.fullScreen = Screen.lockCursor = false;
			AudioListener.volume = 1;
			MousePosition = new Vector3(0, 0, 0);
		}

		public static void RegisterScene(string name, Action build) { Engine.scenes[name] = build; }

		// Loads a registered scene at once (Application.LoadLevel waits for the end of the frame).
		public static void LoadScene(string name) { Engine.LoadLevel(name); }

		public static void RegisterBundle(string path, AssetBundle bundle) { Engine.bundles[Engine.LocalPath(path)] = bundle; }
		public static AssetBundle NewBundle(IDictionary<string, Object> assets)
		{
			return new AssetBundle { assets = new Dictionary<string, Object>(assets), loaded = true };
		}

		// A prefab: an object outside the scene (no messages, kept across loads) to Instantiate.
		// Objects parented under it become part of it.
		public static GameObject Prefab(string name, params Type[] components)
		{
			Engine.buildingPrefab = true;
			try { return new GameObject(name, components); }
			finally { Engine.buildingPrefab = false; }
		}

		// A ScriptableObject asset: filled in, then loaded (OnEnable), as the engine loads assets.
		public static T Asset<T>(Action<T> fill) where T : ScriptableObject
		{
			var so = (T)Object.New(typeof(T));
			so.name = typeof(T).Name;
			fill?.Invoke(so);
			Engine.Send(so, "OnEnable");
			return so;
		}

		public static void Step() { Engine.Frame(FrameTime); }
		public static void Run(float seconds)
		{
			for (int n = (int)Math.Ceiling(seconds / FrameTime - 1e-4); n > 0; n--) Step();
		}

		public static void SetMouseButton(int button, bool down) { Input.Set(-1 - button, down); }
		public static void SetKey(KeyCode key, bool down) { Input.Set((int)key, down); }
		public static void Type(string text) { Input.pendingTyped += text; }
	}
}
