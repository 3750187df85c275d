/*
 * Settings asset holding level sprites, sound objects and AI names; In loads the asset named
 * GameSetting from Resources on first access and caches it in the static field.
 */
using UnityEngine;



[CreateAssetMenu(fileName = "GameSetting", menuName = "ScriptableObjects/GameSetting", order = 1)]
public class Scr_GameData : ScriptableObject
{
    public static Scr_GameData instance;

    [SerializeField] public Sprite[] spr_ufo;

    [SerializeField] public GameObject[] Sound_Game;

    [SerializeField] public string[] List_Names;

    public static Scr_GameData In
    {
        get
        {
            if (instance == null)
            {
                instance = Resources.Load("GameSetting") as Scr_GameData;
            }

            return instance;
        }
    }
}
