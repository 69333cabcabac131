// The start program: plays the Unity player's part. It loads scene 0, then runs the commands typed
// on standard input, one a line, and prints what happens.
using System;
using System.Collections;
using System.Globalization;
using System.Linq;
using System.Reflection;
using System.Text.RegularExpressions;
using UnityEngine;
using UnityEngine.UI;

public static class Program
{
	static void Main ()
	{
		// Scene 0 of the list is boot; Engine.Start also puts time back to 0 and timeScale to 1.
		Engine.Start (Scenes.All, 0);
		string line;
		// Reading stops at the end of input or once Application.Quit has set Engine.quit.
		while (!Engine.quit && (line = Console.ReadLine ()) != null)
		{
			try
			{
				Run (line);
			}
			catch (Exception e)
			{
				// Methods called by reflection wrap what they throw, so the inner message is
				// printed. Only that command fails, and reading goes on.
				Console.WriteLine ("error: " + (e.InnerException ?? e).Message);
			}
		}
	}

	// One command; '#' starts a comment and quotes hold a path with spaces
	public static void Run (string line)
	{
		// The text before the first '#' is cut into quoted runs or runs of non-space, with the
		// quotes dropped: show "UI Root/Camera" # panels gives show and UI Root/Camera. Too few
		// words throw an index error, which Main reports.
		string[] w = Regex.Matches (line.Split ('#')[0], "\"[^\"]*\"|\\S+").Select (m => m.Value.Trim ('"')).ToArray ();
		if (w.Length == 0)
			return;
		switch (w[0])
		{
		case "wait":
			Wait (float.Parse (w[1], CultureInfo.InvariantCulture));
			break;
		case "key":
			Engine.Press (Enum.Parse<KeyCode> (w[1]));
			break;
		case "send":
			Send (Find (w[1]), w[2], w.Length > 3 ? w[3] : null);
			break;
		case "set":
			string[] member = w[2].Split ('.');
			// w[2] names Component.member, as EnemyAir.HPOfEnemy. The first component whose type
			// name matches gets the value, and a name that matches none throws.
			Set (Find (w[1]).GetComponents<Component> ().First (c => c.GetType ().Name == member[0]), member[1], w[3]);
			break;
		case "load":
			if (int.TryParse (w[1], out int index))
				Application.LoadLevel (index);
			else
				Application.LoadLevel (w[1]);
			// LoadLevel only marks the scene as next; this frame makes the swap at its end.
			Engine.Frame ();
			break;
		case "show":
			Show (w.Length > 1 ? Engine.Path (Find (w[1])) : null);
			break;
		case "inspect":
			Inspect (Find (w[1]));
			break;
		default:
			Console.WriteLine ("commands: wait, key, send, set, load, show, inspect");
			break;
		}
	}

	// Runs frames for that much real time
	public static void Wait (float seconds)
	{
		// Seconds become whole frames of Engine.Step: 1 gives 50 frames, and 0.005, a quarter
		// frame, rounds to none. Frames are real steps, so game time moves less while timeScale is
		// below 1.
		for (int i = 0; i < Math.Round (seconds / Engine.Step) && !Engine.quit; i++)
			Engine.Frame ();
	}

	static GameObject Find (string path) => GameObject.Find (path) ?? throw new ArgumentException ("no active object " + path);

	// Calls the method on each component that has it, as SendMessage does
	static void Send (GameObject target, string method, string arg)
	{
		bool received = false;
		foreach (Component c in target.GetComponents<Component> ())
		{
			// Each component is asked for a method of that name that takes no argument, or one
			// argument when an argument was given. Several components can all receive it.
			MethodInfo m = Engine.Method (c.GetType (), method, arg == null ? 0 : 1);
			received |= m != null;
			object result = m?.Invoke (c, arg == null ? null : new[] { Parse (arg, m.GetParameters ()[0].ParameterType) });
			// A returned value is only printed; an IEnumerator that comes back is not run as a
			// coroutine.
			if (m != null && m.ReturnType != typeof (void))
				Console.WriteLine (method + " returned " + Format (result));
		}
		if (!received)
			Console.WriteLine (method + " has no receiver");
	}

	// As the inspector would; a vp_ value is Set
	static void Set (Component c, string member, string text)
	{
		// Only public fields and properties are found. A field whose type has a Set method, as
		// vp_Value does, is set through it: set AdvancedPlayer vp_FPPlayerEventHandler.Health 50
		// calls Health.Set (50). With no such field and no such property, property is null and the
		// throw is reported.
		FieldInfo field = c.GetType ().GetField (member);
		MethodInfo set = field?.FieldType.GetMethod ("Set");
		if (set != null)
			set.Invoke (field.GetValue (c), new[] { Parse (text, set.GetParameters ()[0].ParameterType) });
		else if (field != null)
			field.SetValue (c, Parse (text, field.FieldType));
		else
		{
			PropertyInfo property = c.GetType ().GetProperty (member);
			property.SetValue (c, Parse (text, property.PropertyType));
		}
	}

	static object Parse (string text, Type type)
	{
		// Vector3 and Quaternion are given as comma-separated numbers, so 1,2,3 gives a Vector3.
		float N (int i) => float.Parse (text.Split (',')[i], CultureInfo.InvariantCulture);
		if (type == typeof (GameObject))
			return Find (text);
		if (type == typeof (Transform))
			return Find (text).transform;
		if (type == typeof (Collision))
			return new Collision { collider = Find (text).GetComponent<Collider> () };
		if (type == typeof (Vector3))
			return new Vector3 (N (0), N (1), N (2));
		if (type == typeof (Quaternion))
			return new Quaternion (N (0), N (1), N (2), N (3));
		if (type.IsEnum)
			return Enum.Parse (type, text);
		return Convert.ChangeType (text, type, CultureInfo.InvariantCulture);
	}

	// The active objects under the path, with what they show
	static void Show (string path)
	{
		Console.WriteLine ("level " + Application.loadedLevel + ", time " + Time.time.ToString ("0.00") + ", timeScale " + Time.timeScale + ", volume " + AudioListener.volume + ", controls " + GlobalSettingInfo.Sensor);
		// Adding / to both sides keeps UI Root/Cam from matching UI Root/Camera, while the path
		// itself still matches.
		foreach (GameObject g in Engine.objects.Where (g => g.activeInHierarchy && (path == null || (Engine.Path (g) + "/").StartsWith (path + "/"))))
		{
			string[] shown = g.GetComponents<Component> ().Select (Display).Where (s => s != null).ToArray ();
			Console.WriteLine (Engine.Path (g) + (shown.Length > 0 ? ": " + string.Join (", ", shown) : ""));
		}
	}

	/// <summary>
	/// A component that shows nothing gives null and is left out, so a Transform at the origin
	/// shows no position.
	/// </summary>
	static string Display (Component c) => c switch
	{
		Transform t => t.position.sqrMagnitude > 0 ? "at " + t.position : null,
		UILabel l => "\"" + l.text + "\"",
		UISprite s => "sprite " + s.spriteName,
		UIButton b => "button " + b.state + " " + b.normalSprite + "/" + b.pressedSprite,
		UITexture t => "texture " + Format (t.mainTexture),
		UISlider s => "slider " + s.value.ToString ("0.##"),
		Slider s => "slider " + s.value.ToString ("0.##"),
		Text t => "\"" + t.text + "\"",
		TweenAlpha a => "alpha " + a.value.ToString ("0.##"),
		AudioSource a => a.enabled && a.isPlaying ? "playing" : null,
		EnemyAir e => "HP " + e.HPOfEnemy,
		_ => null
	};

	static void Inspect (GameObject g)
	{
		foreach (Component c in g.GetComponents<Component> ())
		{
			Console.WriteLine (c.GetType ().Name);
			for (Type t = c.GetType (); t != typeof (Component); t = t.BaseType)
				foreach (FieldInfo f in t.GetFields (BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly))
					Console.WriteLine ("  " + f.Name + " = " + Format (f.GetValue (c)));
		}
	}

	/// <summary>
	/// The order matters. A destroyed Unity object tests false, so it shows as null before the
	/// Component and GameObject cases are tried. A string must come before IEnumerable, which it
	/// also is.
	/// </summary>
	static string Format (object value) => value switch
	{
		null => "null",
		UnityEngine.Object o when !o => "null",
		Component c => Engine.Path (c.gameObject) + " (" + c.GetType ().Name + ")",
		GameObject g => Engine.Path (g),
		UnityEngine.Object o => o.name,
		string s => "\"" + s + "\"",
		IEnumerable e => "[" + string.Join (", ", e.Cast<object> ().Select (Format)) + "]",
		_ => value.ToString ()
	};
}
