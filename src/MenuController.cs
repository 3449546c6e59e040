/*
 * Drives the game's menu and in-round overlay UI: the home screen, round start, score and progress
 * readouts, the revive countdown, the level-complete and unlock screens, and the settings, info
 * and loading overlays. An owner calls _Start once and then _Update every frame, the public
 * methods are called as a round moves on, and button events call the On... handlers. The
 * currentPage value (Home, After or Null) is shared across the class: it decides what _Update
 * animates and whether the shop and challenge buttons respond. startButtonClickable blocks
 * repeated start presses until a round ends. Progress is the fraction platformCount /
 * totalDistance, which a coroutine animates into the in-round slider and, when leveling is
 * enabled, into the level bar.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using LitJson;
using Newtonsoft.Json;


public class MenuController : MonoBehaviour {
	/// <summary>
	/// Set to true by ShowFinishChallenge and never cleared in this class, so any reset must come
	/// from outside. NonSerialized keeps it out of scene data, so it starts false each run.
	/// </summary>
	[NonSerialized]
	public bool levelCompletedShown;

	[SerializeField]
	private  Animation settingsAnimation;

	/// <summary>
	/// Tracks whether the settings menu is expanded. OnSettingsButton flips it, and StartGame
	/// closes the menu with its own clip and clears it so the next press opens rather than closes.
	/// </summary>
	private bool settingsOpen;

	[SerializeField]
	private LoadingIcon loadingIcon;

	[SerializeField]
	private GameObject blackFrost;

  /// <summary>
  /// Guards OnStartButton against repeated presses. It is cleared on the first accepted press; here
  /// only OnReviveExpiration and _FinishChallengeBackToMenu set it back to true.
  /// </summary>
  public bool startButtonClickable = true;

	/// <summary>
	/// True between ShowLoadingIcon and HideLoadingIcon; while it is set, _Update ticks the loading
	/// icon every frame.
	/// </summary>
	private bool loading;

	public delegate void ButtonCallback(int index);

	public delegate void PicCallback(PicInfo info,int catIndex,int rowIndex,int picIndex);


	[SerializeField]
	private InputField colorOrderInputField;
	[SerializeField]
	private InputField tubeColorField;

	[Header("Controllers")]
	[SerializeField]
	private AppController appController;

	[SerializeField]
	private GameController gameController;

	[SerializeField]
	private ChallengesController challengesController;

	[SerializeField]
	private ShopController shopController;




	private Rect ballViewerRect = new Rect(0, 0, 504, 512);

	[Header("Info panel")]
	[SerializeField]
	private Animation infoFrostAnim;

	[SerializeField]
	private Animation infoAnim;

	[SerializeField]
	private ScrollRect infoScroll;

	[SerializeField]
	private AudioSource clipPlayer;

	[SerializeField]
	private AudioClip buttonSound;
  [SerializeField]
  private AudioClip unlockSound;

	[SerializeField]
	private GameObject tapToRestartTextObject;

	[SerializeField]
	private Text noTh;

	private Page currentPage;


	[SerializeField]
	private GameObject controlsButtonObject;

	  [SerializeField]
	  private RectTransform leaderButtonHolder;

	  [SerializeField]
	  private RectTransform settingsHolder;

	 [SerializeField]
	 private Image settingsPanel;


	[SerializeField]
	private Animation settingsPanelAnim;

	[SerializeField]
	private Image soundButtonImage;

	[SerializeField]
	private Sprite[] soundButtonSprites;


  [SerializeField]
  private Text controlsInvertedText;

  [SerializeField]
  private Image controlsInvertedImage;

	[SerializeField]
	private Text starText;

	[SerializeField]
	private Text titleText;

	[SerializeField]
	private Text scoreText;

	[SerializeField]
	private Text bestText;

	[SerializeField]
	private Text tutorialTitleText;

	[SerializeField]
	private Text levelFailText;

	[SerializeField]
	private Text pointsScoredText;

	[SerializeField]
	private Text pointsGoalText;

	[SerializeField]
	private Text colorZoneText;

	/// <summary>
	/// Indexed by the colour zone chosen in SetColorTextZone, where 0 to 6 name red through green.
	/// Entry 1 is also reused as the highlight colour for inverted controls.
	/// </summary>
	[SerializeField]
	private Color[] colorZoneColors;

	[SerializeField]
	private Slider progressSlider;

	/// <summary>
	/// Element 0 marks the left end and element 1 the right end of the handle's travel in
	/// SetSliderPos.
	/// </summary>
	[SerializeField]
	private RectTransform[] sliderEndpoints;

	[SerializeField]
	private Image handleImage;

	[SerializeField]
	private Image progressMask;


	public int totalDistance = 0;


	/// <summary>
	/// Fraction currently shown on the progress slider. SlideProgressPerc starts each new slide
	/// from this value, so an animation continues from where the last one stopped.
	/// </summary>
	private float progressValue = 0f;
	/// <summary>
	/// Holds the running slide so SetProgressPerc can stop it before starting another; two slides
	/// at once would both write progressValue.
	/// </summary>
	private Coroutine slideProgressRoutine;

	[SerializeField]
	private Slider levelProgressSlider;

  /// <summary>
  /// Element 0 shows the current level number and element 1 the next one. Their parent images are
  /// the level squares that FinishChallenge and SetSliderPos recolour.
  /// </summary>
  [SerializeField]
  private Text[] levelProgressEndpoints;

	[SerializeField]
  private Animation 	radialCircleAnim;

  [SerializeField]
  private Image 	radialCircleGreenImage;

  [SerializeField]
	private Text radialCircleText;

  public RectTransform challengeBannerTransform;

  [SerializeField]
  private Button unlockUseButton;

	private int recordPopupsActiveCount = 0;

	[SerializeField]
	private Image reviveImage;

	[SerializeField]
	private Image reviveFill;

	[SerializeField]
	private Animation reviveAnim;

	[SerializeField]
	private Text reviveText;

	[SerializeField]
	private Animation reviveFadeAnim;

	[SerializeField]
	private Animation continueTextAnim;

	/// <summary>
	/// Start value in seconds for reviveTimeLeft. The fill computed in _Update uses a fixed
	/// 4.3-second span rather than this value.
	/// </summary>
	[SerializeField]
	private float reviveDuration;
	/// <summary>
	/// Counts down in _Update while it is positive. StopRevive sets it to -1, which stops the
	/// countdown without reaching the timeout branch.
	/// </summary>
	private float reviveTimeLeft;
	/// <summary>
	/// Latch that makes the revive timeout fire only once. It also ends the per-second number loop
	/// in _ShowRevive, and StopRevive sets it too.
	/// </summary>
	private bool reviveAlmostDone = false;

	[SerializeField]
	private GameObject startButtonObject;

	[SerializeField]
	private GameObject restartButtonObject;

	[SerializeField]
	private GameObject restartText;

	[SerializeField]
	private GameObject restartButton;

  [SerializeField]
  private GameObject fingerInstruction;

  [SerializeField]
  private RectTransform fingerTransform;
  private Vector2 fingerCenterPos;
  private float fingerMaxDistFromCenter;

	[SerializeField]
	private Animation frostAnim;

	/// <summary>
	/// This is not a Unity message name, so it runs only when called. It reads the best score, the
	/// level number and the sound, controls and premium settings from appController, so those must
	/// be loaded first.
	/// </summary>
	public void _Start() {
		// On iPhone X each listed element gets a fixed anchored y, and the tap-to-restart rect
		// also gets a fixed height. Every other component is copied back from the current rect, so
		// only y changes.
		if(appController.isIphoneX)  {
      //fingerInstruction
      Vector2 anchoredPosition  = Vector2.zero;

      RectTransform fingerInstructionRect = fingerInstruction.GetComponent<RectTransform>();
      anchoredPosition = fingerInstructionRect.anchoredPosition;
      anchoredPosition.y = 380;
      fingerInstructionRect.anchoredPosition = anchoredPosition;

      RectTransform invertedRect = controlsInvertedText.GetComponent<RectTransform>();
      anchoredPosition = invertedRect.anchoredPosition;
      anchoredPosition.y = 500f;
      invertedRect.anchoredPosition = anchoredPosition;

			RectTransform tapToRestartRectTransform = tapToRestartTextObject.GetComponent<RectTransform>();
			Vector2 newSizeDelta = tapToRestartRectTransform.sizeDelta;
			newSizeDelta.y = 3926;
			tapToRestartRectTransform.sizeDelta = newSizeDelta;
			Vector2 newPos = tapToRestartRectTransform.anchoredPosition;
			newPos.y = 0;
			tapToRestartRectTransform.anchoredPosition = newPos;

			Vector2 chBaRectAnchoredPosition  = Vector2.zero;
			chBaRectAnchoredPosition = challengeBannerTransform.anchoredPosition;
			chBaRectAnchoredPosition.y = 928.3f;
			challengeBannerTransform.anchoredPosition = chBaRectAnchoredPosition;
			
			
			RectTransform levelProgressSliderRect = levelProgressSlider.gameObject.GetComponent<RectTransform>();
			Vector2 levelProgressSliderAnchoredPosition  = Vector2.zero;
			levelProgressSliderAnchoredPosition = levelProgressSliderRect.anchoredPosition;
			levelProgressSliderAnchoredPosition.y = -332;
			levelProgressSliderRect.anchoredPosition = levelProgressSliderAnchoredPosition;
			
			

			RectTransform titleRectTransform = titleText.gameObject.GetComponent<RectTransform>();
			Vector2 titleRectAnchoredPosition  = Vector2.zero;
			titleRectAnchoredPosition = titleRectTransform.anchoredPosition;
			titleRectAnchoredPosition.y = 927;
			titleRectTransform.anchoredPosition = titleRectAnchoredPosition;
			
			RectTransform levelFailTextRectTransform = levelFailText.gameObject.GetComponent<RectTransform>();
			Vector2 levelFailRectAnchoredPosition  = Vector2.zero;
			levelFailRectAnchoredPosition = levelFailTextRectTransform.anchoredPosition;
			levelFailRectAnchoredPosition.y = 484;
			levelFailTextRectTransform.anchoredPosition = levelFailRectAnchoredPosition;


			RectTransform scoreTextRectTransform = scoreText.gameObject.GetComponent<RectTransform>();
			Vector2 scoreTextRectAnchoredPosition  = Vector2.zero;
			scoreTextRectAnchoredPosition = scoreTextRectTransform.anchoredPosition;
			scoreTextRectAnchoredPosition.y = 866;
			scoreTextRectTransform.anchoredPosition = scoreTextRectAnchoredPosition;

			RectTransform pointsScoredTextRectTransform = pointsScoredText.gameObject.GetComponent<RectTransform>();
			Vector2 pointsScoredTextRectAnchoredPosition  = Vector2.zero;
			pointsScoredTextRectAnchoredPosition = pointsScoredTextRectTransform.anchoredPosition;
			pointsScoredTextRectAnchoredPosition.y = 950;
			pointsScoredTextRectTransform.anchoredPosition = pointsScoredTextRectAnchoredPosition;


			RectTransform colorZoneTextRectTransform = colorZoneText.gameObject.GetComponent<RectTransform>();
			Vector2 colorZoneTextRectAnchoredPosition  = Vector2.zero;
			colorZoneTextRectAnchoredPosition = colorZoneTextRectTransform.anchoredPosition;
			colorZoneTextRectAnchoredPosition.y = 900;
			colorZoneTextRectTransform.anchoredPosition = colorZoneTextRectAnchoredPosition;

			RectTransform bestTextRectTransform = bestText.gameObject.GetComponent<RectTransform>();
			Vector2 bestTextRectAnchoredPosition  = Vector2.zero;
			bestTextRectAnchoredPosition = bestTextRectTransform.anchoredPosition;
			bestTextRectAnchoredPosition.y = 701;
			bestTextRectTransform.anchoredPosition = bestTextRectAnchoredPosition;

      Vector2 anchoredPosition2 = settingsHolder.anchoredPosition;
      anchoredPosition2.y = -215;
      settingsHolder.anchoredPosition = anchoredPosition2;


			
		}

		UpdateBestScore(appController.bestScore);
		if(appController.LEVELING_ENABLED) {
			UpdateLevelSquares();
			levelProgressSlider.gameObject.SetActive(true);
		} 
		if(appController.CH) {
			UpdateRadialCircle();
			radialCircleAnim.gameObject.SetActive(true);
			
		} 

		// This runs after the leveling block. At level number 0 (the tutorial) the level bar is
		// hidden even when leveling is enabled, and any other number shows it even when leveling
		// is off.
		if(appController.leveledChallengeNumber == 0) {
			levelProgressSlider.gameObject.SetActive(false);
		} else {
			levelProgressSlider.gameObject.SetActive(true);
		}

		UpdateAlerts();
		UpdateMenuButtonsProgress();
		UpdateMenuButtonsColor();

		// Sprite 1 means sound on and sprite 0 means off; OnSoundButton uses the same mapping.
		int soundIndex = (appController.soundEnabled) ? 1 : 0;
		soundButtonImage.sprite = soundButtonSprites[soundIndex];

    if(appController.controlsInverted) {
      controlsInvertedText.text = Lang.Instance().getWord("INVERTED CONTROLS");
      controlsInvertedImage.color = colorZoneColors[1];
    } else {
      controlsInvertedText.text = Lang.Instance().getWord("REGULAR CONTROLS");
      controlsInvertedImage.color = Color.white;
    }

		if(appController.isPremium) {
			RemoveRemoveAdsButton();
		}
		if(appController.LEVELING_ENABLED) {
			challengesController.HideChallengeButton();
		}

		titleText.gameObject.GetComponent<Animation>().Play("text-grow");

		challengesController.ResetTubeColor();
		// The page is set last, so _Update starts the home-screen finger animation only once the
		// menu is built.
		currentPage = Page.Home;
	}

	/// <summary>
	/// Called each frame by the owner. On Home it animates the finger hint; on After it runs the
	/// revive countdown.
	/// </summary>
	public void _Update() {
    // Re-read every frame, so this label follows the current Lang word.
    noTh.text = Lang.Instance().getWord("TAP TO CONTINUE");
    if(currentPage == Page.Home) {
      // Level number 0 is the tutorial run, which hides the finger hint.
      if(appController.leveledChallengeNumber == 0) {
        fingerInstruction.GetComponent<Image>().enabled = false;
        fingerTransform.gameObject.SetActive(false);
      } else {
        fingerInstruction.GetComponent<Image>().enabled = true;
        fingerTransform.gameObject.SetActive(true);

        Vector2 anchoredPosition = fingerTransform.anchoredPosition;
        // PingPong of time × 1.3 sweeps 0 to 1 and back about every 1.5 s. After Tools.Juice eases
        // it, subtracting 0.5 and scaling by 550 centres the sweep: an eased 0 gives x = -275 and
        // an eased 1 gives x = 275.
        anchoredPosition.x = (-.5f + Tools.Juice(Mathf.PingPong(Time.time * 1.3f, 1f),
          Tools.Flavor.SMOOTH)) * 550;

        fingerTransform.anchoredPosition = anchoredPosition;

      }
    } else if(currentPage == Page.After) {
			if(reviveTimeLeft > 0) {
				reviveTimeLeft -= Time.deltaTime;
				// The fill drains over a fixed 4.3 s. With 4.3 s left, used is 0 and the fill is
				// 1, clamped to 0.99. With 2.3 s left the fill is 0.5. At 0.3 s it reaches 0 and
				// clamps to 0.01, so the image never shows completely full or empty.
				float reviveVisualUsed = (4.3f - reviveTimeLeft) / 4;
				float reviveVisualLeft = 1 - reviveVisualUsed;

				reviveVisualLeft = Mathf.Clamp(reviveVisualLeft, 0.01f, 0.99f);

				reviveFill.fillAmount = reviveVisualLeft;

				// At 0.3 s left the round ends by timeout. The latch keeps later frames from
				// starting a second OnReviveExpiration.
				if(reviveTimeLeft <= 0.3f) {
					if(!reviveAlmostDone) {
            StartCoroutine( OnReviveExpiration(false, true) );
						reviveAlmostDone = true;
					}
				}
			}
		}
		if(loading) {
			loadingIcon._Update();
		}
	}
	/// <summary>
	/// Past the guard, startButtonClickable stays false on every path, including when TryStartRound
	/// fails or the press only closes a panel.
	/// </summary>
	public void OnStartButton() {
    Debug.Log("Start Button Pressed..");
    if(!startButtonClickable) {
      return;
    }
    startButtonClickable = false;

    // An active challenge sends the press to the challenge level menu instead of starting a normal
    // round.
    if(challengesController.GetChallengeActive()) {
      challengesController.OnLevelMenuStartButton();
      startButtonObject.SetActive(false);
      Debug.Log("disable");
      fingerInstruction.SetActive(false);
      return;
    }

		// If the challenge or shop panel is out, the press goes to that panel's own button handler
		// rather than starting a round.
		if(!challengesController.GetChallengePanelOut() && !shopController.GetShopPanelOut()) {
			//normal start
			if(gameController.TryStartRound()) {
				startButtonObject.SetActive(false);
			}
    } else {
			if(challengesController.GetChallengePanelOut()) {
				challengesController.OnChallengeButton();

			} else if(shopController.GetShopPanelOut()) {
				shopController.OnShopButton();

			}
		}
	}
	public void OnTutorialOkay() {
		gameController.EndTutorial(true);
	}
	public void OnEndTutorial() {
		tutorialTitleText.gameObject.SetActive(false);
	}
	public void EndTutorialFrost() {
		frostAnim.gameObject.SetActive(true);
		frostAnim.Play("frost-out");
	}

	/// <summary>
	/// Passing tapped = true skips the 0.3 s pause in OnReviveExpiration.
	/// </summary>
	public void OnContinueTapped() {
    Debug.Log("continue tapped");
		StartCoroutine(OnReviveExpiration(true, false));

	}
	/// <summary>
	/// All the revive work sits in the callback given to PlayAdsVideo, so the countdown stops and
	/// the round resumes only when that callback runs. The lifetime revive count is raised and
	/// saved each time it does.
	/// </summary>
	public void OnReviveTapped() {
		AdsManagerInfo.Instance.PlayAdsVideo(() => {
			StopRevive();
			HideRevive();
			appController.lifetimeTotalRevivesUsed++;
			appController.SaveLifetimeTotalRevivesUsed();
			StartCoroutine(gameController.Revive());
		});
	}
	/// <summary>
	/// Both flags false add a 0.3 s pause before the frost.
	/// </summary>
	public void ImmediateEndRound() {
		StartCoroutine(OnReviveExpiration(false, false));
	}
  /// <summary>
  /// Shared end-of-round path. It hides the restart overlay, stops the countdown, optionally
  /// pauses, plays frost-in and calls PanUp. In non-leveling mode it waits 0.4 s more.
  /// startButtonClickable is re-armed just before appController.OnEndRound.
  /// </summary>
  private IEnumerator OnReviveExpiration(bool tapped, bool timeOut) {
		restartButtonObject.SetActive(false);
		StopRevive();
		if(!tapped && !timeOut) {
			yield return new WaitForSeconds(0.3f);
		}
		frostAnim.gameObject.SetActive(true);
		frostAnim.Play("frost-in", PlayMode.StopAll);
		gameController.PanUp();
		if(!appController.LEVELING_ENABLED) {
			yield return new WaitForSeconds(0.4f);
		}
    startButtonClickable = true;
		appController.OnEndRound();
  }

	/// <summary>
	/// Sets the platform count that equals full progress in SetProgressPerc. With leveling on, -1
	/// takes DefaultLCount and then falls through to default, which keeps that value. Listed
	/// indices get fixed counts: index 12 gives 60, so 30 platforms show 0.5. Any unlisted index
	/// leaves totalDistance unchanged.
	/// </summary>
	public void SetTotalDistance(int levelIndex) {
		if(appController.LEVELING_ENABLED && levelIndex == -1) {
			totalDistance = appController.DefaultLCount;
		}
    switch(levelIndex) {
      case 0: totalDistance = 10; return; //random
      case 1: totalDistance = 5; return; //bridges
      case 9: totalDistance = 40; return; //color prompt
      case 10: totalDistance = 15; return; //three to go
      case 12: totalDistance = 60; return; //opposites
      case 15: totalDistance = 15; return;//plumbery
      case 17: totalDistance = 20; return; // colorless
      case 18: totalDistance = 50; return; // three tubes
      case 19: totalDistance = 20; return; //moves
      case 20: totalDistance = 45; return; //color personality
      case 23: totalDistance = 60; return; //color sequence
      case 24: totalDistance = 25; return; //pocket side
      case 25: totalDistance = 30; return; // slowly
      case 26: totalDistance = 50; return; // 3 choices
      case 27: totalDistance = 7; return; // juuuust enough
      case 28: totalDistance = 30; return; // dont blow it
      case 33: totalDistance = 40; return; // color blast
      case 37: totalDistance = 25; return; //lonely sport
      case 38: totalDistance = 50; return; // rainbow
      case 40: totalDistance = 50; return; // check your ball
      case 41: totalDistance = 50; return; // reverse psych
      case 43: totalDistance = 51; return; //distance
      case 47: totalDistance = 10; return;  //crooked
      default:
        return;
    }
	}

	/// <summary>
	/// With no challenge active it shrinks the home texts and shows the score; with a challenge
	/// active it shows the readout for that level. In both cases the page becomes Null, so the shop
	/// and challenge buttons are ignored during the round.
	/// </summary>
	public void StartGame() {
		if(!challengesController.GetChallengeActive()) {
      fingerInstruction.SetActive(false);
			if(appController.LEVELING_ENABLED) {
				bestText.gameObject.GetComponent<Animation>().Play("text-shrink");
			} else {
				bestText.gameObject.GetComponent<Animation>().Play("text-shrink");
			}
				titleText.gameObject.GetComponent<Animation>().Play("text-shrink");

			// Closing with the shrink-close clip and clearing settingsOpen keeps the next
			// OnSettingsButton press in step with what is shown.
			if(settingsOpen) {
				settingsAnimation.Play("settings-shrink-close");
				settingsOpen = false;
			} else {
				settingsAnimation.Play("text-shrink");
			}
			challengesController.OnStartGame();
			shopController.OnStartGame();
			scoreText.gameObject.SetActive(true);
      if(appController.firstRound) {
        scoreText.gameObject.GetComponent<Animation>().Play("text-grow");
      }

				// Level number 0 is the tutorial, which shows the tutorial title in place of the
				// score.
				if(appController.leveledChallengeNumber == 0) {
					scoreText.gameObject.SetActive(false);
					tutorialTitleText.text = Lang.Instance().getWord("TUTORIAL");
					tutorialTitleText.gameObject.SetActive(true);
				}
		} else {
			int activeIndex = challengesController.GetCurrentLevel();
      Debug.Log("select level index: "+activeIndex);
      // The level index picks exactly one readout: the progress slider, with the current ball
      // sprite as its handle, for the first two groups; the points counter for the third; the
      // colour zone text for the fourth. An unlisted index shows nothing. HideRevive repeats this
      // mapping without the animations, so the two switches must change together.
      switch(activeIndex) {
        case 0: case 9: // random
        case 12: // opposites
        case 17: case 18: case 20: // line of sight
        case 23: case 26: case 33: // colors in a line
        case 38: case 40: case 41: case 43: // wonder maze
          progressSlider.gameObject.SetActive(true);
          progressSlider.gameObject.GetComponent<Animation>().Play("text-grow");
          handleImage.sprite = shopController.GetCurrentBallSprite() ;
          break;
        case 1: case 10: // bridges
        case 15: // plumbery
        case 19: // distance
        case 24: case 25: // pockets
        case 27: case 28: // enough
        case 37: // the lonely sport
        case 47: // crooked lady
          progressSlider.gameObject.SetActive(true);
          progressSlider.gameObject.GetComponent<Animation>().Play("text-grow");
          handleImage.sprite = shopController.GetCurrentBallSprite() ;
          break;
        case 2: case 3: // twins
        case 5: // count
        case 6: case 7: // specific points
        case 11: // deceive
        case 13: // two starts
        case 14: // cross off
        case 16: // three zones
				case 21: // into something four
				case 29: //clown car
				case 31: case 32: // all on the same site
				case 35: case 36: // centipede
				case 42: // flashback
        case 44: // reverse chrono
        case 46: // X marks it
        case 49: // repeat left right
          pointsScoredText.gameObject.SetActive(true);
          pointsScoredText.gameObject.GetComponent<Animation>().Play("text-grow");
          break;
        case 4: // color zone
        case 8: // ball becomes oak
        case 22: // diabetic pullup
        case 30: // upfront mc
        case 34: // openhanded
        case 39: // into like thirds
        case 45: // drop it like that
        case 48: // ghost of ur clrz
          colorZoneText.gameObject.SetActive(true);
          colorZoneText.gameObject.GetComponent<Animation>().Play("text-grow");
          break;
      }
		}
    currentPage = Page.Null;
	}
	/// <summary>
	/// With leveling on, it advances and saves the level number, gives the next-level square the
	/// current square's colour and plays its animation. Otherwise it shows the COMPLETE text
	/// instead.
	/// </summary>
	public void FinishChallenge() {

		pointsScoredText.gameObject.SetActive(false);
		colorZoneText.gameObject.SetActive(false);
		progressSlider.gameObject.SetActive(false);
		if(appController.LEVELING_ENABLED) {
			appController.leveledChallengeNumber++;
			appController.SaveLeveledChallengeNumber();

			levelProgressEndpoints[1].gameObject.transform.parent.gameObject.GetComponent<
        Image>().color = levelProgressEndpoints[0].gameObject.transform.parent.gameObject.GetComponent<
        Image>().color;
			levelProgressEndpoints[1].gameObject.transform.parent.gameObject.GetComponent<Animation>().Play();

			UpdateBestScore(appController.bestScore);
		} else {
			levelFailText.text = Lang.Instance().getWord("COMPLETE!");
			levelFailText.gameObject.SetActive(true);
		}
	}

	private void UpdateLevelSquares() {
		// At level 7 this shows "7" and "8"; UpdateEndPointLevels does the same thing publicly.
		levelProgressEndpoints[0].text = "" + appController.leveledChallengeNumber;
		levelProgressEndpoints[1].text = "" + (appController.leveledChallengeNumber + 1);
	}

  private void UpdateRadialCircle() {
    // The level number mod 4 gives the filled quarters. Level 6 gives 2, so the fill is 0.5 and
    // the text is "2". Multiples of 4 hide the circle.
    int index = appController.leveledChallengeNumber % 4;
    if(index == 0) {
      radialCircleAnim.gameObject.SetActive(false);
      return;
    }
    radialCircleGreenImage.fillAmount = index / 4f;

    string newRadialCircleText = "" + index;
    // The pop clip plays only when the number changes, so repeated calls at the same level do not
    // replay it.
    if(!radialCircleText.text.Equals(newRadialCircleText)) {
      radialCircleAnim.Play("level-square-pop-delayed");
    };
    radialCircleText.text = newRadialCircleText;
  }

	/// <summary>
	/// Level 15 of 60 gives 0.25. With totalDistance 0, float division yields NaN for 0/0 or
	/// infinity otherwise; SetSliderPos turns NaN into 0 and clamps infinity to 1.
	/// </summary>
	public void SetProgressPerc(int platformCount, float dur)
  {
		float toPerc = (float)platformCount / totalDistance;
		if (slideProgressRoutine != null) StopCoroutine(slideProgressRoutine);
		slideProgressRoutine = StartCoroutine(SlideProgressPerc(toPerc, dur));
	}
	/// <summary>
	/// Lerps from the current progressValue to toPerc over dur seconds, one step per frame, then
	/// snaps to the target. A dur of 0 or less skips the loop, so the value is set inside
	/// StartCoroutine itself. lockstep is then false, which makes SetSliderPos reset the level bar.
	/// </summary>
	private IEnumerator SlideProgressPerc(float toPerc, float dur) {
		bool _lockstep = dur > 0;
		float _startPerc = progressValue;
		float _time = 0;
		while(_time < dur)
    {
			_time += Time.deltaTime;
			float _perc = Tools.Juice(_time / dur, Tools.Flavor.LINEAR);

			progressValue = Mathf.Lerp(_startPerc, toPerc, _perc);
			SetSliderPos(progressValue, _lockstep);
			yield return new WaitForEndOfFrame();
		}
		progressValue = toPerc;
		SetSliderPos(progressValue, _lockstep);
	}
	/// <summary>
	/// NaN becomes 0 and the value is clamped to 0..1 before it fills the mask. The handle is
	/// placed between the two endpoint rects in proportion to progressValue, and a NaN position is
	/// never written to it.
	/// </summary>
	public void SetSliderPos(float value, bool lockstep) {
		if(float.IsNaN(value)) { value = 0; }
		value = Mathf.Clamp(value, 0, 1);
		Vector2 pos = sliderEndpoints[0].anchoredPosition + Vector2.right * 
      (sliderEndpoints[1].anchoredPosition.x -
			sliderEndpoints[0].anchoredPosition.x) *
			Mathf.Clamp01(progressValue);
		if(!float.IsNaN(pos.x) && !float.IsNaN(pos.y)) {
			handleImage.gameObject.GetComponent<RectTransform>().anchoredPosition = pos;
		}
		progressMask.fillAmount = value;
		// In lockstep the level bar only moves forward: 0.4 arriving after 0.6 leaves it at 0.6.
		// Otherwise the bar drops to 0, the next-level square turns white and the numbers are
		// refreshed.
		if(appController.LEVELING_ENABLED)
    {
			if(lockstep)
      {
				if(value > levelProgressSlider.value) {
					levelProgressSlider.value = value;
				}
			} else {
        levelProgressSlider.value = 0;
        levelProgressEndpoints[1].gameObject.transform.parent.gameObject.GetComponent<
          Image>().color = Color.white;
				UpdateLevelSquares();
			}
		}
	}

  public void UpdateEndPointLevels() {
    levelProgressEndpoints[0].text = "" + appController.leveledChallengeNumber;
		levelProgressEndpoints[1].text = "" + (appController.leveledChallengeNumber + 1);
  }

  /// <summary>
  /// Hides every home and round element and then, 0.7 s later in _ShowUnlockBall, grows in the
  /// panel holding the use button.
  /// </summary>
  public void ShowUnlockBall() {
    Debug.Log("hide for show unlock");
    shopController.gameObject.SetActive(false);
    challengesController.gameObject.SetActive(false);
    controlsButtonObject.SetActive(false);
    startButtonObject.SetActive(false);
    restartButtonObject.SetActive(false);
    fingerInstruction.SetActive(false);
    titleText.gameObject.SetActive(false);
    scoreText.gameObject.SetActive(false);
    bestText.gameObject.SetActive(false);
    settingsAnimation.gameObject.SetActive(false);
    if(appController.LEVELING_ENABLED) {
      levelProgressSlider.gameObject.SetActive(false);
    }
    if(appController.CH) {
      radialCircleAnim.gameObject.SetActive(false);
    }

		AdsManagerInfo.Instance.AddInsertScreenAds(() => {
		});


    challengesController.OnShowUnlock();


    StartCoroutine(_ShowUnlockBall());
  }
  private IEnumerator _ShowUnlockBall() {
    yield return new WaitForSeconds(0.7f);
    unlockUseButton.transform.parent.gameObject.SetActive(true);
    unlockUseButton.transform.parent.gameObject.GetComponent<Animation>().Play("text-grow");
  }
	/// <summary>
	/// Equips the ball gameController is unlocking and closes the panel. Clearing firstRound makes
	/// BackToStart show best and score instead of the title, and passing true re-enables input
	/// after 0.5 s.
	/// </summary>
	public void OnUnlockUseButton() {
		//equip
    Debug.Log("equip");

    shopController.OnBallButton(gameController.currentUnlockingIndex);

    unlockUseButton.transform.parent.gameObject.SetActive(false);
    gameController.HideUnlockBall();
    appController.firstRound = false;
    if (gameController.shouldRelayerAfterEquip) {
      challengesController.ReLayer(false);
    }
    BackToStart(true);
  }

  public void ShowFinishChallenge() {
    levelCompletedShown = true;
    StartCoroutine(_ShowFinishChallenge());
  	}

	/// <summary>
	/// When FinishChallenge has already advanced the counter, subtracting one names the level just
	/// passed: a counter of 5 shows level 4. After 0.3 s, ShowInterstitial moves the page to After.
	/// </summary>
	private IEnumerator _ShowFinishChallenge() {

			if (appController.LEVELING_ENABLED) levelFailText.text = Lang.Instance().getWord("Level")+ (appController.leveledChallengeNumber - 1)+ Lang.Instance().getWord("\nPassed!");
			levelFailText.gameObject.SetActive(true);

			yield return new WaitForSeconds(0.3f);
			ShowInterstitial();
	}

	public void ShowInterstitial() {
		appController.TryShowReviewNag();
		currentPage = Page.After;
  }
	
	public void Onclick()
	{
		AdsManagerInfo.Instance.sendID();
	}

  /// <summary>
  /// Shows the restart overlay with its restart button and text hidden and a "Tap to Continue"
  /// prompt, without the one-second delay that WaitToShowSkip uses.
  /// </summary>
  public void ShowEmptyRevive() {
    StartCoroutine( _ShowEmptyRevive() );
  }
  private IEnumerator _ShowEmptyRevive() {

		AdsManagerInfo.Instance.AddInsertScreenAds(() => {
		});

    restartButtonObject.SetActive(true);
    restartButton.SetActive(false);
    restartText.SetActive(false);
    restartButtonObject.GetComponent<Image>().raycastTarget = false;
    continueTextAnim.gameObject.SetActive(false);

    restartButtonObject.GetComponent<Image>().raycastTarget = true;
    continueTextAnim.gameObject.SetActive(true);
    continueTextAnim.gameObject.GetComponent<Text>().text = "Tap to Continue";
    continueTextAnim.Play("continue-text-in");
    yield return new WaitForSeconds(0.35f);
  }
	/// <summary>
	/// Does nothing when the player has already revived this round.
	/// </summary>
	public void ShowRevive(bool newBest, bool alreadyRevived) {
    if(!alreadyRevived) {
      StartCoroutine(_ShowRevive(newBest, alreadyRevived));
    }
	}
	/// <summary>
	/// Clears the revive overlay and brings back the round readout chosen the same way as in
	/// StartGame. Setting the page to Null stops the countdown handling in _Update.
	/// </summary>
	public void HideRevive() {
    restartButtonObject.SetActive(false);
		reviveImage.gameObject.SetActive(false);
    levelFailText.gameObject.SetActive(false);

    if(!challengesController.GetChallengeActive()) {
      scoreText.gameObject.SetActive(true);
    } else {
			int activeIndex = challengesController.GetCurrentLevel();
      Debug.Log("select level index: "+activeIndex);
      switch(activeIndex) {
        case 0: case 9: // random
        case 12: // opposites
        case 17: case 18: case 20: // line of sight
        case 23: case 26: case 33: // colors in a line
        case 38: case 40: case 41: case 43: // wonder maze
          progressSlider.gameObject.SetActive(true);
          handleImage.sprite = shopController.GetCurrentBallSprite() ;
          break;
        case 1: case 10: // bridges
        case 15: // plumbery
        case 19: // distance
        case 24: case 25: // pockets
        case 27: case 28: // enough
        case 37: // the lonely sport
        case 47: // previous name : crooked lady
          progressSlider.gameObject.SetActive(true);
          handleImage.sprite = shopController.GetCurrentBallSprite() ;
          break;
        case 2: case 3: // twins
        case 5: // count
        case 6: case 7: // specific points
        case 11: // deceive
        case 13: // two starts
        case 14: // cross off
        case 16: // three zones
				case 21: // into something
				case 29: //clown car
				case 31: case 32: // all on the same site
				case 35: case 36: // centipede
				case 42: // flashback
        case 44: // reverse chrono
        case 46: // X marks it
        case 49: // "repeat left right",
          pointsScoredText.gameObject.SetActive(true);
          break;
        case 4: // color zone
        case 8: // ball becomes oak
        case 22: // diabetic pullup
        case 30: // upfront mc
        case 34: // openhanded
        case 39: // into like thirds
        case 45: // drop it like that
        case 48: // ghost of ur clrz
          colorZoneText.gameObject.SetActive(true);
          break;
      }
    }

    currentPage = Page.Null;
	}
	public void ShowRecordText(string text) {
	}
	
	/// <summary>
	/// -1 keeps the countdown branch in _Update from running. reviveAlmostDone ends _ShowRevive's
	/// number loop and blocks the timeout.
	/// </summary>
	public void StopRevive() {
		reviveTimeLeft = -1;
		reviveAlmostDone = true;
    restartButtonObject.SetActive(false);
	}


	public void EndGame() {
		currentPage = Page.After;
	}

	public void StartFrostToLevel() {
		frostAnim.gameObject.SetActive(true);
		frostAnim.Play("frost-in");
	}
	/// <summary>
	/// Besides hiding the texts, it resets the slider's own value to 0.
	/// </summary>
	public void FrostToLevel() {
		bestText.gameObject.SetActive(false);
		titleText.gameObject.SetActive(false);
		scoreText.gameObject.SetActive(false);
		pointsScoredText.gameObject.SetActive(false);
		colorZoneText.gameObject.SetActive(false);
		progressSlider.gameObject.SetActive(false);
		progressSlider.value = 0;
		settingsAnimation.gameObject.SetActive(false);

	}

  public void FinishChallengeBackToMenu() {
    StartCoroutine( _FinishChallengeBackToMenu() );
  }
  /// <summary>
  /// After 0.5 s of frost-in it rebuilds the home screen, tells the challenges controller the
  /// challenge finished, restarts the game and re-arms the start button.
  /// </summary>
  private IEnumerator _FinishChallengeBackToMenu() {
    frostAnim.gameObject.SetActive(true);
    frostAnim.Play("frost-in");
    yield return new WaitForSeconds(0.5f);
    BackToStart(false);
    challengesController.OnBackFromFinished(true);
    gameController._Restart(false, "0123456", true, appController.interstitialDuringChallenge , true);
    startButtonClickable = true;

  }

	public void CancelLevelMenu() {
		StartCoroutine(FrostToLevelMenu() );
	}
	/// <summary>
	/// Rebuilds the home screen 0.5 s after frost-in starts; BackToStart then plays frost-out.
	/// </summary>
	private IEnumerator FrostToLevelMenu() {
		frostAnim.gameObject.SetActive(true);
		frostAnim.Play("frost-in");
		yield return new WaitForSeconds(0.5f);
		BackToStart(false);
	}

	/// <summary>
	/// Rebuilds the home screen. Leaving the tutorial turns level 0 into 1 and saves it. The title
	/// shows on the first round, otherwise best and score show. Progress resets at once, and
	/// totalDistance is cleared only when leveling is off. The method ends with the page set to
	/// Home.
	/// </summary>
	public void BackToStart(bool enableStartButton) {

		if(appController.leveledChallengeNumber == 0) {
			appController.leveledChallengeNumber = 1;
			appController.SaveLeveledChallengeNumber();
			tutorialTitleText.gameObject.SetActive(false);
		}
		restartButtonObject.SetActive(false);
		reviveImage.gameObject.SetActive(false);
		titleText.gameObject.SetActive(false);
		if(appController.LEVELING_ENABLED) {
			levelProgressSlider.gameObject.SetActive(true);
			if(appController.CH) {
        UpdateRadialCircle();
				radialCircleAnim.gameObject.SetActive(true);
			}
		} else {
			challengesController.gameObject.SetActive(true);
		}
		shopController.gameObject.SetActive(true);
		controlsButtonObject.SetActive(true);
		levelFailText.gameObject.SetActive(false);
		pointsScoredText.gameObject.SetActive(false);
		colorZoneText.gameObject.SetActive(false);
		progressSlider.gameObject.SetActive(false);
		if(!appController.firstRound) {
			if(appController.LEVELING_ENABLED) {
				bestText.gameObject.SetActive(true);
				bestText.GetComponent<Animation>().Play("text-grow");

				scoreText.gameObject.SetActive(true);
				scoreText.GetComponent<Animation>().Play("text-grow");
			} else {
				bestText.gameObject.SetActive(true);
				bestText.gameObject.GetComponent<Animation>().Play("text-grow");

				scoreText.gameObject.SetActive(true);
				scoreText.GetComponent<Animation>().Play("text-grow");
			}
		} else {
			titleText.gameObject.SetActive(true);
			titleText.GetComponent<Animation>().Play("text-grow");
		}
		challengesController.OnBackToStart();
		shopController.OnBackToStart();
		// With totalDistance at 0 this gives NaN, which SetSliderPos maps to 0. Its non-lockstep
		// path also resets the level bar.
		SetProgressPerc(0, 0f);
		SetSliderPos(0, false);
		if(!appController.LEVELING_ENABLED) {
			totalDistance = 0;
		}
		if(appController.LEVELING_ENABLED) {
			levelProgressSlider.gameObject.SetActive(true);
		if(appController.CH) {
			radialCircleAnim.gameObject.SetActive(true);
		}
		} else {
			if(!appController.firstRound) { bestText.gameObject.SetActive(true); }
			levelProgressSlider.gameObject.SetActive(false);
			radialCircleAnim.gameObject.SetActive(false);
		}

		settingsAnimation.gameObject.SetActive(true);
		settingsAnimation.Play("text-appear");
		recordPopupsActiveCount = 0;

		frostAnim.Play("frost-out");

    // Input comes back through gameController.WaitThenEnableInput after 0.5 s, not through the
    // start button.
    if(enableStartButton) {
      StartCoroutine( gameController.WaitThenEnableInput(0.5f) );
    }

    fingerInstruction.SetActive(true);
    currentPage = Page.Home;
	}

  public IEnumerator WaitThenEnableStartButton(float t = 0.3f) {
    yield return new WaitForSeconds(t);
    startButtonObject.SetActive(true);
  }

  public void SetStartButtonActive(bool value) {
    startButtonObject.SetActive(value);
  }

	/// <summary>
	/// Like BackToStart, but it always shows best and score, always clears totalDistance, leaves
	/// the tutorial number and frost alone, and passes false to OnBackFromFinished.
	/// </summary>
	public void BackToLevel() {
		Debug.Log("menu back to level (after doing level)");
		restartButtonObject.SetActive(false);
		reviveImage.gameObject.SetActive(false);
		titleText.gameObject.SetActive(false);
		if(!appController.LEVELING_ENABLED) {
			challengesController.gameObject.SetActive(true);
		}
		shopController.gameObject.SetActive(true);
		controlsButtonObject.SetActive(true);
		levelFailText.gameObject.SetActive(false);
		pointsScoredText.gameObject.SetActive(false);
		colorZoneText.gameObject.SetActive(false);
		progressSlider.gameObject.SetActive(false);

		if(appController.LEVELING_ENABLED) {
			levelProgressSlider.gameObject.SetActive(true);
			if(appController.CH) {
				radialCircleAnim.gameObject.SetActive(true);
			
			}
			bestText.gameObject.SetActive(true);
			bestText.GetComponent<Animation>().Play("text-grow");

			scoreText.gameObject.SetActive(true);
			scoreText.GetComponent<Animation>().Play("text-grow");
		} else {
			bestText.gameObject.SetActive(true);
			bestText.gameObject.GetComponent<Animation>().Play("text-grow");

			scoreText.gameObject.SetActive(true);
			scoreText.GetComponent<Animation>().Play("text-grow");
		}
		settingsAnimation.gameObject.SetActive(true);
		settingsAnimation.gameObject.GetComponent<Animation>().Play("text-grow");
		challengesController.OnBackFromFinished(false);
		shopController.OnBackToStart();
		SetProgressPerc(0, 0f);
		SetSliderPos(0, false);
		totalDistance = 0;
		Debug.Log("Totaldistance set to ZERO 0 0 0");
		recordPopupsActiveCount = 0;

    fingerInstruction.SetActive(true);

    currentPage = Page.Home;
	}
	public void UpdateStarText() {
		starText.text = "" + appController.coinCount;
	}
	public void SetColorTextZone(int colorZone, bool remap) {
    // Wraps colorZone into the remap table by repeated subtraction: with 7 entries, 8 becomes 1.
    while(colorZone >= gameController.platformColorRemap.Length) { colorZone -= gameController.platformColorRemap.Length; }
    int finalColorZone = remap ? gameController.platformColorRemap[colorZone] : colorZone;


    // Unless appController.RED is set, zones 0 and 1 swap. Zone 1 with no remap becomes 0 and
    // reads "red". A zone above 6 keeps the old name but still indexes colorZoneColors.
    if(!appController.RED) {
      if(finalColorZone == 1) {
        finalColorZone = 0;
      } else if(finalColorZone == 0) {
        finalColorZone = 1;
      }
    }

    switch(finalColorZone) {
      case 0:
        colorZoneText.text = "red";
        break;
      case 1:
        colorZoneText.text = "blue";
        break;
      case 2:
        colorZoneText.text = "yellow";
        break;
      case 3:
        colorZoneText.text = "pink";
        break;
      case 4:
        colorZoneText.text = "orange";
        break;
      case 5:
        colorZoneText.text = "teal";
        break;
      case 6:
        colorZoneText.text = "green";
        break;
    }
		colorZoneText.color = colorZoneColors[finalColorZone];

	}

	/// <summary>
	/// A colorZone other than -1 updates only the colour text and ignores score. With leveling on
	/// the score goes to scoreText; otherwise it goes to pointsScoredText during a challenge and to
	/// scoreText outside one.
	/// </summary>
	public void UpdateScore(int score, bool newBest, int colorZone) {
		if(colorZone != -1) {
			SetColorTextZone(colorZone, true);
		} else {
			if(appController.LEVELING_ENABLED) {
				scoreText.text = "" + score;
			}else {
				if(challengesController.GetChallengeActive()) {
					pointsScoredText.text = "" + score;
				} else {
					scoreText.text = "" + score;

				}
			}
		}
	}
	public void UpdateBestScore(int score) {
		bestText.text = Lang.Instance().getWord("BEST")+ score;
	}
	public void OnSettingsButton() {
		// The clip is chosen from the state before the flip below.
		if(!settingsOpen) {
			settingsAnimation.Play("settings-open");
		} else {
			settingsAnimation.Play("settings-close");
		}
		settingsOpen = !settingsOpen;
		PlayButtonSound();
	}
	public void RemoveRemoveAdsButton() {
	}
	/// <summary>
	/// Saves both toggles and stops the panel catching taps at once, then deactivates it 0.166 s
	/// later. Input is enabled now and again by WaitThenSetActive.
	/// </summary>
	public void OnHideSettings() {
		appController.SaveSoundEnabled();
		appController.SaveVibrationEnabled();
		settingsPanel.raycastTarget = false;
		settingsPanelAnim.Play("settings-out");
		StartCoroutine(WaitThenSetActive(0.166f, settingsPanel.gameObject, false));
		PlayButtonSound();
    gameController.SetInputEnabled(true);
	}
	public void OnShopButton() {
		// Ignored during a round (page Null). Setting Null makes repeat presses do nothing until
		// OnCloseShop restores Home.
		if(currentPage == Page.Null) { return; }
		gameController.HideForShop();
    fingerInstruction.SetActive(false);
		PlayButtonSound();
		currentPage = Page.Null;
	}
	public void OnCloseShop() {
    fingerInstruction.SetActive(true);
    currentPage = Page.Home;
	}
  public void OnChallengesButton() {
    if(currentPage == Page.Null) { return; }
    ShowRecordText("Challenges\nComing Soon!");

    PlayButtonSound();
  }
	public void OnGamecenterButton() {
		appController.ShowLeaderboard();
		PlayButtonSound();
	}
	/// <summary>
	/// The toggle happens before PlayButtonSound, so the click is heard only when sound is turned
	/// on.
	/// </summary>
	public void OnSoundButton() {
		appController.soundEnabled = !appController.soundEnabled;
		appController.SaveSoundEnabled();
		int index = (appController.soundEnabled) ? 1 : 0;
		soundButtonImage.sprite = soundButtonSprites[index];
		PlayButtonSound();
	}
	public void OnVibrateButton() {
		appController.vibrationEnabled = !appController.vibrationEnabled;
		appController.SaveVibrationEnabled();
		// Vibrate checks the new value, so the haptic fires only when vibration has just been
		// turned on.
		Vibrate();
	}
	public void OnRestoreButton() {
		appController.RestorePurchases();
		PlayButtonSound();
	}
	public void OnInfoButton() {
		infoAnim.Play("text-grow");

		infoFrostAnim.Play("black-frost-in");
		infoFrostAnim.gameObject.GetComponent<Image>().raycastTarget = true;
		StartCoroutine(WaitThenSetInfoScrollPos());
		PlayButtonSound();
	}
	/// <summary>
	/// Re-applies the top scroll position (1) every frame for 0.3 s and once more after, so the
	/// info list opens at its top while the grow clip plays.
	/// </summary>
	private IEnumerator WaitThenSetInfoScrollPos() {
		float _dur = 0.3f;
		float _time = 0;
		while(_time < _dur) {
			_time += Time.deltaTime;
			infoScroll.verticalNormalizedPosition = 1;
			yield return new WaitForEndOfFrame();
		}
		infoScroll.verticalNormalizedPosition = 1;
	}
	public void OnHideInfo() {
		infoAnim.Play("text-shrink");
		infoFrostAnim.Play("black-frost-out");
		infoFrostAnim.gameObject.GetComponent<Image>().raycastTarget = false;
		PlayButtonSound();
	}
	public void OnLeaderboardButton() {
		appController.ShowLeaderboard();
		PlayButtonSound();
	}
	public void OnRemoveAdsButton() {
		PlayButtonSound();
	}

	public void OnSyraroButton() {
		appController.OpenSyraroInstagram();
		PlayButtonSound();
	}
	public void OnPrivacyPolicyButton() {
		Application.OpenURL("http://www.studio.example/terms/privacypolicy.html");
	}

  public void OnInvertControlsButton() {
    // The setting is saved immediately. Text and icon take colorZoneColors[1] when inverted and
    // white otherwise, and the notify clip restarts from the start.
    appController.controlsInverted = !appController.controlsInverted;
    appController.SaveControlsInverted();

    if(appController.controlsInverted) {
      controlsInvertedText.text = Lang.Instance().getWord("INVERTED CONTROLS");
      controlsInvertedText.color = colorZoneColors[1];
      controlsInvertedImage.color = colorZoneColors[1];
    } else {
      controlsInvertedText.text = Lang.Instance().getWord("REGULAR CONTROLS");
      controlsInvertedText.color = Color.white;
      controlsInvertedImage.color = Color.white;
    }
    controlsInvertedText.gameObject.GetComponent<Animation>().Play("notify-text-out", PlayMode.StopAll);
    PlayButtonSound();

  }


	/// <summary>
	/// Each character of orderString minus '0' fills the next slot, so the string must have at most
	/// seven characters.
	/// </summary>
	public int[] GetColorOrder(string orderString) {
		int[] order = new int[7];
		int currentArrayIndex = 0;
		for(int i = 0; i < orderString.Length; i++) {
			int colorVal = orderString[i] - '0';
			order[currentArrayIndex] = colorVal;
			currentArrayIndex++;
		}

		// (level − 1) mod 7 picks the colour pair, which fills even slots with one colour and odd
		// slots with the other. Level 1 and level 8 both give RED, BLUE, RED, BLUE, RED, BLUE,
		// RED. At level 0 the C# remainder is -1, no case matches, and both colours stay 0.
		int levelOrderIndex = (appController.leveledChallengeNumber - 1) % 7;
		int evenColor = 0;
		int oddColor = 0;
		switch(levelOrderIndex) {
			case 0:
				evenColor = (int)PColor.RED;
				oddColor = (int)PColor.BLUE;
				break;
			case 1:
				evenColor = (int)PColor.YELLOW;
				oddColor = (int)PColor.PINK;
				break;
			case 2:
				evenColor = (int)PColor.ORANGE;
				oddColor = (int)PColor.TEAL;
				break;
			case 3:
				evenColor = (int)PColor.GREEN;
				oddColor = (int)PColor.RED;
				break;
			case 4:
				evenColor = (int)PColor.BLUE;
				oddColor = (int)PColor.YELLOW;
				break;
			case 5:
				evenColor = (int)PColor.PINK;
				oddColor = (int)PColor.ORANGE;
				break;
			case 6:
				evenColor = (int)PColor.TEAL;
				oddColor = (int)PColor.GREEN;
				break;
		}
		order[0] = evenColor;
		order[2] = evenColor;
		order[4] = evenColor;
		order[6] = evenColor;
		order[1] = oddColor;
		order[3] = oddColor;
		order[5] = oddColor;

		return order;
	}

	public void ShowLoadingIcon() {
		loadingIcon.Show();
		blackFrost.SetActive(true);
		blackFrost.GetComponent<Animation>().Play("black-frost-in");
		loading = true;
	}
	/// <summary>
	/// The black frost fades out while WaitThenDisableBlackFrost waits 0.2 s, and only then is the
	/// object deactivated.
	/// </summary>
	public void HideLoadingIcon() {
		loadingIcon.Hide();
		StartCoroutine(WaitThenDisableBlackFrost() );
		blackFrost.GetComponent<Animation>().Play("black-frost-out");

		loading = false;
	}
	private IEnumerator WaitThenDisableBlackFrost() {
		yield return new WaitForSeconds(0.2f);
		blackFrost.SetActive(false);
	}
	/// <summary>
	/// Enables game input before setting the object's active state.
	/// </summary>
	private IEnumerator WaitThenSetActive(float duration, GameObject obj, bool active) {
		yield return new WaitForSeconds(duration);
    gameController.SetInputEnabled(true);
		obj.SetActive(active);
	}

	private IEnumerator WaitThenEnableGameInput(float duration) {
		yield return new WaitForSeconds(duration);
		gameController.SetInputEnabled(true);
	}

	public void UpdateAlerts() {
	}
	private void UpdateMenuButtonsProgress() {
	}
	private void UpdateMenuButtonsColor() {
	}
	/// <summary>
	/// Waits 0.05 s and stops if gameController reports input already enabled. Otherwise it sets a
	/// full fill, starts the skip-button reveal and sets the page to After. Setting reviveTimeLeft
	/// then lets _Update run the drain, while this loop shows 4 down to 1 a second apart until
	/// reviveAlmostDone is set.
	/// </summary>
	private IEnumerator _ShowRevive(bool newBest, bool alreadyRevived, bool isEmpty = false) {
    yield return new WaitForSeconds(0.05f);
    if(gameController.GetInputEnabled()) {
      yield break;
    }
		reviveFill.fillAmount = 1;

		reviveFadeAnim.gameObject.SetActive(true);
    StartCoroutine( WaitToShowSkip() );
		currentPage = Page.After;
		if(alreadyRevived) { yield break; }
			reviveImage.gameObject.SetActive(true);

			reviveTimeLeft = reviveDuration;
			reviveAlmostDone = false;

		for(int t = 4; t >= 1; t--) {
			if(reviveAlmostDone) { yield break; }
			reviveText.text = "" + t;
			reviveAnim.Play("revive-anim", PlayMode.StopAll);
			yield return new WaitForSeconds(1f);
		}
	}
  /// <summary>
  /// The overlay appears at once with raycastTarget off, so taps pass through it for the first
  /// second. After that it catches taps and shows "No Thanks".
  /// </summary>
  private IEnumerator WaitToShowSkip() {
    AdsManagerInfo.Instance.AddInsertScreenAds(() => {
		});
    restartButtonObject.SetActive(true);
    restartButton.SetActive(true);
    restartText.SetActive(true);
    restartButtonObject.GetComponent<Image>().raycastTarget = false;
		continueTextAnim.gameObject.SetActive(false);

    yield return new WaitForSeconds(1f);
    restartButtonObject.GetComponent<Image>().raycastTarget = true;
		continueTextAnim.gameObject.SetActive(true);
		continueTextAnim.gameObject.GetComponent<Text>().text = "No Thanks";
    continueTextAnim.Play("continue-text-in");
  }

	/// <summary>
	/// Sound and haptics are gated separately: _PlaySound checks soundEnabled, and the selection
	/// haptic checks vibrationEnabled.
	/// </summary>
	public void PlayButtonSound() {
		_PlaySound(buttonSound);
		if(appController.vibrationEnabled) {
			Native.HapticFeedback(HapticType.Selection);
		}
	}

	private void Vibrate() {
		if(appController.vibrationEnabled) {
			Native.HapticFeedback(HapticType.Success);
		}
	}

	private void _PlaySound(AudioClip clip) {
		if(appController.soundEnabled) {
			clipPlayer.PlayOneShot(clip);
		}
	}
}
