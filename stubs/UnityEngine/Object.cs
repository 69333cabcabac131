// Stand-in for Unity's scene objects: Object, GameObject, Component, Behaviour, MonoBehaviour and
// Transform. A destroyed object equals null, as in Unity.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public class Object
	{
		public string name;
		internal bool destroyed;

		static bool Alive (Object o) => !ReferenceEquals (o, null) && !o.destroyed;

		public static bool operator == (Object a, Object b) => ReferenceEquals (a, b) || !Alive (a) && !Alive (b);
		public static bool operator != (Object a, Object b) => !(a == b);
		public static implicit operator bool (Object o) => Alive (o);
		/// <summary>
		/// Equals compares references only, so a destroyed object does not Equals null here even
		/// though == treats it as null; in Unity, Equals also treats a destroyed object as null.
		/// </summary>
		public override bool Equals (object other) => ReferenceEquals (this, other);
		public override int GetHashCode () => base.GetHashCode ();

		public static void Destroy (Object obj, float t = 0) => Engine.Destroy (obj, t);

		/// <summary>
		/// Only a GameObject works here, because a Component fails the cast; Unity takes a
		/// component too and keeps its GameObject.
		/// </summary>
		public static void DontDestroyOnLoad (Object target) => ((GameObject)target).kept = true;

		public static Object Instantiate (Object original, Vector3 position, Quaternion rotation)
		{
			Object clone = Engine.Clone (original);
			Transform root = (clone as Component ?? ((GameObject)clone).transform).transform;
			root.position = position;
			root.rotation = rotation;
			return clone;
		}
	}

	public sealed class GameObject : Object
	{
		public string tag = "Untagged";
		public readonly Transform transform;
		internal readonly List<Component> components = new List<Component> ();
		internal bool active = true, inScene, kept;

		public GameObject (string name)
		{
			this.name = name;
			transform = (Transform)Attach (new Transform ());
			Engine.Join (this);
		}

		public bool activeSelf => active;
		public bool activeInHierarchy => active && inScene && (transform.parent == null || transform.parent.gameObject.activeInHierarchy);
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();

		// This object and its children, depth first
		internal IEnumerable<GameObject> Tree () => transform.children.SelectMany (child => child.gameObject.Tree ()).Prepend (this);

		public void SetActive (bool value)
		{
			List<GameObject> tree = Tree ().ToList ();
			bool[] was = tree.Select (g => g.activeInHierarchy).ToArray ();
			active = value;
			for (int i = 0; i < tree.Count; i++)
				if (tree[i].activeInHierarchy != was[i])
					foreach (Component c in tree[i].components.ToList ())
						Engine.Activate (c, !was[i]);
		}

		internal Component Attach (Component c)
		{
			c.gameObject = this;
			components.Add (c);
			return c;
		}

		public T AddComponent<T> () where T : Component => (T)AddComponent (typeof (T));

		// Adds the components that the type requires first
		public Component AddComponent (Type type)
		{
			foreach (RequireComponent require in type.GetCustomAttributes (typeof (RequireComponent), true))
				if (GetComponent (require.type) == null)
					AddComponent (require.type);
			Component c = Attach ((Component)Activator.CreateInstance (type));
			if (activeInHierarchy)
				Engine.Activate (c, true);
			return c;
		}

		public T GetComponent<T> () where T : Component => components.OfType<T> ().FirstOrDefault ();

		public Component GetComponent (Type type) => components.FirstOrDefault (type.IsInstanceOfType);

		public T[] GetComponents<T> () where T : Component => components.OfType<T> ().ToArray ();

		public T[] GetComponentsInChildren<T> () where T : Component =>
			Tree ().Where (g => g.activeInHierarchy).SelectMany (g => g.components.OfType<T> ()).ToArray ();

		public bool CompareTag (string tag) => this.tag == tag;

		// A name, or a path such as "UI Root/Camera/Panel", among the active objects
		public static GameObject Find (string name) =>
			Engine.objects.FirstOrDefault (g => g.activeInHierarchy && ("/" + Engine.Path (g)).EndsWith ("/" + name));

		/// <summary>
		/// An undefined tag gives null here, and FindGameObjectsWithTag gives an empty array, while
		/// Unity throws for a tag that is not defined.
		/// </summary>
		public static GameObject FindWithTag (string tag) => FindGameObjectsWithTag (tag).FirstOrDefault ();

		public static GameObject FindGameObjectWithTag (string tag) => FindWithTag (tag);

		public static GameObject[] FindGameObjectsWithTag (string tag) =>
			Engine.objects.Where (g => g.activeInHierarchy && g.tag == tag).ToArray ();
	}

	public class Component : Object
	{
		public GameObject gameObject { get; internal set; }
		public Transform transform => gameObject.transform;
		public Rigidbody rigidbody => GetComponent<Rigidbody> ();
		public Collider collider => GetComponent<Collider> ();
		public AudioSource audio => GetComponent<AudioSource> ();

		public T GetComponent<T> () where T : Component => gameObject.GetComponent<T> ();

		public T[] GetComponentsInChildren<T> () where T : Component => gameObject.GetComponentsInChildren<T> ();
	}

	public class Behaviour : Component
	{
		internal bool on = true, awoken, started;

		// OnEnable and OnDisable follow a change while the object is active
		public bool enabled
		{
			get => on;
			set
			{
				if (on == value)
					return;
				on = value;
				if (awoken && gameObject.activeInHierarchy)
					Engine.Call (this, value ? "OnEnable" : "OnDisable");
			}
		}
	}

	public class MonoBehaviour : Behaviour
	{
		/// <summary>
		/// Returns nothing, while Unity returns a Coroutine handle that can be passed to
		/// StopCoroutine.
		/// </summary>
		public void StartCoroutine (IEnumerator routine) => Engine.StartCoroutine (this, routine);

		public void StartCoroutine (string methodName) => StartCoroutine ((IEnumerator)Engine.Call (this, methodName));

		public void Invoke (string methodName, float time) => StartCoroutine (Later (methodName, time));

		IEnumerator Later (string methodName, float time)
		{
			yield return new WaitForSeconds (time);
			Engine.Call (this, methodName);
		}

		public static void print (object message) => Debug.Log (message);
	}

	// Keeps its place against its parent; rotation and position are those in the world
	public class Transform : Component
	{
		Transform up;
		internal readonly List<Transform> children = new List<Transform> ();
		public Vector3 localPosition;
		public Quaternion localRotation = Quaternion.identity;

		public Transform parent
		{
			get => up;
			set
			{
				Vector3 p = position;
				Quaternion r = rotation;
				up?.children.Remove (this);
				up = value;
				up?.children.Add (this);
				position = p;
				rotation = r;
			}
		}

		public Vector3 position
		{
			get => up == null ? localPosition : up.position + up.rotation * localPosition;
			set => localPosition = up == null ? value : Quaternion.Inverse (up.rotation) * (value - up.position);
		}

		public Quaternion rotation
		{
			get => up == null ? localRotation : up.rotation * localRotation;
			// Normalized as it is set, as the engine does
			set => localRotation = System.Numerics.Quaternion.Normalize (up == null ? value : Quaternion.Inverse (up.rotation) * value);
		}

		public Transform root => up == null ? this : up.root;
		public Vector3 forward => rotation * Vector3.forward;
		public Vector3 right => rotation * Vector3.right;

		public Vector3 TransformDirection (Vector3 direction) => rotation * direction;

		public void Rotate (Vector3 eulers, Space relativeTo = Space.Self) => Turn (Quaternion.Euler (eulers), relativeTo);

		public void Rotate (Vector3 axis, float angle, Space relativeTo = Space.Self) => Turn (Quaternion.AngleAxis (angle, axis), relativeTo);

		void Turn (Quaternion turn, Space relativeTo) => rotation = relativeTo == Space.Self ? rotation * turn : turn * rotation;

		public void Translate (Vector3 translation, Space relativeTo = Space.Self) =>
			position += relativeTo == Space.Self ? TransformDirection (translation) : translation;
	}
}
