/*
 * Each physics step, scales the rigidbody's velocity down to maxSpeed when faster, keeping its
 * direction.
 */
using UnityEngine;

public class RigidBodyMaxSpeed : MonoBehaviour {
	public int maxSpeed = 50;

	void FixedUpdate() {
		// Cap Velocity
		Vector3 theVelocity = rigidbody.velocity;
		if ( theVelocity.magnitude > maxSpeed ){
			theVelocity = theVelocity.normalized * maxSpeed;
			rigidbody.velocity = theVelocity;
		}
		
	}
}
