/*
 * Runs the round loop of a tube-and-platform hopping game: it spawns pooled platforms and tube
 * segments under a rotating pole, scrolls them toward the camera, turns touch drags into pole
 * rotation, and tracks score, stats and per-challenge goals. _Restart resets the stats and pools
 * and reseeds the spawn counters, lazily calling _Start on the first run to build the pools and
 * lists. _Update is not a Unity message, so it runs only when another component calls it, and it
 * scrolls tubes only while a round is active. Player callbacks such as OnLandedOnPlatform, OnSpot,
 * AddToScore and OnPlayerDeath feed the stats and lead into the finish, revive or unlock flows on
 * the menu, challenges and shop controllers. SpawnPlatform keeps several countdown counters that
 * shape each new platform, while ShootBalls, FadePlatform and FinishFadePlatform chain the
 * recolouring and respawning of platforms.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using Newtonsoft.Json;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.UI;

public class GameController : MonoBehaviour {
	
	/// <summary>
	/// Mirrors whether tubes scrolled on the last _Update call; it is flipped only on a change, so
	/// OnGamePlayStatusChanged runs once per transition rather than every frame.
	/// </summary>
	public static bool isGamePlay;
	public static bool isRescue;
	#region Fields

	#region Controllers

	[Header("Controllers")]
	[SerializeField] private AppController appController;
	[SerializeField] private MenuController menuController;
	[SerializeField] private ChallengesController challengesController;
	[SerializeField] private ShopController shopController;
	[SerializeField] private Transform poleRotator;
	[SerializeField] private PlayerController player;
	[SerializeField] private CameraRig cameraRig;

	#endregion

	#region Colors

	/// <summary>
	/// Number of colour slots that ShootBalls cycles platformColorIndex through; the index wraps to
	/// 0 once it reaches this count.
	/// </summary>
	[SerializeField] private int platformColorCount;
	private int platformColorIndex;
	
	/// <summary>
	/// Maps the current colour slot to a colour index and is reloaded from
	/// menuController.GetColorOrder on every restart. SpawnPlatform and ShootBall read it at
	/// platformColorIndex, so it needs at least platformColorCount entries.
	/// </summary>
	public int[] platformColorRemap;

	#endregion

	#region Prefabs

	[SerializeField] private GameObject ballPrefab;
	public GameObject platformPrefab;

	#endregion

	#region Platforms

	/// <summary>
	/// Gap between platforms along z. MovePlatforms shifts every platform by one gap per hop and
	/// re-spaces them at index times this gap, while SpawnNextPlatform places new platforms 1.3
	/// gaps past the last one.
	/// </summary>
	[SerializeField] private float platformZSeparation;
	[SerializeField] private int initialPlatformCount;
	[SerializeField] private float firstPlatZPos;
	/// <summary>
	/// Angle of the most recently placed platform. Each new platform's angle is this value plus a
	/// random offset, so the path wanders around the pole one step at a time.
	/// </summary>
	private float lastPlatformAngle;
	/// <summary>
	/// Ordered nearest first: MovePlatforms takes index 0 as its reference and removes expired
	/// platforms from the front, and spawns append at the back.
	/// </summary>
	private List<PlatformController> spawnedPlatforms;
	/// <summary>
	/// Scratch list filled and cleared within one removal pass, so items are never removed from
	/// spawnedPlatforms while it is being scanned.
	/// </summary>
	private List<PlatformController> platformsToRemove;
	private PlatformController lastSpawnedPlatform;

	#endregion

	#region Tubes

	[Header("Tubes")]
	[SerializeField] private GameObject tubePrefab;
	/// <summary>
	/// Distance between consecutive tube segments; SpawnNextTube places each new segment exactly
	/// this far past the last one.
	/// </summary>
	[SerializeField] private float tubeLength;
	/// <summary>
	/// Subtracted from every tube's z once per _Update call while the round runs; it is not scaled
	/// by frame time.
	/// </summary>
	[SerializeField] private float tubeSpeed;
	/// <summary>
	/// Number of tube segments laid down on restart. _Update keeps this count constant by spawning
	/// one new segment for each one it recycles.
	/// </summary>
	[SerializeField] private int tubeCount;
	private List<GameObject> spawnedTubes;
	private List<GameObject> tubesToRemove;
	private GameObject lastSpawnedTube;
	
	#endregion

	#region Unlocks

	[Header("Unlocks")]
	[SerializeField] private GameObject[] unlockViewBalls;
	[SerializeField] private ParticleSystem[] unlockViewParticles;
	[SerializeField] private TextMesh unlockText;
	[SerializeField] private AudioClip unlockSound;
	/// <summary>
	/// Index of the ball whose unlock reveal ShowUnlockBall is currently showing.
	/// </summary>
	public int currentUnlockingIndex;
	/// <summary>
	/// Pending unlock queue. Each CheckForUnlock call shows only the head, so the remaining entries
	/// stay queued for later calls.
	/// </summary>
	private List<int> indicesToUnlock = new List<int>();
	/// <summary>
	/// Snapshots of the level number and best score from the previous check. Threshold unlocks fire
	/// only when a value crosses its threshold between two checks.
	/// </summary>
	private int lastChallengeCount;
	private int lastHighScore;

	#endregion
	
	#region Marketing
	
	/// <summary>
	/// Set by ShowUnlockBall from its cameFromLevel argument for readers elsewhere.
	/// </summary>
	public bool shouldRelayerAfterEquip;
	[Header("Marketing")]
	[SerializeField] private Transform fingerTransform;
	[SerializeField] private SpriteRenderer backgroundSprite;
	[SerializeField] private InputField backgroundInput;
	/// <summary>
	/// Colour order strings indexed by theme. _RestartWithLevel caps the theme at 15, so the array
	/// needs at least 16 entries.
	/// </summary>
	[SerializeField] private string[] challengeOrderStrings;
	private bool bgEnabled;
	private Sprite loadedBackground;
	private float initialFingerHeight;
	private int selectedLevel;
	private int completionPercentage;
	
	#endregion

    #region State

    /// <summary>
    /// Set once a challenge goal is reached in a mode that does not finish on the spot, so the next
    /// AddToScore call completes the challenge.
    /// </summary>
    private bool completed;
    /// <summary>
    /// True after _Start has built the pools and lists; _Restart checks it so that setup runs only
    /// once.
    /// </summary>
    private bool started;
    private bool inputEnabled;
    private bool roundActive;
    /// <summary>
    /// Limits a round to a single revive; OnPlayerDeath ends the round at once when this is set.
    /// </summary>
    private bool revivedOnce;
    private bool shopActive;
    public bool fingerDown;
    /// <summary>
    /// While true, _Update stops scrolling tubes even during an active round.
    /// </summary>
    public bool gameplayFrozen;

    public bool tutorialActive;
    public bool tutorialGotCorrectInput;
    public bool tutorialAllowRotation;
    public int tutorialStepIndex;
    public bool tutorialMoving;
    public Animation[] tutorialAnim;
    public int tutorialPlatformsHit;
    
    #endregion
    
	#region Stats
	
	/// <summary>
	/// Per-round counters, zeroed on restart and on finishing a challenge. AddToScore measures
	/// challenge goals against platformCount, dotHitCount and shooterHitCount.
	/// </summary>
	private long platformCount;
	private long dotCount;
	private long dotHitCount;
	private long shooterCount;
	private long shooterHitCount;
	private long movingCount;

	/// <summary>
	/// Type code from GetPlatformType for the last completed platform, in the range 0 to 5.
	/// </summary>
	private long lastType;
	private long missedType;
	
	private float roundStartTime;
	

	#endregion

  #region Explosion
    
  [Header("Explosion Particles")]
  [SerializeField] private ParticleSystem checkerParticle;
    
  #endregion

	#region Platform Scale

	[Header("Platform Scale")]
	[SerializeField] private float minPlatformScale;
	[SerializeField] private int platformScaleDownCount;
	private float currentPlatformScale;
	private int platformScaleDownCounter;
	#endregion
	
	#region Platform Spawner

	/// <summary>
	/// Counts platforms spawned since the last restart. A value of 0 marks the first platform,
	/// which is always placed at 270 degrees.
	/// </summary>
	private int platformsSpawnedThisLevel;

	/// <summary>
	/// Countdowns to the next spot platform and the next moving platform; each is reloaded with a
	/// random or challenge-specific value when it reaches zero.
	/// </summary>
	private int spotCounter;
	private int movingCounter;
	
	#endregion

	#region Platform Speed

	[Header("Platform Speed")]
	[SerializeField] private float startPlatformSpeed;
	[SerializeField] private float minPlatformSpeed;
	[SerializeField] private float platformSpeedDelta;
	[SerializeField] private int platformSpeedCount;
	public float currentPlatformSpeed;
	private int platformSpeedCounter;
	#endregion

	#region Platform Angle Range

	[Header("Platform Angle Range")]
	[SerializeField] private float maxAngleRange;
	[SerializeField] private int platformAngleRangeCount;
	private float currentAngleRange;
	private int platformAngleRangeCounter;

	#endregion

	#region Shooter

	[Header("Shooter")]
	[SerializeField] private int shooterInterval;
	private int shooterCounter;
	private int currentShooterInterval;
	#endregion

	#region Procedural

	[Header("Procedural")]
	private int starCounter;

	#endregion

	#region Score

	/// <summary>
	/// platformProgressionIndex sets the score per event through GetScoreDelta. platformHeightIndex
	/// sets the platform height as 0.15 + 0.05 × index and is capped at 8.
	/// </summary>
	private int platformProgressionIndex;
	private int platformHeightIndex;
	private int score;

	#endregion

	#region Audio

	[SerializeField] private AudioSource clipPlayer;
	[SerializeField] private AudioClip popSound;
	[SerializeField] private AudioClip levelSound;
	/// <summary>
	/// Pitch added per step of the staggered ball pops: pitch = 1 + pitchIndex × step.
	/// </summary>
	[SerializeField] private float platformPitchStep;

	#endregion

	#region Rotation

	/// <summary>
	/// Multiplies rotationVelocity on each frame without a touch, so the pole coasts and slows
	/// down; values below 1 make it decay.
	/// </summary>
	[SerializeField] private float rotationDampening;
	/// <summary>
	/// Number of full pole turns for a drag across the whole screen width; OnDrag multiplies this
	/// by 360 to get degrees.
	/// </summary>
	[SerializeField] private float revolutionsToScreenWidths;
	/// <summary>
	/// Clamp applied in RotateBy to the rotation of any single call, whether it comes from a drag
	/// or from coasting.
	/// </summary>
	[SerializeField] private float maxRotationSpeedInDegrees;
	[SerializeField] private float rotationVelocityScalar;

	/// <summary>
	/// Last touch position, with oldTouchNull marking that no previous position exists. The first
	/// frame of a drag only records the position, so the drag delta is never measured from a stale
	/// point.
	/// </summary>
	private Vector2 oldTouchPosition;
	private bool oldTouchNull = true;
	private float rotationVelocity;
	private float m_rotationValue;
	private Vector3 deltaRotation;

	private bool touchDown;

	#endregion

	#region Angle Drop

	/// <summary>
	/// In leveling mode the score carries over into the next restart unless the previous round
	/// ended in death. It starts true so the first round begins at 0.
	/// </summary>
	private bool lostPreviousRound = true;

	#endregion
	
	#region Player Floater
	/// <summary>
	/// Starting platform scale by level: levels 31 and up give 2.0, levels 11 to 30 give 2.3, and
	/// anything lower, including the tutorial at 0, gives 2.6.
	/// </summary>
	private float startPlatformScale
	{
		get {
		
			if (appController.leveledChallengeNumber >= 31) {
				return 2.0f;
			} else if (appController.leveledChallengeNumber >= 11 && appController.leveledChallengeNumber < 31) {
				return 2.3f;
			} else {
				return 2.6f;
			}
		}
	}

	/// <summary>
	/// Amount the scale drops per shrink step. Harder levels shrink faster: 0.05 from level 31,
	/// 0.03 for levels 11 to 30, and 0.01 below that.
	/// </summary>
	private float platformScaleDelta
	{
		get{
			if (appController.leveledChallengeNumber >= 31) {
				return 0.05f;
			} else if (appController.leveledChallengeNumber >= 11 && appController.leveledChallengeNumber < 31) {
				return 0.03f;
			} else {
				return 0.01f;
			}
		}
	}
	
	/// <summary>
	/// Angle range growth per step, interpolated inside each level band. Level 5 gives
	/// Lerp(5,7,0.5) = 6. Level 20 gives Lerp(4,5,10/21) ≈ 4.48. Level 31 falls in the 10 to 31
	/// band and gives 5. Level 0 and levels above 50 hit the fallback of 7.
	/// </summary>
	private float angleRangeDelta
	{
		get{
			
			if (appController.leveledChallengeNumber == 1) {
				return 5;
			} else if (appController.leveledChallengeNumber > 1 && appController.leveledChallengeNumber <= 10) {
				float t0 = 5;
				float t1 = 7;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber) / 10f);
			} else if (appController.leveledChallengeNumber > 10 && appController.leveledChallengeNumber <= 31) {
				float t0 = 4;
				float t1 = 5;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber-10) / 21f);
			} else if (appController.leveledChallengeNumber > 31 && appController.leveledChallengeNumber <= 50) {
				float t0 = 3;
				float t1 = 4;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber-31) / 19f);
			} else {
				return 7;
			}
		}
	}
	
	/// <summary>
	/// Starting angle range per level band. Level 5 gives 20, level 31 gives 30, and level 32 drops
	/// to Lerp(20,23,1/19) ≈ 20.2. Level 0 and levels above 50 give 23.
	/// </summary>
	private float startAngleRange
	{
		get{
			
			if (appController.leveledChallengeNumber == 1) {
				return 15;
			} else if (appController.leveledChallengeNumber > 1 && appController.leveledChallengeNumber <= 10) {
				float t0 = 15;
				float t1 = 25;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber) / 10f);
			} else if (appController.leveledChallengeNumber > 10 && appController.leveledChallengeNumber <= 31) {
				float t0 = 25;
				float t1 = 30;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber - 10) / 21f);
			} else if (appController.leveledChallengeNumber > 31 && appController.leveledChallengeNumber <= 50) {
				float t0 = 20;
				float t1 = 23;
				return Mathf.Lerp (t0, t1, (appController.leveledChallengeNumber - 31) / 19f);
			} else {
				return 23;
			}
		}
	}
	#endregion

	#endregion
	
	/// <summary>
	/// Shows the first tutorial hint and hides the second. Stop before Play rewinds the animation,
	/// so it restarts even if it is already playing.
	/// </summary>
	public void PlayTutorialAnim0() {
		tutorialAnim[1].gameObject.SetActive(false);
		tutorialAnim[0].gameObject.SetActive(true);
		
		tutorialAnim[0].Stop();	
		tutorialAnim[0].Play();
	}
	
	public void PlayTutorialAnim1() {
		tutorialAnim[0].gameObject.SetActive(false);
		tutorialAnim[1].gameObject.SetActive(true);
		
		tutorialAnim[1].Stop();
		tutorialAnim[1].Play();
	}

	/// <summary>
	/// Hides both tutorial hints, for example when the tutorial ends.
	/// </summary>
	private void HideTutorialAnim() {
		tutorialAnim[0].gameObject.SetActive(false);
		tutorialAnim[1].gameObject.SetActive(false);
	}

	//Restart
	public void _Restart(bool withLevel, string orderString, bool finishedLevel, bool interstitialDuringChallenge, bool cameFromLevel) 
	{
        if(appController.LEVELING_ENABLED )
        {
			menuController.SetTotalDistance(-1);
        }

        appController.UpdateDayTimer();
        
		platformCount = 0;
		dotCount = 0;
		dotHitCount = 0;
		shooterCount = 0;
		shooterHitCount = 0;
		movingCount = 0;

		lastType = 0;
		missedType = 0;

        completed = false;

        // The tube colour is reset only when no challenge is running, so a challenge keeps its own
        // tube colour.
        if (!challengesController.GetChallengeActive())
            challengesController.ResetTubeColor(); 

		platformColorRemap = menuController.GetColorOrder(orderString);

		// _Start creates the lists used just below; on the first call they are still null, so it
		// has to run before the recycle loops.
		if (!started)
			_Start();

		platformsSpawnedThisLevel = 0;
		
		if (appController.LEVELING_ENABLED) {

			if (lostPreviousRound)
				score = 0;

		} else {
			score = 0;
		}
		
        platformProgressionIndex = 0;
        platformHeightIndex = 0;
        
		menuController.UpdateStarText();


		platformColorIndex = 0;
		
		// Every pooled object is returned before the lists are cleared; clearing first would leave
		// platforms active in the scene.
		int spawnedPlatformCount = spawnedPlatforms.Count;
		for (int i = 0; i < spawnedPlatformCount; i++)
			spawnedPlatforms[i]._Recycle();

		spawnedPlatforms.Clear();
		platformsToRemove.Clear();

		int spawnedTubeCount = spawnedTubes.Count;
		for (int i = 0; i < spawnedTubeCount; i++)
			spawnedTubes[i].Recycle();

		spawnedTubes.Clear();
		tubesToRemove.Clear();

		// With both references null, SpawnNextTube starts again at z 0, and SpawnNextPlatform does
		// nothing until SpawnPlatform places the first platform explicitly.
		lastSpawnedPlatform = null;
		lastSpawnedTube = null;

        currentPlatformScale = startPlatformScale;
        platformScaleDownCounter = platformScaleDownCount;

        currentAngleRange = startAngleRange;
        platformAngleRangeCounter = platformAngleRangeCount;

        // The integer Random.Range excludes its maximum, so the first moving platform appears
        // after 40 to 59 spawns and the first shooter after shooterInterval plus 0 to 9.
        movingCounter = 40 + UnityEngine.Random.Range(0,20);
        shooterCounter = shooterInterval + UnityEngine.Random.Range(0,10);

		int challengeLevel = challengesController.GetCurrentLevel();

		// Shifted by one so that case 0 means GetCurrentLevel returned -1, which is no challenge.
		// These cases write the serialized speed and interval fields themselves, so a speed set
		// for one challenge stays in place until a later restart assigns it again. For example,
		// challenge level 4 hits case 5 and forces the first shooter after 10 platforms.
		switch(challengeLevel+1)
		{
			case 0:
				shooterInterval = 20;
				
				startPlatformSpeed = 0.25f;
				minPlatformSpeed = 0.18f;
				break;
			case 5:
				shooterCounter = 10;
				break;
			case 7:
				movingCounter = 10;
				break;
			case 9:
				shooterCounter = 10;
				break;
			case 10:
				currentAngleRange = startAngleRange * 1.5f;
				break;
			case 11:
				currentAngleRange = startAngleRange * 1.5f;
				break;
			case 13:
				startPlatformSpeed = 0.2f;
				minPlatformSpeed = 0.18f;
				break;
			case 14:
				currentAngleRange = startAngleRange * 3;
				break;
			case 15:
				movingCounter = 10;
				break;
			case 16:
				currentAngleRange = startAngleRange * 3;
				break;
			case 18:
				startPlatformSpeed = 0.5f;
				minPlatformSpeed = 0.18f;
				break;
			case 19:
				startPlatformSpeed = 0.18f;
				minPlatformSpeed = 0.18f;
				break;
			case 20:
				currentAngleRange = startAngleRange * 2;
				break;
			case 21:
				movingCounter = 5;
				break;
			case 23:
				shooterCounter = 5;
				break;
			case 24:
				currentAngleRange = startAngleRange * 2;
				startPlatformSpeed = 0.23f;
				minPlatformSpeed = 0.18f;
				break;
			case 26:
				movingCounter = 5;
				break;
			case 27:
				currentAngleRange = startAngleRange * 3;
				startPlatformSpeed = 0.23f;
				minPlatformSpeed = 0.18f;
				break;
			case 28:
				movingCounter = 2;
				break;
			case 29:
				movingCounter = 2;
				break;
			case 31:
				shooterCounter = 15;
				break;
			case 32:
				currentAngleRange = 0;
				shooterCounter = 5;
				startPlatformSpeed = 0.18f;
				minPlatformSpeed = 0.18f;
				break;
			case 33:
				shooterCounter = 2;
				break;
			case 34:
				currentAngleRange = startAngleRange * 2;
				startPlatformSpeed = 0.2f;
				minPlatformSpeed = 0.18f;
				break;
			case 35:
				movingCounter = 10;
				shooterCounter = 10;
				break;
			case 36:
				currentAngleRange = 0;
				movingCounter = 15;
				break;
			case 37:
				currentAngleRange = 0;
				break;
			case 38:
				currentAngleRange = 0;
				startPlatformSpeed = 0.5f;
				minPlatformSpeed = 0.18f;
				movingCounter = 2;
				break;
			case 39:
				currentAngleRange = startAngleRange * 4;
				break;
			case 40:
				movingCounter = 5;
				shooterCounter = 10;
				break;
			case 41:
				currentAngleRange  = startAngleRange * 4;
				movingCounter = 10;
				break;
			case 42:
				currentAngleRange  = startAngleRange * 5;
				movingCounter = 5;
				break;
			case 43:
				startPlatformSpeed = 0.2f;
				minPlatformSpeed = 0.18f;
				break;
			case 44:
				currentAngleRange  = 0;
				movingCounter = 2;
				break;
			case 45:
				currentAngleRange  = startAngleRange * 3;
				break;
			case 46:
				shooterCounter = 15;
				break;
			case 47:
				movingCounter = 10;
				break;
			case 48:
				startPlatformSpeed = 0.5f;
				minPlatformSpeed = 0.18f;
				movingCounter = 2;
				break;
			case 49:
				shooterCounter = 10;
				currentAngleRange  = startAngleRange * 3;
				break;
			case 50:
				currentAngleRange = 0;
				shooterCounter = 5;
				startPlatformSpeed = 0.18f;
				minPlatformSpeed = 0.18f;
				break;
		}

        // Records the shooter gap that is actually in use, including any override from the switch
        // above.
        currentShooterInterval = shooterCounter;
		// The first star countdown is 20 to 34 spawns and the first spot countdown is 5 to 14.
		starCounter = 20 + UnityEngine.Random.Range(0,15);
        spotCounter = 5 + UnityEngine.Random.Range(0,10);

		currentPlatformSpeed = startPlatformSpeed;
		platformSpeedCounter = platformSpeedCount;

		for (int i = 0; i < tubeCount; i++)
			SpawnNextTube();

		string prefabName = "p_reg";
		// Placed with SpawnPlatform directly because SpawnNextPlatform needs an existing last
		// platform; as the first spawn of the level, it lands at 270 degrees.
		PlatformController firstPlatform = SpawnPlatform(prefabName, firstPlatZPos);

		for (int i = 1; i < initialPlatformCount; i++)
			SpawnNextPlatform();
		
		player._Restart();
		// The player's jump duration must match the speed that may have been overridden above
		// before the round starts.
		player.SetJumpDuration(currentPlatformSpeed);

		SetPoleRotation(0);
		deltaRotation = Vector3.zero;

		//GET UNLOCK
		bool unlocked = false;
		// Level-select starts pass withLevel, so unlock reveals happen only on ordinary restarts.
		if (!withLevel) {

			unlocked = CheckForUnlock(cameFromLevel);
        }

		roundActive = false;
		revivedOnce = false;

		// Input opens after 0.5 s unless an unlock reveal is on screen or the restart came from a
		// level.
		if(!unlocked && !cameFromLevel)
			StartCoroutine(WaitThenEnableInput());
	}
	
	/// <summary>
	/// Puts the ball at the head of the queue, starts its reveal with that index (the argument is
	/// read before removal), then removes it, leaving the rest of the queue as it was.
	/// </summary>
	public void UnlockNowAtIndex(int ballIndex)
	{
	  indicesToUnlock.Insert(0,ballIndex);
	  StartCoroutine(ShowUnlockBall(indicesToUnlock[0], true, false));
	  indicesToUnlock.RemoveAt(0);
	}

	/// <summary>
	/// Queues ball indices whose conditions are newly met and reveals only the first one. Score and
	/// level thresholds compare against the previous snapshots, so each fires once per crossing.
	/// For example, going from a best of 400 to 1200 queues balls 6 and 7. Streak, revive and
	/// games-played unlocks check ballCompletions instead. The method returns true whenever the
	/// queue was non-empty, including entries left over from earlier calls.
	/// </summary>
	public bool CheckForUnlock(bool cameFromLevel) 
	{
		//LEVEL COMPLETED UNLOCKS
		if(appController.leveledChallengeNumber > lastChallengeCount)
		{
		  if(lastChallengeCount < 6 && appController.leveledChallengeNumber >= 6)
		  {
			indicesToUnlock.Add(12);
		  }
		  if(lastChallengeCount < 26 && appController.leveledChallengeNumber >= 26)
		  {
            indicesToUnlock.Add(13);
          }
		  if(lastChallengeCount < 51 && appController.leveledChallengeNumber >= 51)
		  {
            indicesToUnlock.Add(14);
          }
		}
		//HIGH SCORE UNLOCKS
		if(appController.bestScore > lastHighScore)
		{
		  if(lastHighScore < 500 && appController.bestScore >= 500)
		  {
            indicesToUnlock.Add(6);
          }
		  if(lastHighScore < 1000 && appController.bestScore >= 1000)
		  {
            indicesToUnlock.Add(7);
          }
		  if(lastHighScore < 5000 && appController.bestScore >= 5000)
		  {
            indicesToUnlock.Add(8);
          }
		}

		//STREAKS
		if(appController.daysInARow >= 2 && !appController.ballCompletions[(int)Constants.BALLS.SAPPHIRE]) {
            indicesToUnlock.Add((int)Constants.BALLS.SAPPHIRE);
		}
		if(appController.daysInARow >= 5 && !appController.ballCompletions[(int)Constants.BALLS.AMETHYST]) {
            indicesToUnlock.Add((int)Constants.BALLS.AMETHYST);
		}
		if(appController.daysInARow >= 10 && !appController.ballCompletions[(int)Constants.BALLS.RUBY]) {
            indicesToUnlock.Add((int)Constants.BALLS.RUBY);
		}

        //REVIVES
        if(appController.lifetimeTotalRevivesUsed >= 5 && !appController.ballCompletions[(int)Constants.BALLS.EMERALD]) {
            indicesToUnlock.Add((int)Constants.BALLS.EMERALD);
        }
        if(appController.lifetimeTotalRevivesUsed >= 10 && !appController.ballCompletions[(int)Constants.BALLS.GRAY]) {
            indicesToUnlock.Add((int)Constants.BALLS.GRAY);
        }
        if(appController.lifetimeTotalRevivesUsed >= 25 && !appController.ballCompletions[(int)Constants.BALLS.CARROT]) {
            indicesToUnlock.Add((int)Constants.BALLS.CARROT);
        }

		//GAMES PLAYED
		if(appController.lifetimeTotalGamesPlayed >= 3 && !appController.ballCompletions[(int)Constants.BALLS.GREEN]) {
		  indicesToUnlock.Add((int)Constants.BALLS.GREEN);
        }
        if(appController.lifetimeTotalGamesPlayed >= 50 && !appController.ballCompletions[(int)Constants.BALLS.ORANGE]) {
          indicesToUnlock.Add((int)Constants.BALLS.ORANGE);
        }
        if(appController.lifetimeTotalGamesPlayed >= 250 && !appController.ballCompletions[(int)Constants.BALLS.PURPLE]) {
          indicesToUnlock.Add((int)Constants.BALLS.PURPLE);
        }
        if(appController.lifetimeTotalGamesPlayed >= 500 && !appController.ballCompletions[(int)Constants.BALLS.RED]) {
          indicesToUnlock.Add((int)Constants.BALLS.RED);
        }

		//SHOW
		bool unlocked = indicesToUnlock.Count > 0;
		if(unlocked)
		{
		  StartCoroutine(ShowUnlockBall(indicesToUnlock[0], false, cameFromLevel));
		  indicesToUnlock.RemoveAt(0);
		}

		//UPDATE
		lastChallengeCount = appController.leveledChallengeNumber;
		lastHighScore = appController.bestScore;

		return unlocked;
	}

	/// <summary>
	/// Saves the unlock before any visuals play. It then hides the pole and player, pops the text,
	/// and after 0.1 s shows only the unlocked ball out of the 18 view balls along with particles
	/// and sound. The reveal stays on screen until HideUnlockBall runs.
	/// </summary>
	IEnumerator ShowUnlockBall(int index, bool instant, bool cameFromLevel)
	{
	    //SAVE UNLOCK	    
		appController.ballCompletions[index] = true;
		appController.SaveBallCompletions(index);
		
		if(cameFromLevel)
			shouldRelayerAfterEquip = true;
		else
			shouldRelayerAfterEquip = false;

	    //UPDATE SHOP
	    shopController.UpdateAll();
	    
	    currentUnlockingIndex = index;
	    
	    //HIDE STUFF
		poleRotator.gameObject.SetActive(false);
		player.gameObject.SetActive(false);
		menuController.ShowUnlockBall();

		//SHOW TEXT
		unlockText.transform.parent.gameObject.SetActive(true);
		unlockText.gameObject.GetComponent<Animation>().Play("3d-text-pop");
		yield return new WaitForSeconds(0.1f);

		//SHOW BALL
		for (int i = 0; i < 18; i++)
		{
		  bool isUnlockedBall = i == index;
		  unlockViewBalls[i].SetActive(isUnlockedBall);
		}
		unlockViewBalls[0].transform.parent.gameObject.GetComponent<Animation>().Play("view-ball-pop");

		//PARTICLES AND SOUND
		for (int i = 0; i < unlockViewParticles.Length; i++)
			unlockViewParticles[i].Play();

		PlaySound(clipPlayer, unlockSound);
	}

	/// <summary>
	/// Reverses ShowUnlockBall: re-enables the shop and challenge panels, hides every view ball and
	/// the text, and brings back the pole and player.
	/// </summary>
	public void HideUnlockBall()
	{
	  shopController.SetInteractable(true);
	  shopController.SetOut(false);
	  
	  challengesController.SetInteractable(true);
	  challengesController.SetOut(false);
	  
  	  //HIDE STUFF
	  for (int i = 0; i < 18; i++)
	      unlockViewBalls[i].SetActive(false);
  		
	  unlockText.transform.parent.gameObject.SetActive(false);
  
	  poleRotator.gameObject.SetActive(true);
	  player.gameObject.SetActive(true);
	}
	
	public void RestartWithLevel(int levelIndex, bool challengeRestart)
	{
		StartCoroutine(_RestartWithLevel(levelIndex, challengeRestart));
	}
	
	//Start Button From Level Select
	IEnumerator _RestartWithLevel(int levelIndex, bool challengeRestart)
	{
        if(!challengeRestart)
        {
		 menuController.StartFrostToLevel();
		 yield return new WaitForSeconds(0.3f);
        }
		StartCoroutine(challengesController.AfterStartButton(challengeRestart));
		
        menuController.FrostToLevel();
        
        //setting the theme here
        int themeIndex = levelIndex/3;
        
        if (themeIndex > 15)
            themeIndex = 15;
        
        string orderString = challengeOrderStrings[themeIndex];

		// withLevel is true and cameFromLevel is false, so no unlock check runs and
		// WaitThenEnableInput re-opens input.
		_Restart(true, orderString, false, false, false);
	}


    /// <summary>
    /// Starts a round only when none is running and no challenge is active, and reports whether it
    /// did.
    /// </summary>
    public bool TryStartRound()
	{
		if (!roundActive && !challengesController.GetChallengeActive()) {
			
			StartRound();

			return true;
		} else {
			return false;
		}
	}
	
	public void StartLevelRound()
	{
	    StartRound();
	}

	/// <summary>
	/// Enables the start button and gameplay input after the same delay t.
	/// </summary>
	public IEnumerator WaitThenEnableInput(float t = 0.5f)
	{
		StartCoroutine(menuController.WaitThenEnableStartButton(t));
		yield return new WaitForSeconds(t);
		SetInputEnabled(true);
	}

    /// <summary>
    /// Pauses the player and hides the pole while the shop is open; input stays off until Show is
    /// called.
    /// </summary>
    public void HideForShop()
    {
        poleRotator.gameObject.SetActive(false);
        player.Pause();
        
        shopActive = true;
        SetInputEnabled(false);
	}

	//Show Player After Shop Input
	public void Show(int ballIndex)
	{
		if(ballIndex != -1)
	      player.SwitchBall(ballIndex);
		  
	    player.Resume();
	    
		poleRotator.gameObject.SetActive(true);
		
		shopActive = false;
		SetInputEnabled(true);
	}

	public void GetMaterialValuesForBall(int ballIndex, ref float metallic, ref float smoothness)
	{
		player.GetMaterialValuesForBall(ballIndex, ref metallic, ref smoothness);
	}

	/// <summary>
	/// Reads input, then updates every platform even between rounds, then scrolls tubes only while
	/// a round is active, unfrozen, and not paused by the tutorial.
	/// </summary>
	public void _Update()
	{
		if (inputEnabled)
			CheckInput();
		
		int platformCount = spawnedPlatforms.Count;
		for (int i = 0; i < platformCount; i++)
		{
			if (spawnedPlatforms[i] != null)
				spawnedPlatforms[i]._Update();
		}
		
		// Outside the tutorial the tubes always move; inside it they move only while
		// tutorialMoving is set.
		bool shouldMove = tutorialActive && tutorialMoving || !tutorialActive;
		
		if (roundActive && !gameplayFrozen && shouldMove)
        {
			if (!isGamePlay)
			{
				isGamePlay = true;
				OnGamePlayStatusChanged();
			}
			// The count is captured before the loop, so the bounds and null checks guard against
			// the list shrinking during it.
			int tubeCount = spawnedTubes.Count;
			for (int i = 0; i < tubeCount; i++)
			{
				if (i >= spawnedTubes.Count || spawnedTubes[i] == null)
					continue;

				Vector3 pos = spawnedTubes[i].transform.localPosition;
				pos.z -= tubeSpeed;
				spawnedTubes[i].transform.localPosition = pos;
				spawnedTubes[i].transform.rotation = Quaternion.identity;
			}

			// Scans from the front and stops at the first tube that has not passed -30 in world z.
			// This relies on tubes being ordered by z, which holds because each new tube is
			// appended past the last one.
			float destroyZThreshold = -30;
			for (int i = 0; i < spawnedTubes.Count; i++)
			{
				if (spawnedTubes[i].transform.position.z < destroyZThreshold )
					tubesToRemove.Add(spawnedTubes[i]);
				else
					break;
			}

			int removeCount = tubesToRemove.Count;
			for (int i = 0; i < removeCount; i++)
			{
				tubesToRemove[i].Recycle();
				spawnedTubes.Remove(tubesToRemove[i]);
			}

			tubesToRemove.Clear();

			// Spawns one segment at the far end for each recycled one, so the tube length stays
			// the same.
			for (int i = 0; i < removeCount; i++)
				SpawnNextTube();
		}
		else
		{
			if (isGamePlay)
			{
				isGamePlay = false;
				OnGamePlayStatusChanged();
			}
		}
	}

	public void OnFingerEnabled(bool value)
	{
		fingerTransform.gameObject.SetActive(value);
	}

	public void OnFingerHeight(float height)
	{
	}
	
	public void OnGamePlayStatusChanged()
	{
		bool state = isGamePlay;
	}
	
	/// <summary>
	/// The tube meshes are hidden while a background sprite is shown. bgEnabled is stored so that
	/// tubes spawned later match.
	/// </summary>
	public void OnBackgroundEnabled(bool value)
	{
		backgroundSprite.gameObject.SetActive(value);

		for (int i = 0; i < spawnedTubes.Count; i++)
			spawnedTubes[i].GetComponentInChildren<MeshRenderer>().enabled = !value;

		bgEnabled = value;
	}

	//Background
	public void LoadBackground()
	{
		string url = backgroundInput.text;
		StartCoroutine(RetrieveBackground(url));
	}
	
	/// <summary>
	/// Downloads an image with the legacy WWW API into a texture and shows it as a centred sprite.
	/// The previous sprite and its texture are destroyed before the new one replaces them. The
	/// scale is 16800 divided by the image height, so an image 1680 px high is drawn at scale 10.
	/// The finally block disposes the request even if the coroutine is stopped early.
	/// </summary>
	IEnumerator RetrieveBackground(string url)
	{
		Texture2D tex = new Texture2D(2048, 2048, TextureFormat.RGBA32, false);
		WWW www = new WWW(url);
		try
		{
			yield return www;

			www.LoadImageIntoTexture(tex);
			if (loadedBackground != null) { Destroy(loadedBackground.texture); Destroy(loadedBackground); }
			backgroundSprite.sprite = loadedBackground = Sprite.Create(tex, new Rect(0,0,tex.width, tex.height), Vector2.one * 0.5f);
			
			float scaleValue = 16800f / tex.height;
			
			backgroundSprite.transform.localScale = new Vector3(scaleValue, scaleValue, 1);
			backgroundSprite.color = Color.white;
		}
		finally {
		    if(www!=null) {
		        www.Dispose();
		    } 
		}
	}

	/// <summary>
	/// Takes the level from the button name, so "Level-12" gives 12. If the text after the prefix
	/// is not a number, TryParse leaves the level at 0, which is the tutorial level.
	/// </summary>
	public void OnLevelSelected(GameObject btnLevel)
	{
		int level = 0;
		Int32.TryParse(btnLevel.name.Replace("Level-", string.Empty), out  level);

		selectedLevel = level;
		appController.leveledChallengeNumber = selectedLevel;

		menuController.UpdateEndPointLevels();

		appController.OnRestart();

		Debug.Log("On Level Selected.." + level);
	}

	public void OnLevelSelectorStatusChanged(bool value)
	{
		Transform trsfLevelSelector = GameObject.Find("Level-Selector").transform;
		trsfLevelSelector.Find("Scroll").gameObject.SetActive(value);
	}

	public bool GetInputEnabled()
	{
		return inputEnabled;
	}

	public void SetInputEnabled(bool value)
	{
		inputEnabled = value;
	}

	/// <summary>
	/// Saves are deferred by 3 s, presumably so they happen after the finishing effects have
	/// played.
	/// </summary>
	IEnumerator WaitThenSaveLifetimeTotalGamesPlayed()
	{
		yield return new WaitForSeconds(3f);
		appController.SaveLifetimeTotalGamesPlayed();
	}

	public IEnumerator WaitThenSaveChallengeCompletions()
	{
		yield return new WaitForSeconds(3f);
		appController.SaveChallengeCompletions();
	}

	IEnumerator WaitThenSaveBestScore()
	{
		yield return new WaitForSeconds(3f);
		appController.SaveBestScore();
	}

	/// <summary>
	/// Closes a completed challenge round: it zeroes the stats, locks input and stops coasting,
	/// then runs the finish effects on a timeline. The level sound plays after one frame, confetti
	/// at 0.4 s, and the revive and finish panels at 0.95 s.
	/// </summary>
	public IEnumerator FinishChallenge(int levelIndex)
	{
        platformCount = 0;
        dotCount = 0;
        dotHitCount = 0;
        shooterCount = 0;
        shooterHitCount = 0;
        movingCount = 0;

        lastType = 0;
        missedType = 0;

		SetInputEnabled(false);

		oldTouchNull = true;
		oldTouchPosition = Vector2.zero;
		rotationVelocity = 0;

		roundActive = false;

		// The games-played counter goes up here only outside leveling mode; in leveling mode
		// AddToScore calls UpdateBest, which does the increment. Either way a finished round
		// counts once.
		if (!appController.LEVELING_ENABLED)
			appController.lifetimeTotalGamesPlayed++;
		StartCoroutine(WaitThenSaveLifetimeTotalGamesPlayed());

		//Actions
		if (appController.vibrationEnabled)
		    Native.HapticFeedback(2);

		// GetLastPlatform must return a platform here, because both the spin and the particle
		// placement use it.
		StartCoroutine(player.GetLastPlatform().SpinFinish());

		checkerParticle.transform.position = player.GetLastPlatform().transform.position;
		checkerParticle.Play();

		StartCoroutine(player.FlipInPlace());

		yield return new WaitForSeconds(0);
		PlaySound(clipPlayer, levelSound);

		yield return new WaitForSeconds(0.4f);

		player.Confetti();

		yield return new WaitForSeconds(0.1f);

		yield return new WaitForSeconds(0.45f);
        
        menuController.ShowEmptyRevive();
        menuController.ShowFinishChallenge();
		
		yield return new WaitForSeconds(0.7f);
	}

	/// <summary>
	/// Acts only on level 0, so calling it from any other level does nothing.
	/// </summary>
	public void EndTutorial(bool restart)
    {
        if (appController.leveledChallengeNumber == 0)
            StartCoroutine(_EndTutorial(restart));
    }

    /// <summary>
    /// When restarting, it waits until the tutorial hop has stopped before halting the bounce. The
    /// player then moves to level 1, the level is saved, and the start button becomes clickable 0.1
    /// s later.
    /// </summary>
    IEnumerator _EndTutorial(bool restart)
    {
    	if(restart)
	        while(tutorialMoving)
	            yield return null;
	        
      	if(restart)
			player.StopBounce();
        
        tutorialActive = false;

        //ENTERS LEVEL 1
        appController.leveledChallengeNumber = 1;
        appController.SaveLeveledChallengeNumber();

        menuController.OnEndTutorial();
        HideTutorialAnim();

        if (restart)
            appController.OnRestart();
            
        if(restart)
            menuController.EndTutorialFrost();
        
        yield return new WaitForSeconds(0.1f);
        menuController.startButtonClickable = true;
	}

	/// <summary>
	/// Handles a death. Tutorial deaths are not counted in the session and death stats. It ends the
	/// tutorial, shakes the camera, locks input, records the best score, and marks the round as
	/// lost so the next restart resets the score. After 0.3 s it either ends the round or offers a
	/// revive. The revive is offered only outside the tutorial, when no earlier revive happened,
	/// and when a challenge is active or more platforms than the threshold were cleared.
	/// </summary>
	public IEnumerator OnPlayerDeath()
    {
    	bool wasTutorial = appController.leveledChallengeNumber == 0;

    	if (appController.leveledChallengeNumber != 0) { //Don't log tutorial
    		appController.gamesPlayedThisSession++;
    		appController.totalDeathCount++;
    		
    	}
    		

		// With false, a death at level 0 still moves the game to level 1 but skips the restart.
		EndTutorial(false);

		cameraRig.Shake();
    	
		if (appController.vibrationEnabled)
			Native.HapticFeedback(2);
		
		SetInputEnabled(false);

		oldTouchNull = true;
		oldTouchPosition = Vector2.zero;
		rotationVelocity = 0;

		roundActive = false;
		
        OnEndTouch();

		bool hasNewBest = UpdateBest();

		lostPreviousRound = true;
		
		yield return new WaitForSeconds(0.3f);
		
		bool belowScoreThreshold = !challengesController.GetChallengeActive() && platformCount <= appController.revivePlatfromThreshHold;
		bool immediateEnd = revivedOnce || belowScoreThreshold;
		
		if (immediateEnd || wasTutorial)
		{
			yield return new WaitForSeconds(0.1f);
			menuController.ImmediateEndRound();
		}
		else
		{
			 menuController.ShowRevive(hasNewBest,revivedOnce);
		}
	}
	
	//Powerups
	IEnumerator GrowAllPlatforms()
	{
		//Variables		
		float initialScale = 0.15f;
		float scaleDelta = 0.05f;
		
		float startScale = initialScale + platformHeightIndex * scaleDelta;
		float stopScale = initialScale + (platformHeightIndex+1)*scaleDelta;
		
		float overshoot = 1.2f;
		
		float dur = 0.2f;
		float time = 0;
		
		//Go up to overshoot
		while(time < dur)
		{
			time += Time.deltaTime;
			float perc = Tools.Juice(time/dur, Tools.Flavor.COS);
			
			float lerpScale = Mathf.Lerp(startScale, stopScale*overshoot, perc);
			
			int platCount = spawnedPlatforms.Count;
				for (int i = 0; i < platCount; i++)
					spawnedPlatforms[i].SetVerticalScale(lerpScale);
			
			yield return new WaitForEndOfFrame();
		}
		
		//Settle
		dur = 0.1f;
		time = 0;
		
		while(time < dur)
		{
			time += Time.deltaTime;
			float perc = Tools.Juice(time/dur, Tools.Flavor.SIN);
			
			float lerpScale = Mathf.Lerp(stopScale*overshoot, stopScale, perc);
			
			int platCount = spawnedPlatforms.Count;
				for (int i = 0; i < platCount; i++)
					spawnedPlatforms[i].SetVerticalScale(lerpScale);
			
			yield return new WaitForEndOfFrame();
		}
		
		
	}

	/// <summary>
	/// Flattens every platform back to the base height of 0.15 over 0.3 s. The height index is
	/// zeroed immediately, so platforms spawned during the shrink already use the base height. A
	/// final pass sets the exact end value, since the last frame of the lerp may fall short of it.
	/// </summary>
	IEnumerator ShrinkAllPlatforms()
	{
		//Variables		
		float initialScale = 0.15f;
		float scaleDelta = 0.05f;
		
		float startScale = initialScale + platformHeightIndex * scaleDelta;
		float stopScale = initialScale;

        platformHeightIndex = 0;
		
		float dur = 0.3f;
		float time = 0;
		
		while(time < dur)
		{
			time += Time.deltaTime;
			float perc = Tools.Juice(time/dur, Tools.Flavor.SMOOTH);
			
			float lerpScale = Mathf.Lerp(startScale, stopScale, perc);
			
			int platCount = spawnedPlatforms.Count;
				for (int i = 0; i < platCount; i++)
					spawnedPlatforms[i].SetVerticalScale(lerpScale);
			
			yield return new WaitForEndOfFrame();
		}

		int platCount2 = spawnedPlatforms.Count;
			for (int i = 0; i < platCount2; i++)
				spawnedPlatforms[i].SetVerticalScale(stopScale);
		
	}

	/// <summary>
	/// Type codes: 0 plain, 1 spot, 2 shooter, and 3 to 5 for the same three on a moving platform.
	/// A spot takes priority over a shooter.
	/// </summary>
	private long GetPlatformType(bool hadSpot, bool wasMoving, bool hadShooter)
	{
		long type = 0;

		if (!wasMoving)
		{
			type = 0;
			if (hadSpot)
				type = 1;
			else if (hadShooter)
				type = 2;
		}
		else
		{
			type = 3;

			if (hadSpot)
				type = 4;
			else if (hadShooter)
				type = 5;
		}

		return type;
	}

	/// <summary>
	/// Counts the landing and speeds play up on a fixed cadence. For example, with a speed of 0.25,
	/// a delta of 0.01 and a count of 10, the 10th landing sets the speed to 0.24 and the counter
	/// reloads, until minPlatformSpeed stops the decrease.
	/// </summary>
	private void CompletedPlatform(bool hadSpot, bool wasMoving, bool hadShooter)
	{
		platformCount++;

		if (hadSpot)
			dotCount++;

		if (wasMoving)
			movingCount++;

		if (hadShooter)
			shooterCount++;

		lastType = GetPlatformType(hadSpot, wasMoving, hadShooter);

		platformSpeedCounter--;
		if (platformSpeedCounter == 0)
		{
			currentPlatformSpeed -= platformSpeedDelta;

			if (currentPlatformSpeed < minPlatformSpeed)
				currentPlatformSpeed = minPlatformSpeed;

			player.SetJumpDuration(currentPlatformSpeed);

			platformSpeedCounter = platformSpeedCount;
		}

		float delta = currentPlatformSpeed;

		menuController.SetProgressPerc((int)platformCount, delta);
	}

	public void OnStar()
	{
		appController.coinCount++;
	    menuController.UpdateStarText();
	}
	
	public void OnShooter()
	{
		shooterHitCount++;
	}

	//Dot
	public void OnSpot(bool hadSpot, bool wasMoving, bool hadShooter)
	{
	  dotHitCount++;
	  if (platformHeightIndex < 8)
	    StartCoroutine(GrowAllPlatforms());

        if (appController.vibrationEnabled)
            Native.HapticFeedback(4);
	}

	public void OnLandedOnPlatform(bool hadSpot, bool wasMoving, bool hadShooter)
	{
		if (appController.vibrationEnabled)
			Native.HapticFeedback(1);
		
		if(appController.leveledChallengeNumber == 0)
		    tutorialPlatformsHit++;

		CompletedPlatform(hadSpot, wasMoving, hadShooter);
	}

	/// <summary>
	/// Stores and saves a new best when the score beats it; waitToSave defers the save by 3 s. It
	/// also saves coins and increments and saves the games-played count on every call, which is why
	/// callers use it once per round end.
	/// </summary>
	private bool UpdateBest(bool waitToSave = false)
	{
		bool hasNewBest = score > appController.bestScore;

		if (hasNewBest)
		{
			appController.bestScore = score;

			if(waitToSave)
			  StartCoroutine(WaitThenSaveBestScore());
			else
			  appController.SaveBestScore ();
 
			menuController.UpdateBestScore(score);
		}

		appController.SaveCoinCount();

		appController.lifetimeTotalGamesPlayed++;
		appController.SaveLifetimeTotalGamesPlayed();
		

		return hasNewBest;
	}

	/// <summary>
	/// Adds points and then checks the challenge goal. Each challenge level gives a target, and a
	/// group gives what is measured: platforms for the jump and sphere groups, score for points,
	/// dot hits for spin, and shooter hits for star. Leveling mode with no challenge uses
	/// DefaultLCount platforms. The return value is true only on the call that finishes the
	/// challenge. Tutorial points are ignored.
	/// </summary>
	public bool AddToScore(int delta)
	{
	  if (tutorialActive)
        return false;
	  
		score += delta;
      
		bool isNewBest = score > appController.bestScore;

		//level Completion

		int ChallengeLevel = challengesController.GetCurrentLevel();
		int desiredCount = -1;
		int measuredScore = score;
		
		bool countDots = false;
        bool challengeFinished = false;
        
        // When this branch runs, the switch below finds no case for -1, so these values stand.
        if (appController.LEVELING_ENABLED && ChallengeLevel == -1) 
        {
        	desiredCount = appController.DefaultLCount;
        	measuredScore = (int)platformCount;
        	challengeFinished =  true;
        }

		switch (ChallengeLevel)
		{
			case 0:
				 desiredCount = 10;
		         break;
		     case 1:
				 desiredCount = 5;
		         break;
		     case 2:
                 desiredCount = 50;
                 break;
		     case 3:
                 desiredCount = 10;
                 break;
		     case 4:
                 desiredCount = 2;
                 break;
		     case 5:
                 desiredCount = 15;
                 break;
		     case 6:
                 desiredCount = 18;
                 break;
		     case 7:
                 desiredCount = 100;
                 break;
		     case 8:
                 desiredCount = 4;
                 break;
		     case 9:
                 desiredCount = 40;
                 break;
		     case 10:
                 desiredCount = 15;
                 break;
		     case 11:
                 desiredCount = 150;
                 break;
		     case 12:
                 desiredCount = 60;
                 break;
		     case 13:
                 desiredCount = 100;
                 break;
		     case 14:
                 desiredCount = 15;
                 break;
		     case 15:
                 desiredCount = 15;
                 break;
		     case 16:
                 desiredCount = 200;
                 break;
		     case 17:
                 desiredCount = 20;
                 break;
		     case 18:
                 desiredCount = 50;
                 break;
		     case 19:
                 desiredCount = 20;
                 break;
		     case 20:
                 desiredCount = 45;
                 break;
		     case 21:
                 desiredCount = 50;
                 break;
		     case 22:
                 desiredCount = 8;
                 break;
		     case 23:
                 desiredCount = 60;
                 break;
		     case 24:
                 desiredCount = 25;
                 break;
		     case 25:
                 desiredCount = 30;
                 break;
		     case 26:
                 desiredCount = 50;
                 break;
		     case 27:
                 desiredCount = 7;
                 break;
		     case 28:
                 desiredCount = 30;
                 break;
		     case 29:
                 desiredCount = 300;
                 break;
		     case 30:
                 desiredCount = 4;
                 break;
		     case 31:
                 desiredCount = 20;
                 break;
		     case 32:
                 desiredCount = 100;
                 break;
		     case 33:
                 desiredCount = 40;
                 break;
		     case 34:
                 desiredCount = 4;
                 break;
		     case 35:
                 desiredCount = 20;
                 break;
		     case 36:
                 desiredCount = 10;
                 break;
		     case 37:
                 desiredCount = 25;
                 break;
		     case 38:
                 desiredCount = 50;
                 break;
		     case 39:
                 desiredCount = 4;
                 break;
		     case 40:
                 desiredCount = 50;
                 break;
		     case 41:
                 desiredCount = 50;
                 break;
		     case 42:
                 desiredCount = 100;
                 break;
		     case 43:
                 desiredCount = 51;
                 break;
		     case 44:
                 desiredCount = 300;
                 break;
		     case 45:
                 desiredCount = 6;
                 break;
		     case 46:
                 desiredCount = 400;
                 break;
		     case 47:
                 desiredCount = 10;
                 break;
		     case 48:
                 desiredCount = 8;
                 break;
		     case 49:
                 desiredCount = 500;
                 break;
        }
        
        switch (ChallengeLevel)
		{
		    //jump
			case 0:
			case 9:
			case 12:
			case 17:
			case 18:
			case 20:
			case 23:
			case 26:
			case 33:
			case 38:
			case 40:
			case 41:
			case 43:
				measuredScore = (int)platformCount;
                challengeFinished =  true;
				break;
				
			//shpere
			case 1:
			case 10:
			case 15:
			case 19:
			case 24:
			case 25:
			case 27:
			case 28:
			case 37:
			case 47:
				measuredScore = (int)platformCount;
				challengeFinished =  true;
			break;
			
			//pts
			case 2:
			case 7:
			case 11:
			case 13:
			case 16:
			case 21:
			case 29:
			case 32:
			case 42:
			case 44:
			case 46:
			case 49:
				measuredScore = score;
			break;


			//spin
			case 3:
			case 5:
	        case 6:
			case 14:
			case 31:
			case 35:
			case 36:
				measuredScore = (int)dotHitCount;
			break;
			
			//star
			case 4:
			case 8:
			case 22:
			case 30:
			case 34:
			case 39:
			case 45:
			case 48:
				measuredScore = (int)shooterHitCount;
				countDots = true;
			break;

		}
		
		if(challengesController.GetChallengeActive())
		{
		  // Integer percentage of the goal, for example 30 of 40 gives 75.
		  completionPercentage = (int)(100f * measuredScore / desiredCount);
		}

		int desiredDotCount = countDots ? (int)shooterHitCount : -1;

        // In a challenge the displayed count stops at the target, so 12 of 10 shows 10. In
        // leveling mode the raw score is shown instead.
        int clampedCount = ChallengeLevel != -1 ? Mathf.Min (measuredScore, desiredCount) : measuredScore;

	    if(appController.LEVELING_ENABLED)
	    {
			clampedCount = score;
	    }

		menuController.UpdateScore(clampedCount, isNewBest, desiredDotCount);

		// Platform-measured goals finish on the call that reaches them. Other modes only set
		// completed on that call and finish on the next AddToScore. For example, with a points
		// target of 50, the call reaching 52 sets the flag and the following call finishes.
		bool completeCondition = !challengeFinished ? completed : measuredScore >= desiredCount;
		if (desiredCount != -1 && completeCondition)
		{
			challengesController.FinishChallenge();
			
			appController.totalDeathCount++;
			
			if(appController.LEVELING_ENABLED)
			{
			   UpdateBest(true);
			}

            // A completed round keeps its score for the next restart in leveling mode.
            lostPreviousRound = false;
		    StartCoroutine(FinishChallenge(ChallengeLevel));
			
			challengesController.UpdatePanel ();
			
			return true;
		}
		else
		{
			if (measuredScore >= desiredCount) {
				completed = true;
			}
				
		    return false;
		}
	}

	/// <summary>
	/// Returns a platform that reached the death zone to its pool and stops tracking it.
	/// </summary>
	public void OnDeathZoneDestroyPlatform(PlatformController pc)
	{
		pc._Recycle();

		spawnedPlatforms.Remove(pc);

	}
	
	//Pan Cam Up for Challenges
	public void PanUp()
	{
		cameraRig.PanUp();
	}
	
    //Pan Cam Down From Challenge
	public void PanDown()
	{
		cameraRig.PanDown();
	}

	/// <summary>
	/// Points per scoring event grow with the streak: a progression index of 3 is worth 4 points.
	/// </summary>
	public int GetScoreDelta()
	{
		return platformProgressionIndex + 1;
	}

	public void IncrementProgressionIndex()
	{
		platformProgressionIndex++;
        platformHeightIndex++;
        
        if(platformHeightIndex > 8)
            platformHeightIndex = 8;
	}

	public void ResetProgressionIndex()
	{
		platformProgressionIndex = 0;
		StartCoroutine(ShrinkAllPlatforms());
	}
	
	/// <summary>
	/// Interpolates the progress slider between the current platform and the next. With
	/// totalDistance 9 and 4 platforms cleared, the range is 0.4 to 0.5, and perc 0.5 gives 0.45.
	/// </summary>
	public void SetSliderPos(float perc)
	{
        float prevP = (float)platformCount / (menuController.totalDistance+1);
        float currP = (float)(platformCount + 1) / (menuController.totalDistance+1);

        float setP = Mathf.Lerp(prevP, currP, perc);
        menuController.SetSliderPos(setP, true);
	}

	//Platforms
	public IEnumerator MovePlatforms(float dur, PlatformController hitPlatform, bool hitLastSpot, float bounceDur)
	{
		int platCount = spawnedPlatforms.Count;
		int tubeNowCount = spawnedTubes.Count;

		if (platCount == 0)
			yield break;

		float startZ = spawnedPlatforms[0].GetLocalPos().z;
		float stopZ = startZ - platformZSeparation;

		if(player.GetLastPlatform() != null && spawnedPlatforms.Contains(player.GetLastPlatform()))
                    if((spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1) < spawnedPlatforms.Count)
                        if(spawnedPlatforms[spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1].isChecker)
                        {
							stopZ -= 0.8f;
                        }



		// Requires at least one tube to exist, because index 0 is read without a check.
		float tubeStartZ = spawnedTubes[0].transform.localPosition.z;
		float tubeStopZ = tubeStartZ - tubeLength;

		if(tutorialActive && tutorialPlatformsHit >= 1)
		{
		  stopZ = startZ - (platformZSeparation*0.5f);
		  tubeStopZ = tubeStartZ - (tubeLength * 0.5f);
		}

		float time = 0;
		while (time < dur)
		{
			time += Time.deltaTime;
			float perc = Tools.Juice(time / dur, Tools.Flavor.LINEAR);
			float zLerp = Mathf.Lerp(startZ, stopZ, perc);

			for (int i = 0; i < platCount; i++)
			{
				if (i >= spawnedPlatforms.Count || spawnedPlatforms[i] == null)
					continue;

				Vector3 platPos = spawnedPlatforms[i].GetLocalPos();
				platPos.z = zLerp + (platformZSeparation * i) + ( spawnedPlatforms[i].isChecker ? 1f : 0);
				spawnedPlatforms[i].SetLocalPos(platPos);
			}

			yield return new WaitForEndOfFrame();
		}

		float destroyZThreshold = -15;
		for (int i = 0; i < spawnedPlatforms.Count; i++)
		{
			if (spawnedPlatforms[i].GetZPos() < destroyZThreshold) {
				platformsToRemove.Add(spawnedPlatforms[i]);
			}
			else
				break;
		} 

		int removeCount = platformsToRemove.Count;
		for (int i = 0; i < removeCount; i++)
		{
			platformsToRemove[i]._Recycle();
			spawnedPlatforms.Remove(platformsToRemove[i]);
		}

		platformsToRemove.Clear();

		if (hitPlatform != null)
			FadePlatform(hitPlatform);
	}

	private void PlaySound(AudioClip clip)
	{
		if (appController.soundEnabled)
          clipPlayer.PlayOneShot(clip);
	}
	

	/// <summary>
	/// Pitch rises with pitchIndex, so index 3 with a step of 0.05 gives 1.15. Index 0 resets the
	/// pitch to 1, and this matters because the pitch stays on the shared source for later sounds.
	/// </summary>
	public void PlaySound(AudioSource source, AudioClip clip, int pitchIndex = 0, bool shouldVibrate = false)
	{
		if (pitchIndex > 0)
			source.pitch = 1 + pitchIndex * platformPitchStep;
		else
			source.pitch = 1;

		if (appController.soundEnabled)
			source.PlayOneShot(clip);
	}

	//Start
	void _Start()
	{
        AdsManagerInfo.Instance.ShowBanner(()=>{});
        checkerParticle.Play();
		lastChallengeCount = appController.leveledChallengeNumber;
		lastHighScore = appController.bestScore;
		
		platformPrefab.CreatePool(10);
		ballPrefab.CreatePool(20);

		spawnedPlatforms = new List<PlatformController>();
		platformsToRemove = new List<PlatformController>();

		spawnedTubes = new List<GameObject>();
		tubesToRemove = new List<GameObject>();

		started = true;
	}

	//Begin Touch
	private void StartRound()
	{
		if(tutorialActive)
            tutorialMoving = true;
        
		menuController.StartGame();
		
		menuController.UpdateScore(score, false, -1);
		
		roundActive = true;
		
		player.StopBounce();
		player.StartBounce(true);
		

		if(!challengesController.GetChallengeActive())
          appController.firstRound = false;

		completionPercentage = 0;
	}

	/// <summary>
	/// Uses only the first touch. With no touch the pole coasts through OnRubber. The first frame
	/// of a touch records its position, and later Moved frames turn horizontal movement into a
	/// screen-width fraction. A 108 px drag to the right on a 1080 px wide screen gives -0.1. Drags
	/// rotate the pole only while a round is active.
	/// </summary>
	void CheckInput()
	{
	  fingerDown = Input.touchCount > 0;
		if (Input.touchCount == 0)
		{
			oldTouchPosition = Vector2.zero;
            oldTouchNull = true;
            

            OnRubber();
        
			return;
		}
		else if (Input.touchCount > 0)
		{
			Touch touch = Input.touches[0];

			switch (touch.phase)
			{
				case TouchPhase.Began:
				{
					rotationVelocity = 0;
					break;
				}
				case TouchPhase.Ended:
				{
					OnEndTouch();
					break;
				}
				case TouchPhase.Canceled:
				{
					OnEndTouch();
					break;
				}
			}

			if (Input.touchCount == 1)
			{
				if (oldTouchNull)
				{
					oldTouchPosition = Input.GetTouch(0).position;
					oldTouchNull = false;

					OnBeginDrag(touch.position);
				}
				else
				{
					if (touch.phase == TouchPhase.Moved)
					{
						Vector2 newTouchPosition = touch.position;
						float delta = (newTouchPosition.x - oldTouchPosition.x) / -Screen.width;


						if (roundActive)
							OnDrag(delta);

						oldTouchPosition = newTouchPosition;
						oldTouchNull = false;
					}
				}
			}
		}
	}

	private void OnEndTouch()
	{
	}

	private void OnBeginDrag(Vector2 fingerPos)
	{
		player.RestartBounce();
		
	}

	/// <summary>
	/// Converts the screen fraction to degrees. With one turn per screen width, -0.1 becomes -36
	/// degrees, which is flipped when controls are inverted. The value is stored as the coasting
	/// velocity.
	/// </summary>
	private void OnDrag(float deltaX)
	{
		deltaX *= appController.controlsInverted ? -1 : 1;

		float rotationValue = deltaX * (revolutionsToScreenWidths * 360);

		RotateBy(rotationValue);

		rotationVelocity = rotationValue;
	}

	private float tutorialFloatProgress;
	private float tutorialFloatTarget = 40;
	private float tutorialFloatDir = 1;

	/// <summary>
	/// Decays the velocity geometrically each frame without touch, so a dampening of 0.9 turns 10
	/// into 9, then 8.1, and so on.
	/// </summary>
	private void OnRubber()
	{
		rotationVelocity *= rotationDampening;

		RotateBy(rotationVelocity); 
	}

	private void SetPoleRotation(float rotationZ)
	{
		Vector3 newRotation = poleRotator.eulerAngles;
		newRotation.z = rotationZ;
		poleRotator.eulerAngles = newRotation;
	}
	
	/// <summary>
	/// Picks the hint that points toward the next platform, anim 0 when it sits left of centre in
	/// world x and anim 1 otherwise, then allows rotation.
	/// </summary>
	public void TutPlayAnimToNextPlatform()
	{
		
		if(spawnedPlatforms.Contains(player.GetLastPlatform()) &&
              spawnedPlatforms.Count > (spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1))
        {
             if(spawnedPlatforms[spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1].gameObject.transform.position.x < 0)
             {
              PlayTutorialAnim0();
             }
            else
            {
              PlayTutorialAnim1();
            }
        }

		tutorialAllowRotation = true;
	}

	/// <summary>
	/// Rotates the pole, clamped to the maximum per call. During the tutorial, rotation is blocked
	/// until it is allowed and two platforms have been hit. Once the next platform lines up within
	/// 0.1 of centre, rotation locks again and the input is recorded as correct.
	/// </summary>
	private void RotateBy(float deltaX)
	{
		if(tutorialActive)
		{
            if(!tutorialAllowRotation)
            {
                return;
            }
            if(tutorialPlatformsHit < 2)
            {
                return;
            }
		}
		
		//Max rotation
		if (deltaX > maxRotationSpeedInDegrees)
			deltaX = maxRotationSpeedInDegrees;
		else if (deltaX < -maxRotationSpeedInDegrees)
			deltaX = -maxRotationSpeedInDegrees;


		deltaRotation.z = -deltaX;
		poleRotator.Rotate(deltaRotation);
		
		if(tutorialActive)
        {
            bool canRotateNow = false;
            
            if(spawnedPlatforms.Contains(player.GetLastPlatform()) &&
              spawnedPlatforms.Count > (spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1))
            {
                if(Mathf.Abs(spawnedPlatforms[spawnedPlatforms.IndexOf(player.GetLastPlatform()) + 1].gameObject.transform.position.x) < 0.1f)
                {
                    canRotateNow = true;
                }
            }      
            
            if(canRotateNow)
            {
                tutorialAllowRotation = false;
                tutorialGotCorrectInput = true;
            }
		}
	}

	/// <summary>
	/// Starts after index × 0.03 s, so platform 10 begins at 0.3 s and the platforms swing in a
	/// wave. It ends by setting the exact target angle.
	/// </summary>
	private IEnumerator RotatePlatformTo(PlatformController pc, float stopAngle, int index)
	{
        float wait = 0.03f;
		yield return new WaitForSeconds(index * wait);

		float startAngle = pc.GetZRotation();
		float dur = 0.5f;
		float time = 0f;

		while (time < dur)
		{
			time += Time.deltaTime;
			float perc = Tools.Juice(time / dur, Tools.Flavor.SMOOTH);
			float lerpAngle = Mathf.Lerp(startAngle, stopAngle, perc);

			pc.SetPosForAngle(lerpAngle);

			yield return new WaitForEndOfFrame();
		}
		pc.SetPosForAngle(stopAngle);
	}

	
	//Revive
	public IEnumerator Revive()
	{
		Debug.Log("Reviving...");

		revivedOnce = true;

		SetPoleRotation(0);
		lastPlatformAngle = 270;


		int firstIndex = spawnedPlatforms.IndexOf(player.GetLastPlatform());

		Debug.Log("first ind " + firstIndex);

		float angleRangeStart = 0;
		
		float angleOffset = 270;

		if (challengesController.GetChallengeActive())
		{
			angleOffset = spawnedPlatforms[0].GetAngle() - 270; 
		}


		int platCount = spawnedPlatforms.Count;
		for (int i = firstIndex; i < platCount; i++)
		{
			if (!challengesController.GetChallengeActive()) {
				float range = Mathf.Lerp (angleRangeStart, currentAngleRange, i / (float)(platCount));

				float angleDelta = -range * 0.5f + UnityEngine.Random.value * range;
				float angle = lastPlatformAngle + angleDelta;

				lastPlatformAngle = angle;

				PlatformController currentPC = spawnedPlatforms [i];
				currentPC.MakeStatic ();
				StartCoroutine (RotatePlatformTo (currentPC, angle, i));
			} else {
				float rotationAngle = spawnedPlatforms [i].GetAngle () - angleOffset;
				lastPlatformAngle = rotationAngle;

				PlatformController currentPC = spawnedPlatforms [i];
				StartCoroutine (RotatePlatformTo (currentPC, rotationAngle + 360, i));
			}
		}
		
		// Counts the revive as one cleared platform.
		platformCount++;
		

		yield return new WaitForSeconds(0.8f);

		roundActive = true;
		SetInputEnabled(true);
		player.StartBounce(true);
	}
	
    #region procedural_sphere
    
	/// <summary>
	/// Builds one platform from the shared countdowns. It shrinks the scale from level 15 onward,
	/// widens the angle range, and decides whether the platform gets a shooter, a spot or movement.
	/// Those choices then pass through challenge-specific overrides, and the tutorial strips them
	/// all.
	/// </summary>
	private PlatformController SpawnPlatform(string prefabName, float zPos)
	{
	  int currentChallengeLevel = challengesController.GetCurrentLevel();
	  
		if (appController.leveledChallengeNumber >= 15) {
        
            platformScaleDownCounter--;
			if (platformScaleDownCounter == 0) {
				currentPlatformScale -= platformScaleDelta;
				if (currentPlatformScale < minPlatformScale)
					currentPlatformScale = minPlatformScale;

				platformScaleDownCounter = platformScaleDownCount;
			}
		}

        platformAngleRangeCounter--;
        if (platformAngleRangeCounter == 0)
        {
            currentAngleRange += angleRangeDelta;

            if (currentAngleRange > maxAngleRange)
                currentAngleRange = maxAngleRange;

            platformAngleRangeCounter = platformAngleRangeCount;
        }

		bool hasShooter = false;
		shooterCounter--;
		if (shooterCounter <= 0)
		{
			hasShooter = true;
			shooterCounter = shooterInterval + UnityEngine.Random.Range(0,10);
			
			if(currentChallengeLevel == 8)
			 	shooterCounter = 10;
			else if(currentChallengeLevel == 22)
			 	shooterCounter = 5;
			else if(currentChallengeLevel == 30)
			 	shooterCounter = 15;
			else if(currentChallengeLevel == 32)
			 	shooterCounter = 2;
			else if(currentChallengeLevel == 48)
			 	shooterCounter = UnityEngine.Random.Range(8,20);
			else if(currentChallengeLevel == 49)
			 	shooterCounter = 3;

            currentShooterInterval = shooterCounter;
		}

		// A shooter platform holds the countdown at zero or below, so the reload waits for the
		// next platform without a shooter.
		starCounter--;
		if(starCounter <= 0 && !hasShooter)
		{
			starCounter = 1 + UnityEngine.Random.Range(0,20);
		}

		bool dots2 = false;

		bool hasDot = false;

        spotCounter--;
        if(spotCounter <= 0 && !hasShooter && !dots2)
        {
            hasDot = true;
             
            // Range(0,1) always returns 0, so 70% of reloads put a spot on the very next platform
            // and the rest wait 1 to 15 platforms.
            if(UnityEngine.Random.value < 0.7f)
             spotCounter = 1 + UnityEngine.Random.Range(0,1);
            else
             spotCounter = 1 + UnityEngine.Random.Range(0,15);
        }
 
 
        if (currentChallengeLevel == 21 || currentChallengeLevel == 42)
 			hasDot = false;

		// These challenges put a spot on every platform except the first.
		if((currentChallengeLevel == 24 || currentChallengeLevel == 25 || currentChallengeLevel == 27 || currentChallengeLevel == 28) && platformsSpawnedThisLevel > 0)
				hasDot = true;

		if((currentChallengeLevel == 26 || currentChallengeLevel == 1 || currentChallengeLevel == 10 || currentChallengeLevel == 15 || currentChallengeLevel == 19 || currentChallengeLevel == 37 || currentChallengeLevel == 47) && platformsSpawnedThisLevel > 0)
				hasDot = true;
				
		bool isMoving = false;
        
        movingCounter--;
        if(movingCounter <= 0)
        {
            isMoving = true;
            

            movingCounter = 5 + UnityEngine.Random.Range(0,20);
            
            if(currentChallengeLevel == 6)
              movingCounter = 10;
            else if(currentChallengeLevel == 14)
              movingCounter = 10;
            else if(currentChallengeLevel == 20)
              movingCounter = 5;
            else if(currentChallengeLevel == 27)
              movingCounter = 2;
            else if(currentChallengeLevel == 28)
              movingCounter = 29;
            else if(currentChallengeLevel == 34)
              movingCounter = 10;
            else if(currentChallengeLevel == 35)
              movingCounter = 10;
            else if(currentChallengeLevel == 40)
              movingCounter = 10;
            else if(currentChallengeLevel == 41)
              movingCounter = 5;
            else if(currentChallengeLevel == 43)
              movingCounter = 2;
            else if(currentChallengeLevel == 45)
              movingCounter = 15;
            else if(currentChallengeLevel == 46)
              movingCounter = 10;
            else if(currentChallengeLevel == 47)
              movingCounter = 1;
            

        }
        
        // Challenge 48 ties movement to shooters exactly, while 36 and 49 make every spot platform
        // move.
        if (currentChallengeLevel == 36 && hasDot) {
        	isMoving = true;
        }
        else if(currentChallengeLevel == 48)
        {
          isMoving = hasShooter;  
        }
        else if(currentChallengeLevel == 49 && hasDot)
        {
          isMoving = true;
        }
		
	
		PlatformController pc = platformPrefab.Spawn(poleRotator, Vector3.zero).GetComponent<PlatformController>( );

		// The step is uniform across the range, so last angle 270 with range 20 gives 260 to 280.
		float range = currentAngleRange;
		float angleDelta = -range * 0.5f + UnityEngine.Random.value * range;
		float angle = lastPlatformAngle + angleDelta;
		
		if(platformsSpawnedThisLevel == 0)
		  angle = 270;
        
        
        // The tutorial path is fixed. The first two platforms sit at 270, and later ones follow
        // 270 + 40·sin(π/4·(n−2)), so n = 3 gives about 298 and n = 4 gives 310. tutorialActive
        // turns on at the second platform.
        if(appController.leveledChallengeNumber == 0)
        {
            if(platformsSpawnedThisLevel < 2)
				angle = 270;
			else
			{
				float offset = 40;
				angle = 270 + (Mathf.Sin((0.25f*Mathf.PI) * (platformsSpawnedThisLevel - 2)  )*offset);
			}
            
            
            if(platformsSpawnedThisLevel == 1)
            {
                tutorialActive = true;
                tutorialGotCorrectInput = false;
                tutorialStepIndex = 0;
            }
        }
		lastPlatformAngle = angle;

		int colorIndex = platformColorRemap[platformColorIndex];

		// hadDashed marks the platform at index totalDistance + 1 in this level, and hadDashedLeft
		// marks those after it when the distance exceeds 3.
		bool hadDashed = platformsSpawnedThisLevel == (menuController.totalDistance +1) && !(platformsSpawnedThisLevel == 1);
		bool hadDashedLeft = platformsSpawnedThisLevel > (menuController.totalDistance+1) && menuController.totalDistance > 3;
		
		if(appController.leveledChallengeNumber == 0)
		{
	      hadDashed = false;
	      hadDashedLeft = false;
		  hasDot = false;
		  isMoving = false;
		  hasShooter = false;
		}

		pc.Setup(zPos, angle, currentPlatformScale, hasShooter, dots2, hasDot, isMoving, this, appController, colorIndex, hadDashed, hadDashedLeft, appController.RED, appController.LEVELING_ENABLED);

        float initialScale = 0.15f;
		float scaleDelta = 0.05f;

		// New platforms match the current height step, so they line up with platforms already
		// grown.
		float stopScale = initialScale + (platformHeightIndex)*scaleDelta;

		pc.SetVerticalScale(stopScale);

		lastSpawnedPlatform = pc;
		
		platformsSpawnedThisLevel++;
		spawnedPlatforms.Add(pc);

		return pc;
	}

	void SpawnNextTube()
	{
		// Chains segments end to end from the last one's current z, which stays contiguous even
		// after scrolling; the first segment goes at 0.
		float zPos = lastSpawnedTube != null ? lastSpawnedTube.transform.localPosition.z + (tubeLength*1) : 0;
		SpawnTube(zPos);
	}

	void SpawnTube(float zPos)
	{
		Vector3 tubePos = Vector3.zero;
		tubePos.z = zPos;

		GameObject gameObject = tubePrefab.Spawn(poleRotator, Vector3.zero);
		gameObject.transform.localPosition = tubePos;
		gameObject.GetComponentInChildren<MeshRenderer>().enabled = !bgEnabled;

		lastSpawnedTube = gameObject;

		spawnedTubes.Add(gameObject);
	}
	

	/// <summary>
	/// Spaced 1.3 gaps past the last platform. MovePlatforms later pulls it to even spacing.
	/// Without a last platform no platform spawns.
	/// </summary>
	void SpawnNextPlatform()
	{
		if (lastSpawnedPlatform != null)
		{
			float zPos = lastSpawnedPlatform.GetZPos() + (platformZSeparation * 1.3f);
			string prefabName = "p_reg";
			SpawnPlatform(prefabName, zPos);
		}
	}
    #endregion

    #region procedural plats
	/// <summary>
	/// Returns the live list, so callers see later spawns and removals.
	/// </summary>
	public List<PlatformController> GetSpawnedPlatforms()
	{
	  return spawnedPlatforms;
	}

        //SIMULTANEOUS BALLS
	public IEnumerator ShootBalls(Transform shooterTransform, PlatformController platform)
	{
		platformColorIndex++;
		if (platformColorIndex >= platformColorCount)
			platformColorIndex = 0;
		
		
		currentPlatformScale = startPlatformScale;
		platformScaleDownCounter = platformScaleDownCount;
		

		int startPlatIndex = spawnedPlatforms.IndexOf(platform);
		int platCount = spawnedPlatforms.Count;
		int pitchIndex = 0;
		for (int i = startPlatIndex; i < spawnedPlatforms.Count; i++)
		{
	
			PlatformController pc = spawnedPlatforms[i];

			GameObject ball = ballPrefab.Spawn();
			Color innerColor = pc.GetInnerColor(platformColorRemap[platformColorIndex]);
			ball.GetComponent<MeshRenderer>().material.color = innerColor;
			ball.GetComponent<TrailRenderer>().startColor = innerColor;
			innerColor.a = 0f;
			ball.GetComponent<TrailRenderer>().endColor = innerColor;

			if (appController.leveledChallengeNumber >= 15) {
				
                platformScaleDownCounter--;
				if (platformScaleDownCounter == 0)
				{
					currentPlatformScale -= platformScaleDelta;
					if (currentPlatformScale < minPlatformScale)
						currentPlatformScale = minPlatformScale;

					platformScaleDownCounter = platformScaleDownCount;
				}
			}

			StartCoroutine(ShootBall(ball, pc, shooterTransform, pitchIndex, currentPlatformScale));
			pitchIndex++;
		}

		yield break;
	}

	/// <summary>
	/// Tutorial platforms are faded with the true flag.
	/// </summary>
	void FadePlatform(PlatformController platform)
	{
		if (tutorialActive)
		{
            platform.Fade(true);
            return;
		}


        platform.Fade(false);
	}

	/// <summary>
	/// Spawns one platform per finished fade, which keeps the platform count steady as platforms
	/// leave.
	/// </summary>
	public void FinishFadePlatform()
	{
		SpawnNextPlatform();
	}
    #endregion
    
    #region Stars
    
  //SPHERES SHOOT
	IEnumerator ShootBall(GameObject ball, PlatformController pc, Transform shooterT, int pitchIndex, float platformScale)
	{
	    ball.SetActive(false);
	    
		float delay = 0.05f;
		yield return new WaitForSeconds(delay * pitchIndex);
		
		ball.SetActive(true);
		

		float dur = 0.4f;
		float time = 0f;

		while (time < dur)
		{
			Vector3 start = shooterT.position;
			Vector3 stop = pc.GetPos();
			
			time += Time.deltaTime;
			float perc = Tools.Juice(time / dur, Tools.Flavor.SIN);

			Vector3 lerpPos = Vector3.Lerp(start, stop , perc);

			ball.transform.position = lerpPos;

			yield return new WaitForEndOfFrame();
		}

		ball.Recycle();
		PlaySound(clipPlayer, popSound, pitchIndex);

		StartCoroutine(pc.Revive(platformColorRemap[platformColorIndex],platformScale));
	}

    #endregion
}
