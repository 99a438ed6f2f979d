/*
 * Runs a looping day clock in FixedUpdate while the cycle is enabled and the current palette
 * supports it. The clock's fraction of the day goes through dayNightCurve, and the result is sent
 * to ColorPaletteManager as the current day-night colour. The fraction also falls into dawn, day,
 * dusk or night bands, and each change of band fires the exit callback of the old band before the
 * enter callback of the new one. timeScale stretches the day's length, and the clock is saved to
 * PlayerPrefs on quit and loaded again in Start.
 */
using System;
using System.Collections.Generic;
using Jallara.Utilities;
using UnityEngine;

public class TimeOfDayManager : SingletonBehaviour<TimeOfDayManager> {

    [SerializeField] bool dayNightPlaying = false;
    public bool dayNightCycleEnabled = true;

    /// <summary>
    /// Measured in seconds from 0 up to lengthOfDayScaled; the default 112.5 is 0.25 of a
    /// 450-second day, which falls in the day band.
    /// </summary>
    [SerializeField]
    float timeOfDay = 112.5f;
    [SerializeField]
    float lengthOfDay = 450;

    public AnimationCurve dayNightCurve;

    [SerializeField]
    TIME_OF_DAY_STATE currentTimeOfDayState = TIME_OF_DAY_STATE.day;
    public static TIME_OF_DAY_STATE CurrentTimeOfDayState
    {
        get { return Instance.currentTimeOfDayState; }
    }

    /// <summary>
    /// Gives the fraction of the day that has passed; for example, 225 of 450 gives 0.5.
    /// </summary>
    public float TimeOfDayRemaped
    {
        get
        {
            return timeOfDay.Remap(0, lengthOfDayScaled, 0, 1);
        }
    }

    public float TimeOfDayOnCurve
    {
        get
        {
            return dayNightCurve.Evaluate(TimeOfDayRemaped);
        }
    }

    List<Color> currentTestColors = new List<Color>();

    public float GetTimeOfDayOnCurve(float _time)
    {
        return dayNightCurve.Evaluate(_time);
    }
    
    /// <summary>
    /// Takes a 0..1 fraction of the day; with a 450-second day and a scale of 1, a value of 0.5
    /// sets the clock to 225.
    /// </summary>
    public static void SetTimeOfDay(float _f)
    {
        Instance.timeOfDay = _f.Remap(0, 1, 0, lengthOfDayScaled);
    }

    float timeScale = 1;
    /// <summary>
    /// Rescales the clock along with the day so the fraction of the day stays the same; for
    /// example, 225 at scale 1 becomes 450 at scale 2, where the day is 900 long, which is still
    /// 0.5.
    /// </summary>
    public static void SetTimeScale(float _d)
    {
        Instance.timeOfDay = Instance.timeOfDay.Remap(0, Instance.timeScale, 0, _d);
        Instance.timeScale = _d;
    }

    public static float lengthOfDayScaled
    {
        get { return Instance.lengthOfDay * Instance.timeScale; }
    }

    /// <summary>
    /// While set, the clock stops and neither branch of FixedUpdate runs, so colours are not
    /// updated either.
    /// </summary>
    public static bool Pause = false;

    /// <summary>
    /// These callbacks are static, so they outlive any one instance, and Reset clears every
    /// subscriber.
    /// </summary>
    public static System.Action dawnEnter;
    public static System.Action dawnExit;
    public static System.Action dayEnter;
    public static System.Action dayExit;
    public static System.Action duskEnter;
    public static System.Action duskExit;
    public static System.Action nightEnter;
    public static System.Action nightExit;

    // Use this for initialization
    void Start () {
        // Reads the same key that OnApplicationQuit writes. The state is set directly, so no enter
        // callback fires for the starting band.
        timeOfDay = PlayerPrefs.GetFloat("TimeOfDay", 112.5f);
        currentTimeOfDayState = FindTimeOfDayState();
	}


    public static void Reset()
    {
        dawnEnter = null;
        dawnExit = null;
        dayEnter = null;
        dayExit = null;
        duskEnter = null;
        duskExit = null;
        nightEnter = null;
        nightExit = null;
    }


    private void OnApplicationQuit()
    {
        PlayerPrefs.SetFloat("TimeOfDay", timeOfDay);
    }

    void FixedUpdate () {
        if (Pause)
            return;
        if (dayNightCycleEnabled && ColorPaletteManager.CurrentPalette.hasDayNightCycle)
        {
            dayNightPlaying = true;
            // Inside FixedUpdate, Time.deltaTime returns the fixed step, so the clock advances in
            // game time scaled by Time.timeScale.
            timeOfDay += Time.deltaTime;
            if(timeOfDay > lengthOfDayScaled)
            {
                // Subtracting the length rather than resetting to zero keeps the overshoot; for
                // example, 451 in a 450-second day becomes 1.
                timeOfDay -= lengthOfDayScaled;
            }
         
            ColorPaletteManager.SetTimeOfDayColor(dayNightCurve.Evaluate(TimeOfDayRemaped));

            //Access Callbacks
            TIME_OF_DAY_STATE next = FindTimeOfDayState();
            // Callbacks fire only on a change of band, not on every step.
            if (currentTimeOfDayState != next)
                TimeOfDayStateCallbacks(next);
        }
        else
        {
            dayNightPlaying = false;
            // When the cycle is off, the palette's static colours are applied again on every fixed
            // step.
            ColorPaletteManager.Instance.SetMaterialColors(ColorPaletteManager.CurrentColors);
        }
    }
    
    /// <summary>
    /// The bands are fractions below 0.1875 for dawn, below 0.4375 for day, below 0.5625 for dusk
    /// and below 0.8125 for night, with dawn again after that. Dawn spans the wrap, so going from
    /// 0.9 to 0.01 stays in dawn and fires no callbacks.
    /// </summary>
    private TIME_OF_DAY_STATE FindTimeOfDayState()
    {
        if (timeOfDay / lengthOfDayScaled < 0.1875f)
            return TIME_OF_DAY_STATE.dawn;
        else if (timeOfDay / lengthOfDayScaled < 0.4375)
            return TIME_OF_DAY_STATE.day;
        else if (timeOfDay / lengthOfDayScaled < 0.5625f)
            return TIME_OF_DAY_STATE.dusk;
        else if (timeOfDay / lengthOfDayScaled < 0.8125f)
            return TIME_OF_DAY_STATE.night;
        else
            return TIME_OF_DAY_STATE.dawn;
    }

    /// <summary>
    /// Exit callbacks run before the state changes, so subscribers still read the old band through
    /// CurrentTimeOfDayState; the enter callbacks run next, and the state is updated last.
    /// </summary>
    private void TimeOfDayStateCallbacks(TIME_OF_DAY_STATE _next)
    {
        //Exit
        switch (currentTimeOfDayState)
        {
            case TIME_OF_DAY_STATE.dawn:
                if (dawnExit != null)
                    dawnExit();
                break;
            case TIME_OF_DAY_STATE.day:
                if (dayExit != null)
                    dayExit();
                break;
            case TIME_OF_DAY_STATE.dusk:
                if (duskExit != null)
                    duskExit();
                break;
            case TIME_OF_DAY_STATE.night:
                if (nightExit != null)
                    nightExit();
                break;
        }

        //Enter
        switch (_next)
        {
            case TIME_OF_DAY_STATE.dawn:
                if (dawnEnter != null)
                    dawnEnter();
                break;
            case TIME_OF_DAY_STATE.day:
                if (dayEnter != null)
                    dayEnter();
                break;
            case TIME_OF_DAY_STATE.dusk:
                if (duskEnter != null)
                    duskEnter();
                break;
            case TIME_OF_DAY_STATE.night:
                if (nightEnter != null)
                    nightEnter();
                break;
        }

        currentTimeOfDayState = _next;
    }
}
