/*
 * Multiplies every state's speed on the first Animation found on this object or its children by
 * speedMultiplier, negates it if negativeSpeed is set, and makes it loop; a speed of 1 with
 * multiplier 2 and negation becomes -2.
 */
using UnityEngine;

[System.Serializable]
public class AnimLooper : MonoBehaviour {
	public float speedMultiplier = 1f;
	public bool negativeSpeed = false;

	public virtual void Start () {
		Random.seed = GetInstanceID();
	
		var theAnimation = (Animation) GetComponentInChildren(typeof(Animation));
		
		if (theAnimation) {
			foreach (AnimationState state in theAnimation) {
				state.speed = state.speed * speedMultiplier;
				if (negativeSpeed) {
					state.speed = state.speed * -1;
				}
				state.wrapMode = WrapMode.Loop;
			}
		}
	}
}
