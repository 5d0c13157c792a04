using UnityEngine;

/// <summary>
/// Plays the AudioSource on the same object.
/// </summary>
public class SoundPlayer : MonoBehaviour {
    public void Play()
    {
        GetComponent<AudioSource>().Play();
    }
}
