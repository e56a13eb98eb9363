using UnityEngine;

public class LayerScript : MonoBehaviour {
	PlayerController pc;
	public GameObject Player;
	public float deltaTime=0.02f;
	private float offset;
	
	// Use this for initialization
	void Start () {
		Player=GameObject.Find("teemo");
		pc=Player.GetComponent<PlayerController>();
	}
	
	// Update is called once per frame
	void Update () {
		// The background only scrolls while the player's isRight flag is false.
		if (!pc.isRight) {
			// Offset adds up velocity times 0.02 each frame, so speed 5 moves the texture 0.1 per
			// frame.
			offset +=pc.rigidbody2D.velocity.x*deltaTime;
			
			renderer.material.SetTextureOffset("_MainTex",new Vector2(offset,0));
		} 
		
	}
}
