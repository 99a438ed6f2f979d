/*
 * Shows the challenge prompt with a background tint and a skip option, and routes a tap on the
 * background either to unlocking the challenge or to the death menu.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;
using System.Collections;

public class ChallengeMenu : SingletonBehaviour<ChallengeMenu> {

	public bool isActive;

	public AnimatedUI challengeAnimation;
	public AnimatedUI skipAnimation;
	public AnimatedUI backgroundTint;
	public Button backgroundButton;

	private Coroutine yieldForAnimationCoroutine;

	public void Play()
	{
		isActive = true;
		backgroundTint.AnimateIn();

		challengeAnimation.AnimateIn();
		skipAnimation.AnimateIn();

		yieldForAnimationCoroutine = StartCoroutine(YieldForChanllengeAnimation());
	}

	public void Stop()
	{
		isActive = false;
		
		if (yieldForAnimationCoroutine != null)
			StopCoroutine(yieldForAnimationCoroutine);
		// Stopping the wait keeps the button from being re-enabled after Stop.
		backgroundButton.interactable = false;
		skipAnimation.AnimateOut();
		challengeAnimation.AnimateOut();
	}

	private IEnumerator YieldForChanllengeAnimation()
	{
		float animationTime = 0.75f;
		float t = 0;

		//fade in
		while (t < animationTime) {
			t += TimeManager.unscaledDeltaTime;
			// The background button stays non-interactable until 0.75 seconds of unscaled time
			// pass, so a tap during the fade-in is ignored; yielding a number just waits one
			// frame.
			yield return TimeManager.unscaledDeltaTime;
		}

		backgroundButton.interactable = true;

		yieldForAnimationCoroutine = null;
	}

	public void BackgroundButton()
	{
		if (!GameManager.CanPressButton())
			return;

		GameManager.ButtonPressed(BUTTON_SOUND.forward);
		
		if (ChallengeManager.RerequirementsMet())
		{
			ChallengeManager.UnlockChallenge();
		}else{
			MainMenu.Instance.GoToDeathMenu();
		}
	}
}
