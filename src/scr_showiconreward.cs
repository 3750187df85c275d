/*
 * Hides this object at Start unless the reward flag in PlayerPrefs is nonzero.
 */
using UnityEngine;

public class scr_showiconreward : MonoBehaviour {

	void Start () {
		if(PlayerPrefs.GetInt("reward")==0){
			this.gameObject.SetActive(false);
		}
	}

}
