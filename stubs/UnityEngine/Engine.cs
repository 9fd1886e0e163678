// Stand-in for the Unity player's frame loop (not the engine): scene loading, object copies,
// messages found by reflection, coroutines, Invoke, deferred Destroy, time, input, PlayerPrefs in
// a file and the log. Engine is the host's side: it registers the scenes it builds in code, makes
// prefabs, runs frames and clicks.
using System;
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		public static float FixedStep = 0.02f;
		public static TextWriter Out = Console.Out;
		public static readonly List<string> Log = new List<string>();
		public static readonly List<string> Errors = new List<string>();
		public static readonly List<string> Sounds = new List<string>();

		static List<GameObject> objects = new List<GameObject>();
		static Dictionary<int, KeyValuePair<string, Action>> scenes = new Dictionary<int, KeyValuePair<string, Action>>();
		static int pendingLevel = -1;
		static int building;
		static List<Component> fresh = new List<Component>();
		static List<Object> doomed = new List<Object>();
		static List<Routine> routines = new List<Routine>();
		static List<Invocation> invocations = new List<Invocation>();
		static Dictionary<string, MethodInfo> methods = new Dictionary<string, MethodInfo>();
		static bool pressQueued;

		class Routine
		{
			public MonoBehaviour owner;
			public IEnumerator body;
			public string name;
			public float until = -1;
			public int frame;
		}

		class Invocation
		{
			public MonoBehaviour owner;
			public string method;
			public float due;
		}

		public static void RegisterScene(int index, string name, Action build)
		{
			scenes[index] = new KeyValuePair<string, Action>(name, build);
		}

		public static int SceneIndex(string name)
		{
			foreach (var s in scenes)
				if (s.Value.Key == name) return s.Key;
			throw new ArgumentException("No scene named " + name);
		}

		/// <summary>Makes a GameObject that belongs to no scene: never updated or found.</summary>
		public static GameObject Prefab(string name) { return new GameObject(name, true); }

		/// <summary>Loads a scene at once, as the player does with the first scene.</summary>
		public static void Boot(int level) { Load(level); }

		public static IEnumerable<GameObject> LiveObjects() { return objects.Where(g => !g.destroyed).ToList(); }

		internal static void Register(GameObject go) { objects.Add(go); }

		internal static IEnumerable<Object> Find(Type type)
		{
			foreach (GameObject go in LiveObjects())
				if (go.activeSelf)
					foreach (Component c in go.components.ToList())
						if (type.IsInstanceOfType(c) && !c.destroyed) yield return c;
		}

		internal static Type FindType(string name)
		{
			foreach (Assembly a in AppDomain.CurrentDomain.GetAssemblies())
				foreach (Type t in SafeTypes(a))
					if (t.Name == name && typeof(Component).IsAssignableFrom(t)) return t;
			throw new ArgumentException("No component type " + name);
		}

		static Type[] SafeTypes(Assembly a)
		{
			try { return a.GetTypes(); }
			catch (ReflectionTypeLoadException e) { return e.Types.Where(t => t != null).ToArray(); }
		}

		// ---- messages ----

		static MethodInfo Method(Type type, string name)
		{
			string key = type.FullName + ":" + name;
			MethodInfo found;
			if (methods.TryGetValue(key, out found)) return found;
			for (Type t = type; t != null && found == null; t = t.BaseType)
				found = t.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault(m => m.Name == name && m.GetParameters().Length <= 1 && !m.IsAbstract);
			methods[key] = found;
			return found;
		}

		internal static object Call(Component target, string name) { return Call(target, name, null, false); }

		/// <summary>Calls the method of that name, if any; an IEnumerator it returns is handed back.</summary>
		internal static object Call(Component target, string name, object arg, bool hasArg)
		{
			MethodInfo m = Method(target.GetType(), name);
			if (m == null) return null;
			object[] args = m.GetParameters().Length == 1 ? new object[] { hasArg ? arg : null } : new object[0];
			try
			{
				return m.Invoke(target, args);
			}
			catch (TargetInvocationException e)
			{
				Exception inner = e.InnerException ?? e;
				string text = inner.GetType().Name + ": " + inner.Message + " (" + target.GetType().Name + "." + name + ")";
				Errors.Add(text + "\n" + inner.StackTrace);
				Write(text);
				return null;
			}
		}

		internal static void Send(GameObject go, string name, object arg, bool hasArg)
		{
			foreach (Component c in go.components.ToList())
			{
				if (c.destroyed || Method(c.GetType(), name) == null) continue;
				IEnumerator routine = Call(c, name, arg, hasArg) as IEnumerator;
				if (routine != null && c is MonoBehaviour) StartRoutine((MonoBehaviour)c, routine);
			}
		}

		static bool Runs(Component c)
		{
			Behaviour b = c as Behaviour;
			return !c.destroyed && c.awoken && c.gameObject.activeSelf && !c.gameObject.destroyed && (b == null || b.enabled);
		}

		static List<MonoBehaviour> Behaviours()
		{
			List<MonoBehaviour> list = new List<MonoBehaviour>();
			foreach (GameObject go in objects)
				if (!go.destroyed && go.activeSelf)
					foreach (Component c in go.components)
						if (c is MonoBehaviour && Runs(c)) list.Add((MonoBehaviour)c);
			return list;
		}

		static void Broadcast(string name, List<MonoBehaviour> targets, object arg, bool hasArg)
		{
			foreach (MonoBehaviour b in targets)
				if (Runs(b) && Method(b.GetType(), name) != null) Call(b, name, arg, hasArg);
		}

		// ---- creation, activation, destruction ----

		static void BeginBuild() { building++; }

		static void EndBuild()
		{
			if (--building > 0) return;
			List<Component> created = fresh;
			fresh = new List<Component>();
			foreach (Component c in created) Wake(c);
		}

		internal static void Added(Component c)
		{
			if (building > 0) fresh.Add(c);
			else Wake(c);
		}

		static void Wake(Component c)
		{
			if (c.destroyed || !c.gameObject.activeSelf) return;
			if (!c.awoken)
			{
				c.awoken = true;
				Call(c, "Awake");
			}
			Behaviour b = c as Behaviour;
			if (b != null && b.enabled && !c.destroyed) Call(c, "OnEnable");
		}

		internal static void SetActive(GameObject go, bool value)
		{
			foreach (Component c in go.components.ToList())
			{
				if (value) Wake(c);
				else Disable(c);
			}
		}

		/// <summary>OnDisable for an awoken, enabled behaviour whose object goes inactive or away.</summary>
		static void Disable(Component c)
		{
			Behaviour b = c as Behaviour;
			if (c.awoken && b != null && b.enabled) Call(c, "OnDisable");
		}

		internal static void Destroy(Object obj)
		{
			if (obj && !doomed.Contains(obj)) doomed.Add(obj);
		}

		static void Kill(GameObject go)
		{
			if (go.destroyed) return;
			foreach (Transform child in go.transform.children.ToList()) Kill(child.gameObject);
			if (go.activeSelf)
				foreach (Component c in go.components.ToList()) Disable(c);
			go.destroyed = true;
			foreach (Component c in go.components) c.destroyed = true;
			go.transform.parent = null;
			objects.Remove(go);
		}

		static void Kill(Component c)
		{
			if (c.destroyed) return;
			if (c.gameObject.activeSelf) Disable(c);
			c.destroyed = true;
			c.gameObject.components.Remove(c);
		}

		static bool Kept(GameObject go)
		{
			for (Transform t = go.transform; !ReferenceEquals(t, null); t = t.parent)
				if (t.gameObject.kept) return true;
			return false;
		}

		/// <summary>
		/// Copies a GameObject with its children and components: public (serialized) fields are
		/// copied, references into the copied tree point at the copy; Awake runs once it all exists.
		/// </summary>
		internal static Object Copy(Object original, Vector3? position, Quaternion rotation)
		{
			GameObject root = original as GameObject ?? ((Component)original).gameObject;
			List<GameObject> sources = new List<GameObject>();
			Collect(root, sources);
			Dictionary<Object, Object> map = new Dictionary<Object, Object>();
			BeginBuild();
			foreach (GameObject s in sources)
			{
				GameObject n = new GameObject(ReferenceEquals(s, root) ? s.name + "(Clone)" : s.name);
				n.activeSelf = s.activeSelf;
				n.layer = s.layer;
				n.transform.position = s.transform.position;
				n.transform.rotation = s.transform.rotation;
				n.transform.localScale = s.transform.localScale;
				if (!ReferenceEquals(s, root)) n.transform.parent = (Transform)map[s.transform.parent];
				map[s] = n;
				map[s.transform] = n.transform;
			}
			List<KeyValuePair<Component, Component>> pairs = new List<KeyValuePair<Component, Component>>();
			foreach (GameObject s in sources)
				foreach (Component c in s.components)
				{
					if (c is Transform) continue;
					Component n = (Component)Activator.CreateInstance(c.GetType(), true);
					n.Attach((GameObject)map[s]);
					fresh.Add(n);
					map[c] = n;
					pairs.Add(new KeyValuePair<Component, Component>(c, n));
				}
			foreach (var pair in pairs) CopyFields(pair.Key, pair.Value, map);
			GameObject copy = (GameObject)map[root];
			if (position.HasValue)
			{
				copy.transform.position = position.Value;
				copy.transform.rotation = rotation;
			}
			EndBuild();
			return map[original];
		}

		static void Collect(GameObject go, List<GameObject> into)
		{
			into.Add(go);
			foreach (Transform child in go.transform.children) Collect(child.gameObject, into);
		}

		static void CopyFields(object from, object to, Dictionary<Object, Object> map)
		{
			for (Type t = from.GetType(); t != null && t != typeof(Object); t = t.BaseType)
			{
				bool engineType = t.Assembly == typeof(Engine).Assembly;
				foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
				{
					if (f.IsNotSerialized || f.IsInitOnly || typeof(Delegate).IsAssignableFrom(f.FieldType)) continue;
					// Fields of game types are copied only when public, unlike Unity, which also
					// copies private fields marked SerializeField.
					if (!engineType && !f.IsPublic) continue;
					f.SetValue(to, CloneValue(f.GetValue(from), map));
				}
			}
		}

		static object CloneValue(object value, Dictionary<Object, Object> map)
		{
			if (value == null) return null;
			Object o = value as Object;
			if (!ReferenceEquals(o, null))
			{
				Object mapped;
				return map.TryGetValue(o, out mapped) ? mapped : o;
			}
			Type t = value.GetType();
			if (t.IsArray)
			{
				Array source = (Array)value;
				Array copy = Array.CreateInstance(t.GetElementType(), source.Length);
				for (int i = 0; i < source.Length; i++) copy.SetValue(CloneValue(source.GetValue(i), map), i);
				return copy;
			}
			if (t.IsGenericType && t.GetGenericTypeDefinition() == typeof(List<>))
			{
				IList copy = (IList)Activator.CreateInstance(t);
				foreach (object item in (IList)value) copy.Add(CloneValue(item, map));
				return copy;
			}
			if (t.IsClass && t.IsSerializable && t.Assembly != typeof(object).Assembly)
			{
				object copy = Activator.CreateInstance(t, true);
				CopyFields(value, copy, map);
				return copy;
			}
			// Any other value, such as a Dictionary or an object of a class not marked
			// serializable, is shared by reference with the original. Unity does not serialize
			// such fields, so there the copy keeps its own initial value.
			return value;
		}

		// ---- coroutines and Invoke ----

		internal static Coroutine StartRoutine(MonoBehaviour owner, IEnumerator body, string name = null)
		{
			Routine r = new Routine { owner = owner, body = body, name = name };
			if (Step(r)) routines.Add(r);
			return new Coroutine();
		}

		internal static void StopRoutines(MonoBehaviour owner, string name)
		{
			routines.RemoveAll(r => r.owner == owner && r.name == name);
		}

		static bool Step(Routine r)
		{
			bool more;
			try
			{
				more = r.body.MoveNext();
			}
			catch (Exception e)
			{
				Errors.Add(e.ToString());
				Write(e.GetType().Name + ": " + e.Message + " (coroutine of " + r.owner.GetType().Name + ")");
				return false;
			}
			if (!more) return false;
			WaitForSeconds wait = r.body.Current as WaitForSeconds;
			// Only WaitForSeconds delays a routine here. Any other yielded value, a Coroutine
			// included, resumes it on the next frame, whereas Unity waits for a yielded coroutine
			// to finish.
			r.until = wait != null ? Time.time + wait.seconds : -1;
			r.frame = Time.frameCount;
			return true;
		}

		internal static void Schedule(MonoBehaviour owner, string method, float delay)
		{
			invocations.Add(new Invocation { owner = owner, method = method, due = Time.time + delay });
		}

		// ---- scenes ----

		public static void LoadLevel(int index) { pendingLevel = index; }

		static void Load(int index)
		{
			foreach (GameObject go in LiveObjects())
				if (!Kept(go)) Kill(go);
			Application.loadedLevel = index;
			Application.loadedLevelName = scenes[index].Key;
			BeginBuild();
			scenes[index].Value();
			EndBuild();
			Broadcast("OnLevelWasLoaded", Behaviours(), index, true);
		}

		// ---- the frame ----

		/// <summary>Presses the mouse at a point in GUI coordinates (from the top left); the
		/// button goes down on the next frame and up on the one after.</summary>
		public static void Press(float x, float y)
		{
			Input.mousePosition = new Vector3(x, Screen.height - y, 0);
			pressQueued = true;
		}

		public static void Run(float seconds)
		{
			int frames = Mathf.Max(1, (int)Math.Round(seconds / FixedStep));
			for (int i = 0; i < frames; i++) Frame();
		}

		public static void Click(float x, float y)
		{
			Press(x, y);
			Frame();
			Frame();
		}

		public static void Frame()
		{
			Time.frameCount++;
			Time.deltaTime = FixedStep * Time.timeScale;
			Time.time += Time.deltaTime;
			// Advances by one fixed step per frame whatever timeScale is, unlike Unity, where
			// realtimeSinceStartup follows the wall clock.
			Time.realtimeSinceStartup += FixedStep;
			Input.down = pressQueued;
			Input.held = pressQueued;
			pressQueued = false;
			if (!Input.held) GUIUtility.hotControl = 0;

			foreach (MonoBehaviour b in Behaviours())
				if (!b.started && Runs(b))
				{
					b.started = true;
					IEnumerator routine = Call(b, "Start") as IEnumerator;
					if (routine != null) StartRoutine(b, routine);
				}

			if (Time.timeScale > 0)
			{
				// FixedUpdate runs exactly once per frame here, unlike Unity, which may run it
				// zero or several times per frame to keep to the fixed timestep.
				Broadcast("FixedUpdate", Behaviours(), null, false);
				foreach (GameObject go in LiveObjects())
				{
					Rigidbody body = go.activeSelf ? go.rigidbody : null;
					// Only velocity moves a body here; unlike Unity's physics there is no gravity,
					// drag or collision response.
					if (body) go.transform.position += body.velocity * Time.fixedDeltaTime;
				}
			}
			List<MonoBehaviour> started = Behaviours().Where(b => b.started).ToList();
			Broadcast("Update", started, null, false);

			foreach (Invocation i in invocations.ToList())
				if (i.due <= Time.time)
				{
					invocations.Remove(i);
					if (i.owner) Call(i.owner, i.method);
				}
			foreach (Routine r in routines.ToList())
			{
				if (!routines.Contains(r)) continue;
				if (!r.owner || !r.owner.gameObject.activeSelf) { routines.Remove(r); continue; }
				bool due = r.until < 0 ? r.frame < Time.frameCount : Time.time >= r.until;
				if (due && !Step(r)) routines.Remove(r);
			}

			Broadcast("LateUpdate", started, null, false);
			GUI.RunPasses(started.Where(b => Method(b.GetType(), "OnGUI") != null).ToList());

			while (doomed.Count > 0)
			{
				List<Object> now = doomed.ToList();
				doomed.Clear();
				foreach (Object o in now)
				{
					if (o is GameObject) Kill((GameObject)o);
					else Kill((Component)o);
				}
			}
			if (pendingLevel >= 0)
			{
				int level = pendingLevel;
				pendingLevel = -1;
				Load(level);
			}
		}

		/// <summary>OnApplicationQuit for everything, as the player does on exit.</summary>
		public static void Quit()
		{
			foreach (GameObject go in LiveObjects())
				foreach (Component c in go.components.ToList())
					if (c.awoken && c is MonoBehaviour) Call(c, "OnApplicationQuit");
		}

		/// <summary>Drops every object, scene, timer and input state, for a fresh start.</summary>
		public static void Reset()
		{
			foreach (GameObject go in objects)
			{
				go.destroyed = true;
				foreach (Component c in go.components) c.destroyed = true;
			}
			objects.Clear();
			scenes.Clear();
			doomed.Clear();
			routines.Clear();
			invocations.Clear();
			fresh.Clear();
			building = 0;
			pendingLevel = -1;
			pressQueued = false;
			Log.Clear();
			Errors.Clear();
			Sounds.Clear();
			Time.time = Time.realtimeSinceStartup = Time.deltaTime = 0;
			Time.timeScale = 1;
			Time.frameCount = 0;
			Input.down = Input.held = false;
			Input.mousePosition = Vector3.zero;
			GUIUtility.hotControl = 0;
			GUI.Items.Clear();
			Screen.showCursor = true;
			Application.isEditor = false;
			Application.loadedLevel = 0;
			PlayerPrefs.Reload();
		}

		internal static void Write(string line)
		{
			Log.Add(line);
			if (Out != null) Out.WriteLine(line);
		}
	}

	public static class Time
	{
		public static float time;
		public static float deltaTime;
		public static float timeScale = 1;
		public static float realtimeSinceStartup;
		public static int frameCount;
		/// <summary>
		/// Read-only here and tied to Engine.FixedStep; in Unity, fixedDeltaTime can be set.
		/// </summary>
		public static float fixedDeltaTime { get { return Engine.FixedStep; } }
	}

	public static class Application
	{
		public static int loadedLevel;
		public static string loadedLevelName = "";
		public static bool isEditor;

		public static void LoadLevel(int index) { Engine.LoadLevel(index); }

		public static void LoadLevel(string name) { Engine.LoadLevel(Engine.SceneIndex(name)); }
	}

	public static class Debug
	{
		public static void Log(object message) { Engine.Write(message + ""); }
		public static void LogWarning(object message) { Engine.Write("Warning: " + message); }
		public static void LogError(object message) { Engine.Write("Error: " + message); }
	}

	public static class Input
	{
		public static Vector3 mousePosition;
		internal static bool down;
		internal static bool held;

		public static bool GetMouseButton(int button) { return button == 0 && held; }

		/// <summary>
		/// Any other name gives false here, unlike Unity, which raises an error for a button not
		/// set up in the input manager.
		/// </summary>
		public static bool GetButtonDown(string buttonName) { return buttonName == "Fire1" && down; }
	}

	public static class Screen
	{
		public static int width = 640;
		public static int height = 960;
		public static bool showCursor = true;
	}

	/// <summary>Integer preferences kept in a text file (PlayerPrefs.Path), one "key=value" a line.</summary>
	public static class PlayerPrefs
	{
		public static string Path = "playerprefs.txt";
		static Dictionary<string, int> values;

		internal static void Reload() { values = null; }

		static Dictionary<string, int> Values()
		{
			if (values != null) return values;
			values = new Dictionary<string, int>();
			if (File.Exists(Path))
				foreach (string line in File.ReadAllLines(Path))
				{
					int eq = line.LastIndexOf('=');
					int v;
					if (eq > 0 && int.TryParse(line.Substring(eq + 1), out v)) values[line.Substring(0, eq)] = v;
				}
			return values;
		}

		public static int GetInt(string key) { return GetInt(key, 0); }

		public static int GetInt(string key, int defaultValue)
		{
			int v;
			return Values().TryGetValue(key, out v) ? v : defaultValue;
		}

		public static void SetInt(string key, int value)
		{
			Values()[key] = value;
			// Each SetInt rewrites the file at once, unlike Unity, which writes PlayerPrefs to
			// disk on quit or on PlayerPrefs.Save.
			File.WriteAllLines(Path, values.Select(kv => kv.Key + "=" + kv.Value));
		}
	}
}
