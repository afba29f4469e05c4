/*
 * Absorbs Grabbable objects that enter its trigger and shows the count as text. Each time the
 * count reaches grabbablesRequired, it spawns a prefab and keeps any surplus toward the next one.
 */
using UnityEngine;
using System.Collections;

[System.Serializable]
public class DemonPortal : MonoBehaviour {
	public int grabbablesRequired = 3;
	public GameObject spawnedPrefab;
	public GameObject absorbEffects;
	public TextMesh countText;

	private int grabbableCount = 0;
	
	public virtual void Start () {
		countText.text = "FEED ME!";
	}
	
	public virtual void OnTriggerEnter (Collider aCollider) {
		Grabbable grabbable = (Grabbable) aCollider.GetComponent(typeof(Grabbable));
		if (grabbable) {
			Instantiate(absorbEffects, transform.position, Quaternion.identity);

			grabbableCount += 1;
			Destroy(grabbable.gameObject, 0.2f);

			UpdateText();

			if (grabbableCount >= grabbablesRequired) {
				StartCoroutine(SpawnPrefab());
			}
		}
	}

	private void UpdateText() {
		countText.text = string.Empty + grabbableCount + " / " + grabbablesRequired;
	}

	private IEnumerator SpawnPrefab() {
		yield return new WaitForSeconds(0.5f);

		// Rechecked after the delay because several coroutines can be pending. With 3 required, a
		// fourth item during the wait starts a second run; the first spawn leaves a count of 1, so
		// the second run only refreshes the text.
		if (grabbableCount >= grabbablesRequired) {
			Instantiate(spawnedPrefab, transform.position, transform.rotation);
			grabbableCount -= grabbablesRequired;
		}

		UpdateText();
	}
}
