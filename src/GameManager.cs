/*
 * A plain singleton, created once statically, that shares the player object and the list of live
 * castles between components. Castles add and remove themselves. Other code asks for the player's
 * position or the nearest castle. Reset clears all of it.
 */
using UnityEngine;

[System.Serializable]
public class GameManager {
	private GameObject playerObject;
	private Transform playerTransform;

	private UnityScript.Lang.Array castlesArray;

	[System.NonSerialized]
	private static GameManager instance = new GameManager();

	public GameManager() {
		castlesArray = new UnityScript.Lang.Array();
	}

	public static GameManager Singleton() {
		return instance;
	}

	public virtual void SetPlayerObject(GameObject aObject) {
		playerObject = aObject;
		playerTransform = playerObject.transform;
	}

	public virtual Vector3 PlayerPos() {
		if (playerObject) {
			return playerTransform.position;
		}
		// This is also reached after the player object is destroyed, since a destroyed Unity
		// object tests as false.
		return Vector3.zero;
	}

	public virtual void AddCastle(Castle aCastle) {
		castlesArray.Add(aCastle);
	}

	public virtual void RemoveCastle(Castle aCastle) {
		castlesArray.Remove(aCastle);
	}

	public virtual Castle NearestCastle(Vector3 aPos) {
		float theMinDist = -1;
		Castle theNearestCastle = null;
		foreach (object castleObject in castlesArray) {
			Castle theCastle = castleObject as Castle;
			float theDist = Vector3.Distance(theCastle.transform.position, aPos);

			// The null check accepts the first castle before the unset -1 distance is ever
			// compared; an empty list returns null.
			if (!theNearestCastle || theDist < theMinDist) {
				theMinDist = theDist;
				theNearestCastle = theCastle;
			}
		}

		return theNearestCastle;
	}

	public virtual void Reset() {
		playerObject = null;
		playerTransform = null;
		castlesArray = new UnityScript.Lang.Array();
	}
}
