/*
 * Each frame, eases the enemy model's rotation toward a heading derived from the player's
 * position; it stops while a knockback is in progress.
 */
using UnityEngine;

[System.Serializable]
public class EnemyLook : MonoBehaviour {
	public GameObject enemyModel;
	private bool lookEnabled = true;
	
	public virtual void Update () {
		if (!lookEnabled) {
			return;
		}
		
		// enemy model faces towards player
		Vector3 thePlayerPos = GameManager.Singleton().PlayerPos();

		// This vector points from the player to the enemy; the yaw offset and the x/z swap below
		// turn its look rotation into the model's final facing.
		Vector3 theDir = transform.position - thePlayerPos;
		Vector3 theNormalizedDir = theDir.normalized;
		
		float theLookSpeed = 3;
		
		Quaternion theNewRot = Quaternion.LookRotation(theNormalizedDir, Vector3.up);
		
		Vector3 theEuler = theNewRot.eulerAngles;
		theEuler.y += 270;
		theNewRot.eulerAngles = theEuler;
		float theX = theNewRot.eulerAngles.x;
		float theZ = theNewRot.eulerAngles.z;
		theEuler = theNewRot.eulerAngles;
		theEuler.x = theZ;
		theNewRot.eulerAngles = theEuler;
		theEuler = theNewRot.eulerAngles;
		theEuler.z = -theX;
		theNewRot.eulerAngles = theEuler;

		// Slerp by deltaTime times 3 covers a fraction of the remaining angle each frame instead
		// of snapping.
		enemyModel.transform.rotation = Quaternion.Slerp(enemyModel.transform.rotation, theNewRot, Time.deltaTime * theLookSpeed);
	}
	
	public virtual void KnockbackStarted () {
		lookEnabled = false;
	}
	
	public virtual void KnockbackDone () {
		lookEnabled = true;
	}
}
