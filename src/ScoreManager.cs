using UnityEngine;

/// <summary>
/// Holds the points of the level being played; the managers show them on the result panels and
/// clear them after a failed wave.
/// </summary>
public class ScoreManager : MonoBehaviour
{
	public static ScoreManager instance;
	public int currentPoints;

	void Awake ()
	{
		instance = this;
	}
}
