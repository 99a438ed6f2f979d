/*
 * Represents one ball in the selection carousel. It carries the ball's storeID, name and price,
 * registers the ball with UnlockManager, and fades its title and buy/select buttons by the
 * centring factor BallSelectMenu passes in. Pressing its button either selects an unlocked ball or
 * posts a purchase notification whose callback unlocks it. Selection plays a short pop that swaps
 * the first two ball images.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;

public class BallUIObject : MonoBehaviour {
	
	public string storeID;
	public string ballName;

	public GameObject lockObject;
	public string localizationKey;
	public Text titleText;
	public CanvasGroup titleGroup;
	public AnimatedUIScale titleScale;
	public Shadow textShadow;
	public Outline textOutline;
	public Color shadowColor;
	public Color outlineColor;
	public Color effectOffColor;

	public int ballIndex;

	public CanvasGroup buttonGroup;
	public Shadow buttonShadow;
	public Outline buttonOutline;
	public Shadow buttonTextShadow;
	public Outline buttonTextOutline;
	public CanvasGroup buttonOnBall;
	public GameObject lockedButtonObjects;
	public GameObject unlockedButtonObjects;

	public Image backgroundObject;
	public GameObject ballBackgroundObject;
	public Transform ballTransform;
	public AnimationCurve ballScaleAnimationCurve;
	public bool unlocked;

	public Text priceText;
	private string price;

	private Coroutine SelectCoroutine;

	//ball things
	public List<GameObject> ballImages = new List<GameObject>();
	public float ballStartScale = 1;


	public void SetUnlock(string _key, bool _value)
	{
		unlocked = _value;
		// Expects an UnlockManager entry for _key, as SetUp registers one. The entry is rebuilt
		// keeping its storeID, index and name, with the new unlocked value.
		UnlockData _data = UnlockManager.GetUnlockData (_key);
		UnlockManager.UpdateUnlockData (_key, new UnlockData (_data.storeID, _value, _data.index, _data.name, UNLOCK_TYPE.ball));
	}

	public void SetUp(Ball _b, GameObject _lockObject)
	{
		storeID = _b.storeID;
		ballName = LocalizationManager.GetLocalizedValue(_b.localizationKey);

		titleText.gameObject.AddComponent<LocalizedText>().key = _b.localizationKey;
		titleText.text = _b.ballName;

		lockObject = _lockObject;
		lockObject.SetActive(false);

		localizationKey = _b.localizationKey;
		ballTransform = _b.transform;
		
		// Each ball is registered as locked; the real state arrives later through SetUnlock.
		UnlockManager.AddUnlock (_b.storeID, new UnlockData (_b.storeID, false, 0, _b.ballName, UNLOCK_TYPE.ball));
	}

	public void UpdateMetaData(string _price, string _localizationKey)
	{
		string localizedString = LocalizationManager.GetLocalizedValue(_localizationKey);

		// Empty strings leave the current title or price unchanged, so missing data does not blank
		// the text.
		if(localizedString != string.Empty)
		{
			ballName = localizedString;
			titleText.text = localizedString;
		}
		if(_price != string.Empty)
		{
			price = _price;
			priceText.text = _price;
		}
	}

	public void AnimateTitle(float _f)
	{
		// Scaling by 1.5 makes the fade complete at two thirds of the centring factor. Color.Lerp
		// clamps its factor, so the colours hold at full above that.
		_f *= 1.5f;
		if(unlocked)
		{
			lockedButtonObjects.SetActive(false);
			unlockedButtonObjects.SetActive(true);
		}
		else
		{
			lockedButtonObjects.SetActive(true);
			unlockedButtonObjects.SetActive(false);
		}

		//buttons
		buttonGroup.alpha = _f;
		buttonShadow.effectColor = Color.Lerp(effectOffColor, shadowColor, _f);
		buttonOutline.effectColor = Color.Lerp(effectOffColor, outlineColor, _f);
		buttonTextShadow.effectColor = Color.Lerp(effectOffColor, shadowColor, _f);
		buttonTextOutline.effectColor = Color.Lerp(effectOffColor, outlineColor, _f);
		buttonGroup.gameObject.SetActive(true);
		// Buttons take input only once _f exceeds 1, that is, when the entry is within a sixth of
		// a slot of the centre. A pointMod of 0.7 gives 1.05 and enables them; 0.6 gives 0.9 and
		// does not.
		if(_f > 1.0f)
		{
			buttonGroup.blocksRaycasts = true;
			buttonGroup.interactable = true;

			buttonOnBall.blocksRaycasts = true;
			buttonOnBall.interactable = true;
		}
		else
		{
			buttonGroup.blocksRaycasts = false;
			buttonGroup.interactable = false;

			buttonOnBall.blocksRaycasts = false;
			buttonOnBall.interactable = false;			
		}

		//titles
		titleGroup.alpha = _f;
		textShadow.effectColor = Color.Lerp(effectOffColor, shadowColor, _f);
		textOutline.effectColor = Color.Lerp(effectOffColor, outlineColor, _f);
		titleScale.SetAnimationTime(_f);
		
	}

	public void PurchaseButton()
	{
		if(UnlockManager.GetUnlockState(storeID))
		{
			BallSelectMenu.Instance.SelectBall(ballIndex);
		}
		else
		{
			// A locked ball opens a purchase message with its localized name and cached price;
			// BallButtonCallback unlocks it when the message invokes it.
			NotificationManager.AddMessage(new NotificationContent(MESSAGE_TYPE.purchase, LocalizationManager.GetLocalizedValue(localizationKey), storeID, UNLOCK_TYPE.ball, price, BallButtonCallback));
		}
	}

	private void BallButtonCallback()
	{
		UnlockManager.Unlock(storeID, true, false);
	}

	public void SlectAnimation()
	{
		if (SelectCoroutine != null)
			StopCoroutine(SelectCoroutine);
		
		// The coroutine is only started on an active object, since StartCoroutine cannot run on an
		// inactive one.
		if (this.gameObject.activeInHierarchy)
			SelectCoroutine = StartCoroutine(iSelectAnimation());
	}

	private IEnumerator iSelectAnimation()
	{
		ballTransform.localScale = new Vector3(ballStartScale, ballStartScale, ballStartScale);
		yield return null;

		// The swap toggles the first two images.
		if(ballImages.Count > 1)
		{
			// For 0.45 seconds of unscaled time the second image replaces the first and the scale
			// follows ballScaleAnimationCurve from ballStartScale; both are restored afterwards.
			ballImages[0].SetActive(false);
			ballImages[1].SetActive(true);

			float f = 0;
			while(f < 0.45f)
			{
				f += TimeManager.unscaledDeltaTime;
				float currentScale = ballStartScale * ballScaleAnimationCurve.Evaluate(f.RemapSimple(0, 0.45f));
				ballTransform.localScale = new Vector3(currentScale, currentScale, currentScale);
				yield return null;
			}

			ballImages[0].SetActive(true);
			ballImages[1].SetActive(false);
		}

		ballTransform.localScale = new Vector3(ballStartScale, ballStartScale, ballStartScale);
		SelectCoroutine = null;
	}
	
	
}
