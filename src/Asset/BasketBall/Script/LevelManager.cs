using UnityEngine;

public class LevelManager : MonoBehaviour {

    public TextMesh BallLeft;
    public TextMesh TimerControl;

    public static float timer;
    public static float t;

    public static Transform currentBall;

    public Transform ballRef;

    bool onetime;

    void Awake() {
        onetime = true;
        currentBall = PoolManager.Pools["Ball"].Spawn (ballRef,Vector3.zero,Quaternion.identity);
    }

    void Update() {
        if(PlayerPrefs.GetString("UnderMin") == "Selected" && Time.time - t < timer) {
            TimerControl.text = ((int)(timer - (Time.time - t))).ToString();
        }

        if(Time.time - t >= timer && PlayerPrefs.GetString("UnderMin") == "Selected" && onetime) {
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
