using UnityEngine;
using AppodealAds.Unity.Api;
using AppodealAds.Unity.Common;
using UnityEngine.UI;

public class scr_Reward : MonoBehaviour,IRewardedVideoAdListener
{
	public GameObject complete;
    public GameObject paReward;
    public GameObject btnReward;

    void Start()
    {
        PlayerPrefs.SetInt("reward",0);

        Appodeal.setRewardedVideoCallbacks(this);
    }

    public void watchVideo(){
        if (Appodeal.canShow(Appodeal.REWARDED_VIDEO))
	    {
	     	Appodeal.show(Appodeal.REWARDED_VIDEO);
	    }
	}

    public void onRewardedVideoLoaded(bool precache)
    {
        // Called when rewarded video is loaded
    }

    public void onRewardedVideoFailedToLoad()
    {
        // Called when rewarded video failed to load
    }

    public void onRewardedVideoShown()
    {
        // Called when rewarded video is shown      
        complete.SetActive(true);
        paReward.SetActive(false);
        btnReward.SetActive(false);
        PlayerPrefs.SetInt("reward",1);

    }

    public void onRewardedVideoFinished(double amount, string name)
    {
        // Called when rewarded video is finished
    }

    public void onRewardedVideoClosed(bool finished)
    {
        // Called when rewarded video is closed
        // Use it only when you need to know finished was true or false
    }

    public void onRewardedVideoExpired()
    {
        // Called when rewarded video has expired
    }
}
