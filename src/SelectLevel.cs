/*
 * A level-select button that hides its lock children when the level is unlocked and, on click,
 * loads scene id+1, e.g. id 2 loads scene 3.
 */
using UnityEngine;

public class SelectLevel : MonoBehaviour {
	public int id;
	public GameObject lockObj;

	void Start () {
		if (id != 1){
			// A nonzero PlayerPrefs value under the id as a string marks the level unlocked; level
			// 1 skips this check.
			if (PlayerPrefs.GetInt(""+id)!=0) {
				foreach(Transform child in lockObj.transform){
					child.gameObject.SetActive(false);
				}
			}
		}
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	private void OnClick(){
		Application.LoadLevel (id+1);
	}
}
