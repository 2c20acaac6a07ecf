/*
 * Plays UI and effect clips through four AudioSources, one for each clip array. Each enum's values
 * index its matching array, so the clip order set in the Inspector must follow the enum order.
 * Setting a source's clip and calling Play cuts off whatever that source was playing, so sounds on
 * the same source do not overlap. Start keeps the first instance in Instance and destroys the
 * GameObject of any later one.
 */
using UnityEngine;

public class SoundMgr : MonoBehaviour
{
    public static SoundMgr Instance;    //오브젝트매니저 객체화

    [Header("UI 오디오클립")]
    public AudioClip[] UI_audioclip;

    public enum eUI_SOUND
    {
        eUI_SOUND_BTN = 0,
        eUI_SOUND_MISS,
        eUI_SOUND_GUNSHOT,
    };
    [Header("EFT 오디오클립")]
    public AudioClip[] EFT_audioclip;

    public enum eEFT_SOUND
    {
        eEFT_SOUND_HIT_C_1 = 0,
        eEFT_SOUND_HIT_C_2,
        eEFT_SOUND_BEEP,
        eEFT_SOUND_STANDBY,
        eEFT_SOUND_MISS,
        eEFT_SOUND_MissA1,
        eEFT_SOUND_Hit_A_2,
        eEFT_SOUND_Hit_SAND,
        eEFT_SOUND_Hit_WOOD,
        eEFT_SOUND_Hit_A_1,
        eEFT_SOUND_Hit_METAL,
        eEFT_SOUND_Hit_CONCRETE,
        eEFT_SOUND_GUNSHOT,
    };

    [Header("EFT 오디오클립2")]
    public AudioClip[] EFT_audioclip2;

    public enum eEFT_SOUND2
    {
        eEFT_SOUND_FANFARE = 0,
        eEFT_SOUND_MANSCREAM1,
        eEFT_SOUND_MANSCREAM2,
        eEFT_SOUND_MANSCREAM3,
        eEFT_SOUND_EXPLOSION,
        eEFT_SOUND_POLICESIREN,
    };

    [Header("EFT 오디오클립3")]
    public AudioClip[] EFT_audioclip3;

    public enum eEFT_SOUND3
    {
        eEFT_SOUND_HELP = 0,
        eEFT_SOUND_CARMOVING,
        eEFT_SOUND_CARDRIFT,
        eEFT_SOUND_FemaleSCREAM,
        eEFT_SOUND_DROP,
        eEFT_SOUND_CARDOOR_OPEN,
        eEFT_SOUND_Ping,
    };

    /// <summary>
    /// One source per category lets a UI sound and up to three effect sounds play at the same time.
    /// </summary>
    public AudioSource UI_Sound;        //UISound 용 FX
    public AudioSource Eft_Sound;       //Eftsound 용
    public AudioSource Eft_Sound2;       //Eftsound 용
    public AudioSource Eft_Sound3;       //Eftsound 용

    private void Start()
    {
        // Instance is assigned in Start, so it stays null until the first SoundMgr has run Start.
        if (Instance == null)
        {
            Instance = this;
        }
        else if (Instance != this)
        {
            Destroy(this.gameObject);
        }
    }

    /// <summary>
    /// With no argument, the button clip at index 0 plays.
    /// </summary>
    public void Play_UIsound(eUI_SOUND eSound = eUI_SOUND.eUI_SOUND_BTN)
    {
        UI_Sound.clip = UI_audioclip[(int)eSound];

        // Unmuting and turning off looping every time forces a single audible play, even if the
        // source was muted or set to loop elsewhere.
        UI_Sound.mute = false;
        UI_Sound.loop = false;
        UI_Sound.Play();
    }

    public void Play_MoveSound()
    {
        // Uses the clip at the eUI_SOUND_MISS index of the UI array on the UI source.
        UI_Sound.clip = UI_audioclip[(int)eUI_SOUND.eUI_SOUND_MISS];

        UI_Sound.mute = false;
        UI_Sound.loop = false;
        UI_Sound.Play();
    }

    public void Play_Eftsound(eEFT_SOUND eSound)
    {
        Eft_Sound.clip = EFT_audioclip[(int)eSound];

        Eft_Sound.mute = false;
        Eft_Sound.loop = false;
        Eft_Sound.Play();
    }

    public void ScreamSound()
    {
        // The integer Random.Range excludes its upper bound, so 0, 1 and 2 are equally likely and
        // every case is covered.
        switch (Random.Range(0, 3))
        {
            case 0:
                Play_Eftsound2(eEFT_SOUND2.eEFT_SOUND_MANSCREAM1);
                break;
            case 1:
                Play_Eftsound2(eEFT_SOUND2.eEFT_SOUND_MANSCREAM2);
                break;
            case 2:
                Play_Eftsound2(eEFT_SOUND2.eEFT_SOUND_MANSCREAM3);
                break;
        }
    }

    public void Play_Eftsound2(eEFT_SOUND2 eSound)
    {
        Eft_Sound2.clip = EFT_audioclip2[(int)eSound];

        Eft_Sound2.mute = false;
        Eft_Sound2.loop = false;
        Eft_Sound2.Play();
    }

    public void Play_Eftsound3(eEFT_SOUND3 eSound)
    {
        Eft_Sound3.clip = EFT_audioclip3[(int)eSound];

        Eft_Sound3.mute = false;
        Eft_Sound3.loop = false;
        Eft_Sound3.Play();
    }
}
