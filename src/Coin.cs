/*
 * Collects a coin once: PickUp plays a sound, spawns a score popup at the ball, adds coinValue to
 * the coin display, swaps in the pick-up sprite and starts iPickUp, which drives scale and spin
 * from two curves for about one second and ends at zero scale.
 */
using System.Collections;
using UnityEngine;

public class Coin : MonoBehaviour {
    public Sprite pickUpSprite;
    public GameObject particle;
    public AnimationCurve scaleCurve;
    public AnimationCurve rotationCurve;
    public Color textColor;
    public ScorePopup popupPrefab;

    public int coinValue = 1;
    private bool pickedUp;

    private Vector3 scorePopUpOffset = new Vector3(0, 0, -9.5f);

    public void PickUp() {

        // The pickedUp flag makes repeat calls do nothing, so each coin scores and shows its popup
        // only once.
        if (pickedUp) return;

        AudioManager.PlayCoinEffect();

        ScorePopup scorePopup = Instantiate(popupPrefab, GameManager.BallObject.transform.position + scorePopUpOffset, Quaternion.identity);
        scorePopup.SetText(coinValue.ToString());
        scorePopup.SetColor(textColor);
        scorePopup.SetAnimationSpeed(2f);

        pickedUp = true;

        GetComponent<CircleCollider2D>().enabled = false;
        // The count grows by coinValue, the amount the popup shows.
        CoinDisplay.AddCoin(coinValue, true);
        GetComponent<SpriteRenderer>().color = Color.white;
        GetComponent<SpriteRenderer>().sprite = pickUpSprite;
        StartCoroutine(iPickUp());
    }

    IEnumerator iPickUp() {

        float f = 0f;

        while (f < 1f) {

            f += Time.deltaTime;

            float scale = scaleCurve.Evaluate(f);
            transform.localScale = new Vector3(scale, scale, 1);

            // A curve value counts full turns about z, negated; a value of 0.25 gives -90 degrees.
            transform.rotation = Quaternion.Euler(0, 0, -rotationCurve.Evaluate(f) * 360);

            yield return null;
        }

        // Make sure the scale is back to zero
        transform.localScale = new Vector3(0, 0, 1);
        transform.rotation = Quaternion.Euler(0, 0, -rotationCurve.Evaluate(1f) * 360);
    }

}
