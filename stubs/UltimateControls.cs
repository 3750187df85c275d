// Stand-ins for the asset-store on-screen controls UltimateJoystick and UltimateButton: each registers
// under its name when it wakes; the host's touch input sets what they read.
using System.Collections.Generic;
using UnityEngine;

public class UltimateJoystick : MonoBehaviour
{
    public static Dictionary<string, UltimateJoystick> all = new();
    public string joystickName;
    public float horizontal, vertical;
    void Awake() => all[joystickName] = this;
    public static void EnableJoystick(string name) => all[name].gameObject.SetActive(true);
    public static void DisableJoystick(string name) => all[name].gameObject.SetActive(false);
    public static bool GetJoystickState(string name) => all[name].horizontal != 0 || all[name].vertical != 0;
    public static float GetHorizontalAxis(string name) => all[name].horizontal;
    public static float GetVerticalAxis(string name) => all[name].vertical;
}

public class UltimateButton : MonoBehaviour
{
    public static Dictionary<string, UltimateButton> all = new();
    public string buttonName;
    public bool pressed;
    void Awake() => all[buttonName] = this;
    public static void EnableButton(string name) => all[name].gameObject.SetActive(true);
    public static void DisableButton(string name) => all[name].gameObject.SetActive(false);
    public static bool GetButton(string name) => all[name].pressed;
}
