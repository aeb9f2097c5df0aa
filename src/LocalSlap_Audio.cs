using UnityEngine;

/// <summary>
/// Pitch is picked once per instance, so each spawned slap sounds different.
/// </summary>
public class LocalSlap_Audio : MonoBehaviour {
	//The slap audio source
	public AudioSource smackClip;

	//Start is called before the first frame update
	void Start()
	{
		//Set the audiosource pitch anywhere between 0.8 - 1.2
		smackClip.pitch = Random.Range (0.8f, 1.2f);

		//Play the audio source
		smackClip.Play ();
	}

}
