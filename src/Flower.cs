/*
 * Alternates a flower between idle and firing: each phase lasts until its counter passes timeShot,
 * and each switch swaps the sprite and turns the laser object on or off.
 */
using UnityEngine;
public class Flower : MonoBehaviour {
	public Sprite flower;
	public Sprite powerFlower;
	public GameObject laser;
	SpriteRenderer sr;
	bool isLaser=false;
	float timeFlower=0;
	float timeLaser=0;
	float timeShot=2f;
	/// <summary>
	/// The counters grow by this fixed step per frame, not per second, so each phase lasts about 2
	/// / 0.02 = 100 frames.
	/// </summary>
	float deltaTime=0.02f;

	// Use this for initialization
	void Start () {
		sr = gameObject.GetComponent<SpriteRenderer> ();
	}
	
	// Update is called once per frame
	void Update () {
		if (!isLaser) {
			timeFlower+=deltaTime;
		} else {
			timeLaser+=deltaTime;
		}
		if (timeFlower > timeShot) {
			isLaser=true;
			sr.sprite=powerFlower;
			timeFlower=0;
			laser.SetActive(true);
			
		}
		if (timeLaser>timeShot) {

			isLaser=false;
			sr.sprite=flower;
			timeLaser=0;
			laser.SetActive(false);
			
		}
	}
}
