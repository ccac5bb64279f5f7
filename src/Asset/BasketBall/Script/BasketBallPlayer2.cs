/*
 * Turns swipe input into a shot. OnSwipe, which is subscribed to TouchInput.onSwipe while the
 * player is enabled, accepts a swipe only when BallScript.isReady is true. ShootTheBall then
 * starts the aim animation, Detach releases the held ball after 0.3 s with a velocity from
 * GetVelocity aimed at Global.TARGET, and GenerateBall spawns a new kinematic ball 1 s after the
 * shot. While isParented is true, Update pins the current ball to initialBallTransform. When a
 * basket sets changePlayerPos, Update moves the player to the next of five positions and resets
 * the camera.
 */
using UnityEngine;
using System.Collections;

public class BasketBallPlayer2 : MonoBehaviour {

    public Transform initialBallTransform;
    Transform currentBall;

    public Transform Target;

    public static BasketBallPlayer2 instance;

    public static bool isGameOver;

    public bool changePlayerPos;

    public Transform[] BBPlayerPositions;

    int difficultyIncrementor = 0;

    Animation playerAnimation;

    public UISlider powerSlider;

    public Transform ballRef;
    // Use this for initialization
    void Start () {

        BallScript.isReady = true;
        currentBall = LevelManager.currentBall;

        changePlayerPos = true;
        instance = this;

        isGameOver = false;

        Global.POWER_SLIDER = powerSlider;
    }

    void OnEnable() {
        TouchInput.onSwipe += OnSwipe;
    }

    void OnDisable() {
        TouchInput.onSwipe -= OnSwipe;
    }

    void Update() {

        if(changePlayerPos)
        {
            // Steps through positions 0 to 4 and nudges each one after using it, so the next visit
            // differs: index 0 moves -1 along its local z axis, odd indices move +2.5 along local
            // x, and the other even indices move -2.5.
            transform.position = BBPlayerPositions[difficultyIncrementor].position;
            if(difficultyIncrementor == 0)
            {
                BBPlayerPositions[difficultyIncrementor].Translate(0,0,-1);
            }
            else if(difficultyIncrementor%2!=0)
            {
                BBPlayerPositions[difficultyIncrementor].Translate(2.5F,0,0);
            }
            else
            {
                BBPlayerPositions[difficultyIncrementor].Translate(-2.5F,0,0);
            }
            difficultyIncrementor++;

            // The index wraps after 4, so BBPlayerPositions must hold at least five entries.
            if(difficultyIncrementor==5)
            {
                difficultyIncrementor=0;
            }

            changePlayerPos = false; 

            MyCamera.instance.Reset(new Vector3(transform.position.x,transform.position.y + 7f,transform.position.z));

        }
        transform.LookAt(Target);

        if (!isParented)
            return;

        currentBall.position = initialBallTransform.position;

    }

    /// <summary>
    /// Worked example with angle 50: at shootPower 1.0 and rightAngle 0 the angle stays at 50. At
    /// shootPower 0.8, a is 10 and the angle drops to 40, then to 20 because the power is outside
    /// 0.95 to 1.03, and the clamp raises it back to 45.
    /// </summary>
    Vector3 GetVelocity(Transform currentTransform, Transform target, float angle) {

        float a = angle * Mathf.Abs(shootPower - 1f);

        Vector3 velocity = target.position - currentTransform.position;

        float x = velocity.magnitude;


        // Power away from 1 and sideways aim both lower the launch angle, and the clamp below
        // keeps the final angle between 45 and 50 degrees.
        angle -= a;

        angle -= angle * Mathf.Abs(rightAngle);

        if(shootPower > 1.03f || shootPower < 0.95f)
            angle -= 20f;

        angle = Mathf.Clamp(angle, 45f, 50f);

        float y = velocity.y + 0.3f;

        float rad = angle * Mathf.Deg2Rad;

        // Extends the distance by the height gained, and the vertical part of the direction is
        // then rebuilt from that distance and the chosen angle.
        x += y / Mathf.Tan(rad);



        velocity.y = x * Mathf.Tan(rad);

        // Sideways aim is applied only when its magnitude exceeds 0.1. A large x offset is scaled
        // by rightAngle, with the sign depending on which side of x = 0 the ball is on; a small
        // one gets 6 * rightAngle added.
        if(rightAngle > 0.1 || rightAngle < -0.1) {
            if(velocity.x > 1 || velocity.x < - 1)  
                velocity.x += currentTransform.position.x > 0 ? velocity.x * - rightAngle * 0.5f : velocity.x * rightAngle * 0.5f;
            else
                velocity.x += 6f * rightAngle; 

        }

        // Launch speed follows the flat-ground range formula v = sqrt(R * g / sin 2θ), with R
        // taken as the distance x.
        float vel = Mathf.Sqrt(Mathf.Abs(x * Physics.gravity.y) / Mathf.Sin(2 * rad));


        if(angle > 45) {
          
            // At 50 degrees this adds 50 / 45 - 0.75, which is about 0.36.
            vel += (angle / 45f) - 0.75f;
        }


        // Power outside 0.9 to 1.08 scales the speed strongly: 0.8 gives 0.4 * -0.2, a cut of 8%.
        // Power inside that range shifts it by at most about 0.4%.
        if(shootPower > 1.08f || shootPower < 0.9f)
            vel += vel *0.4f * (shootPower - 1f );
        else
            vel += vel *0.05f * (shootPower - 1f );
        

        return vel * velocity.normalized;

    }


    /// <summary>
    /// True while the ball is held. Detach clears it and GenerateBall sets it again.
    /// </summary>
    bool isParented = true;
    float shootPower;
    float rightAngle;

    void ShootTheBall(float shootPower, float rightAngle) {

        this.shootPower = shootPower;
        this.rightAngle = rightAngle;
        // Blocks TouchInput from raising another swipe until GenerateBall allows swiping again.
        Global.CAN_SWIPE = false;

        GetComponent<Animator>().SetBool("takeAim", true);

        StartCoroutine(Detach());

        MyCamera.instance.Follow();
        // Invoke looks the method up by its name, so GenerateBall must keep that exact name.
        Invoke("GenerateBall", 1f);
    }

    void GenerateBall() {

        GetComponent<Animator>().SetBool("takeAim", false);

        Global.CAN_SWIPE = true;

        Transform ball  = PoolManager.Pools["Ball"].Spawn (ballRef,initialBallTransform.position,Quaternion.identity);

        isParented = true;
        currentBall = ball;

        // The new ball is kinematic, so physics does not move it while Update pins it to the hand
        // position.
        currentBall.rigidbody.isKinematic = true;
        currentBall.position = initialBallTransform.position;

        MyCamera.instance.Reset(new Vector3(transform.position.x,transform.position.y + 7,transform.position.z));
    }

    void OnSwipe(float shootPower, float rightAngle) {
        
        // This gate rejects a second swipe until the previous ball has collided with something.
        if(BallScript.isReady == true) {
            ShootTheBall(shootPower, rightAngle);
            Global.CAN_SWIPE = false;
            BallScript.isReady = false;
        }
    }

    public IEnumerator Detach() {

        yield return new WaitForSeconds(0.3f);
        isParented = false;

        currentBall.rigidbody.isKinematic = false;

        // Puts the ball 6 units above the player and 0.25 in front before its velocity is set.
        currentBall.position = transform.position + transform.forward * 0.25f + transform.up * 6;
        // Relies on Global.TARGET, which Target.Awake assigns.
        currentBall.rigidbody.velocity = GetVelocity(currentBall, Global.TARGET, 50);

        currentBall.rigidbody.AddTorque(-1f, 0, -1f, ForceMode.Impulse);

    }
}
