/*
 * Plays its optional grab sound when it receives the Grabbed call.
 */
using UnityEngine;

[System.Serializable]
public class Grabbable : MonoBehaviour {
	public AudioSource grabbedSound;
	
	public virtual void Grabbed () {
		if (grabbedSound) {
			grabbedSound.Play();
		}
	}
}
