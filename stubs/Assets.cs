// Stand-ins for the small store assets the scenes carry: the waypoint mover (hoMove), the touch
// controls, the radar and the patrol route; types with the switches that are called, no behaviour.
using UnityEngine;

public class hoMove : MonoBehaviour
{
}

public class TouchController : MonoBehaviour
{
}

public class RadarSystem : MonoBehaviour
{
	public bool Show;
}

public class PatrolRoute : MonoBehaviour
{
}
