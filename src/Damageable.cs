/*
 * Holds a team and a health pool and reports to sibling components by SendMessage: HitFromPos on a
 * survivable hit, Die when lethal damage lands. While invincible or at zero health, both damage
 * methods ignore all input.
 */
using UnityEngine;

[System.Serializable]
public class Damageable : MonoBehaviour {
	public Team team;
	public int maxHealth = 100;
	
	private float health;
	private bool invincible = false;
	
	public virtual void Start () {
		health = maxHealth;
	}

	/** does not kill */
	public virtual void TakeNonLethalDamage(int aDamage, Vector3 aHitPosition) {
		if (health <= 0 || invincible) {
			return;
		}

		health -= aDamage;

		if (health <= 0) {
			// Clamping to 1 means this path can never kill; 5 damage at 3 health leaves 1.
			health = 1;
		}

		SendMessage("HitFromPos", aHitPosition, SendMessageOptions.DontRequireReceiver);
	}
	
	public virtual void TakeDamage(int aDamage, Vector3 aHitPosition) {
		if (health <= 0 || invincible) {
			return;
		}

		health -= aDamage;

		if (health <= 0) {
			// Health is pinned at 0, so later calls hit the early return and Die is sent only
			// once.
			health = 0;
			SendMessage("Die");
		} else {
			SendMessage("HitFromPos", aHitPosition, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public virtual int Health () {
		return (int)health;
	}
	
	public virtual int MaxHealth () {
		return maxHealth;
	}
	
	public virtual bool IsFullHealth () {
		return !(health < maxHealth);
	}
	
	public virtual void RestoreHealth () {
		health = maxHealth;
	}
	
	public virtual void MakeInvincible () {
		invincible = true;
	}
	
	public virtual void MakeVincible () {
		invincible = false;
	}
	
	public virtual bool IsInvincible () {
		return invincible;
	}

	public virtual float HealthPercent () {
		// Float division: 25 of 100 health gives 0.25.
		return health / maxHealth;
	}
}
