using UnityEngine;

public class Plane_Billboard : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
        // Needs a camera tagged MainCamera; the plane's forward axis points at it.
        transform.LookAt(Camera.main.transform.position);
	}
}
