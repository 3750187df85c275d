/*
 * Half a second after being enabled, uploads the stored online score, but only in scene rm_game1
 * and when that score is above zero. It then requests the top 20 of BoardMax and the player's own
 * entry on BoardUserMax through LB_ManagerBoard.In. Each request method schedules itself again one
 * second later whenever the manager call returns false. The callbacks fill board_list, using
 * txt_list as the row template.
 */
using System.Collections.Generic;
using UnityEngine;
using Board_Game;
using UnityEngine.UI;

public class LB_Board_Ex : MonoBehaviour {

	 public static LB_Board_Ex instance;
     public static LB_Board_Ex In
     {
         get
         {
             return instance;
         }
     }

	public GameObject txt_list;
	public Transform board_list;
	void OnEnable()
	{
		Invoke("add",0.5f);
	}

	public void add()
	{
		
		if (Application.loadedLevelName == "rm_game1" && PlayerPrefs.GetInt ("score_online") > 0) {
			btnADDScoreMax ();
		}
		btnGetTOP();
		btnGetUUID_Score();

	}

    void Awake()
    {
        instance = this;
    }

	public void btnADDScoreMax()
	{
		if (!LB_ManagerBoard.In.addScore("addscore",PlayerPrefs.GetString("name"),PlayerPrefs.GetInt("score_online"), CallBackAdd)) {
			// When addScore returns false, this same method runs again after a second and keeps
			// retrying until the call returns true.
			Invoke ("btnADDScoreMax", 1f);
		}
	}

	public void btnADDScoreMin()
	{
		if (!LB_ManagerBoard.In.addScore ("addscoremin", PlayerPrefs.GetString ("name"),PlayerPrefs.GetInt("score_online"), CallBackAdd)) {
			Invoke ("btnADDScoreMin", 1f);
		}
	}
		

	public void btnGetUUID_Score()
	{
		if(!LB_ManagerBoard.In.getUUID_Score("BoardUserMax",0,CallBackGetBoardUserRank)) {
				Invoke ("btnGetUUID_Score", 1f);
			}
	}

	public void btnGetTOP()
	{
		if(!LB_ManagerBoard.In.getScore("BoardMax",20,0,CallBackGetBoard)) {
				Invoke ("btnGetTOP", 1f);
			}
	}

	void CallBackGetBoardUserRank(string board_, List<string> board_rank, List<string> board_name, List<string> board_score, List<string> board_uuid,bool bool_send)
	{
		if (bool_send) {
			if (board_rank.Count > 0) {
				txt_list.active = true;
				// Only the first entry is used, and txt_list itself shows it in yellow; because
				// the board callback hides txt_list, whichever callback arrives last decides
				// whether this row stays visible.
				txt_list.GetComponentInChildren<Text> ().text = "YOU. :" + board_name [0] + " - " + board_score[0];
				txt_list.GetComponentInChildren<Text> ().color = Color.yellow;
				Debug.Log ("Name:" + board_name [0] + ":Score: " + board_score [0] +": UUID:" + board_uuid [0]);
			}
		}
	}

	void CallBackGetBoard(string board_, List<string> board_name, List<string> board_score, List<string> board_uuid,bool bool_send)
	{
		if (bool_send) {
			Debug.Log (board_);
			txt_list.active = false;
			// Child 0 is kept; Destroy takes effect at the end of the frame, so childCount stays
			// fixed while this loop runs.
			for (int c = 1; c < this.board_list.transform.childCount; c++) {
				Destroy (this.board_list.transform.GetChild (c).gameObject);
			}
			for (int i = 0; i < board_name.Count; ++i) {
				GameObject clone = Instantiate (txt_list) as GameObject;
				clone.transform.SetParent(this.board_list.transform, false);
				// For i = 0 the row reads "#1. :name - score".
				clone.GetComponentInChildren<Text> ().text = "#" + (i + 1) + ". :" + board_name [i] + " - " + board_score[i];
				clone.GetComponentInChildren<Text> ().color = Color.white;
				clone.active = true;
				Debug.Log (board_ +"Name:" + board_name [i] + ":Score: " + board_score [i] +": UUID:" + board_uuid [i]);
			}
		} else {
			Debug.Log ("Error Get!");
		}
	}
	void CallBackAdd(bool bool_send)
	{
		if (bool_send) {
			Debug.Log ("Call : Add");	
		} else {
			Debug.Log ("Call : Error");	
		}
	}
}
