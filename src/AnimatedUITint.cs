/*
 * Fades an Image's alpha between the serialized off and on values while keeping its RGB, and
 * switches the GameObject on or off to match. AnimateIn and AnimateOut stop any running coroutine,
 * start the matching one after an optional unscaled delay, and forward the call to each
 * sub-animation. SetAnimationActive snaps to the end state without animating, and SetAnimationTime
 * scrubs the alpha directly.
 */
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;
using System.Collections;


public class AnimatedUITint : AnimatedUI {

	private Image _image;
	
	[SerializeField]
	private float off;
	[SerializeField]
	private float on = 0.5f;

	public float inDelay;
	public float outDelay;
	private float animationTime = 2f;

	private Image image
	{
		get
		{
			if (_image == null)
			{
				_image = this.gameObject.GetComponent<Image>();
			}
			return _image;
		}
	}
	
	void Awake()
	{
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
			image.color = new Color(image.color.r, image.color.g, image.color.b, off);
			this.gameObject.SetActive(false);
		}else{
			image.color = new Color(image.color.r, image.color.g, image.color.b, on);
			this.gameObject.SetActive(true);
		}
	}

	public override void AnimateIn() {

		if (isActive)
			return;
		
		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);
		
		// Resetting alpha to off before activating makes each fade-in start from the hidden value,
		// even if an earlier fade-out was cut short.
		image.color = new Color(image.color.r, image.color.g, image.color.b, off);
		// The object is activated first because a coroutine cannot be started on an inactive
		// GameObject.
		this.gameObject.SetActive(true);
		animationCoroutine = StartCoroutine(iAnimateIn());
		foreach (AnimatedUI sub in subAnimations)
			sub.AnimateIn();
	}

	public override IEnumerator iAnimateIn() {

		isActive = true;

		float t = 0;

		while (t < inDelay)
		{
			yield return null;
			t += TimeManager.unscaledDeltaTime;
		}

		t = 0;

		while (t < animationTime) {
			yield return null;
			t += TimeManager.unscaledDeltaTime;
			// Each step blends from the current alpha rather than from off, so the fade eases out.
			// With animationTime 2, at t = 1 the factor is 0.5 and alpha covers half the remaining
			// distance; the factor reaches 1 at t = 2.
			image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(image.color.a, on, t.Remap(0,animationTime, 0,1)));
		}

		image.color = new Color(image.color.r, image.color.g, image.color.b, on);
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

		t = 0;

		while (t < animationTime) {
			yield return null;
			t += TimeManager.unscaledDeltaTime;
			image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(image.color.a, off, t.Remap(0,animationTime, 0,1)));
		}

		image.color = new Color(image.color.r, image.color.g, image.color.b, off);
		
		yield return null;
		
		gameObject.SetActive(false);
		
	}

	public void SetAnimationTime(float _f)
	{
		if (_f > 0)
		{
			gameObject.SetActive(true);
		}else{
			gameObject.SetActive(false);
		}

		// Mathf.Lerp clamps _f, so values above 1, such as the 1.5-scaled values the ball titles
		// pass in, still give the on alpha; an _f of 0 or less also hides the object.
		image.color = new Color(image.color.r, image.color.g, image.color.b, Mathf.Lerp(off, on, _f));
	}

	void OnDisable()
	{
		image.color = new Color(image.color.r, image.color.g, image.color.b, off);

		if (animationCoroutine != null)
			StopCoroutine(animationCoroutine);
	}
}
