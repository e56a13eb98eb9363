// The start: does the engine's part, building each scene in code, for a walk through title, level select and level 1.
using System;
using System.Linq;
using UnityEngine;

// Each object's tag equals its name, and x and y are local: a child at (0, -0.5) sits half a unit
// below its parent while the parent's scale is 1.
GameObject Make (string name, float x = 0, float y = 0, GameObject parent = null) {
	var gameObject = new GameObject (name) { tag = name };
	gameObject.transform.parent = parent?.transform;
	gameObject.transform.localPosition = new Vector3 (x, y, 0);
	return gameObject;
}
// Returns the new component rather than the object, so callers reach the object through
// .gameObject.
T With<T> (string name, float x = 0, float y = 0, GameObject parent = null) where T : Component, new() => Make (name, x, y, parent).AddComponent<T> ();
// Find gives null for a missing name, so this works only while the object exists with a UILabel.
// Report calls it only when teemo is found, which here means level 1, where both labels are built.
string Text (string name) => GameObject.Find (name).GetComponent<UILabel> ().text;
void Report (string what) {
	var line = "[" + what + "] scene " + Application.loadedLevel;
	var teemo = GameObject.Find ("teemo");
	if (teemo != null)
		line += $", teemo x {teemo.transform.position.x:0.00} size {teemo.transform.localScale.y}, score {PlayerController.score}"
			+ $", Coin {Text ("Coin")}, Clock {Text ("Clock")}, background offset {GameObject.Find ("background").GetComponent<Renderer> ().material.GetTextureOffset ("_MainTex").x:0.00}";
	// GameObject.Find gives null for a missing name, so comparing with true drops names that are
	// gone as well as objects that are inactive.
	var alive = "Play Quit Level1 Level2 lock enemy shell(Clone) coin particle(Clone) flower laser mushroom pad Resume Menu".Split (' ')
		.Where (name => GameObject.Find (name)?.activeSelf == true);
	Console.WriteLine (line + ", alive: " + string.Join (" ", alive));
}
// Each frame is 0.02 s of game time, so a report every 50th frame gives one line per second.
void Play (int frames) {
	for (int i = 1; i <= frames; i++) {
		Engine.Frame ();
		if (i % 50 == 0) Report ("second");
	}
}
void Click (string name) {
	// Every component on the object receives OnClick, so the button script reacts as it would to a
	// UI click.
	GameObject.Find (name).SendMessage ("OnClick");
	Report ("click " + name);
}
void Touch (string name, string by) {
	// The toucher's own Collider2D is passed, so the receiver can check its tag. The frame that
	// follows lets Update act on the touch before the report.
	GameObject.Find (name).SendMessage ("OnTriggerEnter2D", GameObject.Find (by).GetComponent<Collider2D> ());
	Engine.Frame ();
	Report (by + " touches " + name);
}

// Scene 0, the title.
With<Button> ("Play").state = Button.State.Play;
With<Button> ("Quit").state = Button.State.Quit;
Play (3);
Report ("title");
// The click loads scene 1, and LoadLevel empties the scene, so the objects below are built for the
// new scene.
Click ("Play");

// Scene 1, the level select: level 2 stays locked, as nothing is saved.
With<SelectLevel> ("Level1").id = 1;
var level2 = With<SelectLevel> ("Level2");
level2.id = 2;
// The lock is a child of locks. Nothing is in PlayerPrefs, so the lock stays active and the report
// lists it.
level2.lockObj = Make ("locks");
Make ("lock", 0, 0, level2.lockObj);
Play (1);
Report ("level select");
// A level's click loads scene id + 1 (in the tests Level2 gives scene 3), so this opens scene 2.
Click ("Level1");

// Scene 2, level 1: the player runs right through it.
var teemo = With<PlayerController> ("teemo").gameObject;
// Only the tag changes. The name stays teemo, which Report and the alive list look up.
teemo.tag = "Player";
teemo.AddComponent<Rigidbody2D> ();
teemo.AddComponent<Collider2D> ();
With<Collider2D> ("Foot", 0, -0.5f, teemo);
var ground = With<Collider2D> ("ground", 50, -1).gameObject;
// The first NameToLayer call gives layer 8. Scaled 120 wide around x 50 and y -1, the ground box
// spans x -10 to 110 and y -1.5 to -0.5.
ground.layer = LayerMask.NameToLayer ("Ground");
ground.transform.localScale = new Vector3 (120, 1, 1);

var enemy = With<Enemy> ("enemy", 6);
enemy.gameObject.AddComponent<Rigidbody2D> ();
enemy.gameObject.AddComponent<SpriteRenderer> ();
enemy.runSprite = new [] { new Sprite (), new Sprite () };
// The shell, and the coin's particle below, start at y -20, away from play. The alive list watches
// for their clones.
enemy.shell = With<Rigidbody> ("shell", 0, -20).transform;
enemy.botLeft = Make ("botLeft", -0.5f, -0.4f, enemy.gameObject).transform;
enemy.left = Make ("left", -0.7f, -0.4f, enemy.gameObject).transform;
enemy.groundLeft = Make ("groundLeft", -0.5f, -0.8f, enemy.gameObject).transform;
With<CoinScript> ("coin", 3).coinParticle = Make ("particle", 0, -20);
var flower = With<Flower> ("flower", 10);
flower.gameObject.AddComponent<SpriteRenderer> ();
flower.laser = Make ("laser", 0, 1, flower.gameObject);
flower.laser.SetActive (false);
With<ManagerFish> ("fishManager", 15).fish = new [] { "fish1", "fish2" }.Select (name => With<Rigidbody2D> (name, 15, -4).gameObject).ToList ();
With<UILabel> ("Coin").gameObject.AddComponent<LabelScript> ().state = LabelScript.State.Coin;
With<UILabel> ("Clock").gameObject.AddComponent<LabelScript> ().state = LabelScript.State.Clock;
With<Renderer> ("background").gameObject.AddComponent<LayerScript> ();
With<MushRoomScript> ("mushroom", 4);
With<NewBehaviourScript> ("pad", 8);

// The pause menu's Resume and Menu buttons show only while paused.
var pauseMenu = Make ("pauseMenu");
var pause = With<ButtonInGame> ("Pause");
pause.pauseScene = pauseMenu;
var resume = With<ButtonInGame> ("Resume", 0, 0, pauseMenu);
resume.state = ButtonInGame.State.Play;
resume.pauseScene = pauseMenu;
With<ButtonInGame> ("Menu", 0, -1, pauseMenu).state = ButtonInGame.State.Menu;
// The children start hidden. The tests show Pause activating the children of pauseScene and a
// Play-state button hiding them again.
foreach (Transform child in pauseMenu.transform) child.gameObject.SetActive (false);

// The key stays held for the rest of the run. At speed 5 and 0.02 s a frame, teemo moves 0.1 a
// frame, or 5 units in the 50 frames below.
Input.held.Add (KeyCode.RightArrow);
Play (50);
Touch ("enemy", "Foot");
Play (10);
// teemo carries the Player tag, and the tests show the mushroom reacting to that tag. The frame
// inside Touch then lets the player's Update apply the new height.
Touch ("mushroom", "teemo");
Play (40);
Touch ("pad", "Foot");
Play (50);
// The tests show Pause setting the player's isPause. That holds its velocity at zero and stops the
// clock, so x and Clock stay put for these 50 frames.
Click ("Pause");
Play (50);
Click ("Resume");
Play (50);
Click ("Pause");
Play (1);
// Menu loads scene 1 and empties the scene, which ends the walk.
Click ("Menu");
