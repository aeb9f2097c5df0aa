using UnityEngine;

public class ExplosionControl : MonoBehaviour {

    /// <summary>
    /// Counts in 60ths of a second, so the collider stays on about 0.067 seconds.
    /// </summary>
    float colTimer = 4;

	// Use this for initialization
	void Start ()
    {
        GetComponent<AudioSource>().pitch = Random.Range(0.8f, 1.2f);
        GetComponent<AudioSource>().Play();
	}
	
	// Update is called once per frame
	void Update ()
    {
        colTimer -= 1 * (Time.deltaTime * 60);
        if (colTimer <= 0)
        {
            GetComponent<SphereCollider>().enabled = false;
        }
	}
}
