/*
 * Mute toggle: an active btnMute[0] marks muted. Awake restores the state from the audiom key, and
 * btnMuteOn flips it, saving 1 or 0 and setting the global volume to 0 or 1.
 */
using UnityEngine;

public class scr_audioMute : MonoBehaviour {
	public GameObject[] btnMute;
	void Awake() {
		if(PlayerPrefs.GetInt("audiom") == 1){
		btnMute[0].SetActive(true);
		AudioListener.volume = 0f;
	}else{
		btnMute[0].SetActive(false);
		 AudioListener.volume = 1;
	}

	}

	public void btnMuteOn () {
		if(btnMute[0].activeSelf == false){
			btnMute[0].SetActive(true);
			PlayerPrefs.SetInt("audiom",1);
			AudioListener.volume = 0f;
		}else{
		btnMute[0].SetActive (false);
		PlayerPrefs.SetInt("audiom",0);
			AudioListener.volume = 1;
	}

	}
	public void btnMuteOff () {

	}

}
