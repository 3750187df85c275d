/*
 * Measures the map's half-extents from its BoxCollider2D and counts time_game down each second
 * into txt_time_game. One second after start it spawns players from the Player resource at random
 * points. Spawning repeats while the count of Player-tagged objects is at most player_max, so an
 * empty scene ends with player_max + 1 players.
 */
using UnityEngine;
using System.Collections;
using UnityEngine.UI;

public class Map_Control : MonoBehaviour {
	public static Map_Control instance;
	public static Map_Control In
	{
		get
		{
			return instance;
		}
	}

	public Vector2 Map_Size;
	Collider2D collSizeMap;
	public int player_max;
	public int time_game;
	public Text txt_time_game;
	void Awake()
	{
		instance = this;
	}
	void time_s()
	{
		time_game--;
		// For time_game = 125 this shows 2:05.
		txt_time_game.text = (time_game/60) + ":" + (time_game%60).ToString("00"); 
	}
	// Use this for initialization
	void Start () {
		UltimateJoystick.DisableJoystick("move");
		UltimateButton.DisableButton ("atk");
		collSizeMap = GetComponent<BoxCollider2D> ();
		// Random spawn positions range over plus or minus these values around the world origin.
		Map_Size = new Vector2(collSizeMap.bounds.size.x / 2,collSizeMap.bounds.size.y / 2);
		InvokeRepeating ("time_s",1f,1f);
		StartCoroutine(CrePlayer());
	}
	
	IEnumerator CrePlayer()
	{
		yield return new WaitForSeconds (1f);
		do {
			Vector3 pos_random = new Vector3(Random.RandomRange(-Map_Size.x,Map_Size.x),Random.RandomRange(-Map_Size.y,Map_Size.y),0f);
			GameObject player = Instantiate(Resources.Load("Player"),pos_random,Quaternion.identity) as GameObject;
			if (GameObject.FindGameObjectsWithTag ("Player").Length == 1) {
				// A spawned player is left to human control only when it is the sole Player-tagged
				// object.
				player.GetComponent<Player_Control> ().ai = false;
			} else {
				player.GetComponent<Player_Control> ().ai = true;
			}
		} while(GameObject.FindGameObjectsWithTag("Player").Length <= player_max);
		yield return new WaitForSeconds (1f);
	}
}
