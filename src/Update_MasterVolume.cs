/*
 * Applies the saved MasterVolume preference to the global audio listener volume.
 */
using UnityEngine;

public class Update_MasterVolume : MonoBehaviour {
    public AudioListener audioListener;
    public void updateVolume()
    {
        AudioListener.volume = PlayerPrefs.GetFloat("MasterVolume");
    }
}
