/*
 * Tracks what happens to one pooled ball: touching the "Net" trigger scores a basket, and the
 * first contact with "Floor" decides whether a miss costs a ball or ends the game, then returns
 * the ball to the pool after one second. Its static fields (scoreCount, BallLeft, isReady) are
 * shared with BasketBallPlayer2, LevelManager and UIManager. BasketBallPlayer2 clears isReady on
 * each shot, and any collision sets it again. OnSpawned resets the per-ball flags so a reused
 * pooled instance starts fresh.
 */
using UnityEngine;
using System.Collections;

public class BallScript : MonoBehaviour {

    public static int scoreCount;

    public static int LevelNumber = 1;
    public static bool isReady = true;
    public static int BallLeft = 5;
    public static BallScript instance;

    /// <summary>
    /// Makes only the first floor contact count, so later bounces neither cost another ball nor
    /// start a second despawn coroutine.
    /// </summary>
    bool isCollidedToFloor;
    bool basket;

    void Start () {
        instance = this;
    }

    void Update () {
    }

    void OnSpawned() {
        flag = true;
        isCollidedToFloor = false;
        basket = false;
    }

    void OnCollisionEnter(Collision collision) {
        isReady = true;

        if(collision.collider.CompareTag("Floor") && !isCollidedToFloor) {

            if(basket == false) {

                // In lives mode each miss costs one ball, so starting from 5, the fifth miss
                // brings BallLeft to 0 and ends the game.
                if(PlayerPrefs.GetString("LivesRemain") == "Selected") {
                    BallLeft--;
                }

                if(PlayerPrefs.GetString("UmissUloose") == "Selected") {
                    BasketBallPlayer2.isGameOver = true;
                }

                if(BallLeft == 0)
                {
                    BasketBallPlayer2.isGameOver = true;
                }
            }

            isCollidedToFloor = true;

            StartCoroutine(DestroyBall(1f));
        }
    }

    public GameObject ParticleEffect;
    public bool flag = true;

    void OnTriggerEnter(Collider other) {

        if(other.CompareTag("Net")) {

            GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playHitSound();
            BasketBallPlayer2.instance.changePlayerPos = true;
            Instantiate(ParticleEffect, transform.position, transform.rotation);
            basket = true;
            scoreCount++;

            // The tutorial ends exactly when the 20th basket is registered.
            if(PlayerPrefs.GetString("Tutorial") == "Selected" && scoreCount == 20)
            {
                UIManager.TutorialComplete = true;
            }
        }

        if(other.CompareTag("Otherthannet")) {
            GameObject.Find("tk2dCamera0").GetComponent<AudioController>().playMissSound();
        }
    }

    IEnumerator DestroyBall(float time) {
        
        yield return new WaitForSeconds(time);

        // The ball goes back to the "Ball" pool instead of being destroyed, and OnSpawned resets
        // its state when it is reused.
        PoolManager.Pools["Ball"].Despawn(transform);

    }
}
