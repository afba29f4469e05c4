/*
 * Reacts to Damageable's messages: it spawns hit effects at the hit point, and on Die it spawns
 * death effects and destroys the object.
 */
using UnityEngine;

[System.Serializable]
public class EnemyHealthHandler : MonoBehaviour {
	public GameObject deathEffects;
	public GameObject hitEffects;

	public virtual void Die() {
		Instantiate(deathEffects, transform.position, Quaternion.identity);
		Destroy(gameObject);
	}
	
	public virtual void HitFromPos (Vector3 aPos) {
		Instantiate(hitEffects, aPos, Quaternion.identity);
	}
}
