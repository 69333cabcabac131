using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior (DisableTestParallelization = true)]

// Each test starts the player afresh, with a PlayerPrefs file of its own and the log captured
public abstract class Play
{
	protected readonly StringWriter log = new StringWriter ();

	protected Play ()
	{
		PlayerPrefs.path = Path.GetTempFileName ();
		Console.SetOut (log);
		GlobalSettingInfo.Mute = false;
	}

	// Loads the scene and runs its first frame
	protected static void Start (int scene)
	{
		Engine.Start (Scenes.All, scene);
		Engine.Frame ();
	}

	protected static void Wait (float seconds) => Program.Wait (seconds);

	protected static GameObject Find (string path) => GameObject.Find (path);

	protected static T Get<T> (string path) where T : Component => GameObject.Find (path).GetComponent<T> ();

	protected static string Text (string path) => Get<UILabel> (path).text;

	protected static GameManager Menu => GameManager.instance;

	protected static OnGameManager Level => OnGameManager.instance;

	protected static vp_FPPlayerEventHandler Player => Get<vp_FPPlayerEventHandler> ("AdvancedPlayer");
}
