/*
 * Drives one enemy: each unpaused frame it probes for ground with linecasts to decide when to
 * turn, then runs the move, stomp-death or brick-death routine that currentState selects, and the
 * trigger callbacks change that state. NameState picks the sprite handling and death effect, and
 * ActivityState picks the turning rule. A stomped Fly enemy drops to Walk instead of dying.
 * Triggers tagged ColliderRight and ColliderLeft switch the whole script on and off.
 */
using UnityEngine;
using System.Collections;

public class Enemy : MonoBehaviour {
	public enum EnemyState
	{
		move = 1,
		die,
		gohome,
		dieBrick
	}
	public enum NameState
	{
		Turtle = 0,
		Creep,
		Nhim,
		ChuonChuon
	}
	public enum ActivityState
	{
		Walk = 0,
		Around,
		Fly
	}
	public Sprite Turtle;
	public NameState nameState;
	public ActivityState activityState;
	public Transform shell;
	public GameObject player;
	private GameObject shellObj;
	public Sprite[] runSprite;
	public Sprite dieSprite;
	/// <summary>
	/// Starts as move, and only the trigger callbacks change it; gohome is not set anywhere in this
	/// class.
	/// </summary>
	private EnemyState currentState;
	private bool isRight;


	private Vector3 startPosition;
	private float distanceToHome;
	private float distanceToPlayer;
	public float moveSpeed=500f;
	public float timeWait= 0.5f;

	private Vector3 velocity = Vector3.zero;
	private CharacterController controller;
	private float gravity=1;
	private SpriteRenderer sr;
	/// <summary>
	/// A fixed scale, not frame time: moveSpeed 500 times direction -1 times 0.001 gives an x
	/// velocity of -0.5.
	/// </summary>
	private float deltaTime=0.001f;
	private bool canAnimate=true;
	private int idRun=0;
	private PlayerController pc;


	public Transform botLeft;
	public Transform groundLeft;
	public Transform botRight;
	public Transform groundRight;
	public Transform left;
	bool isGround;
	bool isChangeDirection;
	bool isJump;
	bool isBack;

	/// <summary>
	/// -1 moves left; ChangeDirection negates it, and Move sets localScale x to -direction.
	/// </summary>
	int direction=-1;




	// Use this for initialization
	void Start () {
		player = GameObject.Find ("teemo");
		pc = player.GetComponent<PlayerController>();
		sr = gameObject.GetComponent<SpriteRenderer> ();
		currentState = EnemyState.move;
		startPosition = transform.position;
	}


	// Update is called once per frame
	void Update () {
		if (pc.isPause==false) {
			if (activityState == ActivityState.Around) {
				//check is ground
				isChangeDirection = Physics2D.Linecast (botLeft.position, groundLeft.position, 1 << LayerMask.NameToLayer ("Ground"));
				isGround = isChangeDirection || Physics2D.Linecast (botRight.position, groundRight.position, 1 << LayerMask.NameToLayer ("Ground"));
				if (isGround && isChangeDirection == false) {
					ChangeDirection ();
				}
			} else if (activityState == ActivityState.Fly) {
				isJump = Physics2D.Linecast (botLeft.position, groundLeft.position, 1 << LayerMask.NameToLayer ("Ground"));
				// Fly and Walk enemies turn when the horizontal probe from botLeft to left hits
				// something on the Ground layer.
				isBack = Physics2D.Linecast (botLeft.position, left.position, 1 << LayerMask.NameToLayer ("Ground"));
				if (isBack) {
					ChangeDirection ();
				}


			} else if (activityState == ActivityState.Walk) {
				isBack = Physics2D.Linecast (botLeft.position, left.position, 1 << LayerMask.NameToLayer ("Ground"));
				if (isBack) {
					ChangeDirection ();
				}
			}

			switch (currentState) {
			case EnemyState.move:
				Move ();
				break;
			case EnemyState.die:
				Die ();
				break;
			case EnemyState.dieBrick:
				DieBrick ();
				break;

			}
			// isJump is only set in Fly mode; the stomp that turns the enemy to Walk clears it.
			if (isJump == true) {
				// Keeps the x speed from Move and sets an upward speed of 4, so a grounded flyer
				// hops on every frame it touches ground.
				rigidbody2D.velocity=new Vector2(velocity.x,4f);
			}
		}
	}
	void OnTriggerEnter2D(Collider2D col){

		if (col.tag=="ColliderRight") {
			gameObject.GetComponent<Enemy>().enabled = true;
		}

		// A foot touch bounces the player through AddForceJump on the foot's parent; Nhim ignores
		// stomps and bullets.
		if (col.tag == "Foot" && nameState!=NameState.Nhim) {
			if (activityState == ActivityState.Fly) {
				gameObject.GetComponent<SpriteRenderer>().sprite=Turtle;
				activityState = ActivityState.Walk;
				isJump = false;
				col.transform.parent.SendMessage ("AddForceJump");

			} else {
				col.transform.parent.SendMessage ("AddForceJump");
				// Die then runs again every frame while this state holds.
				currentState = EnemyState.die;
			}
		}

		if (col.tag == "Brick") {
			currentState = EnemyState.dieBrick;
		}
		if (col.tag == "Bullet" && nameState!=NameState.Nhim) {
			currentState = EnemyState.die;
		}
		
	}
	void OnTriggerExit2D(Collider2D col){
		if (col.tag=="ColliderLeft") {
			gameObject.GetComponent<Enemy>().enabled = false;
		}

	}
	void ChangeDirection() {
		direction=-direction;
	}

	private void Move(){
		if (nameState==NameState.Turtle) {
			// direction -1 gives scale x 1 and direction 1 gives -1, mirroring the sprite to face
			// the way it travels.
			transform.localScale=new Vector3(-1*(direction),1,1);
			// StartCoroutine runs RunAnimate up to its first yield at once, so canAnimate is
			// already false when the shared check below runs, and only one animation coroutine
			// starts.
			if (canAnimate) {
				StartCoroutine (RunAnimate ());
			}
		} else if (nameState == NameState.Creep) {
			transform.localScale=new Vector3(-1*(direction),1,1);
			if (canAnimate) {
				
				StartCoroutine (RunAnimate ());
			}
		} else if (nameState == NameState.Nhim) {
			transform.localScale=new Vector3(-1*(direction),1,1);
		} else if (nameState == NameState.ChuonChuon) {
		}
		velocity.x =moveSpeed * direction * deltaTime;
		// Keeps the vertical speed from physics so gravity still applies.
		velocity.y = rigidbody2D.velocity.y;
		rigidbody2D.velocity = velocity;
		if (canAnimate) {
			StartCoroutine (RunAnimate ());

		}
	}
	private void Die(){
		if (nameState == NameState.Turtle) {
			Instantiate (shell, transform.position, transform.rotation);
			Destroy (gameObject);
		} else if (nameState == NameState.Creep) {
			sr.sprite = dieSprite;
			moveSpeed = 0;
			gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			rigidbody2D.gravityScale = 0;
			Destroy (gameObject, 0.5f);
		} else if (nameState == NameState.ChuonChuon) {
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider> ().enabled = false;
			gameObject.GetComponent<CharacterController> ().enabled = false;
			// Runs each frame in the die state, so the body sinks 1 unit per frame until the
			// delayed Destroy.
			transform.position -= new Vector3 (0, gravity, 0);
			Destroy (gameObject, 1f);
		} else if (nameState == NameState.Nhim) {
			moveSpeed = 0;
			gameObject.GetComponent<BoxCollider> ().enabled = false;
			gameObject.GetComponent<CharacterController> ().enabled = false;
			transform.position -= new Vector3 (0, gravity, 0);
		}
	}
	private void DieBrick(){
		if (nameState == NameState.Turtle) {
			shellObj=Instantiate (shell.gameObject, transform.position, transform.rotation) as GameObject;
			// Integer Random.Range excludes its max, so x is -2, -1 or 0; for example -1 gives a
			// force of (-1000, 2000, 0).
			shellObj.rigidbody.AddForce(new Vector3(Random.Range(-2,1),2,0)*1000);
			Destroy (gameObject);
		} else if (nameState == NameState.Creep) {
			moveSpeed = 0;
			gameObject.GetComponent<CircleCollider2D> ().enabled = false;
			Destroy (gameObject, 3f);
		} else if (nameState == NameState.Nhim) {
		}
	}
	/// <summary>
	/// Waits timeWait seconds, then shows the next run sprite and wraps the index, e.g. with 3
	/// sprites it goes 0, 1, 2, 0; canAnimate blocks another start until this one finishes.
	/// </summary>
	IEnumerator RunAnimate(){
		canAnimate = false;
		yield return new WaitForSeconds (timeWait);
		sr.sprite = runSprite [idRun];
		idRun++;
		if (idRun>=runSprite.Length) {
			idRun=0;
		}
		canAnimate = true;

	}

}
