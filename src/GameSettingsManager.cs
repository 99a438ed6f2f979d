using UnityEngine;

/// <summary>
/// The saved settings, each kept in PlayerPrefs under its own name; flags are stored as 0 or 1.
/// </summary>
public static class GameSettingsManager
{
    public static bool TutorialsDone
    {
        get { return GetFlag("TutorialsDone"); }
        set { SetFlag("TutorialsDone", value); }
    }

    public static int BallSelected
    {
        get { return PlayerPrefs.GetInt("BallSelected", 0); }
        set { PlayerPrefs.SetInt("BallSelected", value); }
    }

    public static int ColorPaletteIndex
    {
        get { return PlayerPrefs.GetInt("ColorPaletteIndex", 0); }
        set { PlayerPrefs.SetInt("ColorPaletteIndex", value); }
    }

    /// <summary>
    /// A COLOR_OPTION stored as its int.
    /// </summary>
    public static int SubColorPaletteIndex
    {
        get { return PlayerPrefs.GetInt("SubColorPaletteIndex", 0); }
        set { PlayerPrefs.SetInt("SubColorPaletteIndex", value); }
    }

    /// <summary>
    /// When the free gift was last taken, as DateTime text; empty until the first gift.
    /// </summary>
    public static string LastFreeRewardTime
    {
        get { return PlayerPrefs.GetString("LastFreeRewardTime", string.Empty); }
        set { PlayerPrefs.SetString("LastFreeRewardTime", value); }
    }

    public static bool SoundMuted
    {
        get { return GetFlag("SoundMuted"); }
        set { SetFlag("SoundMuted", value); }
    }

    public static bool MusicMuted
    {
        get { return GetFlag("MusicMuted"); }
        set { SetFlag("MusicMuted", value); }
    }

    public static bool Bloom
    {
        get { return GetFlag("Bloom"); }
        set { SetFlag("Bloom", value); }
    }

    public static bool LineOnBall
    {
        get { return GetFlag("LineOnBall"); }
        set { SetFlag("LineOnBall", value); }
    }

    public static bool InvertControl
    {
        get { return GetFlag("InvertControl"); }
        set { SetFlag("InvertControl", value); }
    }

    /// <summary>
    /// Clears the saved progress: the ball choice and the gift time. The palette choice is left to
    /// PaletteSelectMenu's reset; sound and control settings stay.
    /// </summary>
    public static void ResetPregress()
    {
        BallSelected = 0;
        LastFreeRewardTime = string.Empty;
    }

    static bool GetFlag(string _key)
    {
        return PlayerPrefs.GetInt(_key, 0) == 1;
    }

    static void SetFlag(string _key, bool _value)
    {
        PlayerPrefs.SetInt(_key, _value ? 1 : 0);
    }
}
