/*
 * Wraps three AudioSources: main music starts only if it is not already playing, while hit and
 * miss play on every call.
 */
using UnityEngine;

public class AudioController : MonoBehaviour {

    public AudioSource mainSound;
    public AudioSource hitSound;
    public AudioSource missSound;

    public void playMainSound() {
        if(!mainSound.isPlaying)
            mainSound.Play();
    }

    public void StopMainSound() {
        mainSound.Stop();
    }

    public void playHitSound() {
        hitSound.Play();
    }

    public void playMissSound() {
        missSound.Play();
    }
}
