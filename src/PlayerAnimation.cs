/*
 * Drives the player model's legacy Animation component from flags and calls made by other scripts.
 * Update picks run or idle unless a jump or an override clip is in progress, while public methods
 * crossfade to jump, fall, carry or timed override clips. The carry clip plays on layer 3, mixed
 * only into the two shoulder bones, so it can sit over the running legs.
 */
using UnityEngine;
using System.Collections;

public class PlayerAnimation : MonoBehaviour {
	public GameObject playerModel;
	public bool isRunning = false;
	public bool isFalling = false;
	public string runAnimName;
	public string idleAnimName;
	public string jumpAnimName;
	public string fallAnimName;
	public string deadAnimName;
	public string carryAnimName;
	string[] carryMixingBones = new string[] { "Armature/root/body/shoulder-L", "Armature/root/body/shoulder-R" };
	
	Animation playerAnim;
	bool isJumping = false;
	bool isOverridden = false;
	
	void Start()
	{
		playerAnim = (Animation)playerModel.GetComponent(typeof(Animation));
		playerAnim.Stop ();
		playerAnim[runAnimName].wrapMode = WrapMode.Loop;
		// Doubles the run clip's playback speed relative to whatever it was set to.
		playerAnim [runAnimName].speed = playerAnim [runAnimName].speed * 2;
		playerAnim[idleAnimName].wrapMode = WrapMode.Loop;
		playerAnim[jumpAnimName].wrapMode = WrapMode.ClampForever;
		playerAnim[carryAnimName].layer = 3;
		playerAnim [carryAnimName].wrapMode = WrapMode.ClampForever;
		foreach (string aBone in carryMixingBones) {
			playerAnim[carryAnimName].AddMixingTransform(playerModel.transform.Find (aBone));
		}
		playerAnim.Play (idleAnimName);
	}
	
	void Update()
	{
		// Override and jump states keep Update from crossfading back to run or idle partway
		// through those clips.
		if (isOverridden) return;
		if (isJumping) return;
		if (isRunning) {
			if(playerAnim.IsPlaying(idleAnimName))
				playerAnim.Stop(idleAnimName);
			if(!playerAnim.IsPlaying(runAnimName))
				playerAnim.CrossFade (runAnimName, 0.3f);
		} else {
			if(!playerAnim.IsPlaying(idleAnimName))
				playerAnim.CrossFade(idleAnimName, 0.2f);
		}
	}
	
	public void FadeInAnim(string aAnimName, float aFadeTime) {
		isRunning = false;
		playerAnim.CrossFade(aAnimName, aFadeTime);	
	}
	
	public IEnumerator PlayOverrideAnimForSecs(string aAnimName, float aPlayTime, float aFadeTime){
		isJumping = false;
		playerAnim[aAnimName].wrapMode = WrapMode.ClampForever;
		// Stopping every clip, carry included, clears the way before the override fades in.
		playerAnim.Stop ();
		playerAnim.CrossFade (aAnimName, aFadeTime);
		isOverridden = true;
		yield return new WaitForSeconds(aPlayTime);
		EndOverrideAnim();
	}
	
	public void EndOverrideAnim() {
		isOverridden = false;
	}
	
	public IEnumerator DidJump () {
		if (isOverridden) yield break;
		isJumping = true;
		playerAnim.CrossFade(jumpAnimName, 0.3f);	
		yield return new WaitForSeconds(0.3f);
		// After 0.3 seconds, if DidLand has not cleared isJumping, the jump fades into the fall
		// clip.
		if (isJumping)
			playerAnim.CrossFade (fallAnimName, 0.3f);
	}
	
	public void DidLand() {
		isJumping = false;
		isFalling = false;
	}
	
	public void StartedCarrying() {
		playerAnim.CrossFade (carryAnimName, 0.3f);
	}
	
	public void StoppedCarrying() {
		// Stop also clears the carry clip, which ClampForever would otherwise hold on its last
		// frame.
		playerAnim.Stop();
		playerAnim.Play (idleAnimName);		
	}

	public void DidDie() {
		playerAnim.Stop ();
	}
}
