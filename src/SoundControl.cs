/*
 * Plays named sound effects and triggers vibration, each gated by a flag in
 * AppConfig.SettingConfig. Callers pass one of the string constants, which is matched against the
 * names of the clips assigned in the inspector. All playback goes through one AudioSource, either
 * as overlapping one-shots or as a single looping clip that PauseSound stops.
 */
using UnityEngine;

public class SoundControl : MonoBehaviour
{
    /// <summary>
    /// Set in Awake, so the most recently woken instance is the one other code reaches.
    /// </summary>
    public static SoundControl instance;
    [SerializeField] private AudioSource audioSource_1;
    [SerializeField] private AudioClip[] list_audios;

    /// <summary>
    /// Each value must exactly equal an AudioClip's asset name in list_audios, including case as in
    /// "clockTick". Otherwise PlaySound finds nothing and stays silent.
    /// </summary>
    public const string ALLIN = "allin";
    public const string BA = "ba";
    public const string BEER = "beer";
    public const string BET = "bet";
    public const string BINHLUNG = "binhlung";
    public const string BOMB = "bomb";
    public const string BUIAP = "buyIAP";
    public const string CARD_DEAL = "card_deal";
    public const string CHETMAYNE = "chetmayne";
    public const string CHIABAI = "chiabai";
    public const string CHIABAI2 = "chiabai2";
    public const string CLICK = "click";
    public const string CLOCKHURRY = "clockhurry";
    public const string CLOCKTICK = "clockTick";
    public const string COIN = "coin";
    public const string DANHBAI = "danhbai";
    public const string DODI = "dodi";
    public const string EGG = "egg";
    public const string FINISHED = "finished";
    public const string FOLD = "fold";
    public const string GAME_CALL = "game_call";
    public const string GOBUA = "gobua";
    public const string HAINE = "haine";
    public const string HAPHOM = "haphom";
    public const string HOAHONG = "hoahong";
    public const string KISS = "kiss";
    public const string KNOCK = "knock";
    public const string MAUBINH = "maubinh";
    public const string MAYHABUOI = "mayhabuoi";
    public const string MESSAGE = "message";
    public const string MOM = "mom";
    public const string MOVE_CHIP = "move_chip";
    public const string NEMXU = "nemxu";
    public const string NHAT = "nhat";
    public const string QUAY = "quay";
    public const string REMOVE = "remove";
    public const string SHAKING = "shaking";
    public const string SHAKINGHILO = "shakingHilo";
    public const string SHOW_CARD = "show_card";
    public const string SOBAI = "sobai";
    public const string THUADICUNG = "thuadicung";
    public const string TOMATO = "tomato";
    public const string U = "u";
    public const string UPBAI = "upbai";
    public const string WATER = "water";
    public const string WIN = "win";
    public const string XEPBAI = "xepbai";

    void Awake()
    {
        instance = this;
    }

    // Start is called before the first frame update
    void Start()
    {
        // Linear rolloff at full volume. The rolloff mode only has an effect if the source is set
        // up for 3D sound.
        audioSource_1.rolloffMode = AudioRolloffMode.Linear;
        audioSource_1.volume = 1;
    }

    /// <summary>
    /// A linear scan that returns the first clip whose name matches exactly. Empty input or no
    /// match gives null, which PlaySound treats as nothing to play.
    /// </summary>
    private AudioClip getSoundByName(string _name)
    {
        if (string.IsNullOrEmpty(_name))
        {
            return null;
        }

        for (int i = 0; i < list_audios.Length; i++)
        {
            if (_name.Equals(list_audios[i].name))
            {
                return list_audios[i];
            }
        }
        return null;
    }

    public void PlaySound(string soundName, bool isLoop = false)
    {
        if (AppConfig.SettingConfig.IsSound == true)
        {
            AudioClip audio = getSoundByName(soundName);
            if (audio != null)
            {
                // PlayOneShot ignores the loop flag, so a looping clip is assigned to the source
                // and played from there instead.
                if (isLoop)
                {
                    // Assigning the clip replaces whatever the source was looping before, so only
                    // one looped sound plays at a time.
                    audioSource_1.clip = audio;
                    audioSource_1.loop = true;
                    audioSource_1.Play();
                }
                else
                {
                    audioSource_1.PlayOneShot(audio);
                }
            }
        }
    }

    public void PauseSound()
    {
        PauseSound_1();
    }

    /// <summary>
    /// Stops rather than pauses, so nothing resumes on its own; a looped sound must be started
    /// again through PlaySound.
    /// </summary>
    private void PauseSound_1()
    {
        if (audioSource_1.isPlaying == true)
        {
            audioSource_1.Stop();
        }
    }

    /// <summary>
    /// Calls Handheld.Vibrate only when the vibrate setting is on.
    /// </summary>
    public void PlayVibrate()
    {
        if (AppConfig.SettingConfig.IsVibrate == true)
        {
            Handheld.Vibrate();
        }
    }
}
