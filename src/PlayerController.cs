using UnityEngine;

public class PlayerController : MonoBehaviour {
	public enum StatePlayer
	{
		SmallPlayer = 0,
		LargePlayer
	}
	public StatePlayer statePlayer;
	// Coins are kept across levels; the clock counts the current level.
	public static int score;
	public static float time;
	public float speed = 5f;
	public float jumpForce = 300f;
	public bool isPause;
	public bool isRight;
	public bool isChange;

	// Use this for initialization
	void Start () {
		time = 0;
	}
	
	// Update is called once per frame
	void Update () {
		// While paused the player only stands still, and the clock stops.
		if (isPause) {
			rigidbody2D.velocity = new Vector2 (0, 0);
			return;
		}
		time += Time.deltaTime;
		int move = (Input.GetKey (KeyCode.RightArrow) ? 1 : 0) - (Input.GetKey (KeyCode.LeftArrow) ? 1 : 0);
		rigidbody2D.velocity = new Vector2 (speed * move, rigidbody2D.velocity.y);
		// A change of state, set by a mushroom, is applied to the size once.
		if (isChange) {
			float height = statePlayer == StatePlayer.LargePlayer ? 2 : 1;
			transform.localScale = new Vector3 (transform.localScale.x, height, 1);
			isChange = false;
		}
	}
	void AddForceJump(){
		rigidbody2D.AddForce (new Vector2 (0, jumpForce));
	}
}
