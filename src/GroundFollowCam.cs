/*
 * Eases the camera's x toward the followed transform. Its height eases toward groundDist above a
 * CamGround collider hit by a 100-unit downward ray, or toward the followed object's height when
 * no such ground is below.
 */
using UnityEngine;

[System.Serializable]
public class GroundFollowCam : MonoBehaviour {
	public Transform followedTransform;
	public float groundDist = 6;

	public virtual void Start () {
	}
	
	public virtual void Update () {
		if (!followedTransform)
			return;

		// x position follow
		Vector3 thePos = transform.position;
		// A factor of deltaTime times 3 closes about 5% of the gap per frame at 60 fps.
		thePos.x = Mathf.Lerp(transform.position.x, followedTransform.position.x, Time.deltaTime * 3);
		transform.position = thePos;

		Ray theRay = new Ray(transform.position, new Vector3(0, -1, 0));
		RaycastHit theHit;

		float theYPos = 1.0f;
		if (Physics.Raycast(theRay, out theHit, 100) && theHit.collider.GetComponent(typeof(CamGround))) {
			theYPos = theHit.point.y + groundDist;
		} else {
			theYPos = followedTransform.position.y;
		}

		thePos = transform.position;
		thePos.y = Mathf.Lerp(transform.position.y, theYPos, Time.deltaTime * 3);
		transform.position = thePos;
	}
}
