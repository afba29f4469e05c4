/*
 * Raises the object by yBoost once at Start, keeping x and z.
 */
using UnityEngine;

public class StartHeight : MonoBehaviour {
	public float yBoost;

	// Use this for initialization
	void Start () {
		transform.position = new Vector3(transform.position.x, transform.position.y + yBoost, transform.position.z);
	}
}
