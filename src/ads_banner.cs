using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ads_banner : MonoBehaviour {

	// Use this for initialization
	void Start () {
		// Shown on every start of this object; ads_remove hides it.
		Appodeal.show (Appodeal.BANNER_BOTTOM);
	}
}
