using UnityEngine;
using UnityEngine.UI;

public class Update_MusicVol : MonoBehaviour {
    public AudioSource audioSource;
	
	// Update is called once per frame
	void Update () {
		
	}
    
    public void updateVolume()
    {
        // GetFloat returns 0 when the key was never saved, which silences this source.
        audioSource.volume = PlayerPrefs.GetFloat("MusicVolume");
    }
}
