/*
 * Drives a physics ball in a 2D scene: hits arrive through AddForce, hard collisions spawn a
 * tinted dirt decal and a global shader pulse, and trigger zones either end the run, collect coins
 * or make the ball stick. Sticking parents the ball under the sticky object, zeroes gravity and
 * lets FixedUpdate damp it toward a slow downward drift. Leaving a Sticky zone or the next hit
 * releases it. Freze and Unfreze switch the body between kinematic and simulated, and both reset
 * the sticking flags. Face sprites change through one stored coroutine, so a newer face request
 * replaces the older one.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using Jallara.Utilities;

[RequireComponent(typeof(Rigidbody2D))]
public class Ball : MonoBehaviour
{
	public string ballName = string.Empty;
	public string storeID = "com.priberia.golfcity.ball.";
	public string localizationKey = string.Empty;
    public GameObject dirtImpact;
    public SpriteRenderer[] ballImages;
    public AudioClip hitClip;
	private Scene startScene;
	public GameObject background;
	[SerializeField] private bool stuck;
    [SerializeField] private bool canStick = true;
    [SerializeField] private int numOfSticks;
	/// <summary>
	/// Added after each stuck physics step's damping. With the 0.88 factor, vertical speed settles
	/// where v = 0.88v - 0.025, about -0.21.
	/// </summary>
	private float stickGravity = -0.025f;
	/// <summary>
	/// Cleared for 0.25 s by iHitDelay after each hit, so repeat contacts in that window spawn no
	/// extra decals or sounds.
	/// </summary>
	private bool canHit = true; // Just for our collision effects

	private Rigidbody2D rig;
	/// <summary>
	/// Lazily caches the body. RequireComponent ensures a Rigidbody2D exists on this object.
	/// </summary>
	Rigidbody2D Rig
	{
		get { if (rig == null) rig = GetComponent<Rigidbody2D>(); return rig; }
	}

	private CircleCollider2D circleCollider;
	CircleCollider2D CircleCollider
	{
		get { if (circleCollider == null) circleCollider = GetComponent<CircleCollider2D>(); return circleCollider; }
	}

    public enum BALL_FACE
    {
        normal = 0,
        hit = 1,
        swing = 2
    }
    private Coroutine ballFaceCoroutine; // A place to store if the balls face is in an update state

	void Awake()
	{
		// Kept so AddForce can move the ball back to this scene after being parented under a
		// sticky object.
		startScene = gameObject.scene;
		canHit = true;
	}

	void FixedUpdate()
	{
		if (stuck)
		{
			// Runs every physics step while stuck, so speed decays geometrically: after 10 steps
			// it is 0.88^10, about 0.28 of its start, before the drift is added.
			Rig.velocity *= 0.88f;
			Rig.angularVelocity *= 0.98f;
			Rig.velocity += new Vector2(0f, stickGravity);
		}
	}

	/// <summary>
	/// The pending coroutine is stopped first so its delayed reset to normal cannot cut a newer
	/// face short.
	/// </summary>
	public void SetBallFace(BALL_FACE _face, float _time)
	{
		if (ballFaceCoroutine != null)
		{
			StopCoroutine(ballFaceCoroutine);
		}

		ballFaceCoroutine = StartCoroutine(iSetBallFace(_face, _time));
	}

	private IEnumerator iSetBallFace(BALL_FACE _face, float _time)
	{
		UpdateBallFace(_face);
		yield return new WaitForSeconds(_time);
		UpdateBallFace(BALL_FACE.normal);
		ballFaceCoroutine = null;
	}

	private void UpdateBallFace(BALL_FACE _face)
	{
		int index = (int)_face; // We just cast the incoming enum to its base int value

		// Values past the end of the sprite array fall back to the first sprite. For example,
		// swing (2) with only two images shows index 0. An empty array activates nothing.
		if (index >= ballImages.Length)
			index = 0;

		for (int i = 0; i < ballImages.Length; i++)
		{
			if (i == index)
			{
				ballImages[i].gameObject.SetActive(true);
			}
			else
			{
				ballImages[i].gameObject.SetActive(false);
			}
		}
	}

	public bool IsGrounded()
	{
		// Starts at the circle's lowest point and probes 0.25 units down, the same ray
		// OnDrawGizmosSelected draws.
		var pos = new Vector2(transform.position.x, transform.position.y - CircleCollider.radius);
		RaycastHit2D hit = Physics2D.Raycast(pos, Vector2.down, 0.25f);
		if (hit.collider != null) // Check if we've hit another object
		{
			if (hit.collider != CircleCollider) // Check if that object is NOT us, or our own collider
			{
				if (Rig.velocity.magnitude < 0.4f) // if we are below a threshold
				{
					return true;
				}
			}

			// Without a slow contact below, the ball still counts as grounded while it is stuck.
			return stuck;
		}
		return stuck;
	}

	public bool IsActive()
	{
		return !Rig.isKinematic;
	}

	public Vector3 GetVelocity()
	{
		return Rig.velocity;
	}

	/// <summary>
	/// A stuck ball is detached and returned to its start scene first. Unfreze then clears the
	/// sticking flags and restores gravity. Only after that is the force applied, so it acts on a
	/// simulated body.
	/// </summary>
	public void AddForce(Vector3 _vec, ForceMode2D _mode)
	{
		MainMenu.BallHit();
		CameraManager.Instance.HitEffect();
		if (stuck)
		{
			transform.SetParent(null); // Move it while it can still unstuck itself
			SceneManager.MoveGameObjectToScene(gameObject, startScene);
			StartCoroutine(UnStick());
		}
		Unfreze();
		Rig.AddForce(_vec, _mode);
		StartCoroutine(iHitEffect(transform.position));
		StartCoroutine(iHitDelay());
	}

	void OnCollisionEnter2D(Collision2D _coll)
	{
		if (!canHit)
			return;

		// Only contacts faster than 1.5 produce sound, decal and face change. Softer ones are
		// ignored.
		if (_coll.relativeVelocity.magnitude > 1.5f)
		{
			AudioManager.PlayBounceEffect();
            Vector2 pos = _coll.contacts[0].point;
			var effect = Instantiate(dirtImpact, new Vector3(pos.x, pos.y, -5f), Quaternion.identity); // Spawn decal
			Renderer rend = effect.GetComponent<Renderer>();
			rend.material = new Material(rend.sharedMaterial); // Make sure we don't edit the sharedMat (which will destroy a particle effect)
			Renderer platform = _coll.gameObject.GetComponent<Renderer>();

			if (platform != null)
			{
				// The decal takes the platform's "_Color" as its tint. A target without a Renderer
				// leaves the decal's own tint.
				Color platformColor = platform.sharedMaterial.GetColor("_Color");
				rend.material.SetColor("_TintColor", platformColor);
			}
			StartCoroutine(iHitEffect(pos));
			StartCoroutine(iHitDelay());
		}
	}

	private IEnumerator iHitDelay()
	{
		canHit = false;
		yield return new WaitForSeconds(0.25f);
		canHit = true;
	}

	/// <summary>
	/// Publishes the hit point and a GameManager.BounceCurve magnitude as global shader values. At
	/// 2.75 per second, the curve runs for about 0.36 s before the magnitude returns to 0.
	/// </summary>
	private IEnumerator iHitEffect(Vector2 _hitPosition)
	{
		SetBallFace(BALL_FACE.hit, 0.5f);
		Shader.SetGlobalVector("_HitPosition", new Vector4(_hitPosition.x, _hitPosition.y, 0, 0));
		float val = 0;
		float t = 0.0f;
		while (t < 1.0f)
		{
			t += Time.deltaTime * 2.75f;
			val = GameManager.BounceCurve.Evaluate(t);
			Shader.SetGlobalFloat("_HitMagnitude", val);

			yield return null;
		}

		Shader.SetGlobalFloat("_HitMagnitude", 0);
	}

	void OnTriggerEnter2D(Collider2D _coll)
	{
		// Freezes and hides the ball, then spawns death particles under it. They are unparented at
		// once so they are not left under the inactive ball.
		if (_coll.gameObject.tag == "OutOfBounds")
		{
			Freze();
			gameObject.SetActive(false);
			CameraManager.Instance.HitEffect();
			GameObject death = Instantiate(GameManager.Instance.BallDeathParticlePrefab, new Vector3(transform.position.x, transform.position.y, -6f), Quaternion.identity, transform);
			death.transform.SetParent(null);
            AudioManager.PlayDeathEffect();
			GameManager.GameFailed(); // Notify the CameraManager and GameManager
			return;
		}

		// Check if this is a coin (that might also be a "sticky" type object, so we need
		// to do this check first
		Coin coin = _coll.GetComponent<Coin>();
		if (coin != null)
		{
			coin.PickUp();
		}

		// Stick clears canStick, so an already stuck ball ignores further sticky zones. Sticky
		// keeps a quarter of the velocity, while StickyBall scales it by 1.2.
		if (_coll.gameObject.tag == "Sticky" && canStick)
        {
            Stick (_coll.gameObject.transform, 0.25f);
        }

		if (_coll.gameObject.tag == "StickyBall" && canStick)
        {
            Stick (_coll.gameObject.transform, 1.2f);
        }
	}

	void OnTriggerExit2D(Collider2D _coll)
	{
		// Only plain Sticky zones release on exit. Leaving a StickyBall target does not unstick.
		if (_coll.gameObject.tag == "Sticky")
        {
			StartCoroutine(UnStick());
            Unfreze();
			return;
        }
	}

	public void Stick(Transform _parent, float _drag)
	{
        stuck = true;
		canStick = false;
		Rig.gravityScale = 0;
		Rig.velocity *= _drag;
		transform.SetParent(_parent);

		// ChallengeManager.Stick is reported only the first time a given StickyStuff object is
		// stuck to.
		StickyStuff ss = _parent.GetComponent<StickyStuff>();
			if (ss != null)
			{
				if (!ss.hasStuckOnce)
				ChallengeManager.Stick();
				ss.hasStuckOnce = true;
		}
	}

	/// <summary>
	/// Makes the body kinematic, which IsActive then reports as inactive. Clearing stuck also stops
	/// FixedUpdate's damping.
	/// </summary>
	public void Freze()
	{
		Rig.velocity = Vector3.zero;
		Rig.angularVelocity = 0;
		Rig.gravityScale = 0;
		Rig.isKinematic = true;
		stuck = false;
		canStick = true;
	}

	public void Unfreze()
	{
        stuck = false;
        canStick = true;
		Rig.gravityScale = 1;
		Rig.isKinematic = false;
	}

    private IEnumerator UnStick()
    {
        stuck = false;
        yield return new WaitForSeconds(0.08f);
        canStick = true;
    }

	void OnDrawGizmosSelected()
	{
		Gizmos.color = new Color(1, 0, 0, 1);
		var pos = new Vector2(transform.position.x, transform.position.y - CircleCollider.radius);
		Gizmos.DrawRay(pos, Vector2.down * 0.25f);
	}
}
