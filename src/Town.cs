/*
 * Town that a saucer's beam can capture. It stays disabled until Player_Control.atk_fire enables
 * it and calls on_ufo; then, while the owner's beam stays on, Update drains hp, shrinks it and
 * drags it up to the saucer until the saucer eats it. When the beam goes off, off_ufo releases it,
 * and Update lets it fall back to floor_y while regrowing hp, then resets it and disables it.
 */
using UnityEngine;
using UnityEngine.Rendering;

public class Town : MonoBehaviour
{
    public float hp;
    public float hp_max;

    public Player_Control ufo;
    public float floor_y;
    public float floor_ufo;
    public float eat;

    public Transform shadow;

    public GameObject gun;

    SortingGroup sorting_group;
    void Start()
    {
        sorting_group = GetComponent<SortingGroup>();
        // The inspector's hp becomes the maximum, and the shadow's height is the resting floor.
        hp_max = hp;
        floor_y = shadow.transform.position.y;
        shadow.gameObject.active = false;

        enabled = false;
    }

   public void on_ufo(Player_Control player)
    {
        ufo = player;
        // Drain rate is owner eat + 20, divided by hp_max in Update: eat 10 with hp_max 30 loses 1
        // hp per second.
        eat = ufo.eat + 20;
        floor_ufo = ufo.transform.position.y;
        // Draws in front of other towns while captured.
        sorting_group.sortingOrder = 1;

        shadow.gameObject.active = true;
    }

    void off_ufo()
    {
        floor_y = shadow.transform.position.y;
        ufo = null;
       sorting_group.sortingOrder = 0;
    }
    void Update()
    {
        // Released and settling: falls at 10 units per second and regains 5 hp per second, with
        // the scale following hp.
        if (ufo == null && shadow.gameObject.active)
        {

            float dis = Vector2.Distance(transform.position, new Vector2(transform.position.x, floor_y));
            shadow.transform.position = new Vector3(transform.position.x, floor_y, 0);
            //off
            if (dis > .1f)
            {
                transform.position = Vector2.MoveTowards(transform.position, new Vector2(transform.position.x, floor_y), 10 * Time.deltaTime);
                hp += 5 * Time.deltaTime;

                if (hp < hp_max)
                {
                    // A Lerp factor of 1 sets the scale directly to hp/hp_max.
                    transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(hp / hp_max, hp / hp_max, 1), 1);
                }
            }
            else
            {
                // Within 0.1 units of the floor, it snaps back to full hp and size, hides the
                // shadow, and stops updating.
                hp = hp_max;
                transform.localScale = Vector3.one;
                shadow.gameObject.active = false;
                enabled = false;
            }
        }
        else
        {
            if (ufo == null)
            {
                return;
            }
            if (!ufo.spr_fire.enabled)
            {
                off_ufo();
            }
            else
            {
                // Any gun on the town is switched off while it is being pulled.
                if(gun)
                {
                    gun.active = false;
                }
              
                // Above 0.2 scale it shrinks and creeps toward a point 0.2 below the model; at 0.2
                // or less it jumps more than 1 unit per frame to the model, where Player_Control
                // eats it.
                if (transform.localScale.x > .2f)
                {

                    hp -= (eat / hp_max) * Time.deltaTime;
                    transform.localScale = Vector3.Lerp(transform.localScale, new Vector3(hp / hp_max, hp / hp_max, 1), 1);
                    transform.position = Vector2.MoveTowards(transform.position, ufo.model_ufo.transform.position+ Vector3.down *.2f, (eat / hp_max) * Time.deltaTime);
                }
                else
                {
                    transform.position = Vector2.MoveTowards(transform.position, ufo.model_ufo.transform.position, 1+(eat*Time.deltaTime));
                }
                shadow.transform.position = new Vector3(transform.position.x, floor_y);
            }
        }


    }

  
}
