/*
 * Static state shared between scripts: the power slider, whether swiping is allowed, the shot
 * target, and the PlayerPrefs keys that hold the chosen game mode. OnStart sets all four mode keys
 * to "NotSelected" only while resetModes is true and then clears resetModes, so a restarted scene
 * keeps its mode until OnMenu sets resetModes again.
 */
using UnityEngine;

public class Global {

    public static UISlider POWER_SLIDER;
    public static bool CAN_SWIPE;
    public static Transform TARGET;

    public static Animation PARTICLE;

    public static bool resetModes = true;

    public static void OnStart()
    {
        if (resetModes) 
        {
            PlayerPrefs.SetString ("LivesRemain", "NotSelected");
            PlayerPrefs.SetString ("UnderMin", "NotSelected");
            PlayerPrefs.SetString ("UmissUloose", "NotSelected");
            PlayerPrefs.SetString ("Tutorial", "NotSelected");
            resetModes = false;
        }
    }
}
