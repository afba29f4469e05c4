/*
 * After half a second, picks the nearest registered castle as a fixed target, pushes toward it and
 * turns the model toward the travel direction. Within boomDist it stops pushing. One second later
 * it explodes, damaging every non-player Damageable within 5 units, and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class FriendlySuicideAttacker : MonoBehaviour {
	public float damage = 50;
	public float boomDist = 2;
	public GameObject boomEffects;
	public GameObject model;
	public float moveForce = 10;
	
	private Vector3 targetPos;
	private bool hasTarget = false;

	public virtual IEnumerator Start () {
		yield return new WaitForSeconds(0.5f);

		Castle theNearestCastle = GameManager.Singleton().NearestCastle(transform.position);
		if (theNearestCastle) {
			hasTarget = true;
			// The position is copied once, so a castle that later moves or dies is not followed.
			targetPos = theNearestCastle.transform.position;
		}
	}

	public virtual void FixedUpdate () {
		// Default facing while there is no target, including the half second before Start picks
		// one.
		Vector3 theNormalizedDir = new Vector3(0,0,-1);

		if (hasTarget) {
			Vector3 theDir = targetPos - transform.position;
			theDir.y = 0;
			theNormalizedDir = theDir.normalized;

			if (theDir.magnitude > boomDist) {
				rigidbody.AddForce(theNormalizedDir * moveForce);
			} else {
				// Clearing the flag stops a new Boom coroutine from starting on every later
				// physics step.
				hasTarget = false;
				StartCoroutine(Boom());
			}
		}

		Quaternion theModelRot = Quaternion.LookRotation(theNormalizedDir, Vector3.up);
		model.transform.rotation = Quaternion.Slerp(model.transform.rotation, theModelRot, Time.deltaTime * 5);
	}
	
	public virtual IEnumerator Boom () {
		yield return new WaitForSeconds(1.0f);
		Die();
	}
	
	public virtual void Die () {
		Instantiate(boomEffects, transform.position, Quaternion.identity);
		
		Collider[] theColliders = Physics.OverlapSphere (transform.position, 5);
		foreach (Collider theCollider in theColliders) {
			Damageable theDamageable = (Damageable) theCollider.GetComponent(typeof(Damageable));
			// demon damage
			if (theDamageable && theDamageable.team != Team.ePlayer) {
				// The float damage is truncated, so 50.9 deals 50.
				theDamageable.TakeDamage((int)damage, transform.position);
			}
		}
		
		Destroy(gameObject);
	}
}
