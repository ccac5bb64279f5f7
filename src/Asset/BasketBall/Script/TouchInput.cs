/*
 * Turns a vertical swipe into a shot power and a sideways aim and raises the static onSwipe event.
 * OnPress records where the touch starts. OnDrag updates the power slider and can fire early once
 * one second has passed and the slider is above 0.2. On release, SwipeIt fires if the drag had not
 * already fired. The swipe must rise more than 5% of the screen height.
 */
using UnityEngine;

public class TouchInput : MonoBehaviour {

    Vector2 startPos;

    Vector2 endPos;

    Vector2 difference;
    public float bestSwipe;

    bool isDrag;

    float nextSwipe;

    bool isSwiped;

    float shootPower;
    float rightAngle;

    public delegate void OnSwipe(float shootPower, float rightAngle);
    public static event OnSwipe onSwipe;

    void Start() {

    }

    void OnDrag(Vector2 delta) {

        if(!isDrag)
            return;

        endPos = Input.GetTouch(0).position;

        difference = endPos - startPos;

        // Power is the swipe height as a percentage of the screen divided by bestSwipe: with
        // bestSwipe 30, a swipe over 30% of the height gives 1.0.
        shootPower = 100 * difference.y / Screen.height / bestSwipe;
        shootPower = Mathf.Clamp(shootPower, 0, 1.5f);

        if(Global.CAN_SWIPE)
            Global.POWER_SLIDER.sliderValue = shootPower > 1 ? shootPower - 1 + 0.5f : shootPower * 0.5f;
        if(Time.time > nextSwipe && Global.CAN_SWIPE && Global.POWER_SLIDER.sliderValue > 0.2f) {                                         

            shootPower = Mathf.Clamp (shootPower, 0.75f, 1.15f);

            isDrag = false;
            isSwiped = true;
            SwipeIt();

        }
    }

    void OnPress(bool isPressed) {

        if(isPressed) {

            isSwiped = false;

            isDrag = true;

            nextSwipe = Time.time + 1;
            startPos = Input.GetTouch(0).position;
        }
        else {
            isDrag = false;
            endPos = Input.GetTouch(0).position;
            difference = endPos - startPos;

            if(!isSwiped && Global.CAN_SWIPE)
                SwipeIt();
        }

    }

    void SwipeIt() {

        if(difference.y > 0.05f * Screen.height) {

            shootPower = 100 * difference.y / Screen.height / bestSwipe;
            shootPower = Mathf.Clamp (shootPower, 0.75f, 1.15f);

            // Both branches of the next line give difference.x / Screen.width: a swipe 0.2 of the
            // width to the right gives 0.2, and one 0.5 to the left gives -0.5, which the clamp
            // turns into -0.4.
            rightAngle = (Screen.width + difference.x) / Screen.width;
            rightAngle = rightAngle > 1 ? rightAngle - 1 : -1 + rightAngle;
            rightAngle = Mathf.Clamp(rightAngle, -0.4f, 0.4f);

            if(onSwipe != null && Global.CAN_SWIPE)
                onSwipe(shootPower, rightAngle);
        }
    }
}
