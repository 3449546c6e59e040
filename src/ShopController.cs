/*
 * Runs the ball-skin shop: a shop button showing how many of the 18 balls are unlocked, a grid of
 * ball circles, and two info panels for locked balls. OnShopButton toggles the panel out and back,
 * tracks that in shopPanelOut, and leaves the challenges controller interactable only while the
 * panel is closed. Tapping a circle either selects an unlocked ball or opens a panel telling how
 * to unlock it; selectedBallIndex carries that choice to OnActionButton. Unlock state, the current
 * ball and the statistics shown all come from appController.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class ShopController : MonoBehaviour
{
	[Header("Controllers")]
	[SerializeField]
	AppController appController;
	[SerializeField]
	GameController gameController;
	[SerializeField]
	MenuController menuController;
	[SerializeField]
	ChallengesController challengesController;

	[Header("Shop Button")]
	[SerializeField]
	Button shopButton;
	[SerializeField]
	Text shopButtonCompletionText;
	[SerializeField]
	Image shopButtonFillImage;
	[SerializeField]
	Color[] shopButtonFillColors;

	[Header("Panel")]
	[SerializeField]
	Text panelTitleText;
	[SerializeField]
	Image challengePanelImage;

	Rect ballViewerRect = new UnityEngine.Rect(0f, 0f, 504, 512);
	[Header("Level panel")]
	[SerializeField]
	GameObject levelPanel;
    [SerializeField]
	Image ballViewerImage;
	[SerializeField]
	Text levelPanelDescriptionText;
	[SerializeField]
	Slider levelSlider;
	[SerializeField]
	Text sliderText;
	[SerializeField]
	Text OKtext;
	[SerializeField]
	Text ActTxt;
	/// <summary>
	/// Guards OnActionButton against repeated taps; each tap sets it false, and only
	/// UpdateLevelPanel, when it prepares ball 1's panel, sets it back to true.
	/// </summary>
	bool actionButtonTappable = true;

	/// <summary>
	/// Loop bound for every per-ball array and the denominator of the completion text; the arrays
	/// and appController.ballCompletions need at least this many entries.
	/// </summary>
	int ballCount = 18;

	[SerializeField]
	string[] levelPanelDescriptions;

	[Header("Level Action panel")]
	[SerializeField]
	GameObject levelActionPanel;
	[SerializeField]
	Image actionBallViewerImage;
	[SerializeField]
	Text actionLevelPanelDescriptionText;
	[SerializeField]
	Text actionButtonText;

	[Header("Shop Circles")]
	[SerializeField]
	GridLayoutGroup shopPanelGridLayoutGroup;
	[SerializeField]
	Image[] shopPanelCircleImages;
	[SerializeField]
	Image[] shopPanelCoverImages;
	[SerializeField]
	Image[] shopPanelBallImages;
	[SerializeField]
	Color shopPanelCircleCompleteColor;
	[SerializeField]
	Color shopPanelCircleDefaultColor;
	[SerializeField]
	Color[] shopPanelBackgroundCircleColors;

	[Header("Shop Balls")]
	[SerializeField]
	GameObject[] balls;
	[SerializeField]
	Texture2D[] ballTextures;
	[SerializeField]
	Sprite[] ballSprites;

	[Header("Animation")]
	[SerializeField]
	Animation shopButtonAnimation;
	[SerializeField]
	Animation controlsAnimation;

	[Header("Behind frost")]
	[SerializeField]
	Image behindFrost;

	bool challengeActive;
	bool shopPanelOut;
	int currentPageIndex;
	int selectedBallIndex;

	public void OnStartGame()
	{
		shopButtonAnimation.Play("shop-button-pop-away");
		controlsAnimation.Play("controls-button-pop-away");
	}

	public void OnBackToStart()
	{
		shopButtonAnimation.Play("shop-button-pop-appear");
		controlsAnimation.Play("controls-button-pop-appear");
	}

	public void OnChallengeStart()
	{
		shopButtonAnimation.Play("shop-button-pop-back-disappear");
		controlsAnimation.Play("controls-button-pop-back-disappear");
	}

	public void SetInteractable(bool value)
	{
		shopButton.interactable = value;
	}

	public void SetOut(bool value)
	{
		shopPanelOut = value;
	}

	public void OnShopButton()
	{
		// Opening hides both unlock panels so the grid shows fresh, and raises the frost overlay
		// so it blocks taps behind it.
		if (!shopPanelOut)
		{
			shopButtonAnimation.Play("shop-button-pop-out");
			ShowLevelPanel(false);
			ShowLevelActionPanel(false);
			ShowShopCircles(true);
			behindFrost.gameObject.SetActive(true);
			behindFrost.GetComponent<Animation>().Play("black-frost-in");
			behindFrost.raycastTarget = true;

			menuController.SetStartButtonActive(false);
		}
		else
		{
			shopButtonAnimation.Play("shop-button-pop-back");
			appController.SaveCurrentBallIndex();
			behindFrost.GetComponent<Animation>().Play("black-frost-out");
			// On close the frost plays out but stays active; turning off raycastTarget stops it
			// from swallowing taps.
			behindFrost.raycastTarget = false;

			StartCoroutine(gameController.WaitThenEnableInput(0.3f));
		}

		menuController.PlayButtonSound();

		// The flag flips after both branches, so the branch above acted on the state from before
		// the tap.
		shopPanelOut = !shopPanelOut;
		challengesController.SetInteractable(!shopPanelOut);
	}

	public void OnBallButton(int index)
	{
		if(appController.ballCompletions[index])
		{
			// select skin if unlocked
			shopPanelCircleImages[appController.currentBallIndex].color = shopPanelBackgroundCircleColors[0];
			// The previously current circle drops to the default colour and the tapped one takes
			// the highlight; SelectBall then shows and saves the new ball.
			shopPanelCircleImages[index].color = shopPanelBackgroundCircleColors[1];
			SelectBall(index);
			appController.currentBallIndex = index;
		}
		else
		{
			// show unlock instructions panel if locked
			ShowShopCircles(false);
			UpdateLevelPanel(index);
			// Ball 1 is unlocked by an action, so it gets the action panel with a button; every
			// other locked ball gets the progress panel.
			if(index == 1)
			{
				ShowLevelActionPanel(true);
				levelActionPanel.GetComponent<Animation>().Play("level-panel-pop-in");
			}
			else
			{
				ShowLevelPanel(true);
				levelPanel.GetComponent<Animation>().Play("level-panel-pop-in");
			}
		}

		menuController.PlayButtonSound();

		// Kept for OnActionButton, which acts only when this is 1.
		selectedBallIndex = index;
		
	}

	public void OnOkButton()
	{
		ShowShopCircles(true);
		ShowLevelPanel(false);
		ShowLevelActionPanel(false);
		menuController.PlayButtonSound();
	}

	public void OnActionButton()
	{
		if (!actionButtonTappable) return;
		actionButtonTappable = false;
		Debug.Log("selected " + selectedBallIndex);
		if(selectedBallIndex == 1)
		{
			Native.OpenBelvotecInstagram();
			// The unlock happens half a second later in WaitThenUnlock, which also hides the frost
			// overlay.
			StartCoroutine(WaitThenUnlock(1));
		}

		menuController.PlayButtonSound();
	}

	IEnumerator WaitThenUnlock(int index)
	{
		yield return new WaitForSeconds(0.5f);
		behindFrost.gameObject.SetActive(false);
		gameController.UnlockNowAtIndex(index);

	}

	public void RestartChallenge()
	{
		StartCoroutine(_OnStartButton(true));
	}

	private IEnumerator _OnStartButton(bool restart)
	{
		// When restart is true, the coroutine stops at once and plays no animation; otherwise it
		// waits half a second before hiding the shop and controls buttons.
		if (!restart)
			yield return new WaitForSeconds(0.5f);
		else
			yield break;

		shopButtonAnimation.Play("shop-button-pop-back-disappear");
		controlsAnimation.Play("controls-button-pop-back-disappear");
	}

	public bool GetShopPanelOut()
	{
		return shopPanelOut;
	}

	public int GetCurrentPage()
	{
		// Returns -1 while no challenge is active; Start sets challengeActive to false.
		if (!challengeActive)
			return -1;

		return currentPageIndex;
	}

	public Sprite GetCurrentBallSprite()
	{
		return ballSprites[appController.currentBallIndex];
	}

	// Use this for initialization
	void Start()
	{
		StartCoroutine(WaitThenUpdateAll()); // get app controller to load challenges first

		shopPanelOut = false;
		challengeActive = false;
	}

	IEnumerator WaitThenUpdateAll()
	{
		yield return new WaitForSeconds(.1f);
		UpdateAll();
	}

	public void UpdateAll()
	{
		shopButtonCompletionText.text = "" + appController.ballsComplete + "/" + ballCount;
		// Cast to float before dividing: 3 of 18 balls gives the text 3/18 and a fill of about
		// 0.167.
		var perc = (float)appController.ballsComplete / ballCount;
		shopButtonFillImage.fillAmount = perc;
		UpdateShopCircles();
		SelectBall(appController.currentBallIndex);
	}

	private void ShowShopCircles(bool value)
	{
		panelTitleText.text = Lang.Instance().getWord("BALL");
		panelTitleText.gameObject.SetActive(value);
		shopPanelGridLayoutGroup.gameObject.SetActive(value);
	}

	private void UpdateShopCircles()
	{
		for (int i = 0; i < ballCount; i++)
		{
			bool complete = appController.ballCompletions[i];
			// Locked balls keep a white cover over their circle; completed ones have it cleared.
			shopPanelCoverImages[i].color = (complete) ? Color.clear : Color.white;
		}

		// Only the current ball's circle is highlighted here; other circles keep whatever colour
		// they already have.
		shopPanelCircleImages[appController.currentBallIndex].color = shopPanelBackgroundCircleColors[1];
	}

	private void ShowLevelPanel(bool value)
	{
		levelPanel.SetActive(value);
	}

	private void ShowLevelActionPanel(bool value)
	{
		levelActionPanel.SetActive(value);
	}

	private void UpdateLevelPanel(int index)
	{
		OKtext.text = Lang.Instance().getWord("OKAY");
		ballViewerImage.sprite = ballSprites[index];
		// For ball 1, this text is overwritten just below with the language entry keyed "1".
		actionLevelPanelDescriptionText.text = levelPanelDescriptions[index];
		actionBallViewerImage.sprite = ballSprites[index];
		
		if (index == 1)
		{
			ActTxt.text = Lang.Instance().getWord("OKAY");
			actionLevelPanelDescriptionText.text = Lang.Instance().getWord("1");
			actionButtonText.text = Lang.Instance().getWord("FOLLOW");
			actionButtonTappable = true;
		}
		else
		{
			int completionValue = 0;
			int levelValue = 0;
			// Maps each ball to a target and to the statistic measured against it; for example,
			// ball 3 with 20 lifetime games shows (20/50). An index with no case, such as 0, shows
			// (0/0).
			switch(index)
			{
				case 2:
					levelValue = 3;
					completionValue = appController.lifetimeTotalGamesPlayed;
					break;
				case 3:
					levelValue = 50;
					completionValue = appController.lifetimeTotalGamesPlayed;
					break;
				case 4:
					levelValue = 250;
					completionValue = appController.lifetimeTotalGamesPlayed;
					break;
				case 5:
					levelValue = 500;
					completionValue = appController.lifetimeTotalGamesPlayed;
					break;
				case 6:
					levelValue = 500;
					completionValue = appController.bestScore;
					break;
				case 7:
					levelValue = 1000;
					completionValue = appController.bestScore;
					break;
				case 8:
					levelValue = 5000;
					completionValue = appController.bestScore;
					break;
				case 9:
					levelValue = 2;
					completionValue = appController.daysInARow;
					break;
				case 10:
					levelValue = 5;
					completionValue = appController.daysInARow;
					break;
				case 11:
					levelValue = 10;
					completionValue = appController.daysInARow;
					break;
				case 12:
					levelValue = 5;
					// Uses leveledChallengeNumber minus one: a value of 6 shows (5/5) for ball 12.
					completionValue = (appController.leveledChallengeNumber - 1);
					break;
				case 13:
					levelValue = 25;
					completionValue = (appController.leveledChallengeNumber - 1);
					break;
				case 14:
					levelValue = 50;
					completionValue = (appController.leveledChallengeNumber - 1);
					break;
				case 15:
					levelValue = 5;
					completionValue = (appController.lifetimeTotalRevivesUsed);
					break;
				case 16:
					levelValue = 10;
					completionValue = (appController.lifetimeTotalRevivesUsed);
					break;
				case 17:
					levelValue = 25;
					completionValue = (appController.lifetimeTotalRevivesUsed);
					break;
			}

			levelPanelDescriptionText.text = Lang.Instance().getWord(index) + "\n" + "(" + completionValue + "/" + levelValue + ")";
		}
	}

	public void SelectBall(int index)
	{
		for(int i = 0; i < ballCount; i++)
		{
			// Exactly one ball object stays active and is saved as current; an index outside 0..17
			// hides all of them and saves nothing.
			var active = i == index;
			balls[i].SetActive(active);

			if(active)
			{
				appController.currentBallIndex = i;
				appController.SaveCurrentBallIndex();
			}
		}
	}
}
