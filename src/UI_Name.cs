/*
 * Name screen: on first run it stores "player" plus a random number from 100 to 9999, fills the
 * input from PlayerPrefs, saves edits under name, and on play shows a loading panel while rm_game1
 * loads asynchronously.
 */
using UnityEngine;
using UnityEngine.UI;
public class UI_Name : MonoBehaviour
{
    public InputField inputName;

    public GameObject panel_load;
    void Start()
    {
        if (!PlayerPrefs.HasKey("name"))
        {
            PlayerPrefs.SetString("name", "player" + Random.RandomRange(100, 10000));


            inputName.text = PlayerPrefs.GetString("name");
        }
        else
        {
            inputName.text = PlayerPrefs.GetString("name");
        }
    }

    public void setName()
    {
        PlayerPrefs.SetString("name", inputName.text);
    }
    public void btnPlay()
    {
        panel_load.active = true;
        Application.LoadLevelAsync("rm_game1");
    }
}
