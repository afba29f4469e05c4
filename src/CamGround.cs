/*
 * Empty marker: GroundFollowCam only tracks ground colliders that carry this component.
 */
using UnityEngine;

[System.Serializable]
public class CamGround : MonoBehaviour {
	public virtual void Start () {
	}
	
	public virtual void Update () {
	}
}
