// Stand-in for the Unity player: its loop of frames (Start, Update, coroutines), scene loads,
// destroys and clones, plus Application, Time and Input. The host (the start program) hands it
// the scenes, presses keys and runs the frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine
{
	public static class Engine
	{
		// Real seconds a frame
		public const float Step = 0.02f;
		public static bool quit;
		static List<(string name, Action build)> scenes;
		static readonly List<GameObject> all = new List<GameObject> ();
		static readonly List<(MonoBehaviour owner, IEnumerator routine)> routines = new List<(MonoBehaviour, IEnumerator)> ();
		static readonly List<(Object target, float time)> doomed = new List<(Object, float)> ();
		static readonly Dictionary<(Type, string, int), MethodInfo> methods = new Dictionary<(Type, string, int), MethodInfo> ();
		internal static readonly HashSet<KeyCode> pressed = new HashSet<KeyCode> ();
		internal static AsyncOperation loading;
		internal static int next = -1;
		static bool building;

		public static IReadOnlyList<GameObject> objects => all;

		public static string Path (GameObject g) => g.transform.parent == null ? g.name : Path (g.transform.parent.gameObject) + "/" + g.name;

		// Starts the player afresh on a scene of the list
		public static void Start (List<(string name, Action build)> sceneList, int scene)
		{
			scenes = sceneList;
			foreach (GameObject g in all)
				g.kept = false;
			routines.Clear ();
			doomed.Clear ();
			loading = null;
			next = -1;
			quit = false;
			Time.time = 0;
			Time.timeScale = 1;
			Load (scene);
		}

		internal static int Index (string name) => scenes.FindIndex (s => s.name == name);

		// Swaps the scene, keeping what DontDestroyOnLoad marked; the new objects wake once it is built
		static void Load (int index)
		{
			foreach (GameObject g in all.Where (g => !g.transform.root.gameObject.kept).ToList ())
				DestroyNow (g);
			Application.loadedLevel = index;
			building = true;
			scenes[index].build ();
			building = false;
			Wake (all.ToList ());
		}

		// Keeps a built object out of the scene, as a prefab
		public static GameObject Prefab (GameObject g)
		{
			foreach (GameObject part in g.Tree ())
			{
				part.inScene = false;
				all.Remove (part);
			}
			return g;
		}

		internal static void Join (GameObject g)
		{
			g.inScene = true;
			all.Add (g);
		}

		static void Wake (IEnumerable<GameObject> objects)
		{
			foreach (GameObject g in objects.Where (g => g.activeInHierarchy))
				foreach (Behaviour b in g.components.OfType<Behaviour> ().Where (b => !b.awoken).ToList ())
					Activate (b, true);
		}

		// Awake once, then OnEnable, when the object becomes active; OnDisable when it stops
		internal static void Activate (Component c, bool on)
		{
			if (!(c is Behaviour b) || building)
				return;
			if (on && !b.awoken)
			{
				b.awoken = true;
				Call (b, "Awake");
			}
			if (b.enabled && b.awoken)
				Call (b, on ? "OnEnable" : "OnDisable");
			if (!on)
				routines.RemoveAll (r => ReferenceEquals (r.owner, b));
		}

		// The method of that name and number of parameters, private ones and those of base types too
		public static MethodInfo Method (Type type, string name, int parameters)
		{
			if (methods.TryGetValue ((type, name, parameters), out MethodInfo found))
				return found;
			for (Type t = type; found == null && t != null; t = t.BaseType)
				found = t.GetMethods (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)
					.FirstOrDefault (m => m.Name == name && m.GetParameters ().Length == parameters);
			return methods[(type, name, parameters)] = found;
		}

		internal static object Call (object target, string name) => Method (target.GetType (), name, 0)?.Invoke (target, null);

		internal static void StartCoroutine (MonoBehaviour owner, IEnumerator routine)
		{
			if (routine.MoveNext ())
				routines.Add ((owner, routine));
		}

		public static void Press (KeyCode key)
		{
			pressed.Add (key);
			Frame ();
		}

		public static void Frame ()
		{
			// Every frame here is a fixed Step of 0.02 seconds times timeScale, whereas Unity
			// measures each frame's real length.
			Time.deltaTime = Step * Time.timeScale;
			Time.time += Time.deltaTime;
			var resumable = routines.ToList ();
			var behaviours = all.Where (g => g.activeInHierarchy).SelectMany (g => g.components).OfType<Behaviour> ().ToList ();
			bool Runs (Behaviour b) => b.awoken && b.enabled && !b.destroyed && b.gameObject.activeInHierarchy;
			foreach (Behaviour b in behaviours.Where (b => !b.started))
				if (Runs (b))
				{
					b.started = true;
					if (Call (b, "Start") is IEnumerator routine)
						StartCoroutine ((MonoBehaviour)b, routine);
				}
			foreach (Behaviour b in behaviours)
				if (b.started && Runs (b))
					Call (b, "Update");
			foreach (var r in resumable)
				if (routines.Contains (r) && !(r.routine.Current is YieldInstruction wait && wait.waiting) && !r.routine.MoveNext ())
					routines.Remove (r);
			pressed.Clear ();
			foreach (var d in doomed.Where (d => d.time <= Time.time).ToList ())
			{
				doomed.Remove (d);
				DestroyNow (d.target);
			}
			if (loading != null && loading.progress >= 0.9f)
			{
				loading.progress = 1;
				next = loading.level;
				loading = null;
			}
			else if (loading != null)
				loading.progress = Math.Min (0.9f, loading.progress + 0.3f);
			if (next >= 0)
			{
				int index = next;
				next = -1;
				Load (index);
			}
		}

		internal static void Destroy (Object target, float delay)
		{
			if (target != null)
				doomed.Add ((target, Time.time + delay));
		}

		static void DestroyNow (Object target)
		{
			if (target is GameObject g && !g.destroyed)
			{
				List<GameObject> tree = g.Tree ().ToList ();
				foreach (GameObject part in tree.Where (part => part.activeInHierarchy).ToList ())
					foreach (Component c in part.components)
						Activate (c, false);
				g.transform.parent = null;
				foreach (GameObject part in tree)
				{
					part.destroyed = true;
					part.components.ForEach (c => c.destroyed = true);
				}
				// Out of the scene, as a prefab is kept
				Prefab (g);
			}
			else if (target is Component c && !c.destroyed)
			{
				if (c.gameObject.activeInHierarchy)
					Activate (c, false);
				c.destroyed = true;
				c.gameObject.components.Remove (c);
			}
		}

		// Copies a prefab or scene object with its children and fields; references inside it point inside the copy
		internal static Object Clone (Object original)
		{
			GameObject source = original as GameObject ?? ((Component)original).gameObject;
			var map = new Dictionary<Object, Object> ();
			bool wasBuilding = building;
			building = true;
			GameObject copy = Copy (source, null, map);
			copy.name = source.name + "(Clone)";
			// Every instance field is copied, private and unserialized ones too, whereas Unity's
			// Instantiate carries over serialized fields only.
			foreach (var pair in map.Where (p => p.Key is Component && !(p.Key is Transform)))
				for (Type t = pair.Key.GetType (); t != typeof (Behaviour) && t != typeof (Component); t = t.BaseType)
					foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
						f.SetValue (pair.Value, Map (f.GetValue (pair.Key), map));
			building = wasBuilding;
			if (!building)
				Wake (copy.Tree ().ToList ());
			return map[original];
		}

		static GameObject Copy (GameObject source, Transform parent, Dictionary<Object, Object> map)
		{
			var copy = new GameObject (source.name) { tag = source.tag, active = source.active };
			map[source] = copy;
			map[source.transform] = copy.transform;
			copy.transform.parent = parent;
			copy.transform.localPosition = source.transform.localPosition;
			copy.transform.localRotation = source.transform.localRotation;
			foreach (Component c in source.components.Where (c => !(c is Transform)))
			{
				map[c] = copy.Attach ((Component)Activator.CreateInstance (c.GetType ()));
				if (c is Behaviour b)
					((Behaviour)map[c]).on = b.on;
			}
			foreach (Transform child in source.transform.children)
				Copy (child.gameObject, copy.transform, map);
			return copy;
		}

		static object Map (object value, Dictionary<Object, Object> map)
		{
			if (value is Object o && map.TryGetValue (o, out Object inside))
				return inside;
			if (!(value is Object[] array))
				return value;
			array = (Object[])array.Clone ();
			for (int i = 0; i < array.Length; i++)
				array[i] = (Object)Map (array[i], map);
			return array;
		}
	}

	public static class Application
	{
		public static int loadedLevel { get; internal set; }

		// The scene changes at the end of the frame
		public static void LoadLevel (int index) => Engine.next = index;

		public static void LoadLevel (string name) => LoadLevel (Engine.Index (name));

		public static AsyncOperation LoadLevelAsync (string name) => Engine.loading = new AsyncOperation { level = Engine.Index (name) };

		/// <summary>
		/// This stub only logs the address; Unity opens it.
		/// </summary>
		public static void OpenURL (string url) => Debug.Log ("OpenURL " + url);

		public static void Quit ()
		{
			Debug.Log ("Application.Quit");
			Engine.quit = true;
		}
	}

	public static class Time
	{
		public static float time { get; internal set; }
		public static float deltaTime { get; internal set; }
		public static float timeScale { get; set; } = 1;
	}

	public enum KeyCode
	{
		/// <summary>
		/// Only two keys are defined, unlike Unity's full KeyCode list.
		/// </summary>
		Escape,
		K
	}

	public static class Input
	{
		/// <summary>
		/// GetKey is true only during the frame that Press runs, the same as GetKeyDown, whereas
		/// Unity keeps GetKey true for as long as the key is held.
		/// </summary>
		public static bool GetKey (KeyCode key) => Engine.pressed.Contains (key);

		public static bool GetKeyDown (KeyCode key) => Engine.pressed.Contains (key);
	}

	public class YieldInstruction
	{
		internal virtual bool waiting => false;
	}

	// Waits in game time, which stands still while timeScale is 0
	public class WaitForSeconds : YieldInstruction
	{
		readonly float end;

		public WaitForSeconds (float seconds)
		{
			end = Time.time + seconds;
		}

		internal override bool waiting => Time.time < end;
	}

	// Its progress climbs over a few frames; then the scene swaps
	public class AsyncOperation : YieldInstruction
	{
		public float progress;
		internal int level;

		internal override bool waiting => progress < 1;
	}
}
