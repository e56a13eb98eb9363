/*
 * Shows either the static coin score or the static time from PlayerController as text on a
 * UILabel, refreshed every frame.
 */
using UnityEngine;

public class LabelScript : MonoBehaviour {
	public enum State
	{
		Coin,
		Clock
	}
	public State state;
	UILabel lb;

	// Use this for initialization
	void Start () {
		lb=GetComponent<UILabel>();
		if (state == State.Coin) {
			lb.text= PlayerController.score.ToString();
		} else if (state == State.Clock) {
			// The int cast truncates, so 12.7 seconds shows as 12.
			lb.text=((int)PlayerController.time).ToString();
		}
	}
	
	// Update is called once per frame
	void Update () {

		if (state == State.Coin) {
			lb.text= PlayerController.score.ToString();
		} else {
			lb.text=((int)PlayerController.time).ToString();

		}
	}
}
