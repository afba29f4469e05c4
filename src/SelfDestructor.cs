/*
 * Destroys its GameObject lifeSeconds after Start and, when shouldShrink is set, scales it down
 * linearly over the last shrinkTime seconds.
 */
using UnityEngine;
using System.Collections;

public class SelfDestructor : MonoBehaviour {
	public float lifeSeconds = 1.0f;
	public float shrinkTime = 0.5f;
	public bool shouldShrink = false;
	
	float spawnTime;
	Vector3 originalScale;

	void Start () {
		spawnTime = Time.time;
		originalScale = transform.localScale;
		
		// Clamping keeps shrinking from beginning before spawn.
		if (shrinkTime > lifeSeconds) shrinkTime = lifeSeconds;
		
		StartCoroutine(SelfDestruct());
	}
	
	
	void Update () {
		if (shouldShrink) {
			float timeToDeath = Time.time - spawnTime;
			float shrinkBegin = lifeSeconds - shrinkTime;
			if (timeToDeath > shrinkBegin) {
				// With lifeSeconds 1 and shrinkTime 0.5, at 0.75 seconds this gives 1 - 0.25/0.5 =
				// 0.5 of the original scale.
				float shrinkPercent = 1 - ((timeToDeath-shrinkBegin) / shrinkTime);
				shrinkPercent = Mathf.Max(0.01f, shrinkPercent);
				Vector3 theNewScale = originalScale * shrinkPercent;
				transform.localScale = theNewScale;
			}
		}
	}
	
	public IEnumerator SelfDestruct() {
		yield return new WaitForSeconds(lifeSeconds);
		Destroy(this.gameObject);
	}
}
