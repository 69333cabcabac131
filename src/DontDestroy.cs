/*
 * Marks its game object to survive later scene loads once Start runs.
 */
using UnityEngine;

public class DontDestroy : MonoBehaviour
{
	void Start ()
	{
		DontDestroyOnLoad (gameObject);
	}
}
