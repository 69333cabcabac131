using UnityEngine;

public class DontSpin : MonoBehaviour {

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// Checks the raw quaternion z component every frame, not an Euler angle.
		if (transform.rotation.z != 0) {

			transform.rotation = new Quaternion(transform.rotation.x,transform.rotation.y,0,transform.rotation.w);
		}
	}
}
