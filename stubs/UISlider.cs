// Stand-in for NGUI's UISlider: holds the slider's value.
using UnityEngine;

public class UISlider : MonoBehaviour {
    public float sliderValue;
}
