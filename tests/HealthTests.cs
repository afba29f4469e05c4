using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class HealthTests {
	[Fact]
	public void EnemyHitTwiceShowsHitEffectsThenDiesAndLeavesDeathEffects() {
		Engine.Clear();
		var theEnemy = new GameObject("Enemy");
		var theDamageable = theEnemy.AddComponent<Damageable>();
		theDamageable.maxHealth = 2;
		var theHandler = theEnemy.AddComponent<EnemyHealthHandler>();
		theHandler.hitEffects = new GameObject("Sparks") { active = false };
		theHandler.deathEffects = new GameObject("Smoke") { active = false };
		Engine.Step();

		theDamageable.TakeDamage(1, new Vector3(1, 0, 0));
		Engine.Step();
		Assert.Contains(Engine.Roots, aObject => aObject.name == "Sparks(Clone)" && aObject.transform.position.x == 1);
		Assert.True(theEnemy);

		theDamageable.TakeDamage(1, Vector3.zero);
		Engine.Step();
		Assert.False(theEnemy);
		Assert.DoesNotContain(theEnemy, Engine.Roots);
		Assert.Contains(Engine.Roots, aObject => aObject.name == "Smoke(Clone)");
	}
}
