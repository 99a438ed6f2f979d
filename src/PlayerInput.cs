using UnityEngine;
using Jallara.Utilities;

/// <summary>
/// The shot: press, drag and release while the ball rests, and the ball is pulled back like a
/// slingshot, flying against the drag (with it when InvertControl is set). Input is taken only while
/// it is active and the game is not paused.
/// </summary>
public class PlayerInput : SingletonBehaviour<PlayerInput>
{
    /// <summary>
    /// Impulse per pixel of drag, so a 400 pixel drag gives 8.
    /// </summary>
    public float forcePerPixel = 0.02f;
    public float maxForce = 12f;
    /// <summary>
    /// Shorter drags are taps, not shots.
    /// </summary>
    public float minDrag = 20f;

    bool inputActive;
    bool dragging;
    Vector3 dragStart;

    public static bool CanTakeInput
    {
        get { return Instance.inputActive; }
    }

    public static void SetInputActive(bool _active)
    {
        Instance.inputActive = _active;
    }

    public static void Play()
    {
        SetInputActive(true);
    }

    public static void Stop()
    {
        SetInputActive(false);
    }

    void Update()
    {
        if (InputW.Instance.GetInputDown(0))
        {
            dragging = true;
            dragStart = Input.mousePosition;
        }
        if (dragging && InputW.Instance.GetInputUp(0))
        {
            dragging = false;
            Shoot(Input.mousePosition - dragStart);
        }
    }

    /// <summary>
    /// The first shot ends the tutorial and hides the hand.
    /// </summary>
    void Shoot(Vector3 _drag)
    {
        Ball ball = GameManager.BallObject;
        if (!inputActive || PauseButton.IsPaused || _drag.magnitude < minDrag || !ball.gameObject.activeInHierarchy || !ball.IsGrounded())
        {
            return;
        }

        Vector3 force = (GameSettingsManager.InvertControl ? _drag : -_drag) * forcePerPixel;
        if (force.magnitude > maxForce)
        {
            force = force.normalized * maxForce;
        }
        ball.AddForce(force, ForceMode2D.Impulse);

        GameSettingsManager.TutorialsDone = true;
        GameManager.Instance.hand.SetHandActive(false);
    }
}
