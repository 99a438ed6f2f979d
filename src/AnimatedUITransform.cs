/*
 * Slides a UI element by its local position. On the way in it jumps to an offset position and
 * eases back to where it sat at Awake; on the way out it eases toward a second offset and then
 * deactivates. Timing, sub-animation forwarding and the isActive guards follow the same pattern as
 * the tint animation, with a swipe sound played after each delay.
 */
using UnityEngine;
using System.Collections;
using Jallara.Utilities;

public class AnimatedUITransform : AnimatedUI {

	public float inDelay;
	public float outDelay;

	private Vector3 targetPosition;
	private Vector3 targetPosition2;
	private Vector3 startPosition;

	public Vector3 targetOffset = Vector3.zero;
	public Vector3 targetOffset2 = Vector3.zero;
	private float animationTime = 0.35f;

	void Awake()
	{
		startPosition = transform.localPosition;
		targetPosition = transform.localPosition + targetOffset;
		targetPosition2 = transform.localPosition + targetOffset2;
		// A delay of exactly zero is replaced by a default, so a zero delay cannot be configured
		// from the inspector.
		if (inDelay == 0)
			inDelay = 0.15f;
		if (outDelay == 0)
			outDelay = 0.1f;
		SetAnimationActive(isActive);	
	}

	public override void SetAnimationActive(bool _on)
	{
		foreach (AnimatedUI sub in subAnimations)
		{
			sub.SetAnimationActive(isActive);
		}

		if (!_on)
		{
			transform.localPosition = targetPosition;
			this.gameObject.SetActive(false);
		}else{
			this.gameObject.SetActive(true);
		}
	}

	public override void AnimateIn() {

		if (isActive)
			return;
		
		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		
		this.gameObject.SetActive(true);
		animationCoroutine = StartCoroutine(iAnimateIn());
		foreach (AnimatedUI sub in subAnimations)
			sub.AnimateIn();
	}

	public override IEnumerator iAnimateIn() {

		isActive = true;

		transform.localPosition = targetPosition;

		float t = 0;

		while (t < inDelay)
		{
			yield return null;
			t += TimeManager.unscaledDeltaTime;
		}

		AudioManager.PlaySwipe01Effect();

		t = 0;
		while (t < animationTime) {
			yield return null;
			t += TimeManager.unscaledDeltaTime;
			// Blends from the current position, so the slide eases out over 0.35 seconds.
			transform.localPosition = Vector3.Lerp(transform.localPosition, startPosition, t.Remap(0,animationTime, 0,1));
		}

		transform.localPosition = startPosition;
		if(inAndOut)
		{
			yield return null;
			// With inAndOut set, the element leaves again one frame after arriving.
			AnimateOut();
		}
	}

	public override void AnimateOut() {

		if (!isActive)
			return;

		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);

		if (this.gameObject.activeInHierarchy)
			animationCoroutine = StartCoroutine(iAnimateOut());

		foreach (AnimatedUI sub in subAnimations)
			sub.AnimateOut();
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

		AudioManager.PlaySwipe02Effect();

		t = 0;
		while (t < animationTime) {
			yield return null;
			t += TimeManager.unscaledDeltaTime;
			transform.localPosition = Vector3.Lerp(transform.localPosition, targetPosition2, t.Remap(0,animationTime, 0,1));
		}

		// Snapping to targetPosition rather than targetPosition2 leaves the hidden element where
		// the next iAnimateIn starts.
		transform.localPosition = targetPosition;
		
		gameObject.SetActive(false);
	}

	
}
