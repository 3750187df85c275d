/*
 * Rating button handler: opens the iOS store page on iPhone or in the macOS editor, and the
 * Android store page on Android and on every other platform.
 */
using UnityEngine;

public class Scr_Rate : MonoBehaviour
{
    void Start()
    {
        
    }

    public void btnRate()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ufowario");
        }
        else if (Application.platform == RuntimePlatform.IPhonePlayer || Application.platform == RuntimePlatform.OSXEditor)
        {
            Application.OpenURL("https://itunes.apple.com/WebObjects/MZStore.woa/wa/viewSoftware?id=000000000&mt=8");
        }
        else
        {
            Application.OpenURL("https://play.google.com/store/apps/details?id=com.example.ufowario");
        }
    }
}
