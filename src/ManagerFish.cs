/*
 * Every two seconds, picks one fish at random from the fish list, moves it to y -4 at a random x
 * within 5 units right of this object, and throws it with a random impulse.
 */
using UnityEngine;
using System.Collections.Generic;
public class ManagerFish : MonoBehaviour {
	public List<GameObject> activeFish=new List<GameObject>();
	public List<GameObject> fish ;
	float timeStartFish=2;
	float timeCurrent;
	int force;
	// Use this for initialization
	void Start () {
		timeCurrent=timeStartFish;
	}
	
	// Update is called once per frame
	void Update () {
		timeCurrent -= Time.deltaTime;
		if (timeCurrent < 0) {
			StartFish();
			timeCurrent=timeStartFish;
		}
	}
	bool CheckFishCanJump(){
		if (fish.Count> 0) {
			return true;
		}
		return false;
	}
	void StartFish() {
		if (fish.Count > 0) {
			int id = Random.Range (0, fish.Count);
			int xPos=Random.Range(1,10);
			// Gives 400 to 699, since the integer max is excluded.
			force = Random.Range (400, 700);
			// These are integer ranges: for xPos 5, x runs from -5 to 1 and y from 5 to 29, so the
			// throw points mostly up; e.g. (-2, 10) normalizes to about (-0.2, 0.98), and a force
			// of 500 gives roughly (-98, 490).
			Vector3 newDir = Vector3.Normalize(new Vector3(Random.Range(-xPos,xPos/2),Random.Range(xPos,6*xPos),0));
			
			Vector2 force2D = new Vector2(newDir.x, newDir.y);
			
			fish [id].transform.position = new Vector3 (Random.Range (transform.position.x, transform.position.x + 5), -4, 0);
			fish[id].rigidbody2D.AddForce(force2D*force);
			
		}
	}
}
