/*
 * Checks enemy, castle, portal and attacker behaviour by building a fresh level with Level.Build,
 * spawning prefabs through Scene.Spawn, playing input lines through Level.Run and then reading
 * positions, velocities, animation clips, health and named scene roots. Named lookups use the
 * "(Clone)" suffix that Object.Instantiate adds to copies. Several tests set state directly
 * between runs, such as a rigidbody velocity, a team or a rotation, to force a case that input
 * alone would not reach.
 */
using UnityEngine;
using Xunit;

public class EnemyTests {
	[Fact]
	public void EnemyRunsAtThePlayerFacesItAndIsCappedAtMaxSpeed() {
		Level theLevel = Level.Build();
		// Spawned 10 units out on z, the enemy must close on the player's start but stop short of
		// it, so z ends between 1 and 9.
		GameObject theEnemy = Scene.Spawn(theLevel.enemyPrefab, new Vector3(0, 0, 10));
		theLevel.Run("50");
		Assert.InRange(theEnemy.transform.position.z, 1, 9);
		// A yaw between 270 and 280 degrees means the model has turned to face back along negative
		// z, toward the player.
		Assert.InRange(theEnemy.transform.Find("EnemyModel").rotation.eulerAngles.y, 270, 280);
		var theModel = (Animation)theEnemy.GetComponentInChildren(typeof(Animation));
		Assert.True(theModel.IsPlaying("run"));
		Assert.Equal(2, theModel["run"].speed);

		// A velocity of 80, far above the cap, checks that one more run clamps the magnitude back
		// into the 1 to 5 range.
		theEnemy.rigidbody.velocity = new Vector3(0, 0, -80);
		theLevel.Run("1");
		Assert.InRange(theEnemy.rigidbody.velocity.magnitude, 1, 5);
	}

	[Fact]
	public void EnemyStopsPushingWithinMinDistOfThePlayer() {
		Level theLevel = Level.Build();
		// The near enemy starts 0.3 from the player and the far one 2, so only the far one keeps a
		// negative z velocity.
		GameObject theNear = Scene.Spawn(theLevel.enemyPrefab, new Vector3(0, 0, 0.3f));
		GameObject theFar = Scene.Spawn(theLevel.enemyPrefab, new Vector3(0, 0, 2));
		theLevel.Run("3");
		Assert.Equal(0, theNear.rigidbody.velocity.z);
		Assert.True(theFar.rigidbody.velocity.z < 0);
	}

	[Fact]
	public void HitboxKnocksBackAndHurtsOnlyAnotherTeamThenTheBodyRightsAndChasesAgain() {
		Level theLevel = Level.Build();
		// The enemy and the friend sit at x 2.5 on either side of z 0; after the attack only the
		// one not on the player team loses health, 20 down to 10, and is knocked toward positive
		// x.
		GameObject theEnemy = Scene.Spawn(theLevel.enemyPrefab, new Vector3(2.5f, 0, 1));
		GameObject theFriend = Scene.Spawn(theLevel.enemyPrefab, new Vector3(2.5f, 0, -1));
		((Damageable)theFriend.GetComponent(typeof(Damageable))).team = Team.ePlayer;
		theLevel.Run("3 attack");
		Assert.Equal(10, ((Damageable)theEnemy.GetComponent(typeof(Damageable))).Health());
		Assert.Equal(20, ((Damageable)theFriend.GetComponent(typeof(Damageable))).Health());
		Assert.True(theEnemy.rigidbody.velocity.x > 0);

		theLevel.Run("40");
		Assert.True(theEnemy.rigidbody.velocity.x > 0);
		// Tipping the body 90 degrees about z checks that it rights itself back to 0 and then
		// heads toward the player again at negative x.
		theEnemy.transform.eulerAngles = new Vector3(0, 0, 90);
		theLevel.Run("30");
		Assert.Equal(0, theEnemy.transform.eulerAngles.z);
		Assert.True(theEnemy.rigidbody.velocity.x < 0);
	}

	[Fact]
	public void EnemyHitTwiceShowsHitEffectsThenDiesLeavingDeathEffects() {
		Level theLevel = Level.Build();
		GameObject theEnemy = Scene.Spawn(theLevel.enemyPrefab, new Vector3(20, 0, 0));
		theLevel.Run("1");
		var theHealth = (Damageable)theEnemy.GetComponent(typeof(Damageable));
		// The first 10 damage halves health, so full health is 20; it leaves one HitSparks clone
		// and the object alive.
		theHealth.TakeDamage(10, new Vector3(20, 1, 0));
		theLevel.Run("1");
		Assert.Single(Scene.Named("HitSparks(Clone)"));
		Assert.Equal(0.5f, theHealth.HealthPercent());
		// Unity's bool conversion on a GameObject turns false once it is destroyed, so this checks
		// that the enemy survived.
		Assert.True(theEnemy);

		// The second 10 brings health to zero: the enemy leaves Engine.Roots and one DeathSmoke
		// clone appears.
		theHealth.TakeDamage(10, Vector3.zero);
		theLevel.Run("1");
		Assert.False(theEnemy);
		Assert.DoesNotContain(theEnemy, Engine.Roots);
		Assert.Single(Scene.Named("DeathSmoke(Clone)"));
	}

	[Fact]
	public void NonLethalDamageStopsAtOneInvincibilityIgnoresHitsAndRestoreRefills() {
		Level theLevel = Level.Build();
		GameObject theEnemy = Scene.Spawn(theLevel.enemyPrefab, new Vector3(20, 0, 0));
		theLevel.Run("1");
		var theHealth = (Damageable)theEnemy.GetComponent(typeof(Damageable));
		// Non-lethal damage of 50 is far above what is left, yet health stops at 1 instead of 0.
		theHealth.TakeNonLethalDamage(50, Vector3.zero);
		Assert.Equal(1, theHealth.Health());
		// While invincible, the 5 damage is ignored, so health stays at 1 and is still short of
		// full.
		theHealth.MakeInvincible();
		theHealth.TakeDamage(5, Vector3.zero);
		theLevel.Run("1");
		Assert.True(theEnemy);
		Assert.Equal(1, theHealth.Health());
		Assert.False(theHealth.IsFullHealth());

		theHealth.RestoreHealth();
		Assert.True(theHealth.IsFullHealth());
	}

	[Fact]
	public void CastleSpawnsAnEnemyWithEffectsAtItsSpawnPointsInTurn() {
		Level theLevel = Level.Build();
		// The first spawn lands at (21, 0, 3) after 151 runs and the next at (21, 0, -3) 150 runs
		// later, so the castle takes its spawn points in turn.
		theLevel.Run("151");
		GameObject theFirst = Assert.Single(Scene.Named("Enemy(Clone)"));
		Assert.Equal(new Vector3(21, 0, 3), theFirst.transform.position);
		Assert.Single(Scene.Named("SpawnFlash(Clone)"));

		theLevel.Run("150");
		Assert.Equal(new Vector3(21, 0, -3), Scene.Named("Enemy(Clone)")[1].transform.position);
	}

	[Fact]
	public void CastleSinksByHealthLostThenShrinksAwayLeavesRuinsAndHandsOverSpawning() {
		Level theLevel = Level.Build();
		theLevel.Run("10");
		var theHealth = (Damageable)theLevel.firstCastle.GetComponent(typeof(Damageable));
		var theText = (TextMesh)theLevel.firstCastle.GetComponentInChildren(typeof(TextMesh));
		// 20 damage lowers the castle model to y -4 and leaves "30" on its health text, so the
		// castle starts at 50.
		theHealth.TakeDamage(20, Vector3.zero);
		Assert.Equal(-4, theLevel.firstCastle.transform.Find("CastleModel").position.y, 3);
		Assert.Equal("30", theText.text);

		// The last 30 clears the text; within 60 runs the castle is gone, ruins remain and an
		// enemy spawns near x 40, where the second castle stands.
		theHealth.TakeDamage(30, Vector3.zero);
		Assert.Equal("", theText.text);
		theLevel.Run("60");
		Assert.False(theLevel.firstCastle);
		Assert.Single(Scene.Named("Ruins(Clone)"));
		Assert.InRange(Assert.Single(Scene.Named("Enemy(Clone)")).transform.position.x, 39, 41);
	}

	[Fact]
	public void PortalCountsThrownItemsAndSpawnsAnAttackerAtThree() {
		Level theLevel = Level.Build();
		var theText = (TextMesh)theLevel.portal.GetComponentInChildren(typeof(TextMesh));
		// Before anything is thrown in, the portal text asks to be fed.
		theLevel.Run("1 left");
		Assert.Equal("FEED ME!", theText.text);
		theLevel.Run("1 grab");
		// One thrown item shows "1 / 3" with no attacker yet; the third resets the count to "0 /
		// 3", spawns exactly one attacker and destroys all items.
		theLevel.Run("30 attack");
		Assert.Equal("1 / 3", theText.text);
		Assert.Empty(Scene.Named("Attacker(Clone)"));

		theLevel.Run("1 grab");
		theLevel.Run("30 attack");
		theLevel.Run("1 grab");
		theLevel.Run("50 attack");
		Assert.Equal("0 / 3", theText.text);
		Assert.Single(Scene.Named("Attacker(Clone)"));
		Assert.All(theLevel.items, aItem => Assert.False(aItem));
	}

	[Fact]
	public void PortalSpawnsAgainAtTheNextThree() {
		Level theLevel = Level.Build();
		// Six items dropped at the portal's position make two full counts of three, so two
		// attackers appear.
		for (int i = 0; i < 6; i++) {
			Scene.Spawn(theLevel.items[0], theLevel.portal.transform.position);
			theLevel.Run("30");
		}
		Assert.Equal(2, Scene.Named("Attacker(Clone)").Length);
	}

	[Fact]
	public void AttackerHeadsForTheNearestCastleAndExplodesHurtingAllButPlayersNearby() {
		Level theLevel = Level.Build();
		// The attacker starts at x 15 and must reach and blow up the first castle, bringing it to
		// 0 health, while the player-team friend beside it keeps all 100.
		GameObject theAttacker = Scene.Spawn(theLevel.attackerPrefab, new Vector3(15, 0, 0));
		var theFriend = new GameObject("Friend");
		theFriend.transform.position = new Vector3(21, 0, 0);
		theFriend.AddComponent<Collider>();
		var theFriendHealth = theFriend.AddComponent<Damageable>();
		theFriendHealth.team = Team.ePlayer;
		theLevel.Run("200");
		Assert.False(theAttacker);
		Assert.Single(Scene.Named("Boom(Clone)"));
		Assert.Equal(0, ((Damageable)theLevel.firstCastle.GetComponent(typeof(Damageable))).Health());
		Assert.Equal(100, theFriendHealth.Health());
	}
}
