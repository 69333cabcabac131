using UnityEngine;

public class HealthOfEnemy : MonoBehaviour {

    /// <summary>
    /// Health points for the enemy, set in the inspector.
    /// </summary>
    public float HPOfEnemy;   //health point for enemy


	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
