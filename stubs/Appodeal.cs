// Stand-in for the Appodeal ad SDK: no network. Initializing or caching makes an ad type ready;
// showing a ready one prints it, uses it up and calls the listener. ConsentScreen stands in for the
// SDK's consent scene ("GDPR"): it records an answer and goes on.
using System;
using UnityEngine;
using AppodealAds.Unity.Common;

namespace AppodealAds.Unity.Common
{
    public interface IInterstitialAdListener
    {
        void onInterstitialLoaded(bool isPrecache);
        void onInterstitialFailedToLoad();
        void onInterstitialShown();
        void onInterstitialClicked();
        void onInterstitialClosed();
        void onInterstitialExpired();
    }

    public interface IRewardedVideoAdListener
    {
        void onRewardedVideoLoaded(bool precache);
        void onRewardedVideoFailedToLoad();
        void onRewardedVideoShown();
        void onRewardedVideoFinished(double amount, string name);
        void onRewardedVideoClosed(bool finished);
        void onRewardedVideoExpired();
    }
}

namespace AppodealAds.Unity.Api
{
    public class Appodeal
    {
        public const int INTERSTITIAL = 1, BANNER = 2, BANNER_BOTTOM = 4, REWARDED_VIDEO = 8;
        static int ready;
        static IInterstitialAdListener interstitial;
        static IRewardedVideoAdListener video;

        public static void initialize(string appKey, int types)
        {
            // Each requested type is ready at once in this stub, with no loading and no loaded
            // callback ever sent, unlike the Appodeal SDK, which loads ads over the network and
            // reports through onInterstitialLoaded or onRewardedVideoLoaded.
            ready |= types;
            Console.WriteLine("[ad] initialized: " + (AdTypes)types);
        }
        public static void disableNetwork(string network) => Console.WriteLine("[ad] network left out: " + network);
        public static void setTriggerOnLoadedOnPrecache(int types, bool on) { }
        public static void setInterstitialCallbacks(IInterstitialAdListener listener) => interstitial = listener;
        public static void setRewardedVideoCallbacks(IRewardedVideoAdListener listener) => video = listener;
        public static bool isLoaded(int types) => (ready & types) == types;
        public static bool canShow(int types) => isLoaded(types);
        public static bool isPrecache(int types) => false;
        public static void cache(int types) => ready |= types;
        public static void hide(int types) => Console.WriteLine("[ad] banner hidden");

        public static bool show(int types)
        {
            if (types == BANNER_BOTTOM) { Console.WriteLine("[ad] banner shown at the bottom"); return true; }
            if (!isLoaded(types)) return false;
            ready &= ~types;
            Console.WriteLine("[ad] " + (AdTypes)types + " shown");
            if (types == INTERSTITIAL) interstitial?.onInterstitialShown();
            else
            {
                video?.onRewardedVideoShown();
                video?.onRewardedVideoFinished(1, "reward");
                video?.onRewardedVideoClosed(true);
            }
            return true;
        }

        [Flags] enum AdTypes { interstitial = 1, banner = 2, rewarded_video = 8 }
    }

    public class ConsentScreen : MonoBehaviour
    {
        void Start()
        {
            PlayerPrefs.SetInt("result_gdpr", 1);
            Console.WriteLine("[ad] consent: personalized ads allowed");
            Application.LoadLevel("AppodealDemo");
        }
    }
}
