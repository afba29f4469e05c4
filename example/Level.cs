// The host's part: builds the level's objects in code, as a scene would hold them, with blank
// placeholders for models and effects, and plays input on the engine stand-in's loop.
using System;
using System.IO;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds every object of the level in code, then lets input lines drive the shared engine loop.
/// Build must come first: it empties the engine's scene, clock and input, and resets the
/// GameManager singleton, so no object or state from an earlier run leaks into this one. The public
/// fields keep the built objects reachable by whoever holds the Level.
/// </summary>
public class Level {
	public GameObject player, camera, firstCastle, secondCastle, portal, music, enemyPrefab, attackerPrefab;
	public GameObject[] items;
	/// <summary>
	/// Counts only the steps that ran with a screen, and keeps counting across calls to Run, so the
	/// once-a-second printout stays in time from one input line to the next.
	/// </summary>
	int steps;

	public static Level Build() {
		// Clear has to run before any Make, because each new GameObject puts itself into the
		// engine's object list as it is made.
		Engine.Clear();
		GameManager.Singleton().Reset();
		var theLevel = new Level();

		// The box is 1 high and centred at y = -0.5, so its top lies at y = 0, the floor where
		// bodies stop. It is 120 wide and centred at x = 20, so it spans x = -40 to 80, which
		// covers the portal at -10 and both castles.
		GameObject theGround = Make("Ground", new Vector3(20, -0.5f, 0));
		Box(theGround, new Vector3(120, 1, 40), false);
		theGround.AddComponent<CamGround>();

		theLevel.player = Make("Player", Vector3.zero);
		var theMove = theLevel.player.AddComponent<PlayerMove>();
		var theAnims = theLevel.player.AddComponent<PlayerAnimation>();
		GameObject thePlayerModel = Model("PlayerModel", theLevel.player, "idle", "run", "jump", "fall", "dead", "carry", "attack");
		// The nested calls run from the inside out, giving the chain
		// PlayerModel/Armature/root/body, and both shoulders hang under body.
		GameObject theBody = Make("body", Vector3.zero, Make("root", Vector3.zero, Make("Armature", Vector3.zero, thePlayerModel)));
		Make("shoulder-L", Vector3.zero, theBody);
		Make("shoulder-R", Vector3.zero, theBody);
		theMove.playerModel = thePlayerModel;
		theAnims.playerModel = thePlayerModel;
		theAnims.idleAnimName = "idle";
		theAnims.runAnimName = "run";
		theAnims.jumpAnimName = "jump";
		theAnims.fallAnimName = "fall";
		theAnims.deadAnimName = "dead";
		theAnims.carryAnimName = "carry";
		var theActions = theLevel.player.AddComponent<PlayerActions>();
		// Prefab makes it inactive, so the template never runs, collides or shows; only the copies
		// made by Instantiate become active.
		theActions.attackPrefab = Prefab("Attack");
		Box(theActions.attackPrefab, new Vector3(3, 2, 4), true);
		var theDamage = theActions.attackPrefab.AddComponent<DamageTrigger>();
		theDamage.damage = 10;
		theDamage.knockback = 300;
		theDamage.knockSecs = 1;
		theDamage.team = Team.ePlayer;
		theActions.attackPrefab.AddComponent<SelfDestructor>().lifeSeconds = 0.7f;
		// Make adds the parent's position, so with the player at the origin this point is at world
		// (1.5, 0, 0), and it moves with the player.
		theActions.attackDamageTransform = Make("AttackPoint", new Vector3(1.5f, 0, 0), theLevel.player).transform;
		theActions.grabTransform = Make("GrabPoint", new Vector3(0, 4.5f, 0), theLevel.player).transform;
		theLevel.player.AddComponent<PlayerGameLogic>();

		theLevel.camera = Make("Camera", new Vector3(0, 6, -15));
		theLevel.camera.AddComponent<GroundFollowCam>().followedTransform = theLevel.player.transform;

		theLevel.enemyPrefab = Prefab("Enemy");
		// With this drag the stub body's speed is multiplied by 1 - 2 * 0.02 = 0.96 on each step.
		theLevel.enemyPrefab.AddComponent<Rigidbody>().drag = 2;
		Box(theLevel.enemyPrefab, new Vector3(1, 2, 1), false);
		var theEnemyHealth = theLevel.enemyPrefab.AddComponent<Damageable>();
		theEnemyHealth.team = Team.eMonster;
		theEnemyHealth.maxHealth = 20;
		var theHandler = theLevel.enemyPrefab.AddComponent<EnemyHealthHandler>();
		theHandler.hitEffects = Effect("HitSparks");
		theHandler.deathEffects = Effect("DeathSmoke");
		theLevel.enemyPrefab.AddComponent<Knockable>();
		GameObject theEnemyModel = Model("EnemyModel", theLevel.enemyPrefab, "run");
		theLevel.enemyPrefab.AddComponent<EnemyGroundMovement>().enemyModel = theEnemyModel;
		theLevel.enemyPrefab.AddComponent<EnemyLook>().enemyModel = theEnemyModel;
		theLevel.enemyPrefab.AddComponent<RigidBodyMaxSpeed>().maxSpeed = 4;

		// The spawn effects and ruins templates are each made once and shared by both castles.
		GameObject theSpawnEffects = Effect("SpawnFlash"), theRuins = Prefab("Ruins");
		theLevel.secondCastle = MakeCastle("Castle2", new Vector3(45, 0, 0), theLevel.enemyPrefab, theSpawnEffects, theRuins);
		theLevel.firstCastle = MakeCastle("Castle1", new Vector3(25, 0, 0), theLevel.enemyPrefab, theSpawnEffects, theRuins);
		var theFirstCastle = (Castle)theLevel.firstCastle.GetComponent(typeof(Castle));
		// At the start only the first castle spawns; the second is handed to it as nextCastle.
		theFirstCastle.shouldSpawn = true;
		theFirstCastle.nextCastle = (Castle)theLevel.secondCastle.GetComponent(typeof(Castle));

		// Three items are placed at x = -2, behind the player's start at the origin, spread along
		// z at -2, 0 and 2.
		theLevel.items = new[] { new Vector3(-2, 0, 0), new Vector3(-2, 0, 2), new Vector3(-2, 0, -2) }.Select(aPosition => {
			GameObject theItem = Make("Item", aPosition);
			theItem.AddComponent<Rigidbody>().drag = 0.5f;
			Box(theItem, new Vector3(1, 1, 1), false);
			theItem.AddComponent<Grabbable>().grabbedSound = theItem.AddComponent<AudioSource>();
			Make("ItemSpin", Vector3.zero, theItem).AddComponent<Spinner>().shouldSpin = false;
			theItem.AddComponent<StartHeight>().yBoost = 1;
			return theItem;
		}).ToArray();

		theLevel.attackerPrefab = Prefab("Attacker");
		theLevel.attackerPrefab.AddComponent<Rigidbody>().drag = 2;
		var theAttacker = theLevel.attackerPrefab.AddComponent<FriendlySuicideAttacker>();
		theAttacker.model = Make("AttackerModel", Vector3.zero, theLevel.attackerPrefab);
		theAttacker.boomEffects = Effect("Boom");

		// The portal is a trigger box 4 wide at x = -10, between the items and the ground's left
		// end.
		theLevel.portal = Make("Portal", new Vector3(-10, 0, 0));
		Box(theLevel.portal, new Vector3(4, 10, 10), true);
		var thePortal = theLevel.portal.AddComponent<DemonPortal>();
		thePortal.countText = Make("PortalText", new Vector3(0, 6, 0), theLevel.portal).AddComponent<TextMesh>();
		thePortal.absorbEffects = Effect("AbsorbFlash");
		thePortal.spawnedPrefab = theLevel.attackerPrefab;
		GameObject theSwirl = Make("PortalSwirl", Vector3.zero, theLevel.portal);
		theSwirl.AddComponent<AnimLooper>().speedMultiplier = 2;
		Model("SwirlModel", theSwirl, "swirl", "glow");

		theLevel.music = Make("Music", Vector3.zero);
		var theSource = theLevel.music.AddComponent<AudioSource>();
		theSource.Play();
		theLevel.music.AddComponent<MusicPlayer>().musicSource = theSource;
		return theLevel;
	}

	/// <summary>
	/// aPosition is an offset from the parent, or a world position when there is no parent. The
	/// parent is set first, and the position is set after it, so the object ends up at the parent's
	/// position plus the offset.
	/// </summary>
	static GameObject Make(string aName, Vector3 aPosition, GameObject aParent = null) {
		var theObject = new GameObject(aName);
		theObject.transform.parent = aParent?.transform;
		theObject.transform.position = (aParent ? aParent.transform.position : Vector3.zero) + aPosition;
		return theObject;
	}

	/// <summary>
	/// An inactive object and everything under it stays out of the running scene: no Start or
	/// Update, no physics, and no line from Show.
	/// </summary>
	static GameObject Prefab(string aName) {
		return new GameObject(aName) { active = false };
	}

	static GameObject Effect(string aName) {
		GameObject theEffect = Prefab(aName);
		var theDestructor = theEffect.AddComponent<SelfDestructor>();
		theDestructor.shouldShrink = true;
		return theEffect;
	}

	static GameObject Model(string aName, GameObject aParent, params string[] aClips) {
		GameObject theModel = Make(aName, Vector3.zero, aParent);
		var theAnimation = theModel.AddComponent<Animation>();
		foreach (string theClip in aClips) theAnimation.AddClip(theClip);
		return theModel;
	}

	static void Box(GameObject aObject, Vector3 aSize, bool aTrigger) {
		var theCollider = aObject.AddComponent<Collider>();
		theCollider.size = aSize;
		theCollider.isTrigger = aTrigger;
	}

	/// <summary>
	/// Each castle gets a solid 6 by 10 by 6 box, 50 health, a text 6 above it, and two spawn
	/// points 4 units toward lower x, on the player's side, 3 units to either side in z.
	/// </summary>
	static GameObject MakeCastle(string aName, Vector3 aPosition, GameObject aEnemy, GameObject aSpawnEffects, GameObject aRuins) {
		GameObject theObject = Make(aName, aPosition);
		Box(theObject, new Vector3(6, 10, 6), false);
		var theHealth = theObject.AddComponent<Damageable>();
		theHealth.team = Team.eMonster;
		theHealth.maxHealth = 50;
		theObject.AddComponent<HealthDisplay>().healthText = Make("HealthText", new Vector3(0, 6, 0), theObject).AddComponent<TextMesh>();
		var theCastle = theObject.AddComponent<Castle>();
		theCastle.castleModel = Make("CastleModel", Vector3.zero, theObject);
		theCastle.spawnTransforms = new[] { Make("SpawnA", new Vector3(-4, 0, 3), theObject).transform, Make("SpawnB", new Vector3(-4, 0, -3), theObject).transform };
		theCastle.spawnedPrefabs = new[] { aEnemy };
		theCastle.spawnEffects = aSpawnEffects;
		theCastle.spawnFrequency = 3;
		theCastle.deathSpawnedPrefab = aRuins;
		return theObject;
	}

	/// <summary>
	/// Plays one input line: the number of steps, then the keys held (left right up down jump attack
	/// grab esc); a button goes down on the first step. Each game second goes to the screen, when
	/// there is one. Says whether the game goes on.
	/// </summary>
	public bool Run(string aLine, TextWriter aScreen = null) {
		// A blank line gives no words, so no step runs. A first word that is not a number makes
		// int.Parse throw. For example, "50 right jump" runs 50 steps with Horizontal at 1, and
		// Jump is down only on the first of them; "left right" cancels to 0.
		string[] theWords = aLine.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		// The loop also stops partway through a line as soon as the game quits.
		for (int i = 0; theWords.Length > 0 && i < int.Parse(theWords[0]) && !Application.hasQuit; i++) {
			Input.axes["Horizontal"] = (theWords.Contains("right") ? 1 : 0) - (theWords.Contains("left") ? 1 : 0);
			Input.axes["Vertical"] = (theWords.Contains("up") ? 1 : 0) - (theWords.Contains("down") ? 1 : 0);
			// The sets are cleared on every step, so a button or key counts as down for the first
			// step only and not while it is held.
			Input.buttonsDown.Clear();
			Input.keysDown.Clear();
			foreach (string theButton in new[] { "Jump", "Attack", "Grab" }) {
				if (i == 0 && theWords.Contains(theButton.ToLower())) Input.buttonsDown.Add(theButton);
			}
			if (i == 0 && theWords.Contains("esc")) Input.keysDown.Add(KeyCode.Escape);
			Engine.Step();
			// 1 / 0.02 rounds to 50, so every 50th counted step prints, once per game second. When
			// aScreen is null the check stops before ++steps, so that count does not move.
			if (aScreen != null && ++steps % (int)Math.Round(1 / Time.deltaTime) == 0) Show(aScreen);
		}
		return !Application.hasQuit;
	}

	/// <summary>A line for each live object: its name, its position and any text it shows.</summary>
	public static void Show(TextWriter aScreen) {
		// Only live root objects are listed. Text comes from the first TextMesh on the object or
		// below it, so a castle shows its HealthText child. The invariant format keeps a point as
		// the decimal sign whatever the locale.
		foreach (GameObject theObject in Engine.Roots) {
			Vector3 thePosition = theObject.transform.position;
			var theText = (TextMesh)theObject.GetComponentInChildren(typeof(TextMesh));
			aScreen.WriteLine(FormattableString.Invariant($"{Time.time,5:0.0}s {theObject.name} ({thePosition.x:0.0}, {thePosition.y:0.0}, {thePosition.z:0.0}) {theText?.text}"));
		}
	}
}
