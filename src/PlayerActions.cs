/*
 * Turns the Attack and Grab buttons into player actions. Attacking spawns a short-lived hitbox.
 * Grabbing lifts the nearest Grabbable within three units above the player's head, and the next
 * press throws or drops it along the last movement direction from PlayerMove. The carried object
 * and current attack are held in fields, and each action tells PlayerAnimation to change clips.
 */
using UnityEngine;
using System.Collections;

public class PlayerActions : MonoBehaviour {
	public GameObject attackPrefab;
	public Transform attackDamageTransform;
	public Transform grabTransform;
	
	GameObject currentAttack;
	GameObject grabbedObject;
	PlayerAnimation playerAnims;
	PlayerMove playerMove;

	void Start() {
		playerAnims = (PlayerAnimation)GetComponent (typeof(PlayerAnimation));
		playerMove = (PlayerMove)GetComponent (typeof(PlayerMove));
	}

	void Update () {
		if (Input.GetKeyDown(KeyCode.Escape)) {
			Application.Quit();
		}
		
		if (Input.GetButtonDown("Attack"))
		{			
			// While carrying, Attack throws instead, so one press never both attacks and throws.
			if(grabbedObject)
				Throw();
			else
				StartCoroutine(Attack());
		}
		
		if (Input.GetButtonDown("Grab"))
		{			
			if(grabbedObject)
				Drop();
			else
				Grab();
		}
	}

	bool Grab() {
		Collider[] theColliders = Physics.OverlapSphere (transform.position, 3);
		if (theColliders.Length > 0) {
			Vector3 myPos = transform.position;
			Grabbable closestGrabbable = null;
			float closestDist = 0;
			foreach(Collider aCol in theColliders) {
				Grabbable theGrabbable = (Grabbable)aCol.GetComponent(typeof(Grabbable));
				if(theGrabbable) {
					float theDist = Vector3.Distance(theGrabbable.transform.position, myPos);
					// Keeps the nearest candidate; the null check lets the first Grabbable found
					// replace closestDist's starting zero.
					if(closestGrabbable == null || closestDist > theDist) {
						closestDist = theDist;
						closestGrabbable = theGrabbable;
					}
				}
			}
			if(closestGrabbable) {
				playerAnims.StartedCarrying();
				Vector3 thePos = transform.position;
				// Lifts the object 4.5 units above the player's origin and parents it so it
				// follows the player; kinematic keeps physics from pulling it away.
				thePos.y += 4.5f;
				grabbedObject = closestGrabbable.gameObject;
				grabbedObject.rigidbody.isKinematic = true;
				grabbedObject.transform.position = thePos;
				grabbedObject.transform.parent = transform;
				
				((Grabbable)grabbedObject.GetComponent(typeof(Grabbable))).Grabbed();
				
				//Hacks
				Spinner theSpin = (Spinner)grabbedObject.GetComponentInChildren(typeof(Spinner));
				if(theSpin) theSpin.shouldSpin = true;
			}
		}
		return false;
	}
	
	void Throw() {
		ThrowGrabbed(30);
	}
	
	void Drop() {
		ThrowGrabbed(5);
	}
	
	void ThrowGrabbed(float aForce) {
		
		grabbedObject.transform.parent = null;
		grabbedObject.collider.isTrigger = false;
		grabbedObject.rigidbody.isKinematic = false;
		// Velocity is the unnormalised last input direction times the force, so a diagonal input
		// of (1,0,1) thrown at 30 leaves at about 42 units per second.
		grabbedObject.rigidbody.velocity = playerMove.LastInputDir() * aForce;
		
		//Hacks
		Spinner theSpin = (Spinner)grabbedObject.GetComponentInChildren(typeof(Spinner));
		if(theSpin) theSpin.shouldSpin = false;
		
		grabbedObject = null;
		playerAnims.StoppedCarrying();
	}
	
	IEnumerator Attack()
	{
		// Only one attack exists at a time; a press during its 0.7-second window does nothing.
		if (currentAttack)
		{
			yield break;
		}

		float theAttackLength = 0.7f;
		currentAttack = (GameObject)Instantiate(attackPrefab, attackDamageTransform.position, attackDamageTransform.rotation);
		currentAttack.transform.parent = attackDamageTransform;
		playerAnims.StartCoroutine(playerAnims.PlayOverrideAnimForSecs("attack",theAttackLength, 0.1f));
		yield return new WaitForSeconds(theAttackLength);
		currentAttack.transform.parent = null;
		currentAttack = null;
	}
}
