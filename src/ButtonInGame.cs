/*
 * In-game button that acts by its State: Menu, Replay and Next load scenes, while Pause and Play
 * set the player's isPause flag, which Enemy reads to freeze, and show or hide the children of
 * pauseScene.
 */
using UnityEngine;

public class ButtonInGame : MonoBehaviour {
	public enum State
	{
		Pause=0,
		Next,
		Menu,
		Replay,
		Play,
	}
	public State state;

	public GameObject pauseScene;
	PlayerController pc ;
	// Use this for initialization
	void Start () {
		if (state == State.Pause||state==State.Play) {
			// Only Pause and Play use the player, so for the other states pc stays null.
			pc = GameObject.Find ("teemo").GetComponent<PlayerController> ();
		}
	}
	
	// Update is called once per frame
	void Update () {

	}
	void OnClick(){
		if (state == State.Menu) {
			Application.LoadLevel (1);
		} else if (state == State.Replay) {
			Application.LoadLevel(Application.loadedLevel);
		} else if (state == State.Next) {
			// Next relies on scenes being in play order, e.g. from scene 3 it loads scene 4.
			Application.LoadLevel(Application.loadedLevel + 1);
		} else if (state == State.Pause) {
			pc.isPause=true;
			foreach(Transform child in pauseScene.transform){
				child.gameObject.SetActive(true);
			}
		} else if (state == State.Play) {
			pc.isPause=false;
			foreach(Transform child in pauseScene.transform){
				child.gameObject.SetActive(false);
			}
		}

		
		
	}
}
