/*
 * Reports ChallengeManager.Cloud once, the first time a Ball collides with this object. Later
 * collisions do nothing.
 */
using UnityEngine;

public class CloudTrigger : MonoBehaviour {

	private bool hasTracked;
	void OnCollisionEnter2D (Collision2D _coll)
	{
		Ball bCheck = _coll.gameObject.GetComponent<Ball>();
		if (bCheck != null)
		{
			if(!hasTracked)
			{
				hasTracked = true;
				ChallengeManager.Cloud();
			}
		}
	}
}
