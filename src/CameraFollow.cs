using UnityEngine;

public class CameraFollow : MonoBehaviour {
	public Transform target;
	public Vector3 offset = new Vector3();
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
		// With no target the camera stays where it is.
		if(target != null) {
			transform.position = target.position + offset;
		}
	}
}
