using UnityEngine;
using System.Collections;

public class LoadingMainMenu : MonoBehaviour
{
	/// <summary>
	/// Waits one second of scaled time before replacing this scene with mainmenu.
	/// </summary>
	IEnumerator Start ()
	{
		// After lauch the game in the first time
		yield return new WaitForSeconds (1);
		Application.LoadLevel ("mainmenu");
	}
}
