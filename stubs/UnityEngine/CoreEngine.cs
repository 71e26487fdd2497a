// Stand-in for the engine (Unity): the player loop (script messages, coroutines, destruction,
// level loads), Time, Input, Screen, Application, Debug, yield instructions, WWW and AssetBundle.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

namespace UnityEngine
{
	internal static class Engine
	{
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<(Object, float)> destroyQueue = new List<(Object, float)>();
		internal static readonly List<Coroutine> routines = new List<Coroutine>();
		internal static readonly Dictionary<string, Action> scenes = new Dictionary<string, Action>();
		internal static readonly Dictionary<string, AssetBundle> bundles = new Dictionary<string, AssetBundle>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		static readonly List<Component> deferred = new List<Component>();
		internal static bool buildingPrefab;
		internal static string pendingLevel;
		static int loading;

		// The most derived method of that name with at most one parameter, public or not.
		internal static MethodInfo Method(Type type, string name)
		{
			MethodInfo found;
			if (methods.TryGetValue((type, name), out found)) return found;
			for (Type t = type; found == null && t != null && t != typeof(MonoBehaviour); t = t.BaseType)
				foreach (MethodInfo m in t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					if (m.Name == name && m.GetParameters().Length <= 1 && (found == null || m.GetParameters().Length < found.GetParameters().Length)) found = m;
			return methods[(type, name)] = found;
		}

		internal static string LocalPath(string url)
		{
			string p = url.StartsWith("file://") ? url.Substring(7) : url;
			return p.Contains("://") ? p : Path.GetFullPath(p);
		}

		// The script's frames only, without the engine's reflection frames.
		internal static void LogException(Exception e)
		{
			var lines = new List<string>(e.ToString().Split('\n'));
			lines.RemoveAll(l => l.Contains(" System.Reflection.") || l.Contains(" UnityEngine.Engine."));
			Debug.LogError(string.Join("\n", lines));
		}

		// An exception in a script is logged, as the engine's console does, and the loop goes on.
		static object Call(object target, MethodInfo m, object arg)
		{
			try { return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 1 ? new[] { arg } : null, null); }
			catch (Exception e) { LogException(e); return null; }
		}

		internal static bool Send(object target, string name, object arg = null)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m != null) Call(target, m, arg);
			return m != null;
		}

		internal static void Message(IEnumerable<GameObject> targets, string name, object arg, SendMessageOptions options)
		{
			bool received = false;
			foreach (GameObject go in targets)
				if (go.active)
					foreach (Component c in go.components.ToArray())
						if (c is MonoBehaviour && !c.destroyed) received |= Send(c, name, arg);
			if (!received && options == SendMessageOptions.RequireReceiver) Debug.LogError("SendMessage " + name + " has no receiver!");
		}

		// Awake (once) then OnEnable for scripts on active objects; held back while a level is built.
		internal static void Awaken(List<Component> list)
		{
			if (loading > 0) { deferred.AddRange(list); return; }
			foreach (Component c in list)
			{
				if (!(c is MonoBehaviour m) || m.destroyed || !m.gameObject.active || m.gameObject.asset) continue;
				if (!m.awoken) { m.awoken = true; Send(m, "Awake"); }
				if (m.mEnabled && !m.destroyed && m.gameObject.active) Send(m, "OnEnable");
			}
		}

		static List<MonoBehaviour> Behaviours()
		{
			var list = new List<MonoBehaviour>();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.asset && go.active)
					foreach (Component c in go.components)
						if (c is MonoBehaviour m && !m.destroyed && m.awoken) list.Add(m);
			return list;
		}

		static bool Live(MonoBehaviour m) { return !m.destroyed && m.mEnabled && m.gameObject.active; }

		static void Pass(string message)
		{
			foreach (MonoBehaviour m in Behaviours())
				if (m.started && Live(m)) Send(m, message);
		}

		static void StartPass()
		{
			foreach (MonoBehaviour m in Behaviours())
				if (!m.started && Live(m))
				{
					m.started = true;
					MethodInfo s = Method(m.GetType(), "Start");
					if (s != null && Call(m, s, null) is IEnumerator e) Start(m, e, "Start");
				}
		}

		internal static Coroutine Start(MonoBehaviour owner, IEnumerator routine, string name)
		{
			if (!owner.gameObject.active)
			{
				Debug.LogError("Coroutine couldn't be started because the the game object '" + owner.name + "' is inactive!");
				return null;
			}
			var c = new Coroutine { owner = owner, name = name, routine = routine };
			routines.Add(c);
			Advance(c);
			return c;
		}

		static void Advance(Coroutine c)
		{
			bool more;
			try { more = c.routine.MoveNext(); }
			catch (Exception e) { LogException(e); more = false; }
			if (!more) c.done = true;
			if (c.done) return;
			object y = c.routine.Current;
			c.frame = Time.frameCount;
			c.wait = y is IEnumerator e2 ? Start(c.owner, e2, null) : y;
			if (y is WaitForSeconds w) c.until = Time.time + w.seconds;
		}

		static bool Ready(Coroutine c)
		{
			if (c.frame >= Time.frameCount) return false;
			if (c.wait is WaitForSeconds) return Time.time >= c.until;
			if (c.wait is Coroutine inner) return inner.done;
			if (c.wait is WWW www) return www.isDone;
			return true;
		}

		static void RunCoroutines()
		{
			foreach (Coroutine c in routines.ToArray())
			{
				if (c.done) continue;
				if (c.owner.destroyed || !c.owner.gameObject.active) { c.done = true; continue; }
				if (Ready(c)) Advance(c);
			}
			routines.RemoveAll(c => c.done);
		}

		internal static void StopCoroutines(MonoBehaviour owner, string name)
		{
			foreach (Coroutine c in routines) if (c.owner == (object)owner && (name == null || c.name == name)) c.done = true;
		}
		internal static void StopCoroutines(GameObject go)
		{
			foreach (Coroutine c in routines) if (c.owner.gameObject == (object)go) c.done = true;
		}

		internal static void DestroyNow(Object o)
		{
			if (o == null) return;
			if (o is GameObject go)
			{
				if (go.asset && !resetting) { Debug.LogError("Destroying assets is not permitted to avoid data loss."); return; }
				Transform t = go.transform;
				t.mParent?.children.Remove(t);
				t.mParent = null;
				DestroyTree(go);
			}
			else if (o is Transform) Debug.LogError("Can't destroy Transform component of '" + o.name + "'.");
			else if (o is Component c) DestroyComponent(c);
			else
			{
				if (o is ScriptableObject) { Send(o, "OnDisable"); Send(o, "OnDestroy"); }
				o.destroyed = true;
			}
		}

		static void DestroyTree(GameObject go)
		{
			foreach (Component c in go.components.ToArray()) if (!(c is Transform)) DestroyComponent(c);
			foreach (Transform child in go.transform.children.ToArray()) DestroyTree(child.gameObject);
			go.transform.destroyed = true;
			go.destroyed = true;
			objects.Remove(go);
		}

		static void DestroyComponent(Component c)
		{
			if (c.destroyed) return;
			if (c is MonoBehaviour m)
			{
				StopCoroutines(m, null);
				if (m.awoken && m.mEnabled && m.gameObject.active) Send(m, "OnDisable");
				if (m.awoken) Send(m, "OnDestroy");
			}
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		internal static bool resetting;

		internal static void Reset()
		{
			resetting = true;
			foreach (GameObject go in objects.ToArray()) if (go.transform.mParent == null) DestroyNow(go);
			objects.Clear();
			resetting = false;
			destroyQueue.Clear(); routines.Clear(); scenes.Clear(); bundles.Clear(); deferred.Clear();
			pendingLevel = null;
			Application.mLevel = "";
			loading = 0;
		}

		internal static void LoadLevel(string name)
		{
			if (!scenes.ContainsKey(name)) { Debug.LogError("Level '" + name + "' (-1) couldn't be loaded because it has not been added to the build settings."); return; }
			Host.Log("[level] " + name);
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.asset && !go.kept && go.transform.mParent == null) DestroyNow(go);
			Application.mLevel = name;
			loading++;
			try { scenes[name](); }
			catch (Exception e) { LogException(e); }
			finally { loading--; }
			var list = new List<Component>(deferred);
			deferred.Clear();
			Awaken(list);
		}

		// One frame of the player loop.
		internal static void Frame(float dt)
		{
			Time.Advance(dt);
			Input.BeginFrame();
			StartPass();
			// OnGUI gets only input events and a final Repaint, with no Layout events, and the
			// input events run before Update; in Unity a Layout event comes before each event and
			// every OnGUI call comes after LateUpdate.
			GuiPasses(new List<(int, Vector2)>(Input.frameEvents));
			while (Time.mFixedTime + Time.mFixed <= Time.mTime)
			{
				Time.mFixedTime += Time.mFixed;
				Time.inFixed = true;
				try
				{
					Pass("FixedUpdate");
					Physics.Simulate(Time.mFixed);
				}
				catch (Exception e) { LogException(e); }
				finally { Time.inFixed = false; }
			}
			StartPass();
			Pass("Update");
			RunCoroutines();
			foreach (GameObject go in objects.ToArray())
				if (!go.destroyed && !go.asset && go.active)
					foreach (Component c in go.components.ToArray())
						if (!c.destroyed)
							try { c.EngineTick(); } catch (Exception e) { LogException(e); }
			Pass("LateUpdate");
			if (Application.isEditor) Pass("OnDrawGizmos"); // the editor's scene view draws the gizmos
			GuiPasses(new List<(int, Vector2)> { (GUI.Repaint, new Vector2()) });
			for (int n = 0; n < 10 && destroyQueue.Exists(d => d.Item2 <= Time.mTime); n++)
			{
				var due = destroyQueue.FindAll(d => d.Item2 <= Time.mTime);
				destroyQueue.RemoveAll(d => d.Item2 <= Time.mTime);
				foreach (var (o, _) in due) DestroyNow(o);
			}
			if (pendingLevel != null)
			{
				string level = pendingLevel;
				pendingLevel = null;
				LoadLevel(level);
			}
		}

		// OnGUI once per event (front to back by GUI.depth): input events before Update, so scripts
		// read a click in that frame's Update, and Repaint after LateUpdate.
		static void GuiPasses(List<(int, Vector2)> events)
		{
			foreach (var (type, pos) in events)
			{
				var list = Behaviours().FindAll(m => m.started && Method(m.GetType(), "OnGUI") != null);
				list.Sort((a, b) => a.guiDepth.CompareTo(b.guiDepth));
				GUI.Begin(type, pos);
				foreach (MonoBehaviour m in list)
				{
					if (!Live(m)) continue;
					GUI.Reset(m.guiDepth);
					Send(m, "OnGUI");
					m.guiDepth = GUI.depth;
				}
			}
		}
	}

	public class YieldInstruction {}

	public sealed class Coroutine : YieldInstruction
	{
		internal MonoBehaviour owner;
		internal string name;
		internal IEnumerator routine;
		internal bool done;
		internal object wait;
		internal float until;
		internal int frame;
	}

	public sealed class WaitForSeconds : YieldInstruction
	{
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}

	public static class Time
	{
		internal static float mTime, mDelta, mReal, mFixedTime, mScale = 1, mFixed = 0.02f;
		internal static int mFrame;
		internal static bool inFixed;

		// Inside FixedUpdate the engine reports the fixed clock and step.
		public static float time { get { return inFixed ? mFixedTime : mTime; } }
		public static float deltaTime { get { return inFixed ? mFixed : mDelta; } }
		public static float fixedDeltaTime { get { return mFixed; } }
		public static float realtimeSinceStartup { get { return mReal; } }
		public static int frameCount { get { return mFrame; } }
		public static float timeScale { get { return mScale; } set { mScale = Math.Max(0, value); } }

		internal static void Advance(float dt)
		{
			mFrame++;
			mReal += dt;
			// deltaTime is never capped, so a long dt gives an equally long step and as many
			// FixedUpdate calls as fit, unlike Unity, which limits a frame's deltaTime to
			// Time.maximumDeltaTime.
			mDelta = dt * mScale;
			mTime += mDelta;
		}

		internal static void Reset() { mTime = mDelta = mReal = mFixedTime = 0; mScale = 1; mFrame = 0; inFixed = false; }
	}

	public enum KeyCode
	{
		Escape = 27, Space = 32, A = 97, D = 100, K = 107, S = 115, W = 119,
		UpArrow = 273, DownArrow = 274, RightArrow = 275, LeftArrow = 276
	}

	public static class Input
	{
		// Keys by code, mouse buttons as -1 - button.
		internal static readonly HashSet<int> held = new HashSet<int>(), pendingDown = new HashSet<int>(), pendingUp = new HashSet<int>();
		static HashSet<int> down = new HashSet<int>(), up = new HashSet<int>();
		internal static readonly List<(int, Vector2)> pendingEvents = new List<(int, Vector2)>();
		internal static List<(int, Vector2)> frameEvents = new List<(int, Vector2)>();
		internal static string pendingTyped = "", typed = "";

		public static Vector3 mousePosition { get { return Host.MousePosition; } }
		public static bool GetMouseButton(int button) { return held.Contains(-1 - button); }
		public static bool GetMouseButtonDown(int button) { return down.Contains(-1 - button); }
		public static bool GetMouseButtonUp(int button) { return up.Contains(-1 - button); }
		public static bool GetKey(KeyCode key) { return held.Contains((int)key); }
		public static bool GetKeyDown(KeyCode key) { return down.Contains((int)key); }

		internal static void Set(int code, bool on)
		{
			if (held.Contains(code) == on) return;
			if (on) { held.Add(code); pendingDown.Add(code); } else { held.Remove(code); pendingUp.Add(code); }
			Vector3 m = Host.MousePosition;
			var gui = new Vector2(m.x, Screen.height - m.y);
			if (code == -1) pendingEvents.Add((on ? GUI.MouseDown : GUI.MouseUp, gui));
			else if (code >= 0 && on) pendingEvents.Add((GUI.KeyDown, gui));
		}

		internal static void BeginFrame()
		{
			down = new HashSet<int>(pendingDown); up = new HashSet<int>(pendingUp);
			pendingDown.Clear(); pendingUp.Clear();
			typed = pendingTyped; pendingTyped = "";
			frameEvents = new List<(int, Vector2)>(pendingEvents);
			pendingEvents.Clear();
			if (typed.Length > 0 && !frameEvents.Exists(e => e.Item1 == GUI.KeyDown)) frameEvents.Add((GUI.KeyDown, new Vector2()));
		}

		internal static void Reset()
		{
			held.Clear(); pendingDown.Clear(); pendingUp.Clear(); down.Clear(); up.Clear();
			pendingEvents.Clear(); frameEvents.Clear(); pendingTyped = typed = "";
		}
	}

	public static class Screen
	{
		/// <summary>
		/// The screen stays 1024 by 768 until SetResolution, unlike Unity, which reports the real
		/// window or display size.
		/// </summary>
		internal static int mWidth = 1024, mHeight = 768;
		public static int width { get { return mWidth; } }
		public static int height { get { return mHeight; } }
		public static bool fullScreen { get; set; }
		public static bool lockCursor { get; set; }
		public static void SetResolution(int width, int height, bool fullscreen) { mWidth = width; mHeight = height; fullScreen = fullscreen; }
	}

	public static class Application
	{
		internal static string mLevel = "";
		public static bool isEditor { get { return Host.IsEditor; } }
		public static string dataPath { get { return Host.DataPath; } }
		public static string loadedLevelName { get { return mLevel; } }

		// Loads at the end of the frame: what was not kept goes, the registered scene is built.
		public static void LoadLevel(string name)
		{
			Engine.pendingLevel = name;
		}

		/// <summary>
		/// Only logs the call and nothing ever answers, unlike Unity's web builds, where the named
		/// JavaScript function runs on the hosting page.
		/// </summary>
		public static void ExternalCall(string functionName, params object[] args)
		{
			Host.Log("[external] " + functionName + "(" + string.Join(", ", args) + ")");
		}
		/// <summary>
		/// Only logs the URL, unlike Unity, which opens it in the browser.
		/// </summary>
		public static void OpenURL(string url) { Host.Log("[url] " + url); }
	}

	public static class Debug
	{
		static string Text(object message) { return message == null ? "Null" : message.ToString(); }
		public static void Log(object message) { Host.Log(Text(message)); }
		public static void LogWarning(object message) { Host.Log("Warning: " + Text(message)); }
		public static void LogError(object message) { Host.Log("Error: " + Text(message)); }
	}

	public enum ThreadPriority { Normal = 2 }

	// A local file (plain path or file:// URL), done from the frame after it was made; a bundle
	// the host registered for that path comes as assetBundle.
	public sealed class WWW : IDisposable
	{
		readonly int frame;
		readonly byte[] data;
		readonly string err;
		readonly AssetBundle bundle;

		public WWW(string url)
		{
			frame = Time.frameCount;
			string path = Engine.LocalPath(url);
			Engine.bundles.TryGetValue(path, out bundle);
			if (File.Exists(path)) data = File.ReadAllBytes(path);
			else if (bundle != null) data = new byte[0];
			else err = "Couldn't open file " + path;
		}

		public void Dispose() {}
		public ThreadPriority threadPriority { get; set; } = ThreadPriority.Normal;
		public bool isDone { get { return Time.frameCount > frame; } }
		public string error { get { return isDone ? err : null; } }
		public byte[] bytes { get { return isDone ? data : null; } }
		public AssetBundle assetBundle
		{
			get
			{
				if (!isDone || bundle == null) return null;
				bundle.loaded = true;
				return bundle;
			}
		}
	}

	public sealed class AssetBundle : Object
	{
		internal Dictionary<string, Object> assets;
		internal bool loaded;
		readonly HashSet<Object> enabled = new HashSet<Object>(ReferenceEqualityComparer.Instance);

		public Object Load(string name) { return Load(name, typeof(Object)); }

		// A ScriptableObject gets OnEnable when it is first loaded from the bundle.
		public Object Load(string name, Type type)
		{
			Object o;
			if (!loaded) { Debug.LogError("AssetBundle was unloaded: cannot load '" + name + "'."); return null; }
			if (!assets.TryGetValue(name, out o) || !type.IsInstanceOfType(o)) return null;
			if (o is ScriptableObject && enabled.Add(o)) Engine.Send(o, "OnEnable");
			return o;
		}

		/// <summary>
		/// The argument is ignored and assets already loaded stay usable, unlike Unity, where true
		/// destroys them.
		/// </summary>
		public void Unload(bool unloadAllLoadedObjects) { loaded = false; enabled.Clear(); }
	}
}
