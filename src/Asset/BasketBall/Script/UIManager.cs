/*
 * Controls the windows and the game flow. Start either resumes play at once after OnRestart, which
 * sets "isRestart" and reloads the scene, or shows mode selection. Each mode button writes all
 * four PlayerPrefs mode keys with exactly one set to "Selected", and BallScript and LevelManager
 * read those keys to decide game over. Update polls the static isGameOver and TutorialComplete
 * flags that other scripts raise, clears them, and shows the result or tutorial window. On every
 * second such event it calls ShowOfferwall when running on Android.
 */
using UnityEngine;
using System.Collections;

public class UIManager : tk2dUIBaseDemoController {

    public Transform UI_Home;
    public Transform UI_Mode;
    public Transform UI_GameComplete;
    public Transform UI_Pause;
    public Transform UI_Play;
    public GameObject Tute_Window;

    public static bool TutorialComplete = false; 

    public Transform RealPlayer;

    /// <summary>
    /// Created only on Android and null on other platforms, so the offerwall calls are skipped
    /// there.
    /// </summary>
    private UnityAndroid.MobilecoreAndroid mMobilecoreAndroid = null;   
    /// <summary>
    /// Static, so the count of game-over and tutorial events survives scene reloads.
    /// </summary>
    static int Count = 0;

    void Awake()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            mMobilecoreAndroid = new UnityAndroid.MobilecoreAndroid(gameObject);
        }
    }

    void Start () 
    {
        TutorialComplete = false;

        Tute_Window.SetActive(false);

        Global.CAN_SWIPE = false;
        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMainSound();
        // OnRestart writes "True" here. It is set back to "false" so that the next ordinary load
        // shows mode selection.
        if(PlayerPrefs.GetString("isRestart") == "True") {
            BasketBallPlayer2.isGameOver = false;
            ShowWindow(UI_Play);
            HideWindow(UI_Home);

            PlayerPrefs.SetString("isRestart", "false");
            Global.CAN_SWIPE = true;
            // A restart keeps the countdown mode and starts its 60 s again from now.
            if(PlayerPrefs.GetString("UnderMin") == "Selected") {
                LevelManager.timer = 60;
                LevelManager.startTime = Time.time;
            }

            if(RealPlayer.gameObject.CompareTag("BasketBallPlayer2"))
            {
                StartCoroutine(playerIdle());
            }
        }
        else {
        
            HideWindow(UI_Home);
            ShowWindow(UI_Mode);
        }

        // Runs after the restart branch has read the mode keys. It clears them only when
        // resetModes is true, which happens on first launch or after OnMenu.
        Global.OnStart();
    }

    IEnumerator playerIdle()
    {

        yield return new WaitForSeconds(0.2F);

        RealPlayer.GetComponent<Animator>().SetBool("isIdle",true);
    }
       
    void Update() {

        if(PlayerPrefs.GetString("UnderMin") == "Selected") {
            UI_Play.FindChild("Time").gameObject.SetActive(true);
        }
        else {
            UI_Play.FindChild("Time").gameObject.SetActive(false);
        }

        if(BasketBallPlayer2.isGameOver) {
            // Cleared at once, so this block runs once each time the flag is raised.
            BasketBallPlayer2.isGameOver = false;
            Debug.Log("gameover" + BasketBallPlayer2.isGameOver);
            Count++;
            if(Count == 2)
            {
                Count = 0;
                if(mMobilecoreAndroid != null)
                    mMobilecoreAndroid.ShowOfferwall();
            }
            GameObject.Find("tk2dCamera0").GetComponent<AudioController>().StopMainSound();
            HideWindow(UI_Play);
            HideWindow(UI_Pause);
            ShowWindow(UI_GameComplete);

            Global.CAN_SWIPE = false;
        }


        if(TutorialComplete) {
            TutorialComplete = false;
            Count++;
            if(Count == 2)
            {
                Count = 0;
                if(mMobilecoreAndroid != null)
                    mMobilecoreAndroid.ShowOfferwall();
            }
            GameObject.Find("tk2dCamera0").GetComponent<AudioController>().StopMainSound();
            HideWindow(UI_Play);
            HideWindow(UI_Pause);
            Tute_Window.SetActive(true);


            Global.CAN_SWIPE = false;
        }

        // Escape pauses only during play, never while the home, mode, result or tutorial window is
        // shown.
        if(Input.GetKey(KeyCode.Escape) && !UI_Home.gameObject.activeSelf && !UI_Mode.gameObject.activeSelf && !UI_GameComplete.gameObject.activeSelf && !Tute_Window.activeSelf) {
            OnPause();
        }
    }

    void OnPlay()
    {
    }

    void OnTutorial() {

        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMainSound();
        // Every mode handler writes all four keys, so exactly one mode reads as "Selected".
        PlayerPrefs.SetString("LivesRemain", "NotSelected");
        PlayerPrefs.SetString("UnderMin", "NotSelected");
        PlayerPrefs.SetString("UmissUloose", "NotSelected");
        PlayerPrefs.SetString("Tutorial", "Selected");

        RealPlayer.GetComponent<Animator>().SetBool("isIdle",true);

        HideWindow(UI_Mode);
        ShowWindow(UI_Play);
        Global.CAN_SWIPE = true;
    }

    void OnUmissUloose() {

        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMainSound();
        PlayerPrefs.SetString("LivesRemain", "NotSelected");
        PlayerPrefs.SetString("UnderMin", "NotSelected");
        PlayerPrefs.SetString("UmissUloose", "Selected");
        PlayerPrefs.SetString("Tutorial", "NotSelected");
        RealPlayer.GetComponent<Animator>().SetBool("isIdle",true);
        HideWindow(UI_Mode);
        ShowWindow(UI_Play);
        Global.CAN_SWIPE = true;
        
    }

    /// <summary>
    /// Besides setting the mode keys, this handler starts the 60 s countdown that LevelManager
    /// checks.
    /// </summary>
    void OnUnderMin() 
    {

        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMainSound();
        PlayerPrefs.SetString("LivesRemain", "NotSelected");
        PlayerPrefs.SetString("UnderMin", "Selected");
        PlayerPrefs.SetString("UmissUloose", "NotSelected");
        PlayerPrefs.SetString("Tutorial", "NotSelected");
        RealPlayer.GetComponent<Animator>().SetBool("isIdle",true);
        HideWindow(UI_Mode);
        ShowWindow(UI_Play);
        Global.CAN_SWIPE = true;
        LevelManager.timer = 60;
        LevelManager.startTime = Time.time;
    }

    void OnLivesRemain() {

        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMainSound();
        PlayerPrefs.SetString("LivesRemain", "Selected");
        PlayerPrefs.SetString("UnderMin", "NotSelected");
        PlayerPrefs.SetString("UmissUloose", "NotSelected");
        PlayerPrefs.SetString("Tutorial", "NotSelected");
        RealPlayer.GetComponent<Animator>().SetBool("isIdle",true);
        HideWindow(UI_Mode);
        ShowWindow(UI_Play);
        Global.CAN_SWIPE = true;
    }
        
    void OnBack() {
        GameObject.Find("tk2dCamera0").GetComponent<AudioController>().StopMainSound();
        // Loads build index 0 and leaves the static counters and resetModes unchanged.
        Application.LoadLevel(0);

    }

    void OnPause() {
        // A timescale of 0.001 slows physics and WaitForSeconds almost to a stop. OnContinue,
        // OnRestart and OnMenu set it back to 1.
        Time.timeScale = 0.001f;
        ShowWindow(UI_Pause);
        HideWindow(UI_Play);
        Global.CAN_SWIPE = false;
    }

    void OnRestart() {
        Time.timeScale = 1;
        Global.CAN_SWIPE = true;
        // These statics survive a scene load, so they must be reset here before "BasketBallNew" is
        // loaded again.
        BallScript.BallLeft = 5;
        BasketBallPlayer2.isGameOver = false;
        BallScript.scoreCount = 0;
        PlayerPrefs.SetString("isRestart", "True");
        Application.LoadLevel("BasketBallNew");
    }

    void OnContinue() {
        Time.timeScale = 1;
        Global.CAN_SWIPE = true;
        ShowWindow(UI_Play);
        HideWindow(UI_Pause);
    }

    void OnMenu() {
        Global.CAN_SWIPE = true;
        // With resetModes set, Global.OnStart clears the mode keys on the next Start, so the
        // previous mode is forgotten.
        Global.resetModes = true;
        Time.timeScale = 1;
        BallScript.BallLeft = 5;
        BasketBallPlayer2.isGameOver = false;
        BallScript.scoreCount = 0;
        Application.LoadLevel(0);
    }

}
