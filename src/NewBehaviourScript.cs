using UnityEngine;

public class NewBehaviourScript : MonoBehaviour {
	public GameObject player;
	// Use this for initialization
	void Start () {
		player = GameObject.Find ("teemo");
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	/// <summary>
	/// A bounce pad: a foot contact makes the player jump, and nothing dies.
	/// </summary>
	void OnTriggerEnter2D(Collider2D col){
		if (col.tag == "Foot") {
			col.transform.parent.SendMessage("AddForceJump");
			
		}
	}
}
