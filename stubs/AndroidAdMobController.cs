// Stand-in for the AdMob plug-in's AndroidAdMobController, not the plug-in: no network and no real ad.
// It takes the ad settings and fetches nothing; loading dispatches "on_interstitial_ad_loaded", and showing
// prints a line and dispatches "on_interstitial_ad_opened".
using System;
using System.Collections.Generic;

public class AndroidAdMobController {
	public static AndroidAdMobController instance = new AndroidAdMobController ();
	Dictionary<string, Action> listeners = new Dictionary<string, Action> ();

	public void Init (string bannersUnitId, string interstisialsUnitId) { }
	public void SetInterstisialsUnitID (string unitId) { }
	public void AddKeyword (string keyword) { }
	public void StartInterstitialAd () { }
	public void addEventListener (string eventName, Action handler) { listeners [eventName] = handler; }
	public void LoadInterstitialAd () { Dispatch ("on_interstitial_ad_loaded"); }
	public void ShowInterstitialAd () {
		Console.WriteLine ("AdMob stand-in: interstitial ad shown");
		Dispatch ("on_interstitial_ad_opened");
	}
	void Dispatch (string eventName) {
		Action handler;
		if (listeners.TryGetValue (eventName, out handler)) handler ();
	}
}
