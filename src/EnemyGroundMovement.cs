/*
 * Each physics step, pushes the rigidbody horizontally toward the player with a fixed force while
 * a looping, double-speed run animation plays. Knockable pauses and resumes the pushing through
 * the KnockbackStarted and KnockbackDone messages.
 */
using UnityEngine;

[System.Serializable]
public class EnemyGroundMovement : MonoBehaviour {
	public GameObject enemyModel;
	public string runAnimName = "run";
	public float minDist = 0.5f;
	public float moveForce = 50;
	
	private Animation enemyAnim;
	
	private bool moveEnabled = true;
	private bool isRunning = true;
	
	public virtual void Start () {
		enemyAnim = (Animation) enemyModel.GetComponent(typeof(Animation));
		enemyAnim[runAnimName].wrapMode = WrapMode.Loop;
		enemyAnim[runAnimName].speed *= 2;
		enemyAnim.Play(runAnimName);
	}
	
	public virtual void FixedUpdate () {
		isRunning = false;
		
		if (!moveEnabled) {
			return;
		}
		
		Vector3 thePlayerPos = GameManager.Singleton().PlayerPos();
		Vector3 theDir = thePlayerPos - transform.position;
		// Zeroing y keeps the force on the ground plane whatever the height difference to the
		// player.
		theDir.y = 0;
		Vector3 theNormalizedDir = theDir.normalized;

		// Stops pushing within minDist of the player, measured on the ground.
		if (theDir.magnitude <= minDist) {
			return;
		}
		
		rigidbody.AddForce(theNormalizedDir * moveForce);
		isRunning = true;
	}
	
	public virtual void KnockbackStarted () {
		moveEnabled = false;
	}
	
	public virtual void KnockbackDone () {
		moveEnabled = true;
	}
}
