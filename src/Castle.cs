/*
 * Registers a castle with GameManager and, while shouldSpawn is set, periodically spawns a random
 * prefab at its spawn points in turn. Each hit lowers the castle model in proportion to lost
 * health. Die, sent by the attached Damageable, unregisters the castle and starts a vertical
 * shrink. When the scale reaches zero, the castle hands spawning to nextCastle, leaves its death
 * prefab and destroys itself.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class Castle : MonoBehaviour {
	public Transform[] spawnTransforms;
	public GameObject[] spawnedPrefabs;
	public GameObject spawnEffects;
	public float spawnFrequency = 5;
	public bool shouldSpawn = false;
	public float wallDamageHeight = 10;
	public GameObject castleModel;
	public Castle nextCastle;

	public GameObject deathSpawnedPrefab;
	private bool deathShrinkStarted = false;

	private Damageable damageable;
	private int nextSpawnIndex = 0;
	private float originalYPos;

	public virtual IEnumerator Start () {
		GameManager.Singleton().AddCastle(this);
		originalYPos = castleModel.transform.position.y;

		damageable = (Damageable) GetComponent(typeof(Damageable));

		// Spawn is started once, after one delay; if shouldSpawn is still false then, the castle
		// stays idle until a previous castle's death starts it.
		yield return new WaitForSeconds(spawnFrequency);
		StartCoroutine(Spawn());
	}

	public virtual void Update () {
		if (deathShrinkStarted) {
			// Y scale drops by one unit per second, so a castle at scale 1 is gone in about a
			// second.
			float theNewScaleY = transform.localScale.y - (1 * Time.deltaTime);

			if (theNewScaleY > 0) {
				Vector3 theScale = transform.localScale;
				theScale.y = theNewScaleY;
				transform.localScale = theScale;
			} else {
				if (nextCastle) {
					nextCastle.shouldSpawn = true;
					nextCastle.StartCoroutine(nextCastle.Spawn());
				}

				if (deathSpawnedPrefab) {
					Instantiate(deathSpawnedPrefab, transform.position, Quaternion.identity);
					Instantiate(spawnEffects, transform.position, Quaternion.identity);
				}
				Destroy(gameObject);
			}
		}
	}
	
	public virtual IEnumerator Spawn () {
		if (!shouldSpawn)
			yield break;

		if (nextSpawnIndex >= spawnTransforms.Length)
			nextSpawnIndex = 0;

		// choose a random prefab
		Random.seed = (int)Time.time;
		// Random.value can reach 1, so with 3 prefabs the index can come out as 3; the Min clamp
		// turns it into 2.
		var thePrefabIndex = (int)(Random.value * spawnedPrefabs.Length);
		thePrefabIndex = Mathf.Max(0,thePrefabIndex);
		thePrefabIndex = Mathf.Min(spawnedPrefabs.Length-1,thePrefabIndex);
		GameObject theSpawnedPrefab = spawnedPrefabs[thePrefabIndex];

		// spawn the prefab at the next spawn point
		Transform theSpawnTransform = spawnTransforms[nextSpawnIndex];
		Instantiate(theSpawnedPrefab, theSpawnTransform.position, theSpawnTransform.rotation);
		Instantiate(spawnEffects, theSpawnTransform.position, theSpawnTransform.rotation);
		nextSpawnIndex += 1;

		yield return new WaitForSeconds(spawnFrequency);

		// Each Spawn schedules the next one, so the chain ends only when shouldSpawn is false or
		// the object is destroyed.
		StartCoroutine(Spawn());
	}

	public virtual void HitFromPos(Vector3 aPos) {
		float theDmgPercent = 1 - damageable.HealthPercent();
		// At 60 of 100 health with wallDamageHeight 10, the model sits 4 units below its original
		// height.
		float theYPos = originalYPos - theDmgPercent * wallDamageHeight;
		Vector3 theVec = castleModel.transform.position;
		theVec.y = theYPos;
		castleModel.transform.position = theVec;
	}

	public virtual void Die () {
		GameManager.Singleton().RemoveCastle(this);
		deathShrinkStarted = true;
	}
}
