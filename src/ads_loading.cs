/*
 * Configures Appodeal at startup by disabling four ad networks and making precached interstitials
 * fire the loaded trigger. It then initializes interstitial, banner and rewarded video, and loads
 * scene rm_name after five seconds.
 */
using UnityEngine;
using System.Collections;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ads_loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Appodeal.disableNetwork("smaato");
		Appodeal.disableNetwork("mopub");
		Appodeal.disableNetwork("inmobi");
		Appodeal.disableNetwork("adcolony");
		Appodeal.setTriggerOnLoadedOnPrecache(Appodeal.INTERSTITIAL, true);
		Appodeal.initialize ("YOUR_APPODEAL_APP_KEY", Appodeal.INTERSTITIAL | Appodeal.BANNER | Appodeal.REWARDED_VIDEO);
		StartCoroutine (loading_begin ());
	}

	IEnumerator loading_begin()
	{
		yield return new WaitForSeconds(5f);
		Application.LoadLevel ("rm_name");
	}
}
