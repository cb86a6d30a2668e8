using UnityEngine;
using UnityEngine.SceneManagement;

public class SoundManager : MonoBehaviour
{

    //This is a shared instance Soundmanager mean it can be access from othre scripts
    public static SoundManager This;

    public AudioSource Music;
    public AudioSource Sounds;
    public AudioSource WaterWheel;
    public AudioSource HeartBeat;

    //Sounds of the Game
    public AudioClip[] sounds;

    
    /// <summary>
    /// The first instance persists across scenes; copies brought in by later scene loads destroy
    /// themselves, so This keeps the first one.
    /// </summary>
    void Awake()
    {
       
        if (This != null) //because we can destroy the object when any other objects is created just we have to ensure that a object is destroed later and a fresh copy is created in next scene
        {
            Destroy(gameObject);
        }
        else
        {
            DontDestroyOnLoad(gameObject);
            This = this;
        }


    }

    /// <summary>
    /// Does not start playback, only mutes or unmutes by isMusicOn. A missing key reads as 0 and
    /// mutes.
    /// </summary>
    public void PlayMusic()
    {

        if (PlayerPrefs.GetInt("isMusicOn") == 1)
        {
            Music.mute = false;
        }
        else
        {
            Music.mute = true;
        }

    }

    /// <summary>
    /// The water wheel loop is audible only in the "Main" scene with music on.
    /// </summary>
    public void PlayWaterWheel()
    {
        if(SceneManager.GetActiveScene().name == "Main" && PlayerPrefs.GetInt("isMusicOn") == 1)
        {
            WaterWheel.mute = false;
        }
        else
        {
            WaterWheel.mute = true;
        }
    }
	
    public void PauseMusic()
    {
        Music.mute = true;
        WaterWheel.mute = true;
    }

    /// <summary>
    /// no indexes sounds, so it must be in range. PlayOneShot lets overlapping sounds stack.
    /// </summary>
    public void PlaySound(int no)
    {
        if(PlayerPrefs.GetInt("isSoundOn") == 1)
        Sounds.PlayOneShot(sounds[no]);
    }

    public void PlayHeartBeat()
    {
        if (PlayerPrefs.GetInt("isSoundOn") == 1)
        {
            HeartBeat.Play();
        }
    }
}
