/*
 * Sets up a menu button whose behaviour is picked by the State field: a click loads a scene or
 * quits, and a Play button also loads and shows an interstitial ad. Start wires the ad's loaded
 * and opened events to a ready flag, and Update polls that flag, so the ad shows on the first
 * frame after it loads.
 */
using UnityEngine;

public class Button : MonoBehaviour {
	public enum State
	{
		Play = 0,
		Back ,
		Quit
	};
	/// <summary>
	/// Play loads scene 1, Back loads scene 0 and Quit exits; only a Play button touches ads.
	/// </summary>
	public State state;

	private const string MY_BANNERS_AD_UNIT_ID = "YOUR_BANNER_AD_UNIT_ID";
	private const string MY_INTERSTISIALS_AD_UNIT_ID="YOUR_INTERSTITIAL_AD_UNIT_ID";
	private bool IsInterstisialsAdReady;
	// Use this for initialization
	void Start () {
		if (state == State.Play) {
			IsInterstisialsAdReady = false;
			AndroidAdMobController.instance.Init(MY_BANNERS_AD_UNIT_ID, MY_INTERSTISIALS_AD_UNIT_ID);
			
			AndroidAdMobController.instance.SetInterstisialsUnitID(MY_INTERSTISIALS_AD_UNIT_ID);
			AndroidAdMobController.instance.AddKeyword("Mario");
			
			AndroidAdMobController.instance.addEventListener("on_interstitial_ad_loaded", OnInterstisialsLoaded);
			AndroidAdMobController.instance.addEventListener("on_interstitial_ad_opened", OnInterstisialsOpen );
			
			AndroidAdMobController.instance.StartInterstitialAd();
			AndroidAdMobController.instance.LoadInterstitialAd();
		}
	}
	
	// Update is called once per frame
	void Update () {
		// The loaded event sets this flag and only the opened event clears it, so the show call
		// repeats each frame until the ad opens.
		if (IsInterstisialsAdReady) {
			AndroidAdMobController.instance.ShowInterstitialAd ();
		}
		// On Android the back key arrives as Escape, and it quits whatever the button's State.
		if (Application.platform == RuntimePlatform.Android && Input.GetKey (KeyCode.Escape)) {
			Application.Quit();
			return;
		}	
	}
	private void OnClick(){
		if (state == State.Play) {
			Application.LoadLevel(1);
		} if (state == State.Back) {
			Application.LoadLevel(0);
		} if (state == State.Quit) {
			Application.Quit();
		}
	}
	private void OnInterstisialsLoaded() {
		IsInterstisialsAdReady = true;
	}
	
	private void OnInterstisialsOpen() {
		IsInterstisialsAdReady = false;
	}



}
