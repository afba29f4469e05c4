/*
 * Holds the Scene helpers shared by all test classes and checks player movement, jumping,
 * attacking, carrying and quitting. Scene.Named filters Engine.Roots by exact name, Scene.Spawn
 * instantiates a prefab unrotated at a position, and Scene.Clips finds the player's Animation
 * child so tests can ask which clip is playing. Test parallelization is disabled for the assembly,
 * so tests that share static state such as Engine.Roots, the GameManager singleton and
 * Application.hasQuit run one at a time.
 */
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Every test builds the example's level and plays input lines on it as the start does.</summary>
static class Scene {
	/// <summary>
	/// Only root objects are searched, so a hitbox parented under the player has to be found with
	/// transform.Find instead.
	/// </summary>
	public static GameObject[] Named(string aName) => Engine.Roots.Where(aObject => aObject.name == aName).ToArray();

	public static GameObject Spawn(GameObject aPrefab, Vector3 aPosition) => (GameObject)Object.Instantiate(aPrefab, aPosition, Quaternion.identity);

	public static Animation Clips(Level aLevel) => (Animation)aLevel.player.GetComponentInChildren(typeof(Animation));
}

public class PlayerTests {
	[Fact]
	public void AxesMoveThePlayerOnTheFloorTurnItsModelAndSwitchRunAndIdle() {
		Level theLevel = Level.Build();
		// Fifty runs of right input carry the player to x 5 on the floor with its model yawed
		// toward positive x and the run clip playing; one idle run switches to idle.
		theLevel.Run("50 right");
		Assert.Equal(5, theLevel.player.transform.position.x, 1);
		Assert.Equal(0, theLevel.player.transform.position.y);
		Assert.InRange(theLevel.player.transform.Find("PlayerModel").rotation.eulerAngles.y, 45, 134);
		Assert.True(Scene.Clips(theLevel).IsPlaying("run"));

		theLevel.Run("1");
		Assert.True(Scene.Clips(theLevel).IsPlaying("idle"));
		Assert.False(Scene.Clips(theLevel).IsPlaying("run"));
		((PlayerAnimation)theLevel.player.GetComponent(typeof(PlayerAnimation))).DidDie();
		Assert.False(Scene.Clips(theLevel).IsPlaying("idle"));
	}

	[Fact]
	public void JumpLiftsAGroundedPlayerWithTheJumpThenFallClipsUntilItLands() {
		Level theLevel = Level.Build();
		theLevel.Run("5");
		// A jump after five grounded runs lifts the player to between 0.5 and 1 with the jump
		// clip, shows the fall clip on the way down, and ends at y 0 idle.
		theLevel.Run("10 jump");
		Assert.InRange(theLevel.player.transform.position.y, 0.5f, 1);
		Assert.True(Scene.Clips(theLevel).IsPlaying("jump"));
		theLevel.Run("20");
		Assert.True(Scene.Clips(theLevel).IsPlaying("fall"));

		theLevel.Run("100");
		Assert.Equal(0, theLevel.player.transform.position.y);
		Assert.True(Scene.Clips(theLevel).IsPlaying("idle"));
	}

	[Fact]
	public void AttackSpawnsOneHitboxAtATimeForItsLengthAndHurtsACastleNearby() {
		Level theLevel = Level.Build();
		// At x 18 the hitbox reaches the first castle; a second attack press on the next run adds
		// no hitbox, so health goes from 50 to 40 only once.
		theLevel.player.transform.position = new Vector3(18, 0, 0);
		var theCastle = (Damageable)theLevel.firstCastle.GetComponent(typeof(Damageable));
		theLevel.Run("1 attack");
		theLevel.Run("1 attack");
		theLevel.Run("1");
		Assert.NotNull(theLevel.player.transform.Find("AttackPoint/Attack(Clone)"));
		Assert.True(Scene.Clips(theLevel).IsPlaying("attack"));
		Assert.Equal(40, theCastle.Health());

		// After 35 runs the hitbox is gone and idle plays again, so a fresh attack takes another
		// 10.
		theLevel.Run("35");
		Assert.Empty(Scene.Named("Attack(Clone)"));
		Assert.Null(theLevel.player.transform.Find("AttackPoint/Attack(Clone)"));
		Assert.True(Scene.Clips(theLevel).IsPlaying("idle"));
		theLevel.Run("2 attack");
		Assert.Equal(30, theCastle.Health());
	}

	[Fact]
	public void GrabCarriesTheNearestItemAboveThenAttackThrowsItAndGrabDropsIt() {
		Level theLevel = Level.Build();
		GameObject theItem = theLevel.items[0];
		var theSpinner = (Spinner)theItem.GetComponentInChildren(typeof(Spinner));
		// Grab parents the nearest item to the player at height 4.5, plays carry, starts its
		// spinner and its sound.
		theLevel.Run("1 grab");
		Assert.Same(theLevel.player.transform, theItem.transform.parent);
		Assert.Equal(4.5f, theItem.transform.position.y);
		Assert.True(Scene.Clips(theLevel).IsPlaying("carry"));
		Assert.True(theSpinner.shouldSpin);
		Assert.True(((AudioSource)theItem.GetComponent(typeof(AudioSource))).isPlaying);

		// Attack unparents the item and throws it at x velocity 30, stopping spin and carry.
		theLevel.Run("1 attack");
		Assert.Null(theItem.transform.parent);
		Assert.Equal(30, theItem.rigidbody.velocity.x);
		Assert.False(theSpinner.shouldSpin);
		Assert.False(Scene.Clips(theLevel).IsPlaying("carry"));

		// The next grab picks up the second item and the one after drops it, which leaves it an x
		// velocity of 5.
		theLevel.Run("1 grab");
		theLevel.Run("1 grab");
		Assert.Equal(5, theLevel.items[1].rigidbody.velocity.x);
	}

	[Fact]
	public void EscapeQuits() {
		Level theLevel = Level.Build();
		// Run returns true while the game goes on and false once escape quits; Time.time then
		// reads 0.04.
		Assert.True(theLevel.Run("1"));
		Assert.False(theLevel.Run("5 esc"));
		Assert.True(Application.hasQuit);
		Assert.Equal(0.04f, Time.time, 3);
	}
}
