using UnityEngine;

public class Timed_Destroy : MonoBehaviour {
    public float time; // time until destroy

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		
		if (time>0)
        {
            // Counts in 60 fps frames: 120 is about 2 seconds. A time of zero or less destroys the
            // object on the first Update.
            time -= 1 * (Time.deltaTime*60);
        }
        else
        {
            Destroy(gameObject); // Destroy object when time's up
        }

	}
}
