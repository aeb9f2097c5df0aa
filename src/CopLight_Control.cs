using UnityEngine;

public class CopLight_Control : MonoBehaviour {

    // Use this for initialization
    void Start ()
    {
        GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
        GetComponent<AudioSource>().Play();
        // Removed after 180 seconds even if its cop is still alive.
        Destroy(gameObject, 180);
	}
	
	// Update is called once per frame
	void Update () {
		
	}
}
