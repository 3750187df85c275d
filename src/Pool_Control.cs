/*
 * Keeps a pool of 500 smoke effects loaded from Resources, created inactive as children in Start;
 * Spawn reuses one by moving it and activating it.
 */
using UnityEngine;

public class Pool_Control : MonoBehaviour
{
    public static Pool_Control instance;
    public static Pool_Control In { get { return instance; } }

    Transform tan;

    void Start()
    {
        instance = this;
        tan = transform;
        for (int i = 0; i < 500; i++)
        {
            GameObject o = Instantiate(Resources.Load("eff_smok"), Vector3.zero, Quaternion.identity) as GameObject;
            o.transform.SetParent(transform, false);
            o.active = false;
        }
    }

    /// <summary>
    /// Scans the children in order and activates the first inactive one; if all are active, nothing
    /// is spawned.
    /// </summary>
    public void Spawn(Vector3 pos)
    {
        for (int i = 0; i < tan.childCount; i++)
        {
            if (!tan.GetChild(i).gameObject.active)
            {
                tan.GetChild(i).transform.position = pos;
                tan.GetChild(i).gameObject.active = true;
                break;
            }
        }
    }

}
