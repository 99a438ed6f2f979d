/*
 * Detects when the ball settles inside the hole and turns that into a goal, and also serves as the
 * start point the ball is launched from. Update fires the goal once the ball is inside the trigger
 * and grounded, then notifies GameManager and eases the ball into ballInHolePosition and on to
 * ballTarget. StartBall sets all three flags so a hole used as the start never counts as a goal,
 * and the ball leaving a launched hole plays the launch effect. Both paths raise the flag through
 * iMoveFlag, guarded so only one runs at a time.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using System.Collections;

[RequireComponent(typeof(Collider2D))]
public class Goal : MonoBehaviour {


    private bool startingHole = false;
    private bool ballLaunched = false;
    private bool isInHole = false;

    public GameObject fireworks;

    public Transform ballTarget;
    public Transform ballInHolePosition;
    public Transform flag;
    public Coroutine restBallPositionRoutine;

    private Coroutine moveFlagRoutine;

    private float goalOffset = 4.27f;
    private float flagFinalOffset = 0.65f;

    public void StartBall() {

        this.startingHole = true;
        this.ballLaunched = true;
        this.isInHole = true;

        PlayerInput.SetInputActive(true);

        GameManager.BallObject.transform.position = ballTarget.position;
        GameManager.BallObject.gameObject.SetActive(true);
        GameManager.BallObject.Freze();
        GetComponent<Collider2D>().isTrigger = false;

        if (moveFlagRoutine == null) moveFlagRoutine = StartCoroutine(iMoveFlag());
    }

    void OnTriggerEnter2D(Collider2D _coll) {
        Ball ball = _coll.gameObject.GetComponent<Ball>();

        if (ball != null) {
            isInHole = true;
        }
    }

    void OnTriggerExit2D(Collider2D _coll) {

        Ball ball = _coll.gameObject.GetComponent<Ball>();

        if (ball != null) {

            isInHole = false;

            if (ballLaunched) {
                LaunchBallEffect();
                GetComponent<Collider2D>().isTrigger = false;
            }
        }
    }

    void Update() {
        // Setting ballLaunched first makes this fire only once, and startingHole keeps the start
        // hole from ever scoring.
        if (!ballLaunched && isInHole && !startingHole && GameManager.BallObject.IsGrounded()) {

            ballLaunched = true;

            AudioManager.PlayInHoleEffect();

            fireworks.SetActive(true);
            GameManager.GoalMade(this);

            restBallPositionRoutine = StartCoroutine(RestBallPosition());
        }
    }

    IEnumerator RestBallPosition() {

        GameManager.BallObject.Freze();

        float f = 0f;
        while (f < 1f) {
            // Speed 3 makes each phase last about a third of a second; lerping from the current
            // position with a rising f makes the ball close in faster each frame.
            f += Time.deltaTime * 3;
            GameManager.BallObject.transform.position = Vector3.Lerp(GameManager.BallObject.transform.position, ballInHolePosition.position, f);

            yield return null;
        }

        f = 0f;
        while (f < 1f) {
            f += Time.deltaTime * 3;
            GameManager.BallObject.transform.position = Vector3.Lerp(GameManager.BallObject.transform.position, ballTarget.position, f);

            yield return null;
        }

        GameManager.BallObject.transform.position = ballTarget.position;
    }

    public void LaunchBallEffect() {
        fireworks.SetActive(true);

        AudioManager.PlayLaunchEffect();

        if (moveFlagRoutine == null) moveFlagRoutine = StartCoroutine(iMoveFlag());
    }

    IEnumerator iMoveFlag() {
        float t = 0;
        while (t < 1f) {
            yield return null;
            // t grows at twice frame time, so the flag reaches flagFinalOffset in about half a
            // second; clearing moveFlagRoutine afterwards lets a later call run it again.
            t += Time.deltaTime * 2;
            flag.localPosition = flag.localPosition.SetY(Mathf.Lerp(flag.localPosition.y, flagFinalOffset, t));
        }

        yield return null;

        flag.localPosition = new Vector3(flag.localPosition.x, flagFinalOffset, flag.localPosition.z);
        moveFlagRoutine = null;
    }

    IEnumerator PlayEnd() {

        PlayerInput.SetInputActive(false);

        yield return new WaitForSeconds(2.5f);

        SceneManager.LoadScene("ResetScene");

    }
}
