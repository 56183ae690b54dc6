// Stand-in for Unity's car assets: the car's physics and input are not here. The host sets what the physics
// would report.
using UnityEngine;

public class CarController : MonoBehaviour {
	public float CurrentSpeed;
	public bool anyOnGround;
	public bool ondrift;
}

// The player's input; only enabled is used.
public class CarUserControl : MonoBehaviour { }

public class AutoCam : MonoBehaviour {
	public Transform target;
	public void SetTarget(Transform newTransform) { target = newTransform; }
}
