using UnityEngine;

/// <summary>
/// Spins each propeller transform around one axis chosen by rotorAxis.
/// </summary>
public class SpinRotors : MonoBehaviour {
    public Transform[] forwardPropellers;

    //axis the propellers spin around
    public RotorAxis rotorAxis = RotorAxis.Forward;
    private Vector3 propelAxis = Vector3.forward;

    //speed of propeller
    public float propellerRPM = 500f;

    //List of rotor axis for rotating around
    public enum RotorAxis
    {
        None,
        Forward,
        Upward,
        Sideward,
    }

    //process spinning
    //each spin it's using the propeller axis to rotate
    //every propeller in the array.
    public virtual void SpinPropeller()
    {
        if (forwardPropellers !=null)
        {
            foreach (Transform prop in forwardPropellers)
            {
                if (prop != null)
                {
                    // Null entries in the array are skipped so one missing propeller does not stop
                    // the others.
                    prop.Rotate(propelAxis, Time.deltaTime * propellerRPM);
                }
            }
        }
        else
        {
            // With no propeller array the axis is zeroed, but Update sets it again from rotorAxis
            // on the next frame.
            propelAxis = Vector3.zero;
        }

    }

   
	// Use this for initialization
	void Start () {
        
	}
	
	// Update is called once per frame
	void Update () {

        // The axis is re-read each frame, so changing rotorAxis at run time takes effect on the
        // next spin; None spins nothing because the axis is zero.
        switch (rotorAxis)
        {
            case RotorAxis.Forward:
                propelAxis = Vector3.forward;
                break;
            case RotorAxis.Upward:
                propelAxis = Vector3.up;
                break;
            case RotorAxis.Sideward:
                propelAxis = Vector3.right;
                break;
            case RotorAxis.None:
                propelAxis = Vector3.zero;
                break;
        
        }
        //spin all propeller
        SpinPropeller();
	}
}
