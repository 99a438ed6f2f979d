/*
 * Shows and hides a UI object by scaling it between the off and on vectors over animationTime
 * seconds, after an optional in or out delay counted with TimeManager.unscaledDeltaTime. AnimateIn
 * activates the object at the off scale and starts iAnimateIn. AnimateOut starts iAnimateOut,
 * which shrinks the object and then deactivates it. Both pass the call on to every sub-animation.
 * animationCoroutine holds the one running animation, so a new call stops the old one first.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class AnimatedUIScale : AnimatedUI {

    /// <summary>
    /// The default off scale flattens x and y to zero and keeps z at 1.
    /// </summary>
    [SerializeField]
    Vector3 off = new Vector3(0, 0, 1);
    [SerializeField]
    Vector3 on = Vector3.one;

    float animationTime = 2f;

    public float inDelay;
    public float outDelay;

    private void Awake()
    {
        // Applies the starting isActive state at once, snapping scale and activation with no
        // animation.
        SetAnimationActive(isActive);
    }

    public override void SetAnimationActive(bool _on)
    {
        foreach (AnimatedUI aui in subAnimations)
        {
            aui.SetAnimationActive(isActive);
        }

        if (!_on)
        {
            transform.localScale = off;
            gameObject.SetActive(false);
        }
        else
        {
            transform.localScale = on;
            gameObject.SetActive(true);
        }
    }

    public override void AnimateIn()
    {
        // isActive is set as the in-animation starts, so an out can interrupt it.
        if (isActive)
            return;

        // Stops any running in or out animation so two coroutines never drive localScale at once.
        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);

        // Starting from the off scale makes the in-animation always grow from fully collapsed,
        // even if an out-animation was cut off partway.
        transform.localScale = off;
        gameObject.SetActive(true);
        animationCoroutine = StartCoroutine(iAnimateIn());

        foreach (AnimatedUI aui in subAnimations)
        {
            aui.AnimateIn();
        }

        

    }

    public override IEnumerator iAnimateIn()
    {
        isActive = true;
        float t = 0;
        while (t < inDelay)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
        }
        t = 0;
        while (t < animationTime)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            // Each frame lerps from the current scale toward the target by the elapsed fraction,
            // so motion is quick early and reaches the target when the fraction hits 1; for
            // example, at a fraction of 0.5 the scale covers half of the remaining gap.
            transform.localScale = Vector3.Lerp(transform.localScale, on, t.Remap(0, animationTime, 0, 1));
        }

        transform.localScale = on;
    }

    public override void AnimateOut()
    {
        if (!isActive)
            return;

        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);

        // Unity cannot start a coroutine on an inactive object, so the out-animation only runs
        // while the object is active in the hierarchy.
        if (gameObject.activeInHierarchy)
            animationCoroutine = StartCoroutine(iAnimateOut());

        foreach (AnimatedUI aui in subAnimations)
        {
            aui.AnimateOut();
        }
        
    }

    public override IEnumerator iAnimateOut()
    {
        isActive = false;

        float t = 0;
        while (t < outDelay)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
        }

        t = 0;
        while (t < animationTime)
        {
            yield return null;
            t += TimeManager.unscaledDeltaTime;
            transform.localScale = Vector3.Lerp(transform.localScale, off, t.Remap(0, animationTime, 0, 1));
        }
        transform.localScale = off;

        yield return null;
        gameObject.SetActive(false);
        
    }

    /// <summary>
    /// Sets the scale directly from a 0..1 fraction with no coroutine; for example, 0.5 gives (0.5,
    /// 0.5, 1) with the default vectors, and any value of 0 or less hides the object.
    /// </summary>
    public void SetAnimationTime(float _f)
    {
        if (_f > 0)
            gameObject.SetActive(true);
        else
            gameObject.SetActive(false);

        transform.localScale = Vector3.Lerp(off, on, _f);
    }

    /// <summary>
    /// Runs on every deactivation, including the one at the end of iAnimateOut, so the next
    /// activation starts collapsed.
    /// </summary>
    private void OnDisable()
    {
        transform.localScale = off;
        if (animationCoroutine != null)
            StopCoroutine(animationCoroutine);
    }
}
