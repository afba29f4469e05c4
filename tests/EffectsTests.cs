using UnityEngine;
using Xunit;

public class EffectsTests {
	[Fact]
	public void AnimLooperLoopsEveryClipOfItsChildAtReversedScaledSpeed() {
		Engine.Clear();
		var theLooper = new GameObject("Decor").AddComponent<AnimLooper>();
		theLooper.speedMultiplier = 2;
		theLooper.negativeSpeed = true;
		var theModel = new GameObject("Model");
		theModel.transform.parent = theLooper.transform;
		var theAnimation = theModel.AddComponent<Animation>();
		theAnimation.AddClip("swirl");
		theAnimation.AddClip("glow");
		Engine.Step();

		foreach (AnimationState theState in theAnimation) {
			Assert.Equal(WrapMode.Loop, theState.wrapMode);
			Assert.Equal(-2, theState.speed);
		}
	}
}
