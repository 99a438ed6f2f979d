/*
 * Plays sound effects through one AudioSource and music through another, reached through the
 * static singleton Instance. Awake reads the saved mute flags from GameSettingsManager into both
 * sources and turns the low-pass filter off, and Start then begins the music. Each Play...Effect
 * method passes its assigned clip to PlayOneShot.
 */
using UnityEngine;
using Jallara.Utilities;

/// <summary>
/// Plays the named effects on the effects source and the music on its own source; each source is
/// muted by its saved setting. The low-pass filter muffles the sound while paused.
/// </summary>
public class AudioManager : SingletonBehaviour<AudioManager>
{
    public AudioSource effectsSource;
    public AudioSource musicSource;
    public AudioLowPassFilter lowPass;

    public AudioClip buttonForwardClip;
    public AudioClip buttonBackwardClip;
    public AudioClip inHoleClip;
    public AudioClip launchClip;
    public AudioClip bounceClip;
    public AudioClip bouncePadClip;
    public AudioClip deathClip;
    public AudioClip coinClip;
    public AudioClip giftClip;
    public AudioClip swipe01Clip;
    public AudioClip swipe02Clip;

    /// <summary>
    /// Awake runs before Start, so a saved music mute is already on the source when Start plays it.
    /// </summary>
    void Awake()
    {
        effectsSource.mute = GameSettingsManager.SoundMuted;
        musicSource.mute = GameSettingsManager.MusicMuted;
        lowPass.enabled = false;
    }

    void Start()
    {
        musicSource.Play();
    }

    /// <summary>
    /// PlayOneShot lets several effects overlap on the one effects source without cutting each
    /// other off.
    /// </summary>
    public static void PlayOneShot(AudioClip _clip)
    {
        Instance.effectsSource.PlayOneShot(_clip);
    }

    public static void PlayButtonForwardEffect()
    {
        PlayOneShot(Instance.buttonForwardClip);
    }

    public static void PlayButtonBackwordEffect()
    {
        PlayOneShot(Instance.buttonBackwardClip);
    }

    public static void PlayInHoleEffect()
    {
        PlayOneShot(Instance.inHoleClip);
    }

    public static void PlayLaunchEffect()
    {
        PlayOneShot(Instance.launchClip);
    }

    public static void PlayBounceEffect()
    {
        PlayOneShot(Instance.bounceClip);
    }

    public static void PlayBouncePadEffect()
    {
        PlayOneShot(Instance.bouncePadClip);
    }

    public static void PlayDeathEffect()
    {
        PlayOneShot(Instance.deathClip);
    }

    public static void PlayCoinEffect()
    {
        PlayOneShot(Instance.coinClip);
    }

    public static void PlayGiftEffect()
    {
        PlayOneShot(Instance.giftClip);
    }

    public static void PlaySwipe01Effect()
    {
        PlayOneShot(Instance.swipe01Clip);
    }

    public static void PlaySwipe02Effect()
    {
        PlayOneShot(Instance.swipe02Clip);
    }

    public static void EnableLowpass()
    {
        Instance.lowPass.enabled = true;
    }

    public static void DisableLowpass()
    {
        Instance.lowPass.enabled = false;
    }

    /// <summary>
    /// This changes only the live source; the saved flag is left to the caller, and the next Awake
    /// reads that flag again.
    /// </summary>
    public static void MuteSound(bool _mute)
    {
        Instance.effectsSource.mute = _mute;
    }

    public static void MuteMusic(bool _mute)
    {
        Instance.musicSource.mute = _mute;
    }
}
