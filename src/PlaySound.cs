/*
 * Each time the object is enabled, plays SoundManager sound 9 after 0.4 s, if a SoundManager
 * exists.
 */
using UnityEngine;

public class PlaySound : MonoBehaviour {

    void OnEnable()
    {
        Invoke("PlayPopUpSound", 0.4f);
    }
	
    void PlayPopUpSound()
    {
        if (SoundManager.This != null)
        {
            SoundManager.This.PlaySound(9);
        }
    }
}
