/*
 * Launcher that fires a projectile along its own right direction at 10 units per second, gives it
 * the target through Amm.lock_atk, and destroys it after 15 seconds.
 */
using UnityEngine;

public class Rpg : MonoBehaviour
{
    void Start()
    {
        
    }

    public void ShootRPG(Transform target)
    {
       GameObject o = Instantiate(Resources.Load("amm01"), transform.position, Quaternion.identity) as GameObject;

        o.GetComponent<Rigidbody2D>().velocity = transform.right * 10;
        o.GetComponent<Amm>().lock_atk = target;
        o.transform.right = transform.right * 10 ;
        Destroy(o, 15);
    }
}
