// Stand-in for Unity's smaller parts: sound, physics bodies, renderers, particles, textures, the
// screen, the log, PlayerPrefs, Resources, the UI slider and text, and the attributes.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;

namespace UnityEngine
{
	public enum AudioRolloffMode
	{
		Logarithmic,
		Linear
	}

	public class AudioClip : Object
	{
		public float length;
	}

	public class AudioSource : Behaviour
	{
		public AudioClip clip;
		public AudioRolloffMode rolloffMode;
		public bool playOnAwake, loop, isPlaying;

		public void Play () => isPlaying = true;

		public void Stop () => isPlaying = false;

		// An enabled source set to play on awake starts playing
		void OnEnable ()
		{
			if (playOnAwake)
				Play ();
		}
	}

	public static class AudioListener
	{
		public static float volume { get; set; } = 1;
	}

	// No physics runs: the host sends OnCollisionEnter with a Collision
	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true;
	}

	public class Collider : Behaviour
	{
	}

	public class Collision
	{
		public Collider collider;
	}

	public class MeshRenderer : Behaviour
	{
	}

	public class ParticleEmitter : Behaviour
	{
		public bool emit = true;
		public int bursts;

		public void Emit () => bursts++;
	}

	public class Texture : Object
	{
	}

	public static class Screen
	{
		public static int width => 800;
		public static int height => 480;
	}

	public static class Debug
	{
		public static void Log (object message) => Console.WriteLine (message);

		public static void LogWarning (object message) => Console.WriteLine ("Warning: " + message);

		public static void LogError (object message) => Console.WriteLine ("Error: " + message);
	}

	// Kept in a file of "key<TAB>value" lines, so the values outlive the program
	public static class PlayerPrefs
	{
		public static string path = Path.Combine (AppContext.BaseDirectory, "PlayerPrefs.txt");
		static Dictionary<string, string> values;
		static string loaded;

		static Dictionary<string, string> Values ()
		{
			if (loaded != path)
				values = File.Exists (loaded = path) ? File.ReadAllLines (path).Select (l => l.Split ('\t', 2)).ToDictionary (p => p[0], p => p[1]) : new Dictionary<string, string> ();
			return values;
		}

		public static int GetInt (string key, int defaultValue) => Values ().TryGetValue (key, out string v) ? int.Parse (v) : defaultValue;

		public static string GetString (string key) => Values ().GetValueOrDefault (key, "");

		public static void SetInt (string key, int value)
		{
			Values ()[key] = value.ToString ();
			File.WriteAllLines (path, values.Select (p => p.Key + "\t" + p.Value));
		}
	}

	// Finds the files under Resources/ beside the program
	public static class Resources
	{
		public static Object Load (string path, Type systemTypeInstance)
		{
			if (!Directory.EnumerateFiles (Path.Combine (AppContext.BaseDirectory, "Resources"), path + ".*").Any ())
				return null;
			var asset = (Object)Activator.CreateInstance (systemTypeInstance);
			asset.name = path;
			return asset;
		}
	}

	[AttributeUsage (AttributeTargets.Class, AllowMultiple = true)]
	public class RequireComponent : Attribute
	{
		public readonly Type type;

		public RequireComponent (Type type)
		{
			this.type = type;
		}
	}

	public class AddComponentMenu : Attribute
	{
		public AddComponentMenu (string menuName)
		{
		}
	}

	public class HideInInspector : Attribute
	{
	}
}

namespace UnityEngine.UI
{
	public class Slider : Behaviour
	{
		public float value;
	}

	public class Text : Behaviour
	{
		public string text = "";
	}
}
