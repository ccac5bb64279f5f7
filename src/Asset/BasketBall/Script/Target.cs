using UnityEngine;

public class Target : MonoBehaviour {

	// Use this for initialization
	void Awake () {
	
        // This is set in Awake so the camera's Start and every shot can read Global.TARGET.
        Global.TARGET = transform;
	}
	

}
