using UnityEngine;

public class Eyeball_Jitter : MonoBehaviour {

    Vector3 startPos;
	// Use this for initialization
	void Start () {
        startPos = transform.localPosition;
	}
	
	// Update is called once per frame
	void Update () {
        // Offsets always start from the stored rest position, so jitter never drifts past ±0.001.
        transform.localPosition = startPos + new Vector3(Random.Range(-0.001f, 0.001f), Random.Range(-0.001f, 0.001f), Random.Range(-0.001f, 0.001f));
	}
}
