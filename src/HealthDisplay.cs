/*
 * Shows the sibling Damageable's health as text, refreshing it on each HitFromPos message and
 * clearing it on Die.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class HealthDisplay : MonoBehaviour {
	public TextMesh healthText;

	private Damageable damageable;
	
	public virtual IEnumerator Start () {
		damageable = (Damageable) gameObject.GetComponent(typeof(Damageable));
		// The short wait lets Damageable.Start fill in health first; reading it earlier would show
		// 0.
		yield return new WaitForSeconds(0.1f);
		UpdateHealthText();
	}
	
	public virtual void UpdateHealthText () {
		healthText.text = string.Empty + damageable.Health();
	}
	
	public virtual void HitFromPos (Vector3 aPos) {
		UpdateHealthText();
	}
	
	public virtual void Die () {
		healthText.text = string.Empty;
	}
}
