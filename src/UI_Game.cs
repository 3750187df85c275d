/*
 * In-game UI: gives Player_Control the power and experience sliders, the level and score texts and
 * the panels through the static In, which Start sets. The retry and exit buttons show an Appodeal
 * interstitial when one is ready; onInterstitialShown then reloads the game scene or opens
 * rm_name, depending on exitPressed. With no ad ready, one is requested and the scene loads at
 * once.
 */
using UnityEngine;
using UnityEngine.UI;
using AppodealAds.Unity.Api;

using AppodealAds.Unity.Common;

public class UI_Game : MonoBehaviour, IInterstitialAdListener
{
    public static UI_Game instance;

    public Slider slider_power;
    public Slider slider_exp;

    public Text txt_lv;
    public Text txt_score;

    public GameObject panel_menu;
    public GameObject panel_end;
    public static UI_Game In { get { return instance; } }

    private int retryCount;
    private int exitPressed;

    void Start()
    {
        instance = this;

        Appodeal.setInterstitialCallbacks(this);
    }
    // เรียกใช้งานเมื่อกดเล่นใหม่
    public void BtnRetry()
    {
        // Clears the reward flag that scr_showiconreward reads. Once retryCount is at least 1, the
        // reload skips ads; before that, an interstitial is shown only if it is loaded and not a
        // precache one.
        PlayerPrefs.SetInt("reward",0);
        if (retryCount >= 1)
        {
            Application.LoadLevel(Application.loadedLevel);
            
        }
        else
        {
            if (Appodeal.isLoaded(Appodeal.INTERSTITIAL) && !Appodeal.isPrecache(Appodeal.INTERSTITIAL))
            {
                Appodeal.show(Appodeal.INTERSTITIAL);
            }
            else
            {
                Appodeal.cache(Appodeal.INTERSTITIAL);
                Application.LoadLevel(Application.loadedLevel);
            }
        }

        retryCount++;

    }

    //โหลดซีนใหม่
    public void BtnExit()
    {
        
        // Tells onInterstitialShown to go to the name scene instead of reloading; unlike retry,
        // any loaded interstitial is shown, precache ones included.
        exitPressed = 1;  
        if (Appodeal.isLoaded(Appodeal.INTERSTITIAL))
        {
            Appodeal.show(Appodeal.INTERSTITIAL);
        }
        else
        {
            Appodeal.cache(Appodeal.INTERSTITIAL);
            Application.LoadLevel("rm_name");
        }
    }

    /// <summary>
    /// The scene changes as soon as the ad is shown, not after it closes.
    /// </summary>
    public void onInterstitialShown()
    {
        // Вызывается при показе состояния полноэкранной рекламы
        if (exitPressed == 0)
        {
            Application.LoadLevel(Application.loadedLevel);
        }
        else
        {
            Application.LoadLevel("rm_name");
        }
        
    }

    public void onInterstitialLoaded(bool isPrecache)
    {
        // Вызывается при загрузке полноэкранной рекламы
    }

    public void onInterstitialFailedToLoad()
    {
        // Вызывается при невозможности загрузки полноэкранной рекламы
    }

    public void onInterstitialClicked()
    {
        // Вызывается при нажатии на полноэкранную рекламу
    }

    public void onInterstitialExpired()
    {
        // Вызывается, когда срок действия загруженной полноэкранной рекламе истек и его больше нельзя показать
    }

    public void onInterstitialClosed()
    {
        // Вызывается после закрытия полноэкранной рекламы
    }
}
