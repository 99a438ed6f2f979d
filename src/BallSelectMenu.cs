/*
 * Drives a horizontal carousel of purchasable balls. SetUpBalls builds one BallUIObject per ball
 * prefab, stripping the physics from a copy of each prefab. FixedUpdate then lays every entry out
 * from a fractional position on the line; drag input and the arrow buttons move that position, and
 * it snaps to the nearest whole index when released. SelectBall persists the choice in
 * GameSettingsManager and hands the prefab to GameManager, while static helpers let other code
 * refresh unlock state through the singleton instance.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using Jallara.Utilities;
using UnityEngine.Purchasing;


public class BallSelectMenu : SingletonBehaviour<BallSelectMenu> {
	public Button leftButton;
	public Button rightButton;
	public AnimatedUI topButtons;
	public GameObject lockPrefab;

	public BallUIObject ballUIObjectPrefab; 
	public AnimatedUI ballUIObjectParrent;

	public List<Ball> ballPrefabList = new List<Ball>();
	public List<BallUIObject> ballUIObjects = new List<BallUIObject>();

	public GameObject titleScreenMark;
	public CanvasGroup rayBlocker;

	public float ballOffset = 2f;
	private float ballSmallSize = 150f;
	private float ballBigSize = 300f;
	[SerializeField]
	private int selectedBallIndex;
	[SerializeField]
	private float currentPointOnBallLine;
	[SerializeField]
	private float targetPointOnBall;

	private bool menuActive;
	private bool animating;
	[SerializeField]
	private bool mouseDown;
	private bool firstTimeSetup;

	private bool metaUpdated;

	public static void Reset()
	{
		Instance.rayBlocker.gameObject.SetActive(false);
	}

	void Awake()
	{
		rayBlocker.gameObject.SetActive(false);

		leftButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);

		// Registers each ball's storeID as a non-consumable in-app product.
		foreach (Ball b in ballPrefabList)
		{
			IAPManager.AddProduct(b.storeID, ProductType.NonConsumable);
		}
	}

	private IEnumerator Start()
	{
		yield return null; yield return null; yield return null;
		
		// SelectBall runs here before SetUpBalls, while ballUIObjects is still empty, so only the
		// indices and the saved and GameManager state are set. The loop below applies the
		// highlight once the UI entries exist.
		if(GameSettingsManager.BallSelected >= 0 && GameSettingsManager.BallSelected < ballPrefabList.Count)
		{
			SelectBall(GameSettingsManager.BallSelected);
			targetPointOnBall = GameSettingsManager.BallSelected;
			currentPointOnBallLine = GameSettingsManager.BallSelected;
		}
		
		yield return null;
		SetUpBalls();

		yield return null;
		RefreshUnlocks();

		yield return null;

		for (int i = 0; i < ballUIObjects.Count; i++)
		{
			if(i != GameSettingsManager.BallSelected)
			{
				ballUIObjects[i].ballBackgroundObject.SetActive(false);
				ballUIObjects[i].backgroundObject.color = new Color(ballUIObjects[i].backgroundObject.color.r, ballUIObjects[i].backgroundObject.color.g, ballUIObjects[i].backgroundObject.color.b, 0);
			}
			else
			{
				ballUIObjects[i].ballBackgroundObject.SetActive(true);
				ballUIObjects[i].backgroundObject.color = new Color(ballUIObjects[i].backgroundObject.color.r, ballUIObjects[i].backgroundObject.color.g, ballUIObjects[i].backgroundObject.color.b, 1);
			}
		}
	}

	public void MenuIn()
	{
		titleScreenMark.SetActive(false);

		rayBlocker.gameObject.SetActive(true);
		PlayerInput.SetInputActive(false);

		// color select 
		ballUIObjectParrent.AnimateIn();
		//left and right buttons
		topButtons.AnimateIn();

		StartCoroutine(iSetup());

		UpdateBallMetaData();
	}

	/// <summary>
	/// The animating flag makes a repeat call during the half-second wait exit at once.
	/// WaitForSeconds uses scaled time, so the arrow buttons and drag handling come alive only
	/// after it elapses.
	/// </summary>
	private IEnumerator iSetup()
	{
		if (animating)
			yield break;

		animating = true;

		// only show back button fades in from title stuff
		yield return new WaitForSeconds(0.5f);

		menuActive = true;
		animating = false;

		leftButton.gameObject.SetActive(true);
		rightButton.gameObject.SetActive(true);
	}
	
	private void UpdateBallMetaData()
	{
		// The product metadata is applied once. While IAPManager has no controller the flag stays
		// false, so a later MenuIn tries again.
		if (metaUpdated)
			return;

		if (IAPManager.Controller == null)
		{
			return;
		}

		metaUpdated = true;

		foreach (BallUIObject i in ballUIObjects)
		{
			Product p = IAPManager.Controller.products.WithID(i.storeID);
			if (p != null)
			{
				// Only entries whose storeID matches a product get a price and a re-localized
				// title.
				i.UpdateMetaData(p.metadata.localizedPriceString, i.localizationKey);
			}
		}
	}

	public void BackButton() {

		Debug.Log("BackButton");

		GameManager.ButtonPressed(BUTTON_SOUND.backward);

		leftButton.gameObject.SetActive(false);
		rightButton.gameObject.SetActive(false);

		TimeOfDayManager.SetTimeScale(1f);

		ballUIObjectParrent.AnimateOut();
		
		topButtons.AnimateOut();
		
		menuActive = false;
		
		MainMenu.GoToResetScene();
	}
	private IEnumerator iBack() {

		if (animating)
			yield break;
		
		animating = true;

		yield return new WaitForSeconds(0.5f);

		menuActive = false;

		animating = false;

		rayBlocker.gameObject.SetActive(false);
		PlayerInput.SetInputActive(true);
	}

	//--------------------------------
	private void SetUpBalls()
	{
		if (!firstTimeSetup)
		{
			firstTimeSetup = true;

			for (int i = 0; i < ballPrefabList.Count; i++)
			{
				// create ball
				Ball b = Instantiate(ballPrefabList[i]);
				
				// create object
				BallUIObject ball = Instantiate(ballUIObjectPrefab);

				// create lock object
				GameObject lobj = Instantiate(lockPrefab);
				lobj.transform.SetParent(ball.transform);
				lobj.transform.localPosition = new Vector3(0,-2f,0);

				ball.SetUp(b, lobj);
				ball.transform.SetParent(ballUIObjectParrent.transform);
				ball.transform.localScale = Vector3.one;
				ball.transform.localPosition = Vector3.zero;

				ball.GetComponent<RectTransform>().sizeDelta = Vector2.one;

				ball.ballIndex = i;

				foreach (SpriteRenderer ir in b.ballImages)
				{
					ball.ballImages.Add(ir.gameObject);
				}

				ballUIObjects.Add(ball);


				// setup ball
				b.transform.localScale = Vector3.one * ballSmallSize;
				b.transform.SetParent(ball.transform);
				b.transform.localPosition = Vector3.zero;
				ball.ballBackgroundObject = b.background;
				// The select animation pops the ball from ballBigSize, matching the size of a
				// centred entry.
				ball.ballStartScale = ballBigSize;

				// remove ball visual stuff
				Rigidbody2D rb = b.GetComponent<Rigidbody2D>();
				CircleCollider2D col = b.GetComponent<CircleCollider2D>();
				// The Ball, Rigidbody2D, CircleCollider2D and the fourth child are removed, so the
				// copy is inert and its remaining children stay as the entry's visuals.
				GameObject p  = b.transform.GetChild(3).gameObject;
				
				Destroy(b);
				Destroy(rb);
				Destroy(col);
				Destroy(p);
			}

			UnlockManager.Unlock("classic.ball", true, true);
		}

		for (int i = 0; i < ballUIObjects.Count; i++)
		{
			// Lays out entries as if the line were at point 0; FixedUpdate repositions them from
			// the current point afterwards.
			UpdateBallPosition(i, 0);
		}
	}

	public void Update()
	{
		if (!menuActive)
			return;

		if (InputW.Instance.GetInputDown(0))
			mouseDown = true;

		if (InputW.Instance.GetInputUp(0))
			mouseDown = false;
	}

	private void FixedUpdate()
	{
		// Layout runs every fixed step even while the menu is inactive, so selections made through
		// SelectBall are reflected; only the drag handling below needs menuActive.
		for (int i = 0; i < ballUIObjects.Count; i++)
		{
			UpdateBallPosition(i, currentPointOnBallLine);
		}

		if (!menuActive)
			return;

		float delta = InputW.Instance.GetInputDelta(0).x * 0.003f;

		UpdateBallInput(delta);
	}

	private void UpdateBallPosition(int _index, float _point)
	{
		// The x position simplifies to (_index - _point) * ballOffset. With ballOffset 2, entry 3
		// at point 1 sits at x = 4, and the entry whose index equals the point sits at 0.
		ballUIObjects[_index].transform.localPosition = new Vector3(-(_point * ballOffset - 1) + (_index * ballOffset) - 1, 0, 0);

		if (_point > _index - 0.5f && _point < _index + 0.5f)
		{
			// pointMod rises from 0 at half a slot away to 1 when centred. At point 2.25, entry 2
			// gets 0.5, which gives a scale of 225 between 150 and 300 and a lift of 0.25.
			float pointMod = (0.5f - Mathf.Abs(_index - _point)) * 2;
			ballUIObjects[_index].ballTransform.localScale = Vector3.Lerp(Vector3.one * ballSmallSize, Vector3.one * ballBigSize, pointMod);
			ballUIObjects[_index].ballTransform.localPosition = new Vector3(0, pointMod * 0.5f, 0);

			ballUIObjects[_index].AnimateTitle(pointMod);
		}
		else
		{
			ballUIObjects[_index].ballTransform.localScale = Vector3.one * ballSmallSize;
			ballUIObjects[_index].ballTransform.localPosition = Vector3.zero;

			ballUIObjects[_index].AnimateTitle(0);
		}
	}

	public void MoveBallUIRight()
	{
		GameManager.ButtonPressed(BUTTON_SOUND.forward);

		targetPointOnBall += 1;
	}
	public void MoveColorUILeft()
	{
		GameManager.ButtonPressed(BUTTON_SOUND.backward);
		
		targetPointOnBall -= 1;
	}

	private void UpdateBallInput(float _delta)
	{
		if (mouseDown)
			targetPointOnBall += -_delta;
		
		if (!mouseDown)
			targetPointOnBall = Mathf.Lerp(targetPointOnBall, (int)(targetPointOnBall + 0.5f), Time.deltaTime * 4);

		if (targetPointOnBall < 0)
			targetPointOnBall = 0;

		if (targetPointOnBall > ballUIObjects.Count -1)
			targetPointOnBall = ballUIObjects.Count - 1;

		// The displayed point chases the clamped target, and selectedBallIndex is the entry
		// nearest to it, which SelectCurrentBall commits.
		currentPointOnBallLine = Mathf.Lerp(currentPointOnBallLine, targetPointOnBall, Time.deltaTime * 10);
		selectedBallIndex = (int)(currentPointOnBallLine + 0.5f);
	}

	public void SelectCurrentBall()
	{
		SelectBall(selectedBallIndex);
	}

	/// <summary>
	/// _index must be a valid ballPrefabList index. The line also jumps straight to it, with no
	/// easing.
	/// </summary>
	public void SelectBall(int _index)
	{
		for (int i = 0; i < ballUIObjects.Count; i++)
		{
			if(i != _index)
			{
				ballUIObjects[i].ballBackgroundObject.SetActive(false);
				ballUIObjects[i].backgroundObject.color = new Color(ballUIObjects[i].backgroundObject.color.r, ballUIObjects[i].backgroundObject.color.g, ballUIObjects[i].backgroundObject.color.b, 0);
			}
			else
			{
				ballUIObjects[i].ballBackgroundObject.SetActive(true);
				ballUIObjects[i].backgroundObject.color = new Color(ballUIObjects[i].backgroundObject.color.r, ballUIObjects[i].backgroundObject.color.g, ballUIObjects[i].backgroundObject.color.b, 1);

				ballUIObjects[i].SlectAnimation();
			}
		}

		selectedBallIndex = _index;
		targetPointOnBall = _index;
		currentPointOnBallLine = _index;

		GameSettingsManager.BallSelected = selectedBallIndex;
		GameManager.SetBallPrefab(ballPrefabList[_index]);
	}

	public void SetActiveBallByID(string _id)
	{
		for (int i = 0; i < ballPrefabList.Count; i++)
		{
			// The first ball with a matching storeID is selected; an unknown ID changes nothing.
			if (ballPrefabList[i].storeID == _id)
			{
				SelectBall(i);
				break;
			}
		}
	}

	public static void RefreshUnlocks()
	{
		foreach (BallUIObject b in Instance.ballUIObjects)
		{
			// Copies each entry's state from UnlockManager, and BallUIObject.SetUnlock writes it
			// back into that entry's UnlockData.
			b.SetUnlock(b.storeID, UnlockManager.GetUnlockState(b.storeID));
		}
	}

	public static void ResetBall()
	{
		Instance.SelectBall(0);
	}

	public static void SetUnlock(string _key, bool _value)
	{
		foreach (BallUIObject b in Instance.ballUIObjects)
		{
			if (b.storeID == _key)
			{
				b.SetUnlock(_key, _value);
			}
		}
	}

	public static Ball GetBallByID(string _id)
	{
		foreach (Ball b in Instance.ballPrefabList)
		{
			if (b.storeID == _id)
				return b;
		}
		return null;
	}
}
