/*
 * Leaderboard that refreshes once in Start and then every second from 3 s on: it gathers all
 * objects tagged Player, sorts them by score from high to low, writes the first top rows as
 * score-name, and blanks the remaining text slots.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Linq;

public class Table : MonoBehaviour
{
    public Text[] info_player_text; //list show
    /// <summary>
    /// Rows filled per refresh; info_player_text needs at least this many entries.
    /// </summary>
    public int top; //total top
    void Start()
    {
        Loop_Table();
        InvokeRepeating("Loop_Table", 3, 1); //update table
    }

    void Loop_Table()
    {
        GameObject[] players = GameObject.FindGameObjectsWithTag("Player");
        List<Table_score> scores = new List<Table_score>();
        for (int i = 0; i < players.Length; i++)
        {
            // The cast drops the fraction, so 12.9 shows as 12 and −3.7 as −3.
            int s = (int)players[i].transform.GetComponent<Player_Control>().player_score;
            string name = players[i].transform.GetComponent<Player_Control>().player_name;
            scores.Add(new Table_score { info_player = name, score = s });
        }

        var sorted = scores.OrderByDescending(s => s.score);

        int j = 0;
        for (; j < sorted.Count(); j++)
        {
            if (j == top)
            {
                break;
            }
            info_player_text[j].text = (sorted.ElementAt(j).score).ToString();
            info_player_text[j].text = info_player_text[j].text + "-" + sorted.ElementAt(j).info_player;
        }

        // Blanks every slot after the last written row, so rows of players who are gone do not
        // linger.
        while (j < info_player_text.Length)
        {
            info_player_text[j].text = "";
            j++;
        }
    }

    public struct Table_score
    {
        public string info_player;
        public int score;
    }

}
