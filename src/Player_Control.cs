/*
 * Drives one flying saucer, either the human player or an AI opponent, chosen by the ai flag in
 * Start. Each frame, Update moves it (mouse or joystick for the human, a wandering target point
 * for the AI), spends or refills power while the beam sprite is on or off, and clamps it to the
 * map. Timed repeats hand towns inside the beam to Town.on_ufo, make nearby Rpg launchers fire at
 * it and, for the AI, decide when it may fire. Town then shrinks the captured town toward the
 * saucer, and OnTriggerStay2D eats it once it is small and close, raising experience, score, level
 * and model size.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using SensorToolkit;

public class Player_Control : MonoBehaviour
{
    public string player_name;
    public float player_score;
    public float player_exp;
    /// <summary>
    /// Experience needed for the next level; on each level-up it becomes player_lv times
    /// player_expup_x_lv, so with a factor of 100, reaching level 3 sets it to 300.
    /// </summary>
    public float player_exp_max;
    public int player_lv;
    public float player_expup_x_lv;
    /// <summary>
    /// Beam energy: drops by 10 per second while spr_fire is on, and rises by player_power_ref per
    /// second while it is off, with refilling stopping once it reaches player_power_max.
    /// </summary>
    public float player_power;       
    public float player_power_max;   
    public float player_power_ref;
    public float mspeed;
    /// <summary>
    /// Town.on_ufo adds 20 to this to set how fast a captured town shrinks; each level-up adds 10.
    /// </summary>
    public float eat;
    public Text txt_name;

    public Transform model_ufo;
    /// <summary>
    /// Collider and its size as read in Start; update_text rescales the collider from that base by
    /// the model's x scale.
    /// </summary>
    CapsuleCollider2D col2D;
    Vector2 col_size;

    public GameObject fire;
    public SpriteRenderer spr_fire;
    public SpriteRenderer spr_shadow;

    public RangeSensor2D sensor_fire;
    public RangeSensor2D sensor_rpg;

    //Ai
    public bool ai;
    /// <summary>
    /// Set when the AI is within 2 units of a free town; the AI beam turns on only when ai_off_fire
    /// is also true.
    /// </summary>
    public bool ai_fire;
    /// <summary>
    /// Recomputed every 5 seconds by loop_fire_ai from the current power.
    /// </summary>
    public bool ai_off_fire;
    public Vector2 pos_ai_move;

    public Transform lock_town;

    public RangeSensor2D sensor_ai;

    public bool mobile;
    /// <summary>
    /// Set by a stronger saucer in its trigger callback to cut this saucer's speed to 10%; the
    /// movement code clears it after moving.
    /// </summary>
    bool lock_ufo;

    /// <summary>
    /// Offset of up to 2 units added to pos_ai_move, rerolled whenever the offset point is reached.
    /// </summary>
    Vector2 Random_pos_ai;
    void Start()
    {
        col2D = GetComponent<CapsuleCollider2D>();
        col_size = col2D.size;
        // atk_fire runs every 0.5 s after 1 s, and shoot_rpg every 10 s after 5 s, for the human
        // and the AI alike.
        InvokeRepeating("atk_fire", 1, .5f);
        InvokeRepeating("shoot_rpg", 5, 10);

        if (!ai)
        {
            player_name = PlayerPrefs.GetString("name");
            txt_name.text = PlayerPrefs.GetString("name");

            if (Application.isMobilePlatform)
            {
                UltimateJoystick.EnableJoystick("move");
                UltimateButton.EnableButton("atk");
                mobile = true;
            }
            else
            {
                mobile = false;
                UltimateJoystick.DisableJoystick("move");
                UltimateButton.DisableButton("atk");
            }

            sensor_ai.gameObject.active = false;
            // Only the human saucer becomes the camera's follow target.
            FollowTarget.In.target = transform;

            InvokeRepeating("update_text", 1, 2f);

        }
        else
        {
            sensor_ai.gameObject.active = true;
            txt_name.text = "";
            StartCoroutine(loop_ai());
            // The AI's permission to fire is decided here every 5 s, separately from the movement
            // choices in loop_ai.
            InvokeRepeating("loop_fire_ai", 1, 5);
            set_name();
        }
    }

    /// <summary>
    /// Picks a random name from List_Names and rerolls while another Player_Control already has it;
    /// each pass rescans all players after a reroll, and after 100 passes the last pick is kept as
    /// it is.
    /// </summary>
    void set_name()
    {
        player_name = Scr_GameData.In.List_Names[UnityEngine.Random.RandomRange(0, Scr_GameData.In.List_Names.Length)];

        Player_Control[] players = GameObject.FindObjectsOfType<Player_Control>();

        for (int i = 0; i < 100; i++)
        {
            bool name_taken = false;
            for (int j = 0; j < players.Length; j++)
            {
                if (players[j] != this && player_name == players[j].player_name)
                {
                    player_name = Scr_GameData.In.List_Names[UnityEngine.Random.RandomRange(0, Scr_GameData.In.List_Names.Length)];
                    name_taken = true;
                    break;
                }

            }
            if(!name_taken)
            {
                break;
            }
        }
        txt_name.text = player_name;
    }

    /// <summary>
    /// AI decision loop: scans nearby, widens the scan when nothing is found, then picks one of
    /// three branches and waits 1, 5 or 3 seconds before deciding again.
    /// </summary>
    IEnumerator loop_ai()
    {
        while (true)
        {
            // Scan radius grows with size: a scale of 1.5 gives 10 + 3 = 13 units; if that finds
            // nothing, the radius becomes 50.
            sensor_ai.SensorRange = 10+(transform.localScale.x * 2);
            sensor_ai.Pulse();

            if (sensor_ai.GetDetected().Count == 0)
            {
                sensor_ai.SensorRange = 50;
                sensor_ai.Pulse();
            }           

            // Towns are sought only while firing is allowed; the first detected town whose shadow
            // is off (not captured or settling back) becomes the target, and the beam is requested
            // once within 2 units of it.
            if (ai_off_fire && sensor_ai.GetDetectedByTag("Town").Count > 0)
            {
                GameObject[] town = sensor_ai.GetDetectedByTag("Town").ToArray();
                for (int i = 0; i < town.Length; i++)
                {
                    if (!town[i].GetComponent<Town>().shadow.gameObject.active)
                    {
                        pos_ai_move = town[i].transform.position;

                        if (Vector2.Distance(town[i].transform.position, transform.position) < 2)
                        {
                            Debug.Log("fire");
                            ai_fire = true;
                        }
                        break;
                    }
                }
                yield return new WaitForSeconds(1);
            }
            else if (sensor_ai.GetNearestByTag("Player") != null && UnityEngine.Random.RandomRange(0,10)<2)
            {
                ai_fire = false;
                if (sensor_ai.GetNearestByTag("Player").GetComponent<Player_Control>().player_score < player_score)
                {                  
                    pos_ai_move = sensor_ai.GetNearestByTag("Player").transform.position;
                }
                else
                {
                    pos_ai_move = (Vector2)transform.position + UnityEngine.Random.insideUnitCircle*20;
                }
                
                yield return new WaitForSeconds(5);
            }
            else
            {
                // Wander to a random point within 20 units.
                pos_ai_move = (Vector2)transform.position + UnityEngine.Random.insideUnitCircle * 20;
                yield return new WaitForSeconds(3);
            }
          

        }

    }

    /// <summary>
    /// Runs every 2 s for the human and also after each level-up; with col_size 1×2 and model scale
    /// 1.5, the collider becomes 1.5×3.
    /// </summary>
    void update_text()
    {
        if (!ai)
        {
            UI_Game.In.txt_lv.text = "LV" + player_lv;
            UI_Game.In.slider_exp.value = (player_exp / player_exp_max);
            UI_Game.In.txt_score.text = player_score.ToString("F0");
            

            col2D.size = col_size * model_ufo.localScale.x;
        }
           

    }

    /// <summary>
    /// Every object detected by sensor_rpg is treated as an Rpg launcher and fires a projectile
    /// aimed at this saucer.
    /// </summary>
    void shoot_rpg()
    {
        sensor_rpg.Pulse();
        if (sensor_rpg.GetDetected().Count > 0)
        {
            for (int i = 0; i < sensor_rpg.GetDetected().Count; i++)
            {
                sensor_rpg.GetDetected()[i].GetComponent<Rpg>().ShootRPG(transform);
            }
        }
    }

    /// <summary>
    /// Works only while the beam is shown; the range is 1 unit per unit of x scale, and each
    /// detected town without an owner is enabled and captured, while towns held by another saucer
    /// are left alone.
    /// </summary>
    void atk_fire()
    {
        if (!spr_fire.enabled)
        {
            return;
        }
        sensor_fire.SensorRange = 1*transform.localScale.x;
        sensor_fire.Pulse();

        if (sensor_fire.GetDetected().Count > 0)
        {
            for (int i = 0; i < sensor_fire.GetDetected().Count; i++)
            {
                if (sensor_fire.GetDetected()[i] != null)
                {
                  Town town =  sensor_fire.GetDetected()[i].GetComponent<Town>();
                   
                    if (town.ufo == null)
                    {
                        // Town disables itself in Start and after it settles, so it has to be
                        // re-enabled for its Update to run.
                        town.enabled = true;

                        town.on_ufo(this);
                    }
                }
            }
        }
    }
 

    private void OnTriggerStay2D(Collider2D collision)
    {
        if (collision.transform.tag == "Town")
        {
            // A town is eaten once Town has shrunk it to 0.2 scale or less and pulled it within
            // 0.2 units of the model.
            if (collision.transform.localScale.x <= 0.2f && Vector2.Distance(collision.transform.position, model_ufo.transform.position) < 0.2f)
            {
                player_exp += collision.transform.GetComponent<Town>().hp_max;
                player_score += collision.transform.GetComponent<Town>().hp_max*2;
                // Model scale is 1 + score/2000, so a score of 1000 gives 1.5.
                model_ufo.transform.localScale = new Vector3(1+(player_score/2000), 1+ (player_score / 2000), 1);

                // Levels stop at 7; player_lv indexes spr_ufo, so that array needs entries up to
                // index 7.
                if (player_exp > player_exp_max && player_lv<7)
                {

                    player_lv++;
                    eat += 10;
                    player_power_max += 10;
                    // Experience restarts at zero, so any surplus over the old maximum is dropped.
                    player_exp = 0;
                    player_exp_max = player_lv* player_expup_x_lv;

                    model_ufo.GetComponent<SpriteRenderer>().sprite = Scr_GameData.In.spr_ufo[player_lv];

                    update_text();
                }

                collision.gameObject.active = false;
                return;
            }
        }
        else if (collision.transform.tag == "Player")
        {
            
            Player_Control enemy_player =  collision.GetComponent<Player_Control>();
            // Only a higher-level saucer with its beam on can pull another: on each physics
            // contact, the other loses 100 score, shrinks to match, and is moved 1 ×
            // fixedDeltaTime toward this saucer.
            if (player_lv > enemy_player.player_lv && spr_fire.enabled)
            {
                enemy_player.lock_ufo = true;

                enemy_player.player_score -= 100;
                enemy_player.model_ufo.transform.localScale = new Vector3(1 + (enemy_player.player_score / 2000), 1 + (enemy_player.player_score / 2000), 1);

                enemy_player.transform.position = Vector3.MoveTowards(enemy_player.transform.position, (Vector2)transform.position, 1 * Time.fixedDeltaTime);
                return;
            }
            // An AI touching a saucer it cannot pull stops firing and heads for a point 5 units
            // from it, on its own side.
            if (ai)
            {             
                ai_fire = false;              
                lock_town = null;
                pos_ai_move = enemy_player.transform.position+(transform.position-enemy_player.transform.position).normalized*5;
            }

        }
        else if (collision.transform.tag == "Amm")
        {
            // A projectile hit costs 10 power, floored at 0, then spawns an explosion that is
            // removed after 2 s and destroys the projectile.
            player_power -= 10;

            if (player_power < 0)
            {
                player_power = 0;
            }
            GameObject boom = Instantiate(Resources.Load("MysticExplosionOrange"), collision.transform.position, Quaternion.identity) as GameObject;
            Destroy(boom, 2);
            Destroy(collision.gameObject);
        }

    }

    public void eat_ufo()
    {


    }

    /// <summary>
    /// The human saves the score under score_online and opens the end panel; in either case the
    /// saucer's object is deactivated.
    /// </summary>
    void end_die()
    {
        if (!ai)
        {
            PlayerPrefs.SetInt("score_online", (int)player_score);
            UI_Game.In.panel_end.active = true;
        }

        gameObject.active = false;
    }
    void Update()
    {
        // This saucer ends when its score drops below −1000 or when Map_Control's game timer goes
        // negative.
        if (player_score < -1000 || Map_Control.In.time_game<0)
        {
            end_die();
        }
        if (ai)
        {
            move_ai();
        }
        else
        {
            move();
        }

        if (!ai)
        {
            UI_Game.In.slider_power.value = player_power / player_power_max;
        }

        // After movement, the position is clamped to ±Map_Size on each axis.
        transform.position = new Vector2(Mathf.Clamp(transform.position.x, -Map_Control.In.Map_Size.x, Map_Control.In.Map_Size.x), Mathf.Clamp(transform.position.y, -Map_Control.In.Map_Size.y, Map_Control.In.Map_Size.y));


    }

    void loop_fire_ai()
    {
        // The threshold is rerolled on each call: with a max of 100, the AI may fire once power
        // exceeds a random value between 10 and 50.
        if (player_power > player_power_max * UnityEngine.Random.Range(.1f, .5f))
        {
            ai_off_fire = true;
        }
        else
        {
            ai_off_fire = false;
        }
    }

 
    void move_ai()
    {    

        if (ai_fire && ai_off_fire)
        {
            player_power -= 10 * Time.deltaTime;
            spr_fire.enabled = true;
            spr_shadow.enabled = false;
        }
        else
        {
            if (player_power < player_power_max)
            {
                player_power += player_power_ref * Time.deltaTime;
            }
            spr_shadow.enabled = true;
            spr_fire.enabled = false;
        }


        // When the offset target is reached, a new offset within 2 units is picked so the AI keeps
        // drifting.
        if (Vector2.Distance(transform.position, pos_ai_move+ Random_pos_ai) < .1f)
        {
            Random_pos_ai = UnityEngine.Random.insideUnitCircle*2;

        }
        // Speed is cut to 70% while firing and to 10% while held: with mspeed 5, firing and held
        // gives 5 × 0.7 × 0.1 = 0.35 units per second.
        transform.position = Vector2.MoveTowards(transform.position, pos_ai_move+ Random_pos_ai, mspeed * Time.deltaTime*(spr_fire.enabled?.7f:1)*(lock_ufo?.1f:1));

        lock_ufo = false;
    }

    /// <summary>
    /// Vector3 so it can be added straight to transform.position.
    /// </summary>
    Vector3 move_joy = Vector2.zero;
    /// <summary>
    /// Human input: on mobile, the move joystick steers and the atk button fires; otherwise Fire1
    /// fires and the saucer chases the point under the mouse.
    /// </summary>
    void move()
    {

        if (mobile)
        {
            move_joy = Vector2.zero;
            if (UltimateJoystick.GetJoystickState("move"))
            {
              move_joy.x = UltimateJoystick.GetHorizontalAxis("move");
               move_joy.y = UltimateJoystick.GetVerticalAxis("move");
            }

            // The target is one joystick vector away, so the step per frame is still capped by the
            // scaled mspeed.
            transform.position = Vector2.MoveTowards(transform.position, transform.position+ move_joy, mspeed * Time.deltaTime * (spr_fire.enabled?.7f:1) * (lock_ufo ? .1f : 1));
            lock_ufo = false;

            if (UltimateButton.GetButton("atk") && player_power > 0)
            {
                player_power -= 10 * Time.deltaTime;
                spr_fire.enabled = true;
                spr_shadow.enabled = false;
            }
            else
            {
                if (player_power < player_power_max)
                {
                    player_power += player_power_ref * Time.deltaTime;
                }
                spr_shadow.enabled = true;
                spr_fire.enabled = false;
            }

        }
        else
        {

            if (Input.GetButton("Fire1") && player_power > 0)
            {
                player_power -= 10 * Time.deltaTime;
                spr_fire.enabled = true;
                spr_shadow.enabled = false;
            }
            else
            {
                if (player_power < player_power_max)
                {
                    player_power += player_power_ref * Time.deltaTime;
                }
                spr_shadow.enabled = true;
                spr_fire.enabled = false;
            }
        }

        if (!mobile)
        {
            Ray r = Camera.main.ScreenPointToRay(Input.mousePosition);
            // Stops within 0.1 units of the cursor point; lock_ufo is cleared only when a move
            // happens.
            if (Vector2.Distance(transform.position, r.origin) > .1f)
            {
                transform.position = Vector2.MoveTowards(transform.position, r.origin, mspeed * Time.deltaTime * (spr_fire.enabled ? .7f : 1) * (lock_ufo ? .1f : 1));
                lock_ufo = false;
            }
        }


    }
}
