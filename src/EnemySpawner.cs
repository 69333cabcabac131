using UnityEngine;
using System.Collections;

/// <summary>
/// Sends the level's enemies one after another from its own place. Enabled stays true while some
/// are still to come; the managers count the wave only after that.
/// </summary>
public class EnemySpawner : MonoBehaviour
{
	public static EnemySpawner instance;
	public GameObject[] m_Enemies;
	public float m_SecondsBetween = 2;
	public bool Enabled = true;

	void Awake ()
	{
		instance = this;
	}

	IEnumerator Start ()
	{
		foreach (GameObject enemy in m_Enemies)
		{
			Instantiate (enemy, transform.position, transform.rotation);
			yield return new WaitForSeconds (m_SecondsBetween);
		}
		Enabled = false;
	}
}
