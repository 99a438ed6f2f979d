using UnityEngine;

/// <summary>
/// The game clock: deltaTime follows the time scale, unscaledDeltaTime keeps running while time is
/// stopped.
/// </summary>
public static class TimeManager
{
    public static float deltaTime
    {
        get { return Time.deltaTime; }
    }

    public static float unscaledDeltaTime
    {
        get { return Time.unscaledDeltaTime; }
    }

    public static void StopTime()
    {
        Time.timeScale = 0f;
    }

    public static void StartTime()
    {
        Time.timeScale = 1f;
    }

    /// <summary>
    /// A reset never leaves time stopped.
    /// </summary>
    public static void Reset()
    {
        StartTime();
    }
}
