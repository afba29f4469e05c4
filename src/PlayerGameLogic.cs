using UnityEngine;

public class PlayerGameLogic : MonoBehaviour {
	// Use this for initialization
	void Start () {
		// Registers this object as the player once, at start.
		GameManager.Singleton ().SetPlayerObject (gameObject);
	}
}
