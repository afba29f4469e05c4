using UnityEngine;

public class Spinner : MonoBehaviour {
	public bool shouldSpin = true;
	public Vector3 spinVector = new Vector3(0, 360, 0);

	// Update is called once per frame
	void Update () {
		// Degrees per second about each axis, e.g. 360 on y gives one turn a second.
		if (shouldSpin)
			transform.eulerAngles = transform.eulerAngles + spinVector * Time.deltaTime;
	}
}
