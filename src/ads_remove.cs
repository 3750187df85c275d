using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ads_remove : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Hides the banner that ads_banner shows.
		Appodeal.hide (Appodeal.BANNER);
	}
}
