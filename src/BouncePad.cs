/*
 * Relaunches any Ball that hits the pad with a fixed impulse, while a coroutine dips the pad
 * graphic along a curve. The bouncing flag ignores further hits until that animation ends. The
 * challenge is reported only on the pad's first bounce.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class BouncePad : MonoBehaviour
{
	public GameObject pad;
	public AudioClip clip;

	public AnimationCurve bounceCurve;

	private bool bouncing;
	private bool hasTracked;

	IEnumerator iBounce()
	{
		if (!hasTracked)
		{
			hasTracked = true;
			ChallengeManager.Bounce();
		}
		CameraManager.Instance.HitEffect();

		bouncing = true;
		float t = 0.0f;
		while (t < 1.0f)
		{
			t += Time.deltaTime * 3.5f;
			float bounceValue = bounceCurve.Evaluate(t);
			pad.transform.localPosition = new Vector3(0, -bounceValue.Remap(0, 1, 0, 0.08F), 0);
			yield return null;
		}
		pad.transform.localPosition = Vector3.zero;
		bouncing = false;
	}

	void OnCollisionEnter2D(Collision2D _coll)
	{
		Ball bCheck = _coll.gameObject.GetComponent<Ball>();
		if (bCheck != null && !bouncing)
		{
			// Reflects the incoming direction about the pad's forward axis, adds 1.5 times its up
			// axis and normalizes. Freze runs first so earlier momentum does not add to the
			// 11-unit impulse.
			Vector3 dir = (Vector3.Reflect(bCheck.GetVelocity().normalized, transform.forward) + (transform.up * 1.5f)).normalized;
			Debug.DrawRay(_coll.contacts[0].point, dir, Color.red, 5f);
			bCheck.Freze();
			bCheck.AddForce(dir * 11f, ForceMode2D.Impulse);
			AudioManager.PlayBouncePadEffect();
			StartCoroutine(iBounce());
		}
	}
}
