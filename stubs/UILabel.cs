// Stand-in for NGUI's UILabel, not NGUI: a script that holds the text a label shows.
using UnityEngine;

public class UILabel : MonoBehaviour {
	public string text;
}
