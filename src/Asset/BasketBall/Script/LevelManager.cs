/*
 * Spawns the first ball in Awake and stores it in currentBall, so BasketBallPlayer2.Start can take
 * it. Each frame it updates the on-screen text: the countdown in "UnderMin" mode, and either the
 * balls left (lives mode) or the score.
 */
using UnityEngine;

public class LevelManager : MonoBehaviour {

    public TextMesh BallLeft;
    public TextMesh TimerControl;

    public static float timer;
    public static float startTime;

    public static Transform currentBall;

    public Transform ballRef;

    bool onetime;

    void Awake() {
        onetime = true;
        currentBall = PoolManager.Pools["Ball"].Spawn (ballRef,Vector3.zero,Quaternion.identity);
    }

    void Update() {
        // UIManager sets timer and startTime. For example, with timer 60 and 12.7 s elapsed, the
        // cast truncates the remaining time and shows 47.
        if(PlayerPrefs.GetString("UnderMin") == "Selected" && Time.time - startTime < timer) {
            TimerControl.text = ((int)(timer - (Time.time - startTime))).ToString();
        }

        // onetime makes the time-out raise game over only once per scene load.
        if(Time.time - startTime >= timer && PlayerPrefs.GetString("UnderMin") == "Selected" && onetime) {
            onetime = false;
            BasketBallPlayer2.isGameOver = true;
        }

        if(PlayerPrefs.GetString("LivesRemain") == "Selected") {
            BallLeft.text = BallScript.BallLeft.ToString();
        }
        else {
            BallLeft.text = BallScript.scoreCount.ToString();
        }
    }
}
