// Stand-in for the Unity engine's runtime: the frame loop, messages, Invoke, coroutines, Instantiate and
// Destroy, scene loading, Time, Application, PlayerPrefs and Input. A plain stand-in, not a rebuild: the
// host (host/) registers scenes built in code and drives it. Frames are 1/60 s of simulated time.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Runtime.CompilerServices;

[assembly: InternalsVisibleTo("host")]
[assembly: InternalsVisibleTo("tests")]

namespace UnityEngine
{
	public static class Engine
	{
		public const int screenWidth = 480, screenHeight = 800, pixelsPerUnit = 40;
		public const float frameTime = 1 / 60f, fixedTime = 0.02f;
		internal static readonly List<GameObject> objects = new List<GameObject>();
		internal static readonly List<Pending> invokes = new List<Pending>();
		internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
		static readonly Dictionary<GameObject, float> destroys = new Dictionary<GameObject, float>();
		static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();
		public static readonly Dictionary<int, Action> scenes = new Dictionary<int, Action>();
		internal static float gameTime, fixedLeft;
		internal static bool building, buildingPrefab;
		static int? levelToLoad;
		public static int loadedLevel { get; private set; }
		public static bool quit { get; internal set; }
		public static TextWriter output = Console.Out;
		public static string prefsPath = Environment.GetEnvironmentVariable("GAME_PREFS") ?? "playerprefs.txt";

		internal class Pending { public MonoBehaviour target; public string method; public float due; }

		public static void Print(string line) => output.WriteLine(line);

		/// <summary>A fresh engine: nothing loaded, saved settings read back, then scene 0.</summary>
		public static void Start(int scene = 0)
		{
			foreach (var go in objects.ToArray()) MarkDestroyed(go);
			invokes.Clear(); coroutines.Clear(); destroys.Clear();
			gameTime = fixedLeft = 0; quit = false; levelToLoad = null;
			Time.timeScale = 1; Time.realtimeSinceStartup = 0; Time.deltaTime = 0;
			Input.Reset();
			Physics2D.Reset();
			// A fixed seed of 1 makes every run repeat the same random numbers, unlike Unity,
			// whose seed differs between runs.
			Random.rng = new System.Random(1);
			PlayerPrefs.Load();
			PathologicalGames.PoolManager.Pools.Clear();
			TouchScript.TouchManager.Instance = new TouchScript.TouchManager();
			FacebookSNS.instance = null; GoogleGPGS.instance = null; TwitterSNS.instance = null;
			Load(scene);
		}

		/// <summary>Builds a prefab: an asset that gets no messages until cloned.</summary>
		public static GameObject Prefab(Func<GameObject> build)
		{
			buildingPrefab = true;
			try { return build(); } finally { buildingPrefab = false; }
		}

		static void Load(int scene)
		{
			foreach (var go in objects.Where(o => o.transform.parent is null && !o.keepOnLoad).ToArray()) DestroyNow(go);
			loadedLevel = scene;
			building = true;
			try { scenes[scene](); } finally { building = false; }
			foreach (var go in objects.Where(o => o.transform.parent is null && !o.awoken).ToArray()) Activate(go);
		}

		internal static void LoadLevel(int scene) => levelToLoad = scene;

		public static void Run(float seconds)
		{
			for (int n = (int)Math.Round(seconds / frameTime); n > 0 && !quit; n--) Frame();
		}

		public static void Frame()
		{
			Time.deltaTime = frameTime * Time.timeScale;
			// realtimeSinceStartup grows by simulated frame time and ignores timeScale, whereas
			// Unity's follows the wall clock.
			Time.realtimeSinceStartup += frameTime;
			gameTime += Time.deltaTime;
			RunStarts();
			for (fixedLeft += Time.deltaTime; fixedLeft >= fixedTime - 1e-5f; fixedLeft -= fixedTime)
			{
				Broadcast("FixedUpdate");
				Physics2D.Step(fixedTime);
			}
			foreach (var due in invokes.Where(i => i.due <= gameTime).OrderBy(i => i.due).ToArray())
				if (invokes.Remove(due)) Call(due.target, due.method, null);
			RunStarts();
			Broadcast("Update");
			foreach (var co in coroutines.ToArray())
				if (!co.done && co.resumeAt <= gameTime) Step(co);
			Broadcast("LateUpdate");
			foreach (var c in Live().SelectMany(o => o.components).ToArray())
				if (!c.destroyed && c.gameObject.live) c.Tick(Time.deltaTime);
			foreach (var d in destroys.Where(d => d.Value <= gameTime).ToArray()) DestroyNow(d.Key);
			Input.keysDown.Clear();
			if (levelToLoad is int level) { levelToLoad = null; Load(level); }
		}

		internal static IEnumerable<GameObject> Live() => objects.Where(o => o.live).ToArray();

		static void RunStarts()
		{
			foreach (var mb in Live().SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
				if (!mb.started && mb.enabled && !mb.destroyed && mb.gameObject.live) { mb.started = true; Call(mb, "Start", null); }
		}

		static void Broadcast(string message)
		{
			foreach (var mb in Live().SelectMany(o => o.components).OfType<MonoBehaviour>().ToArray())
				if (mb.started && mb.enabled && !mb.destroyed && mb.gameObject.live) Call(mb, message, null);
		}

		/// <summary>Sends a message to every live object, as the engine does for application events.</summary>
		public static void SendToAll(string message, object arg)
		{
			foreach (var go in Live()) Send(go, message, arg);
		}

		internal static void Step(Coroutine co)
		{
			bool more;
			try { more = co.routine.MoveNext(); }
			catch (Exception e) { Print("exception: " + e.GetType().Name + ": " + e.Message); more = false; }
			if (!more) { co.done = true; coroutines.Remove(co); return; }
			// Only WaitForSeconds delays a coroutine here. Any other yielded value, such as a
			// nested coroutine or WaitForEndOfFrame, resumes it next frame, whereas Unity waits
			// for the nested coroutine or for the end of the current frame.
			co.resumeAt = co.routine.Current is WaitForSeconds w ? gameTime + w.seconds : 0;
		}

		/// <summary>Sends a message to every script on the object, enabled or not.</summary>
		internal static void Send(GameObject go, string message, object arg)
		{
			foreach (var mb in go.components.OfType<MonoBehaviour>().ToArray())
				if (!mb.destroyed) Call(mb, message, arg);
		}

		internal static void Call(MonoBehaviour target, string message, object arg)
		{
			var type = target.GetType();
			if (!methods.TryGetValue((type, message), out var m))
			{
				for (var t = type; m == null && t != null; t = t.BaseType)
					m = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
						.FirstOrDefault(x => x.Name == message && x.GetParameters().Length <= 1);
				methods[(type, message)] = m;
			}
			if (m == null) return;
			var ps = m.GetParameters();
			object[] args = null;
			if (ps.Length == 1)
			{
				var p = ps[0].ParameterType;
				args = new[] { arg == null || p.IsInstanceOfType(arg) ? arg : arg is GameObject g && typeof(Component).IsAssignableFrom(p) ? g.GetComponent(p) : Convert.ChangeType(arg, p) };
			}
			try { m.Invoke(target, args); }
			catch (TargetInvocationException e) { Print("exception: " + e.InnerException.GetType().Name + ": " + e.InnerException.Message); }
		}

		internal static void Activate(GameObject go)
		{
			if (!go.live || building) return;
			bool first = !go.awoken;
			go.awoken = true;
			foreach (var c in go.components.ToArray())
			{
				if (first && c is MonoBehaviour) Call((MonoBehaviour)c, "Awake", null);
				if (c is MonoBehaviour mb) { if (mb.enabled && go.live) Call(mb, "OnEnable", null); }
				else c.Activated();
			}
			foreach (var child in go.transform.children.ToArray()) Activate(child.gameObject);
		}

		internal static void Wake(Component c)
		{
			if (c is MonoBehaviour mb) { Call(mb, "Awake", null); if (mb.enabled) Call(mb, "OnEnable", null); }
			else c.Activated();
		}

		internal static void Deactivate(GameObject go)
		{
			if (!go.awoken || building) return;
			foreach (var c in go.components.ToArray())
			{
				if (c is MonoBehaviour mb) { if (mb.enabled) Call(mb, "OnDisable", null); }
				else c.Deactivated();
			}
			coroutines.RemoveAll(co => co.owner.gameObject == go);
			foreach (var child in go.transform.children.ToArray())
				if (child.gameObject.activeSelf) Deactivate(child.gameObject);
		}

		internal static void ScheduleDestroy(GameObject go, float delay)
		{
			float due = gameTime + delay;
			if (!destroys.TryGetValue(go, out var at) || due < at) destroys[go] = due;
		}

		static void DestroyNow(GameObject go)
		{
			destroys.Remove(go);
			if (go.destroyed) return;
			if (go.live) Deactivate(go);
			go.transform.parent?.children.Remove(go.transform);
			MarkDestroyed(go);
			invokes.RemoveAll(i => i.target.destroyed);
			coroutines.RemoveAll(co => co.owner.destroyed);
		}

		static void MarkDestroyed(GameObject go)
		{
			go.destroyed = true;
			objects.Remove(go);
			destroys.Remove(go);
			foreach (var c in go.components) c.destroyed = true;
			foreach (var child in go.transform.children) MarkDestroyed(child.gameObject);
		}

		/// <summary>Copies an object with its children and components, left inactive; references into the copied
		/// hierarchy point at the copy's parts.</summary>
		internal static GameObject Clone(GameObject original, Vector3 position, Quaternion rotation)
		{
			var map = new Dictionary<Object, Object>();
			var copy = CopyTree(original, null, map);
			copy.name = original.name + "(Clone)";
			// The copy is left inactive, unlike Unity's Instantiate, which returns an active copy
			// of an active original; SpawnPool.Spawn activates it.
			copy.activeSelf = false;
			foreach (var pair in map.Where(p => p.Key is Component && !(p.Key is Transform)))
				for (var t = pair.Key.GetType(); t != typeof(Component); t = t.BaseType)
					foreach (var f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						if ((f.IsPublic || f.IsDefined(typeof(SerializeField))) && !f.IsInitOnly)
							f.SetValue(pair.Value, Remap(f.GetValue(pair.Key), map));
			copy.transform.position = position;
			copy.transform.rotation = rotation;
			return copy;
		}

		static GameObject CopyTree(GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject(source.name) { tag = source.tag, layer = source.layer, activeSelf = source.activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			map[source] = copy;
			map[source.transform] = copy.transform;
			foreach (var c in source.components.Where(c => !(c is Transform)))
			{
				var added = copy.AddComponent(c.GetType());
				if (c is Behaviour b) ((Behaviour)added).isEnabled = b.isEnabled;
				map[c] = added;
			}
			foreach (var child in source.transform.children) CopyTree(child.gameObject, copy.transform, map);
			return copy;
		}

		static object Remap(object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue(o, out var mapped)) return mapped;
			if (value is Array a)
			{
				var copy = (Array)a.Clone();
				for (int i = 0; i < a.Length; i++) copy.SetValue(Remap(a.GetValue(i), map), i);
				return copy;
			}
			return value;
		}
	}

	public static class Time
	{
		public static float deltaTime { get; internal set; }
		public static float timeScale = 1;
		public static float realtimeSinceStartup { get; internal set; }
	}

	public static class Application
	{
		public static void LoadLevel(int index) => Engine.LoadLevel(index);
		/// <summary>
		/// Quit saves no PlayerPrefs here, while Unity writes them on quit, so only
		/// PlayerPrefs.Save reaches the file.
		/// </summary>
		public static void Quit()
		{
			Engine.SendToAll("OnApplicationQuit", null);
			Engine.quit = true;
		}
	}

	/// <summary>Saved settings, kept as key=value lines in the file Engine.prefsPath names.</summary>
	public static class PlayerPrefs
	{
		static readonly Dictionary<string, int> values = new Dictionary<string, int>();
		internal static void Load()
		{
			values.Clear();
			if (File.Exists(Engine.prefsPath))
				foreach (var line in File.ReadAllLines(Engine.prefsPath))
					if (line.Split('=') is var kv && kv.Length == 2 && int.TryParse(kv[1], out int v)) values[kv[0]] = v;
		}
		public static int GetInt(string key, int defaultValue) => values.TryGetValue(key, out int v) ? v : defaultValue;
		public static void SetInt(string key, int value) => values[key] = value;
		public static void Save() => File.WriteAllLines(Engine.prefsPath, values.Select(kv => kv.Key + "=" + kv.Value));
	}

	/// <summary>
	/// Escape is the only key here, unlike Unity's full KeyCode list.
	/// </summary>
	public enum KeyCode { Escape }
	public enum DeviceOrientation { Unknown, Portrait, PortraitUpsideDown, LandscapeLeft, LandscapeRight, FaceUp, FaceDown }

	public static class Input
	{
		public static bool multiTouchEnabled;
		internal static readonly HashSet<KeyCode> keysDown = new HashSet<KeyCode>();
		public static DeviceOrientation deviceOrientation { get; internal set; }
		public static bool GetKeyDown(KeyCode key) => keysDown.Contains(key);
		internal static void Reset() { keysDown.Clear(); deviceOrientation = DeviceOrientation.Portrait; multiTouchEnabled = false; }
	}
}
