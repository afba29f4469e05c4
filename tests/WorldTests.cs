/*
 * Checks the camera, music, visual effects, GameManager and a full play-through, each on a freshly
 * built level. The music test points PlayerPrefs at a temp file and builds the level twice, so the
 * disabled flag saved by the first level must be read back by the second; the file is deleted at
 * the end. The last test feeds every line of play.txt through Run with a StringWriter as the
 * screen, then looks for object names and portal text in what was written.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class WorldTests {
	[Fact]
	public void CameraFollowsTheTargetsXAndRidesAboveGroundOrAtTheTargetsHeight() {
		Level theLevel = Level.Build();
		// From (0, 20, -15) the camera lags while the player runs right: after 50 runs it is
		// partway, x 1 to 4.9 and y 6.1 to 19, and after 200 more it settles at x 5, y 6.
		theLevel.camera.transform.position = new Vector3(0, 20, -15);
		theLevel.Run("50 right");
		Assert.InRange(theLevel.camera.transform.position.x, 1, 4.9f);
		Assert.InRange(theLevel.camera.transform.position.y, 6.1f, 19);
		theLevel.Run("200");
		Assert.Equal(5, theLevel.camera.transform.position.x, 1);
		Assert.Equal(6, theLevel.camera.transform.position.y, 1);

		// Placed back at z -30 the camera settles at y 0 instead of 6.
		theLevel.camera.transform.position = new Vector3(5, 6, -30);
		theLevel.Run("200");
		Assert.Equal(0, theLevel.camera.transform.position.y, 1);
	}

	[Fact]
	public void MusicHushesUnhushesAndRemembersItsDisableAtTheNextStart() {
		PlayerPrefs.path = Path.GetTempFileName();
		Level theLevel = Level.Build();
		theLevel.Run("1");
		var theMusic = (MusicPlayer)theLevel.music.GetComponent(typeof(MusicPlayer));
		var theSource = (AudioSource)theLevel.music.GetComponent(typeof(AudioSource));
		// Two hush calls leave the volume at 0.04, and one unhush restores it to 1.
		theMusic.HushMusic();
		theMusic.HushMusic();
		Assert.Equal(0.04f, theSource.volume, 4);
		theMusic.UnhushMusic();
		Assert.Equal(1, theSource.volume);
		theMusic.DisableMusic();
		Assert.False(theMusic.IsEnabled());

		// The second level reads the saved flag and starts disabled; enabling writes 0 under the
		// prefs key.
		theLevel = Level.Build();
		theLevel.Run("1");
		theMusic = (MusicPlayer)theLevel.music.GetComponent(typeof(MusicPlayer));
		Assert.False(theMusic.IsEnabled());
		theMusic.EnableMusic();
		Assert.True(theMusic.IsEnabled());
		Assert.Equal(0, PlayerPrefs.GetInt(theMusic.musicDisabledPrefsKey));
		File.Delete(PlayerPrefs.path);
	}

	[Fact]
	public void EffectsRaiseSpinLoopAndShrinkAwayAtTheEndOfTheirLife() {
		Level theLevel = Level.Build();
		((AnimLooper)theLevel.portal.GetComponentInChildren(typeof(AnimLooper))).negativeSpeed = true;
		theLevel.Run("1");
		Assert.InRange(theLevel.items[0].transform.position.y, 0.9f, 1);
		foreach (AnimationState theState in (Animation)theLevel.portal.GetComponentInChildren(typeof(Animation))) {
			Assert.Equal(WrapMode.Loop, theState.wrapMode);
			Assert.Equal(-2, theState.speed);
		}
		var theSpinner = (Spinner)theLevel.items[0].GetComponentInChildren(typeof(Spinner));
		// One run with spin on turns the spinner to a yaw of 7.2 degrees.
		theSpinner.shouldSpin = true;
		theLevel.Run("1");
		Assert.Equal(7.2f, theSpinner.transform.eulerAngles.y, 2);

		// A spawned hit effect has shrunk to scale 0.3 to 0.5 after 41 runs and is destroyed 10
		// runs later.
		GameObject theEffect = Scene.Spawn(((EnemyHealthHandler)theLevel.enemyPrefab.GetComponent(typeof(EnemyHealthHandler))).hitEffects, Vector3.zero);
		theLevel.Run("41");
		Assert.InRange(theEffect.transform.localScale.x, 0.3f, 0.5f);
		theLevel.Run("10");
		Assert.False(theEffect);
	}

	[Fact]
	public void GameManagerKnowsThePlayersPositionAndTheNearestCastleUntilReset() {
		Level theLevel = Level.Build();
		// The player position reads zero before any run and then tracks the player; the nearest
		// castle is the first from the origin and the second from x 40, and Reset clears both.
		Assert.Equal(Vector3.zero, GameManager.Singleton().PlayerPos());
		theLevel.Run("20 left");
		Assert.Equal(theLevel.player.transform.position, GameManager.Singleton().PlayerPos());
		Assert.Same(theLevel.firstCastle.GetComponent(typeof(Castle)), GameManager.Singleton().NearestCastle(Vector3.zero));
		Assert.Same(theLevel.secondCastle.GetComponent(typeof(Castle)), GameManager.Singleton().NearestCastle(new Vector3(40, 0, 0)));

		GameManager.Singleton().Reset();
		Assert.Null(GameManager.Singleton().NearestCastle(Vector3.zero));
		Assert.Equal(Vector3.zero, GameManager.Singleton().PlayerPos());
	}

	[Fact]
	public void ReadmeInputPlaysThroughTheLevelUntilEscape() {
		Level theLevel = Level.Build();
		var theScreen = new StringWriter();
		// play.txt is read relative to the working directory, and each line is written to the
		// shared StringWriter.
		foreach (string theLine in File.ReadLines("play.txt")) theLevel.Run(theLine, theScreen);
		foreach (string theShown in new[] { "HitSparks(Clone)", "DeathSmoke(Clone)", "3 / 3", "Attacker(Clone)", "Boom(Clone)", "Ruins(Clone)" }) {
			Assert.Contains(theShown, theScreen.ToString());
		}
		Assert.False(theLevel.firstCastle);
		Assert.True(Application.hasQuit);
	}
}
