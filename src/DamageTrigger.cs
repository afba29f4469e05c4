/*
 * Damages Damageables of another team on contact, first starting a knockback on the target when
 * knockback is positive. On creation it also damages every castle within 3 units, with no team
 * check.
 */
using UnityEngine;

[System.Serializable]
public class DamageTrigger : MonoBehaviour {
	public int damage = 1;
	public int knockback = 0;
	public int knockSecs = 0;
	public Team team;
	
	public virtual void Start () {
		Collider[] theColliders = Physics.OverlapSphere(transform.position, 3);
		foreach (Collider theCollider in theColliders) {
			var theLegacyDamageable = (Castle) theCollider.GetComponent(typeof(Castle));
			if (theLegacyDamageable) {
				Damageable theDamageable = (Damageable) theLegacyDamageable.GetComponent(typeof(Damageable));
				theDamageable.TakeDamage(damage, transform.position);
			}
		}
	}
	
	public virtual void OnTriggerEnter (Collider aCollider) {
		Damageable damageable = (Damageable) aCollider.GetComponent(typeof(Damageable));

		if (damageable && damageable.team != team) {
			// This closest point on the target's bounds sets both the knockback direction and
			// where hit effects appear.
			Vector3 theHitPosition = aCollider.ClosestPointOnBounds(transform.position);

			if (knockback > 0) {
				Knockable knockable = (Knockable) aCollider.GetComponent(typeof(Knockable));
				if (knockable) {
					// The coroutine runs on the target's Knockable, so the recovery steps belong
					// to the target rather than to this trigger.
					knockable.StartCoroutine(knockable.KnockbackFromPos(theHitPosition, knockback, knockSecs));
				}
			}

			damageable.TakeDamage(damage, theHitPosition);
		}
	}
}
