/*
 * Plays background music from an AudioSource and remembers a player's choice to turn it off as 1
 * or 0 under a PlayerPrefs key, which Start reads to pause on launch.
 */
using UnityEngine;

public class MusicPlayer : MonoBehaviour {
	public AudioSource musicSource;
	public string musicDisabledPrefsKey = "musicDisabled";

	float originalVolume;
		
	void Start() {
		originalVolume = musicSource.volume;
		
		if (PlayerPrefs.GetInt(musicDisabledPrefsKey) == 1) {
			DisableMusic();
		}
	}
	
	public void HushMusic() {
		// UnhushMusic restores the volume read in Start rather than dividing back.
		musicSource.volume *= 0.2f;
	}	
	
	public void UnhushMusic() {
		musicSource.volume = originalVolume;
	}
	
	public void DisableMusic() {
		musicSource.Pause();
		
		PlayerPrefs.SetInt(musicDisabledPrefsKey, 1);
	}
	
	public void EnableMusic() {
		musicSource.Play();
		
		PlayerPrefs.SetInt(musicDisabledPrefsKey, 0);
	}
	
	public bool IsEnabled() {
		return musicSource.isPlaying;
	}
}
