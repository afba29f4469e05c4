/*
 * A knockback coroutine enables gravity and free rotation, pushes the body away from the hit point
 * with a random spin, and tells sibling scripts to pause. After aKnockSecs, Update slerps the
 * rotation upright for 0.2 seconds. Then gravity is restored, rotation is frozen and snapped to
 * identity, and KnockbackDone resumes the other scripts.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Knockable : MonoBehaviour {
	private bool isGettingUp;
	
	public virtual IEnumerator KnockbackFromPos(Vector3 aPos, float aKnockback, float aKnockSecs) {
		if (rigidbody) {
			float theGetUpTime = 0.2f;
			bool theUsedGravity = rigidbody.useGravity;

			rigidbody.useGravity = true;
			rigidbody.isKinematic = false;
			rigidbody.freezeRotation = false;
		
			// apply knockback stuff
			rigidbody.AddForce((transform.position - aPos).normalized * aKnockback);
			// Spin speed scales with the knockback: a strength of 5 gives an angular velocity of
			// magnitude 5 in a random direction.
			rigidbody.angularVelocity = Random.onUnitSphere * aKnockback;
			SendMessage("KnockbackStarted");

			yield return new WaitForSeconds(aKnockSecs);

			isGettingUp = true;
			yield return new WaitForSeconds(theGetUpTime);

			isGettingUp = false;
			
			SendMessage("KnockbackDone");
			
			rigidbody.useGravity = theUsedGravity;
			rigidbody.angularVelocity = Vector3.zero;
			rigidbody.freezeRotation = true;
			transform.rotation = Quaternion.identity;
		}
	}
	
	public virtual void Update () {
		if (isGettingUp) {
			transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.identity, Time.deltaTime * 10);
		}
	}
}
