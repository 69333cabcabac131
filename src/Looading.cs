/*
 * Starts an asynchronous load of the mainmenu scene and, each frame, shows its progress plus 0.1
 * on a slider and as percentage text.
 */
using UnityEngine;
using System.Collections;

public class Looading : MonoBehaviour
{
	AsyncOperation async;
	public UnityEngine.UI.Slider ProgressBar;
	public UnityEngine.UI.Text Percentage;

	void Start ()
	{
		StartCoroutine(LoadALevel("mainmenu"));
	}

	void Update ()
	{
		if (async != null) {
			ProgressBar.value = async.progress + 0.1f;

			int p = (int)((async.progress + 0.1f) * 100);
			
			Percentage.text = p + "%";
		}
	}
	IEnumerator LoadALevel(string levelName){
		async = Application.LoadLevelAsync(levelName);
		yield return async;
	}
}
