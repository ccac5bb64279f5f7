/*
 * Positions the camera around each shot. Reset(position) places it behind and beside the player,
 * looking at Global.TARGET, and stops following. Follow and SmoothFollow turn following on, and
 * LateUpdate then turns the camera toward the target and eases it toward targetPos. The Smooth and
 * SmoothPos coroutines animate the easing rate (smoothDamp) and targetPos.y. Both Reset overloads
 * also set the power slider to 0.
 */
using UnityEngine;
using System.Collections;

public class MyCamera : MonoBehaviour {

    Transform target;  
    Vector3 targetPos;  
    float speed = 8f;
    float smoothDamp = 0.5f;

    bool follow;

    Transform mTrans;
    public static MyCamera instance;

    void Awake() {
        instance = this;
        mTrans = transform;
    }

    void Start () 
    {
        target = Global.TARGET;

    }

    void Update() {

    }

    void LateUpdate() 
    {
        if(!follow)
            return;

        Vector3 relativePos = target.position - mTrans.position;
        Quaternion newRot = Quaternion.LookRotation(relativePos);
        // Each frame turns a fraction Clamp01(8 * deltaTime) of the remaining rotation, which is
        // about 0.13 at 60 fps.
        mTrans.rotation = Quaternion.Slerp(mTrans.rotation, newRot, Mathf.Clamp01(speed * Time.deltaTime)); 

        mTrans.position = Vector3.Lerp(mTrans.position, targetPos, Time.deltaTime * smoothDamp);

    }

    public void Reset() {

        follow = false;
        // Stops any running Smooth, SmoothPos or ShakeIt coroutine, so none of them keeps changing
        // the camera after the reset.
        StopAllCoroutines();

        mTrans.LookAt(Global.TARGET);
        mTrans.position -= mTrans.rotation * Vector3.forward * 6f;

        // Subtracting a negated up vector moves the camera 1 unit up, on top of the 6 units it
        // stepped back.
        mTrans.position -= mTrans.rotation * -Vector3.up * 1f;

        mTrans.LookAt(Global.TARGET);

        if(Global.POWER_SLIDER)
            Global.POWER_SLIDER.sliderValue = 0;
    }

    public void Reset(Vector3 position) 
    {
        follow = false;
        StopAllCoroutines();
        mTrans.position = position;

        mTrans.LookAt(Global.TARGET);
        // In the camera's own frame this steps 14 units back, 0.8 units right (0.4 twice) and 1
        // unit down, then looks at the target again.
        mTrans.position -= mTrans.rotation * Vector3.forward * 14;
        mTrans.position -= mTrans.rotation * -Vector3.right * 0.4f;
        mTrans.position -= mTrans.rotation * -Vector3.up * -1f;
        mTrans.position -= mTrans.rotation * -Vector3.right * 0.4f;
        mTrans.LookAt(Global.TARGET);

        if(Global.POWER_SLIDER)
            Global.POWER_SLIDER.sliderValue = 0;

    }

    public void Follow() {

        StopCoroutine("ShakeIt");
        targetPos = mTrans.position;

        // smoothDamp rises from 1 to 2 while targetPos.y drops from 10 above the current height
        // back to it, both over 0.5 s.
        StartCoroutine(Smooth(1f, 2f, 0.5f));
        StartCoroutine(SmoothPos(targetPos.y + 10f, targetPos.y, 0.5f));

        follow = true;
    }

    public void SmoothFollow() {
        StopCoroutine("SmoothPos");
        targetPos = Global.TARGET.transform.position;  
        targetPos.y += 25;

        StartCoroutine(Smooth(0.6f, 0.3f, 5f));
        StartCoroutine(SmoothPos(25f, -10f, 5f));
        follow = true;
    }

    IEnumerator Smooth(float frm, float to, float time) {

        float i = 0;
        float rate = 1 / time;

        // i advances by deltaTime / time, so with time 5 the lerp takes about five seconds.
        // Mathf.Lerp clamps, so an overshoot on the last step still ends exactly at to.
        while(i < 1) {
            i += rate * Time.deltaTime;
            smoothDamp = Mathf.Lerp(frm, to, i);
            yield return 0;
        }
    }

    IEnumerator SmoothPos(float frm, float to, float time) {
        float i = 0;
        float rate = 1 / time;

        while(i < 1) {
            i += rate * Time.deltaTime;
            targetPos.y = Mathf.Lerp(frm, to, i);

            yield return 0;
        }
    }

    public void Shake() {
        StopCoroutine("ShakeIt");

        // Vibrates only when the "Vibration" int is 0 and the device supports vibration.
        if(PlayerPrefs.GetInt("Vibration") == 0 && SystemInfo.supportsVibration)
        { Handheld.Vibrate();
        }

        StartCoroutine("ShakeIt");
    }

    IEnumerator ShakeIt() {
        float shakeVal = 0.05f;
        float rate = 2;
        float i = 0;

        // With rate 2, the jitter runs for about half a second, moving the camera up to 0.05 on
        // each axis per frame.
        while(i < 1) {
            i += rate * Time.deltaTime;
            mTrans.position = new Vector3(mTrans.position.x + Random.Range(-shakeVal, shakeVal), mTrans.position.y + Random.Range(-shakeVal, shakeVal), mTrans.position.z + Random.Range(-shakeVal, shakeVal));
            yield return 0;
        }
    }
}
