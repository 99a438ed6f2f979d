/*
 * Plays a legacy Animation state by advancing it manually with unscaled time, so it runs
 * regardless of time scale. Play picks a state by name and resets it. Update then moves the
 * state's normalized time forward and, at the end, restarts Loop states or calls the completion
 * handler. Nothing advances until Play is called, either directly or on Start when playOnStart is
 * set.
 */
using UnityEngine;

public class TimeScaleIndependentAnimation : MonoBehaviour
{
    public bool playOnStart;
    public string playOnStartStateName;

    private AnimationState currentState;
    private System.Action currentCompletionHandler;
    private float elapsedTime = 0;
    private bool playing = false;

    private void Start()
    {
        if (playOnStart)
        {
            Play(playOnStartStateName);
        }
    }

    protected void Update()
    {
        if (playing)
        {
            elapsedTime += TimeManager.unscaledDeltaTime;
            // For example, a 2 s clip after 0.5 s gets a normalized time of 0.25.
            currentState.normalizedTime = elapsedTime / currentState.length;

            if (elapsedTime >= currentState.length)
            {
                playing = false;
                if (currentState.wrapMode == WrapMode.Loop)
                {
                    // The restart passes no handler, so a looping state clears its completion
                    // handler and never invokes it.
                    Play(currentState.name);
                }
                else if (currentCompletionHandler != null)
                {
                    currentCompletionHandler();
                }
            }
        }
    }

    public void Play(string stateName, System.Action completionHandler = null)
    {
        elapsedTime = 0;
        // Requires an Animation component on this object with a state of that name.
        currentState = GetComponent<Animation>()[stateName];
        currentState.normalizedTime = 0;
        currentState.enabled = true;
        currentState.weight = 1;
        currentCompletionHandler = completionHandler;
        playing = true;
    }
}
