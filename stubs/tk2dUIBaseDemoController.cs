// Stand-in for 2D Toolkit's tk2dUIBaseDemoController: opens and closes UI windows.
using UnityEngine;

public class tk2dUIBaseDemoController : MonoBehaviour {

    public void ShowWindow(Transform window) {
        window.gameObject.SetActive(true);
    }

    public void HideWindow(Transform window) {
        window.gameObject.SetActive(false);
    }
}
