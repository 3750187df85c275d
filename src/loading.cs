/*
 * Loads AppodealDemo when the saved result_gdpr is nonzero and GDPR otherwise; a missing key
 * counts as zero.
 */
using UnityEngine;

public class loading : MonoBehaviour {

	// Use this for initialization
	void Start () {
		if (PlayerPrefs.GetInt ("result_gdpr", 0) != 0) {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("AppodealDemo");
		} else {
			UnityEngine.SceneManagement.SceneManager.LoadScene ("GDPR");
		}
	}
}
