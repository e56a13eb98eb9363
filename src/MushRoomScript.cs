using UnityEngine;

public class MushRoomScript : MonoBehaviour {
	bool mushRoomDirection;
	public GameObject player;

	// Use this for initialization
	void Start () {
		player = GameObject.Find ("teemo");
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	void OnTriggerEnter2D(Collider2D col){
		if (col.tag=="Player") {
			// Touching the mushroom makes the player large; isChange is set so PlayerController
			// can apply it.
			player.GetComponent<PlayerController>().statePlayer=PlayerController.StatePlayer.LargePlayer;
			player.GetComponent<PlayerController>().isChange=true;
			Destroy(gameObject);
		}

	}

}
