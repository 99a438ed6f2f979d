/*
 * Declares the contract for UI elements that animate in and out with coroutines, with a shared
 * active flag, a running-coroutine handle and a list of child animations.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AnimatedUI : MonoBehaviour {

    public List<AnimatedUI> subAnimations = new List<AnimatedUI>();

    public bool isActive = false;
    public bool inAndOut = false;

    public Coroutine animationCoroutine;

    public abstract void SetAnimationActive(bool _on);
    public abstract void AnimateIn();
    public abstract void AnimateOut();
    public abstract IEnumerator iAnimateIn();
    public abstract IEnumerator iAnimateOut();
	
}
