using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// A fresh start of the game for each test, the way the start program loads it, with the engine,
/// the saved prefs and the game's statics cleared; and the few moves the tests share.
/// </summary>
static class Play
{
    public static void Fresh(bool _tutorialsDone = false)
    {
        EngineHost.Clear();
        PlayerPrefs.DeleteAll();
        UnlockManager.UnlockDictionary.Clear();
        TimeOfDayManager.Pause = false;
        LocalizationManager.LoadLocalizedText(LANGUAGE.en);
        GameSettingsManager.TutorialsDone = _tutorialsDone;
        Host.Start();
        Host.Wait(2f);
    }

    /// <summary>
    /// A second start of the same saved game, as after quitting.
    /// </summary>
    public static void Restart()
    {
        EngineHost.Quit();
        EngineHost.Clear();
        UnlockManager.UnlockDictionary.Clear();
        Host.Start();
        Host.Wait(2f);
    }

    public static Ball Ball => GameManager.BallObject;

    public static T Find<T>(string _name) where T : Component
    {
        return UnityEngine.Object.FindObjectsOfType<T>(true).First(c => c.name.StartsWith(_name));
    }

    /// <summary>
    /// The README's shot: from the hole the ball rests in into the next one, where it scores and comes to rest.
    /// </summary>
    public static void Shoot()
    {
        int score = ScoreDisplay.CurrentScore;
        Host.Drag(-60, -475);
        Assert.True(Until(() => ScoreDisplay.CurrentScore > score && Ball.transform.position.Equals(GameManager.lastGoal.ballTarget.position), 5f));
    }

    /// <summary>
    /// The ball falls through the trigger below the camera.
    /// </summary>
    public static void Die()
    {
        BoxCollider2D bottom = CameraManager.Instance.bottomCollider;
        Drop(bottom.transform.position + (Vector3)bottom.offset);
        Host.Frames(3);
    }

    /// <summary>
    /// The ball, free and active, at a point, from where physics moves it.
    /// </summary>
    public static void Drop(Vector3 _at)
    {
        Ball.gameObject.SetActive(true);
        Ball.Unfreze();
        Ball.transform.position = _at;
    }

    public static bool Until(Func<bool> _done, float _seconds)
    {
        for (int i = 0; i < _seconds * 60 && !_done(); i++)
        {
            Host.Frames(1);
        }
        return _done();
    }

    /// <summary>
    /// The current challenge: type in the order hole, coin, bounce, stick, cloud.
    /// </summary>
    public static void Challenge(int _type, int _target)
    {
        PlayerPrefs.SetInt("ChallengeType", _type);
        PlayerPrefs.SetInt("ChallengeTarget", _target);
    }

    /// <summary>
    /// What the game logs while _act runs.
    /// </summary>
    public static string Log(Action _act)
    {
        TextWriter console = Console.Out;
        var log = new StringWriter();
        Console.SetOut(log);
        try
        {
            _act();
        }
        finally
        {
            Console.SetOut(console);
        }
        return log.ToString();
    }
}
