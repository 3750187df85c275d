using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;

public class ads_reward : MonoBehaviour, IRewardedVideoAdListener {

	// Use this for initialization
	public GameObject complete;
	public GameObject paReward;
	public GameObject btnReward;
	void Start () {
		// Cleared on every start, so an earlier reward never carries over.
		PlayerPrefs.SetInt ("reward", 0);
		Appodeal.setRewardedVideoCallbacks(this);
	}

	public void watchVideo()
	{
		// With no video ready, the tap does nothing.
		if (Appodeal.canShow(Appodeal.REWARDED_VIDEO)) {
			Appodeal.show(Appodeal.REWARDED_VIDEO);
		}
	}
	#region Rewarded Video

	public void onRewardedVideoLoaded(bool precache) {
		//Called when rewarded video has been loaded
	}

	public void onRewardedVideoFailedToLoad() {
		//Called when rewarded video has failed to load
	}

	/// <summary>
	/// The reward is granted when the video is shown, not when it finishes or closes, and the
	/// button is hidden so it can't be asked for again.
	/// </summary>
	public void onRewardedVideoShown() {
		complete.active = true;
		paReward.active = false;
		btnReward.active = false;
		PlayerPrefs.SetInt ("reward", 1);
		//Called when rewarded video is shown
	}

	public void onRewardedVideoFinished(double amount, string name) {
		//Called when rewarded video is finished
	}

	public void onRewardedVideoClosed(bool finished) {
		//Called when rewarded video is closed
	}

	public void onRewardedVideoExpired() {
		//Called when rewarded video is expired
	}
	#endregion
}
