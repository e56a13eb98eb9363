/*
 * Exercises the game scripts against the engine stub. Each test builds objects with the helpers
 * below, drives them with Engine.Frame and SendMessage, and asserts on positions, velocities,
 * sprites and static fields. The constructor puts most of the shared static state back before
 * every test. One frame is 0.02 s, so 50 frames are a second of game time, and most frame counts
 * below are seconds times 50.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// One class: the stand-in's scene and the static fields are shared, so these tests never run in parallel.
public class GameTests {
	/// <summary>
	/// LoadLevel(0) also empties the coroutine and destroy queues. PlayerPrefs,
	/// Application.platform, PlayerController.time and the layer table are not reset, so whatever
	/// one test sets there stays for the next.
	/// </summary>
	public GameTests () {
		Application.LoadLevel (0);
		Application.hasQuit = false;
		Input.held.Clear ();
		PlayerController.score = 0;
	}

	/// <summary>
	/// Works like the program's Make, except that the parent is given as a component.
	/// </summary>
	static GameObject Make (string name, float x = 0, float y = 0, Component parent = null) {
		var gameObject = new GameObject (name) { tag = name };
		gameObject.transform.parent = parent?.transform;
		gameObject.transform.localPosition = new Vector3 (x, y, 0);
		return gameObject;
	}
	static void Frames (int count) {
		for (int i = 0; i < count; i++) Engine.Frame ();
	}
	// A touch (or a leaving) by a new collider tagged tag, a child of parent where one is given.
	static void Touch (Component target, string tag, Component parent = null, string message = "OnTriggerEnter2D") {
		// Each call adds a new object with the given tag to the scene, and that object stays after
		// the message.
		target.SendMessage (message, Make (tag, 0, 0, parent).AddComponent<Collider2D> ());
	}
	/// <summary>
	/// The player object is named and tagged teemo, not Player. A test that needs a Player touch
	/// makes its own collider.
	/// </summary>
	static PlayerController Player () {
		var teemo = Make ("teemo");
		teemo.AddComponent<Rigidbody2D> ();
		return teemo.AddComponent<PlayerController> ();
	}
	/// <summary>
	/// A box centred at (x, y), width wide and 1 high: Ground (21, -1, 2) spans x 20 to 22 and y
	/// -1.5 to -0.5.
	/// </summary>
	static void Ground (float x, float y, float width) {
		var ground = Make ("ground", x, y);
		ground.layer = LayerMask.NameToLayer ("Ground");
		ground.transform.localScale = new Vector3 (width, 1, 1);
		ground.AddComponent<Collider2D> ();
	}
	static Enemy MakeEnemy (float x, Enemy.ActivityState activity, Enemy.NameState kind = Enemy.NameState.Turtle) {
		// The x in the name lets GameObject.Find pick out each enemy and its shell clone. The
		// probe points below are local to the enemy, and the shell waits 50 units below it.
		var enemy = Make ("enemy" + x, x).AddComponent<Enemy> ();
		enemy.activityState = activity;
		enemy.nameState = kind;
		enemy.gameObject.AddComponent<Rigidbody2D> ();
		enemy.gameObject.AddComponent<SpriteRenderer> ();
		enemy.gameObject.AddComponent<CircleCollider2D> ();
		if (kind == Enemy.NameState.ChuonChuon) {
			enemy.gameObject.AddComponent<BoxCollider> ();
			enemy.gameObject.AddComponent<CharacterController> ();
		}
		enemy.runSprite = new [] { new Sprite (), new Sprite () };
		enemy.Turtle = enemy.dieSprite = new Sprite ();
		enemy.botLeft = Make ("botLeft", -0.5f, 0, enemy).transform;
		enemy.left = Make ("left", -0.7f, 0, enemy).transform;
		enemy.groundLeft = Make ("groundLeft", -0.5f, -1, enemy).transform;
		enemy.botRight = Make ("botRight", 0.5f, 0, enemy).transform;
		enemy.groundRight = Make ("groundRight", 0.5f, -1, enemy).transform;
		enemy.shell = Make ("shell" + x, 0, -50).AddComponent<Rigidbody> ().transform;
		return enemy;
	}
	static Sprite SpriteOf (Component component) => component.GetComponent<SpriteRenderer> ().sprite;

	[Fact]
	public void TitleButtonsLoadTheirScenesAndEscapeQuitsOnlyOnAndroid () {
		var button = Make ("Play").AddComponent<Button> ();
		// A new Button's default state loads scene 1. Back returns to 0, and Quit sets hasQuit.
		button.SendMessage ("OnClick");
		Assert.Equal (1, Application.loadedLevel);
		button.state = Button.State.Back;
		button.SendMessage ("OnClick");
		Assert.Equal (0, Application.loadedLevel);
		button.state = Button.State.Quit;
		button.SendMessage ("OnClick");
		Assert.True (Application.hasQuit);

		Application.hasQuit = false;
		Make ("Back").AddComponent<Button> ().state = Button.State.Back;
		// With Escape held and a Back button present, two frames on WindowsEditor leave the game
		// running, while one frame on Android quits.
		Input.held.Add (KeyCode.Escape);
		Application.platform = RuntimePlatform.WindowsEditor;
		Frames (2);
		Assert.False (Application.hasQuit);
		Application.platform = RuntimePlatform.Android;
		Frames (1);
		Assert.True (Application.hasQuit);
	}

	[Fact]
	public void TitleInterstitialIsShownOnceWhenLoaded () {
		// Console output is captured over 10 frames (0.2 s) and restored before asserting, and
		// exactly one shown-ad line must have been printed.
		var output = new StringWriter ();
		var console = Console.Out;
		Console.SetOut (output);
		Make ("Play").AddComponent<Button> ();
		Frames (10);
		Console.SetOut (console);
		Assert.Single (output.ToString ().Split ('\n'), line => line.Contains ("interstitial ad shown"));
	}

	[Fact]
	public void InGameButtonsPauseResumeAndLoadScenes () {
		var player = Player ();
		var menuChild = Make ("Menu", 0, 0, Make ("pauseMenu").transform);
		menuChild.SetActive (false);
		var button = Make ("Pause").AddComponent<ButtonInGame> ();
		// pauseScene is the parent of Menu, so opening the pause menu shows Menu.
		button.pauseScene = menuChild.transform.parent.gameObject;
		Frames (1);
		void Click (ButtonInGame.State state) {
			button.state = state;
			button.SendMessage ("OnClick");
		}
		Click (ButtonInGame.State.Pause);
		Assert.True (player.isPause && menuChild.activeSelf);
		Click (ButtonInGame.State.Play);
		Assert.False (player.isPause || menuChild.activeSelf);
		// From scene 3, Replay stays on 3, Next goes to 4 and Menu goes to 1.
		Application.loadedLevel = 3;
		Click (ButtonInGame.State.Replay);
		Assert.Equal (3, Application.loadedLevel);
		Click (ButtonInGame.State.Next);
		Assert.Equal (4, Application.loadedLevel);
		Click (ButtonInGame.State.Menu);
		Assert.Equal (1, Application.loadedLevel);
	}

	[Fact]
	public void CoinRisesThenScoresOnceLeavesItsParticleAndIsGone () {
		// The coin is at y 0.9 after 9 frames, with no score yet. By frame 29 it has scored once,
		// is gone, and has left a particle clone at y 1.2.
		Make ("coin").AddComponent<CoinScript> ().coinParticle = Make ("particle", 0, -50);
		Frames (9);
		Assert.Equal (0.9f, GameObject.Find ("coin").transform.position.y, 4);
		Assert.Equal (0, PlayerController.score);
		Frames (20);
		Assert.Equal (1, PlayerController.score);
		Assert.Null (GameObject.Find ("coin"));
		Assert.Equal (1.2f, GameObject.Find ("particle(Clone)").transform.position.y, 4);

		Make ("hitched").AddComponent<CoinScript> ().coinParticle = Make ("particle", 0, -50);
		Frames (2);
		// This is a hitch: two normal frames, then one frame of 20 frame times with a deltaTime of
		// 0.4 s. The second coin must still score exactly once.
		Engine.Frame (20);
		Assert.Equal (2, PlayerController.score);
	}

	[Fact]
	public void EnemyPatrolsTurnsAnimatesStandsWhilePausedAndIsSwitchedByTheColliders () {
		var player = Player ();
		// While the player is paused, the enemies stand still and get no sprite. They start only
		// after the player resumes.
		player.isPause = true;
		var walker = MakeEnemy (0, Enemy.ActivityState.Walk);
		// The boxes are laid out as follows. x -1.0 to -0.6 at y -0.5 to 0.5 holds the walker's
		// left probe at (-0.7, 0). x 20 to 22 under the second enemy reaches (20.5, -1) but not
		// (19.5, -1). x 38 to 42 lies under the flyer, with a thin box at x 39.1 to 39.3 beside
		// its left side.
		Ground (-0.8f, 0, 0.4f);
		var onLedge = MakeEnemy (20, Enemy.ActivityState.Around);
		Ground (21, -1, 2);
		var flyer = MakeEnemy (40, Enemy.ActivityState.Fly);
		Ground (40, -1, 4);
		Ground (39.2f, 0, 0.2f);
		Frames (10);
		Assert.Equal (0, walker.rigidbody2D.velocity.x);
		Assert.Null (SpriteOf (walker));
		player.isPause = false;
		Frames (2);
		// Two frames after the player resumes, the walker moves right at 0.5 with localScale.x -1.
		// The ledge enemy also goes right, and the flyer climbs at 4.
		Assert.Equal (0.5f, walker.rigidbody2D.velocity.x, 4);
		Assert.Equal (-1, walker.transform.localScale.x);
		Assert.Equal (0.5f, onLedge.rigidbody2D.velocity.x, 4);
		Assert.Equal (0.5f, flyer.rigidbody2D.velocity.x, 4);
		Assert.Equal (4f, flyer.rigidbody2D.velocity.y, 4);
		// The run sprite alternates every 26 frames: first, second, first.
		foreach (int sprite in new [] { 0, 1, 0 }) {
			Frames (26);
			Assert.Same (walker.runSprite [sprite], SpriteOf (walker));
		}

		// Leaving a ColliderLeft disables the enemy script, and entering a ColliderRight enables
		// it again.
		Touch (walker, "ColliderLeft", null, "OnTriggerExit2D");
		Assert.False (walker.enabled);
		Touch (walker, "ColliderRight");
		Assert.True (walker.enabled);
	}

	[Fact]
	public void EnemyHitsKillEachKindItsWayButNhimShrugsOffStompsAndBullets () {
		var player = Player ();
		var turtle = MakeEnemy (0, Enemy.ActivityState.Walk);
		var creep = MakeEnemy (10, Enemy.ActivityState.Walk, Enemy.NameState.Creep);
		var chuonChuon = MakeEnemy (20, Enemy.ActivityState.Walk, Enemy.NameState.ChuonChuon);
		var flyer = MakeEnemy (30, Enemy.ActivityState.Fly);
		var nhim = MakeEnemy (40, Enemy.ActivityState.Walk, Enemy.NameState.Nhim);
		var bricked = MakeEnemy (60, Enemy.ActivityState.Walk);
		var brickedCreep = MakeEnemy (70, Enemy.ActivityState.Walk, Enemy.NameState.Creep);
		// One frame runs first so every script has had Start before the touches.
		Frames (1);
		// Nhim ignores both a stomp and a bullet: the player gets no bounce, and Nhim stays at y
		// 0.
		Touch (nhim, "Foot", player);
		Touch (nhim, "Bullet");
		Assert.Equal (0, player.rigidbody2D.velocity.y);
		Touch (turtle, "Foot", player);
		// The bounce is 6, which is PlayerController's jumpForce of 300 times the stub's 0.02
		// force step.
		Assert.Equal (6, player.rigidbody2D.velocity.y, 4);
		Touch (chuonChuon, "Foot", player);
		Touch (flyer, "Foot", player);
		Touch (creep, "Bullet");
		Touch (bricked, "Brick");
		Touch (brickedCreep, "Brick");
		Frames (1);
		// After one frame, the stomped turtle is gone with a shell clone at its x. The shot Creep
		// shows its die sprite with its collider off, and the ChuonChuon has dropped to y -1. The
		// flyer shows the Turtle sprite and walks, and the bricked turtle's shell clone rises at
		// 40.
		Assert.Null (GameObject.Find ("enemy0"));
		Assert.Equal (0, GameObject.Find ("shell0(Clone)").transform.position.x, 1);
		Assert.NotNull (GameObject.Find ("enemy10"));
		Assert.Same (creep.dieSprite, SpriteOf (creep));
		Assert.False (creep.GetComponent<CircleCollider2D> ().enabled);
		Assert.False (brickedCreep.GetComponent<CircleCollider2D> ().enabled);
		Assert.Equal (-1, chuonChuon.transform.position.y, 4);
		Assert.Same (flyer.Turtle, SpriteOf (flyer));
		Assert.Equal (Enemy.ActivityState.Walk, flyer.activityState);
		Assert.Equal (0, nhim.transform.position.y);
		Assert.Null (GameObject.Find ("enemy60"));
		Assert.Equal (40, GameObject.Find ("shell60(Clone)").rigidbody.velocity.y, 3);
		// The Creep is removed after 30 more frames, but the ChuonChuon only after 25 frames
		// beyond that.
		Frames (30);
		Assert.Null (GameObject.Find ("enemy10"));
		Assert.NotNull (GameObject.Find ("enemy20"));
		Frames (25);
		Assert.Null (GameObject.Find ("enemy20"));
	}

	[Fact]
	public void FlowerTakesTurnsBetweenIdleAndLaser () {
		var flower = Make ("flower").AddComponent<Flower> ();
		flower.gameObject.AddComponent<SpriteRenderer> ();
		flower.flower = new Sprite ();
		flower.powerFlower = new Sprite ();
		flower.laser = Make ("laser");
		flower.laser.SetActive (false);
		// The checks fall on either side of the switches near 2 s and 4 s: laser off at 1.8 s, on
		// with the power sprite at 2.2 s, still on at 3.8 s, and off at 4.2 s.
		Frames (90);
		Assert.False (flower.laser.activeSelf);
		Frames (20);
		Assert.True (flower.laser.activeSelf);
		Assert.Same (flower.powerFlower, SpriteOf (flower));
		Frames (80);
		Assert.True (flower.laser.activeSelf);
		Frames (20);
		Assert.False (flower.laser.activeSelf);
	}

	[Fact]
	public void LabelsShowTheScoreAndTheWholeSecondsOfTheClock () {
		var coin = Make ("Coin").AddComponent<UILabel> ();
		coin.gameObject.AddComponent<LabelScript> ().state = LabelScript.State.Coin;
		var clock = Make ("Clock").AddComponent<UILabel> ();
		clock.gameObject.AddComponent<LabelScript> ().state = LabelScript.State.Clock;
		// No player exists here, so no Start resets the clock: 2.7 s shows as the whole seconds,
		// 2. The coin label follows a score change on the next frame.
		PlayerController.score = 3;
		PlayerController.time = 2.7f;
		Frames (1);
		Assert.Equal ("2", clock.text);
		PlayerController.score = 4;
		Frames (1);
		Assert.Equal ("4", coin.text);
	}

	[Fact]
	public void BackgroundScrollsWithThePlayerUnlessIsRightIsSet () {
		var player = Player ();
		var background = Make ("background").AddComponent<Renderer> ();
		background.gameObject.AddComponent<LayerScript> ();
		// With RightArrow held, the player runs 1 unit in 10 frames and the offset reaches 1. With
		// isRight set, ten more frames leave it at 1.
		Input.held.Add (KeyCode.RightArrow);
		Frames (10);
		Assert.Equal (1f, background.material.GetTextureOffset ("_MainTex").x, 4);
		player.isRight = true;
		Frames (10);
		Assert.Equal (1f, background.material.GetTextureOffset ("_MainTex").x, 4);
	}

	[Fact]
	public void FishManagerLaunchesOneFishEveryTwoSecondsAndNoneFromAnEmptyList () {
		var manager = Make ("fishManager", 10).AddComponent<ManagerFish> ();
		manager.fish = new List<GameObject> { Make ("fish1"), Make ("fish2") };
		manager.fish.ForEach (fish => fish.AddComponent<Rigidbody2D> ());
		// A manager with an empty list runs alongside and must not fail.
		Make ("emptyManager").AddComponent<ManagerFish> ().fish = new List<GameObject> ();
		int frames = 0;
		// Counts frames until one fish moves up, stopping at 200. A count of 100 to 102 frames is
		// about two seconds.
		for (; frames < 200 && manager.fish.All (fish => fish.rigidbody2D.velocity.y == 0); frames++)
			Engine.Frame ();
		Assert.InRange (frames, 100, 102);
		var launched = Assert.Single (manager.fish, fish => fish.rigidbody2D.velocity.y > 0);
		// Undoing the last frame's movement recovers where the fish was placed: y -4, and x
		// between the manager's 10 and 15.
		var placed = launched.transform.position - (Vector3)launched.rigidbody2D.velocity * Time.deltaTime;
		Assert.Equal (-4, placed.y, 3);
		Assert.InRange (placed.x, 10, 15);
	}

	[Fact]
	public void MushroomTouchedByThePlayerMakesItLargeOnItsNextUpdate () {
		var player = Player ();
		var mushroom = Make ("mushroom").AddComponent<MushRoomScript> ();
		Frames (1);
		// Neither touch changes the height at once. The next frame removes the mushroom, and the
		// player's Update applies height 2 and clears isChange.
		Touch (mushroom, "Foot", player);
		Touch (mushroom, "Player");
		Assert.Equal (1, player.transform.localScale.y);
		Frames (1);
		Assert.Null (GameObject.Find ("mushroom"));
		Assert.Equal (2, player.transform.localScale.y);
		Assert.False (player.isChange);
	}

	[Fact]
	public void BouncePadMakesThePlayerJumpOnlyFromAFootTouch () {
		var player = Player ();
		var pad = Make ("pad").AddComponent<NewBehaviourScript> ();
		Frames (1);
		// A Player-tagged touch does nothing, while a Foot touch gives a vertical velocity of 6 by
		// the next frame.
		Touch (pad, "Player");
		Assert.Equal (0, player.rigidbody2D.velocity.y);
		Touch (pad, "Foot", player);
		Frames (1);
		Assert.Equal (6, player.rigidbody2D.velocity.y, 4);
	}

	[Fact]
	public void LevelSelectUnlocksSavedLevelsAndLoadsTheLevelsScene () {
		// PlayerPrefs are static, so these saves stay for later tests. With keys 1 and 3 saved,
		// the locks of levels 1 to 3 come out active, active, inactive, and Level2 loads scene 3.
		PlayerPrefs.SetInt ("1", 1);
		PlayerPrefs.SetInt ("3", 1);
		var locks = new List<GameObject> ();
		for (int id = 1; id <= 3; id++) {
			var level = Make ("Level" + id).AddComponent<SelectLevel> ();
			level.id = id;
			level.lockObj = Make ("locks");
			locks.Add (Make ("lock", 0, 0, level.lockObj.transform));
		}
		Frames (1);
		Assert.Equal (new [] { true, true, false }, locks.Select (l => l.activeSelf));
		GameObject.Find ("Level2").SendMessage ("OnClick");
		Assert.Equal (3, Application.loadedLevel);
	}

	[Fact]
	public void PlayerRunsWithTheArrowsAndThePauseStopsItAndTheClock () {
		// Start resets the clock from 9 to 0. Ten frames at speed 5 give x 1 and a clock of 0.2 s.
		PlayerController.time = 9;
		var player = Player ();
		Input.held.Add (KeyCode.RightArrow);
		Frames (10);
		Assert.Equal (1, player.transform.position.x, 3);
		Assert.Equal (0.2f, PlayerController.time, 4);
		// A new set replaces the held keys, so only LeftArrow is down and the velocity turns to
		// -5.
		Input.held = new HashSet<KeyCode> { KeyCode.LeftArrow };
		Frames (1);
		Assert.Equal (-5, player.rigidbody2D.velocity.x, 4);
		// Paused frames hold the velocity at zero and skip the clock, which stays at 0.22 s from
		// the 11 running frames.
		player.isPause = true;
		Frames (10);
		Assert.Equal (0, player.rigidbody2D.velocity.x);
		Assert.Equal (0.22f, PlayerController.time, 4);
	}
}
