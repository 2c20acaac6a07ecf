/*
 * Keeps one shared music player. The first instance to wake becomes the static Instance, and any
 * later copy destroys its own object. Two audio sources are driven separately: the first plays a
 * non-looping track picked by enum index, and the second loops an extra layer.
 */
using UnityEngine;

public class BackgroundMusic : MonoBehaviour
{
    static public BackgroundMusic Instance;

    public enum Music_SOUND
    {
        Ambient,
        Intensity_1,
        Intensity_2,
        Intensity_3,
        Ping
    }

    public enum Music_SOUND2
    {
        heartbit
    }

    [Header("UI 오디오클립")]
    public AudioClip[] Music_audioclip;
    public AudioClip[] Music2_audioclip;

    public AudioSource Music_Sound;
    public AudioSource Music_Sound2;

    void Awake()
    {
        if (Instance == null)
        {
            Instance = this;
        }
        else
        {
            if (Instance != this)
            {
                Destroy(this.gameObject);
            }
        }
    }

    public void Play_Music(Music_SOUND eSound = Music_SOUND.Ambient)
    {
        // The enum value is used as the array index, so Music_audioclip needs five clips in enum
        // order for Ping to resolve.
        Music_Sound.clip = Music_audioclip[(int)eSound];
        Music_Sound.mute = false;
        Music_Sound.loop = false;
        Music_Sound.Play();
    }

    public void MusicVolume(float volume)
    {
        Music_Sound.volume = volume;
    }

    public void Play_Music2(Music_SOUND2 eSound = Music_SOUND2.heartbit)
    {
        // Starting the second layer sets the first source to half volume, overriding any earlier
        // MusicVolume call.
        Music_Sound.volume = 0.5f;
        Music_Sound2.clip = Music2_audioclip[(int)eSound];
        Music_Sound2.mute = false;
        Music_Sound2.loop = true;
        Music_Sound2.Play();
    }

    public void Music2Volume(float volume)
    {
        Music_Sound2.volume = volume;
    }
}
