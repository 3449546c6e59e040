/*
 * Drives the challenge menu: builds fifty level circles at startup, colors them by completion,
 * opens a detail panel for the chosen level and passes that index to the game and menu controllers
 * to start it. Opening and closing flip challengePanelOut, which also decides whether the shop is
 * usable and whether the panel sits above the dark frost. A start runs in order: OnLevelButton
 * sets currentLevelIndex, OnStartButton restarts the game with that level and blocks further taps,
 * and AfterStartButton swaps the tube texture and unblocks taps after 0.1 seconds. FinishChallenge
 * records the completion at currentLevelIndex and has the game controller save it. Tube textures
 * and text-zone colors step once per three levels, capped at band 15.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Events;
using System;
using LitJson;

public class ChallengesController : MonoBehaviour
{
    [Header("Controllers")]
    [SerializeField]
    private AppController appController; //To access bool LEVELING_ENABLED
    [SerializeField]
    private GameController gameController;
    [SerializeField]
    private MenuController menuController;
    [SerializeField]
    private ShopController shopController;

    [Header("Challenges Button")]
    [SerializeField]
    private Button challengeButton; //Challenges Button
    [SerializeField]
    private Text challengeButtonCompletionText; //Text that tells progress
    [SerializeField]
    private Image challengeButtonFillImage; //Image that tells progress, based on fill amount
    [SerializeField]
    private Color[] challengeButtonFillColors; //Colors for fill image

    [Header("Panel")]
    [SerializeField]
    private Image challengePanelImage; //Challenges Panel background

    [Header("Level panel")]
    [SerializeField]
    private GameObject levelPanel; //Level sub-panel
    [SerializeField]
    private Text levelPanelTitleText;
    [SerializeField]
    private string[] levelPanelTitles; //Level sub-panel titles
    [SerializeField]
    private Text levelPanelDescriptionText;
    [SerializeField]
    private string[] levelPanelDescriptions; //Level sub-panel descriptions
    [SerializeField]
    private Image levelPanelStartButtonImage; //Level sub-panel Start button
    [SerializeField]
    private Color[] levelPanelStartButtonColors; //Level sub-panel Start background colors

    [Header("Level menu")]
    [SerializeField]
    private Text levelMenuTitleText; //Text above cut line that tells what difficulty mode and level is found

    [Header("Challenge Circles")]
    [SerializeField]
    private GridLayoutGroup challengePanelGridLayoutGroup;
    [SerializeField]
    private Color[] challengePanelBackgroundColors; //Challenges Panel background colors
    [SerializeField]
    private Color[] challengePanelCircleCompleteColors; //Color of circles if level is completed
    [SerializeField]
    private Color challengePanelCircleDefaultColor; //Color of circles if level is incomplete
    [SerializeField]
    private Color challengePanelCircleCurrentColor; //Color of circles if level is currently active
    /// <summary>
    /// Filled in Start with one entry per spawned circle and indexed by level, as are lockImages
    /// and circleTexts below.
    /// </summary>
    private Image[] circleImages; //Challenge circles
    private Image[] lockImages; //Challenge lock icons
    private Text[] circleTexts; //Challenge circle texts
    /// <summary>
    /// Fixed at 50 and used as the loop bound for building and coloring circles and as the
    /// denominator of the progress fill.
    /// </summary>
    private int challengeCount = 50; //Default amount of traditional challenges to be generated

    [Header("Challenge button prefab")]
    [SerializeField]
    private GameObject challengeButtonPrefab; //Prefab of challenge circles
    [SerializeField]
    private Sprite completedSquareSprite; //Sprite of completed level as a square
    [SerializeField]
    private Image startButtonImage; //Start button image in panel that allows challenge to start
    /// <summary>
    /// Set by OnStartButton and cleared in AfterStartButton; while it is true, the challenge,
    /// cancel and start buttons do nothing.
    /// </summary>
    private bool startButtonTapped = false; //If the start button is already tapped

    [Header("Animation")]
    [SerializeField]
    private Animation challengeButtonAnimation; //Scaling animation when clicked to pop out

    //For material
    [Header("Tube")]
    [SerializeField]
    private Material tubeMaterial; //Tube material
    [SerializeField]
    private Texture[] tubeTextures; //Array of tube textures that will be changed every n levels

    [Header("Revive")]
    [SerializeField]
    private Image reviveFillImage; //Filled image behind Alert (!) icon in Challenge button
    [SerializeField]
    private Color reviveFillDefaultColor; //Normal color for reviveFillImage

    [Header("Level, Menu UI")]
    [SerializeField]
    private Text pointsGoalText; //Text under score at the top right to tell top goal points

    /// <summary>
    /// Set by OnLevelButton and read to start, finish and texture a challenge, so those calls
    /// assume a level has been picked.
    /// </summary>
    private int currentLevelIndex = -1; //Current level that is being selected, -1 as null state

    //Control variables
    public bool challengeActive; //Bool whether a challenge is active
    /// <summary>
    /// True while the challenge panel is open; OnChallengeButton reads it to decide whether a tap
    /// opens or closes the panel.
    /// </summary>
    private bool challengePanelOut; //Bool whether challenge panel is out
    private int currentPageIndex; //If in Challenge panel, tells index of current page

    [Header("Behind frost")]
    [SerializeField]
    private Image behindFrost; //Black background to cover challenge panel when Call to Actions are displayed

    //Function that hides Challenge button (when all challenge levels are finished)
    public void HideChallengeButton() { challengeButton.gameObject.transform.parent.gameObject.SetActive(false); }

    //Function to call when starting game, will pop back in button
    public void OnStartGame()
    {
        // When leveling is enabled, the challenge button animations are skipped here and in the
        // other screen transitions.
        if (!appController.LEVELING_ENABLED) { challengeButtonAnimation.Play("challenges-button-pop-away"); }
    }
    
    //Function to call when returning to start screen, will pop in button again
    public void OnBackToStart()
    {
        if (!appController.LEVELING_ENABLED) { challengeButtonAnimation.Play("challenges-button-pop-appear"); }
        // Clears any revive tint on the fill behind the alert icon and marks the panel closed
        // without running ReLayer or the close animation.
        reviveFillImage.color = reviveFillDefaultColor;
        challengePanelOut = false;
    }
    
    //Function to call when returning back from finished, will pop button down
    public void OnBackFromFinished(bool finished)
    {
        if (!appController.LEVELING_ENABLED) { challengeButtonAnimation.Play("challenges-button-pop-appear-out"); }
        // OnCancelButton returns early while startButtonTapped is set, so the circles reopen here
        // only after AfterStartButton has cleared the flag.
        if (finished) { OnCancelButton(); } //If challenge completed, automatically cancel panel to show next available challenge
        reviveFillImage.color = reviveFillDefaultColor;
        // Hides the level title, turns the frost back on behind the reopened panel and disables
        // the shop, which is the state OnChallengeButton leaves when it opens the panel.
        levelMenuTitleText.transform.parent.gameObject.SetActive(false);
        behindFrost.gameObject.SetActive(true);
        challengePanelOut = true;
        shopController.SetInteractable(false);
    }

    //Function to reset tube color, to be called on Returning from finish screen
    public int ResetTubeColor()
    {
        // One texture step per three completed challenges, capped at 15, then a random pick among
        // the unlocked steps. For example, 7 completions give 7/3 = 2 and a random index from 0 to
        // 2, because the int Random.Range excludes its upper bound. tubeTextures needs at least 16
        // entries once 45 completions are reached.
        int texIndex = appController.challengesComplete / 3;
        texIndex = Mathf.Clamp(texIndex, 0, 15);
        int tubeTextureIndex = UnityEngine.Random.Range(0, texIndex + 1);
        tubeMaterial.mainTexture = tubeTextures[tubeTextureIndex];
        return tubeTextureIndex;
    }

    //public function to set interactability
    public void SetInteractable(bool value) { challengeButton.interactable = value; }

    //public function to set out bool
    public void SetOut(bool value) { challengePanelOut = value; }

    //Function to call when a challenge is completed. To update progress and to show that it is completed
    public void FinishChallenge()
    {
        menuController.FinishChallenge();
        if (!appController.LEVELING_ENABLED)
        {
            // currentLevelIndex must already hold the level picked in OnLevelButton; if it is
            // still -1, this write throws.
            appController.challengeCompletions[currentLevelIndex] = true;
            gameController.StartCoroutine(gameController.WaitThenSaveChallengeCompletions());
        }
        challengePanelOut = false;
        challengeActive = false;        
    }

    //Function to update panel, (and challenge panel controls), to be called when panel is reopened after backing out of one of the CTA views
    public void UpdatePanel() { UpdateAll(currentPageIndex); }

    //Function to re arrange layers, move button above frost
    public void ReLayer(bool challengeOut)
    {
        // In Unity UI, later siblings draw on top. Moving this object up and placing the frost
        // just below it puts the frost between the panel and the rest of the menu.
        if (challengeOut)
        {
            behindFrost.gameObject.SetActive(true);
            transform.SetSiblingIndex(transform.GetSiblingIndex() + 4);
            behindFrost.transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
            behindFrost.GetComponent<Animation>().Play("black-frost-in");
            // With raycastTarget on, the frost catches taps aimed at whatever lies behind the
            // panel. Turning it off on close lets those taps through again.
            behindFrost.raycastTarget = true;
        }
        else
        {
            transform.SetSiblingIndex(transform.GetSiblingIndex() - 5);
            behindFrost.transform.SetSiblingIndex(transform.GetSiblingIndex() - 1);
            behindFrost.GetComponent<Animation>().Play("black-frost-out");
            behindFrost.raycastTarget = false;
        }
    }

    #region Button methods
    //Function for onClick for challenge opening button
    public void OnChallengeButton()
    {        
        // Ignored while a start is pending, so the panel cannot be toggled during the level
        // transition.
        if (startButtonTapped) { return; }
        if (!challengePanelOut)
        {
            challengeButtonAnimation.Play("challenges-button-pop-out");
            // Opening always shows the circle grid, even if the level panel was left open.
            ShowLevelCircles(true);
            ShowLevelPanel(false);
            ReLayer(true);
            menuController.SetStartButtonActive(false);
        }
        else
        {
            challengeButtonAnimation.Play("challenges-button-pop-back");
            ReLayer(false);
            StartCoroutine(gameController.WaitThenEnableInput(0.3f));
        }

        menuController.PlayButtonSound();
        // The flag flips after the branch, so the branch tests the state before the tap. The shop
        // is usable only while the panel is closed.
        challengePanelOut = !challengePanelOut;
        shopController.SetInteractable(!challengePanelOut);
    }

    //Function for changing via arrows
    public void OnTitleButton(int index)
    {
        // Circles are recolored before the page is stored; UpdatePanel later redraws using this
        // stored page.
        UpdateChallengeCircles(index);
        currentPageIndex = index;
    }

    //Function that is called when level button is pressed
    public void OnLevelButton(int index)
    {
        Debug.Log("level button " + index);

        // Swaps the grid for the detail panel. currentLevelIndex is assigned last, after
        // UpdateLevelPanel has already read index directly.
        ShowLevelCircles(false);
        UpdateLevelPanel(index);
        ShowLevelPanel(true);
        levelPanel.GetComponent<Animation>().Play("level-panel-pop-in");
        menuController.PlayButtonSound();
        currentLevelIndex = index;
    }

    //Function that is called when level panel cancel button is pressed
    public void OnCancelButton()
    {
        // Blocked while a start is pending, so the panel cannot be backed out of once the level is
        // launching.
        if (startButtonTapped) { return; }
        ShowLevelPanel(false);
        ShowLevelCircles(true);
        menuController.PlayButtonSound();
    }

    //Function for starting level from level panel
    public void OnStartButton()
    {
        if (startButtonTapped) { return; }
        Debug.Log("setting total distance...");
        // Both calls use currentLevelIndex from the last OnLevelButton tap.
        menuController.SetTotalDistance(currentLevelIndex);
        gameController.RestartWithLevel(currentLevelIndex, false);        
        
        challengePanelOut = false;
        // challengeActive makes GetCurrentPage and GetCurrentLevel return real values instead of
        // -1.
        challengeActive = true;
        startButtonTapped = true;
        menuController.PlayButtonSound();
    }

    public void RestartChallenge()
    {
        Debug.Log("restart challenge");
        // Leaves no challenge active with the panel marked out, and picks a random tube texture
        // from the completed count rather than from the level.
        challengeActive = false;
        challengePanelOut = true;        
        ResetTubeColor();        
        behindFrost.gameObject.SetActive(true);        
    }

    //Function to call after Start button has been pressed from challenge start to set it as playable after delay
    public IEnumerator AfterStartButton(bool restart)
    {
        //Also change texture
        int texIndex = currentLevelIndex / 3;
        // One texture per three levels, capped at 15: level index 7 gives 2, and index 49 gives
        // 16, which is capped to 15. C# integer division truncates toward zero, so an index of -1
        // gives 0.
        if (texIndex > 15) { texIndex = 15; }

        tubeMaterial.mainTexture = tubeTextures[texIndex];

        // Hides the frost once the level begins; RestartChallenge and OnBackFromFinished turn it
        // back on.
        behindFrost.gameObject.SetActive(false);

        levelMenuTitleText.transform.parent.gameObject.SetActive(true);
        levelMenuTitleText.GetComponentInParent<Animation>().Play("text-1");

        if (!appController.LEVELING_ENABLED) { challengeButtonAnimation.Play("challenges-button-pop-back-disappear"); }
        shopController.OnChallengeStart();

        // Taps stay blocked for 0.1 seconds after these swaps, and then startButtonTapped is
        // cleared.
        yield return new WaitForSeconds(0.1f);
        startButtonTapped = false;

    }

    //Function to call when start game after level menu has showed up
    public void OnLevelMenuStartButton()
    {
        gameController.StartLevelRound();
        
        levelMenuTitleText.transform.parent.gameObject.SetActive(true);
        levelMenuTitleText.GetComponentInParent<Animation>().Play("text-shrink");

        // Uses the same three-level band as AfterStartButton to pick a text-zone color. For
        // example, level index 20 gives band 6 and color 2, while band 0 keeps the default color
        // 0.
        int texIndex = currentLevelIndex / 3;
        if (texIndex > 15) { texIndex = 15; }
        int sectionColor = 0;
        switch (texIndex)
        {
            case 1:
                sectionColor = 3;
                break;
            case 2:
                sectionColor = 4;
                break;
            case 3:
                sectionColor = 0;
                break;
            case 4:
                sectionColor = 5;
                break;
            case 5:
                sectionColor = 1;
                break;
            case 6:
                sectionColor = 2;
                break;
            case 7:
                sectionColor = 6;
                break;
            case 8:
                sectionColor = 2;
                break;
            case 9:
                sectionColor = 0;
                break;
            case 10:
                sectionColor = 3;
                break;
            case 11:
                sectionColor = 4;
                break;
            case 12:
                sectionColor = 0;
                break;
            case 13:
                sectionColor = 5;
                break;
            case 14:
                sectionColor = 1;
                break;
            case 15:
                sectionColor = 2;
                break;
            default:
                break;
        }

        menuController.SetColorTextZone(sectionColor, false);
    }

    public void OnShowUnlock()
    {
        Debug.Log("disable behindfrost for unlock");
        // Only the frost is hidden; challengePanelOut and the shop state stay as they were.
        behindFrost.gameObject.SetActive(false);
    }

    #endregion

    #region Get Methods
    //Getter for Challenge panel out
    public bool GetChallengePanelOut() { return challengePanelOut; }

    //Getter for challengeActive
    public bool GetChallengeActive() { return challengeActive; }

    //Getter for current page index
    public int GetCurrentPage() { return (challengeActive) ? currentPageIndex : -1; }

    //Getter for current level index
    public int GetCurrentLevel() { return (challengeActive) ? currentLevelIndex : -1; }
    #endregion

    #region Start.Update
    // Start is called before the first frame update
    void Start()
    {
        //Adjust descriptions depending on the red zone setting
        if (!appController.RED)
        {
            // With RED off, these descriptions are overwritten at startup, before any level panel
            // reads them.
            levelPanelDescriptions[8] = "Reach the red zone";
            levelPanelDescriptions[22] = "Reach the second blue zone";
            levelPanelDescriptions[22] = "Reach the red zone";
        }


        //Get arrays of buttons for each challenges
        circleImages = new Image[50];
        lockImages = new Image[50];
        circleTexts = new Text[50];
        // The arrays hold 50 entries, so challengeCount must not exceed 50 or the writes below
        // throw.
        for (int i = 0; i < challengeCount; i++)
        {
            GameObject challenge = challengeButtonPrefab.Spawn(challengePanelGridLayoutGroup.transform);
            Text level = challenge.GetComponentInChildren<Text>();
            level.text = string.Empty + (i + 1);
            // Copying i gives each listener its own index. A lambda that captured the for-loop
            // variable directly would see its final value, 50.
            int temp = i;
            level.gameObject.GetComponent<Button>().onClick.AddListener(delegate { OnLevelButton(temp); });

            // The spawned root's Image is the circle that gets recolored.
            circleImages[i] = challenge.GetComponent<Image>();
            int count = challenge.transform.childCount;
            // Among the children, one with an Image becomes the lock icon and one with a Text
            // becomes the number label. The Image check comes first, and a later match overwrites
            // an earlier one.
            for(int j = 0; j < count; j++)
            {
                Transform childTrans = challenge.transform.GetChild(j);
                if (childTrans.gameObject.GetComponent<Image>() != null)
                {
                    lockImages[i] = childTrans.gameObject.GetComponent<Image>();
                }
                else if (childTrans.gameObject.GetComponent<Text>() != null)
                {
                    circleTexts[i] = childTrans.gameObject.GetComponent<Text>();                    
                }
                
            }
        }
        
        // Colors and progress are drawn only after a 0.1 second wait; until then the spawned
        // circles keep the prefab's look.
        StartCoroutine(WaitThenUpdateAll(0));

        challengePanelOut = false;
        challengeActive = false;
    }    

    private IEnumerator WaitThenUpdateAll(int page)
    {
        yield return new WaitForSeconds(0.1f);
        UpdateAll(page);
    }

    //Updates everything that is shown with Challenges
    private void UpdateAll(int pageIndex)
    {
        //Update fill and text in Challenges button
        challengeButtonCompletionText.text = appController.challengesComplete + "/" + challengeCount;
        // The float cast avoids integer division. For example, 10 of 50 gives 0.2, which fills a
        // fifth of the image and blends 20% of the way from the first fill color toward the
        // second.
        float amount = (((float)appController.challengesComplete) /challengeCount);
        Color fillColor = Color.Lerp(challengeButtonFillColors[0], challengeButtonFillColors[1], amount);
        challengeButtonFillImage.fillAmount = amount;
        challengeButtonFillImage.color = fillColor;

        //Update challenge circles
        UpdateChallengeCircles(pageIndex);

    }

    //Updates circles in ChallengesController
    private void UpdateChallengeCircles(int pageIndex)
    {
        // In leveling mode the circles are not recolored, though UpdateAll still updates the
        // button fill.
        if (appController.LEVELING_ENABLED) { return; }

        //Set background colors
        pageIndex = 0;
        challengePanelImage.color = challengePanelBackgroundColors[pageIndex];
        levelPanelStartButtonImage.color = levelPanelStartButtonColors[pageIndex];

        // A level counts as current when it is incomplete and is either the first level or follows
        // a completed one. For example, completions T,F,T,F mark levels 2 and 4 as current and
        // lock none, while T,F,F locks level 3.
        bool setNextToCurrentActive = true;
        for (int i = 0; i < challengeCount; i++)
        {
            bool complete = appController.challengeCompletions[i];
            if (setNextToCurrentActive && !complete) {
                // The current level shows its number in white with the lock hidden.
                circleImages[i].color = challengePanelCircleCurrentColor;
                lockImages[i].gameObject.gameObject.SetActive(false);
                circleTexts[i].gameObject.SetActive(true);
                circleTexts[i].color = Color.white;
                setNextToCurrentActive = false; //next level tile should not be current color, not until this level has completion progress
            }
            else if (complete) {
                circleImages[i].color = challengePanelCircleCompleteColors[0];
                lockImages[i].gameObject.SetActive(false);
                circleTexts[i].gameObject.SetActive(true);
                circleTexts[i].color = Color.black;

                // The square sprite is set only here, and nothing in this class restores the
                // original sprite, so a circle stays square once it has been drawn complete.
                circleImages[i].sprite = completedSquareSprite;
                circleImages[i].type = Image.Type.Sliced;

                setNextToCurrentActive = true; //next level tile should be current color, because this level has completion progress
            }
            else
            {
                // A locked level shows its lock icon and hides its number.
                circleImages[i].color = challengePanelCircleDefaultColor;
                lockImages[i].gameObject.SetActive(true);
                circleTexts[i].gameObject.SetActive(false);
                circleTexts[i].color = Color.black;
            }
            
        }
        
    }

    //Shows/hides the circles
    private void ShowLevelCircles(bool value)
    {
        challengePanelGridLayoutGroup.gameObject.SetActive(value);
    }

    //Shows/hides a level panel
    private void ShowLevelPanel(bool value) { levelPanel.SetActive(value); }

    //Updates the contents of the level panel when a level circle is pressed
    private void UpdateLevelPanel(int index)
    {
        // Titles are 1-based, so index 0 shows #1.
        levelPanelTitleText.text = "#" + (index + 1); //Get title of level
        levelPanelDescriptionText.text = levelPanelDescriptions[index]; //Get description
        levelMenuTitleText.text = levelPanelDescriptions[index];
        // The start button shows the default circle color for unfinished levels and the first
        // complete color for finished ones.
        startButtonImage.color = (!appController.challengeCompletions[index]) ? challengePanelCircleDefaultColor : challengePanelCircleCompleteColors[0]; //Indicate completion with color

        // Levels without a case keep a goal of 0. For example, index 7 (level 8) shows /100, and
        // index 0 shows /0.
        int pointsGoal = 0;
        switch (index)
        {
            case 2:
                pointsGoal = 50;
                break;
            case 3:
                pointsGoal = 10;
                break;
            case 5:
                pointsGoal = 15;
                break;
            case 6:
                pointsGoal = 18;
                break;
            case 7:
                pointsGoal = 100;
                break;
            case 11:
                pointsGoal = 150;
                break;
            case 13:
                pointsGoal = 100;
                break;
            case 14:
                pointsGoal = 15;
                break;
            case 16:
                pointsGoal = 200;
                break;
            case 21:
                pointsGoal = 50;
                break;
            case 29:
                pointsGoal = 300;
                break;
            case 31:
                pointsGoal = 20;
                break;
            case 32:
                pointsGoal = 100;
                break;
            case 35:
                pointsGoal = 20;
                break;
            case 36:
                pointsGoal = 10;
                break;
            case 42:
                pointsGoal = 100;
                break;
            case 44:
                pointsGoal = 300;
                break;
            case 46:
                pointsGoal = 400;
                break;
            case 49:
                pointsGoal = 500;
                break;
            default:
                break;
        }
        pointsGoalText.text = "/" + pointsGoal;
    }
    #endregion
}
