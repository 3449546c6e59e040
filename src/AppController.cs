/*
 * Keeps the player's saved progress and settings in public fields and routes the app's lifecycle
 * to the menu, game, challenge and shop controllers. Awake picks a Segment once and stores its
 * index. It then derives the RED, AUTO, CH, LEVELING_ENABLED and VR flags from that member's name
 * and loads the saved values from PlayerPrefs. Start and Update drive the menu and game
 * controllers, and OnEndRound chooses the next screen after a round. Other code changes the fields
 * and must call the matching Save method, because only Awake reads PlayerPrefs back.
 */
using System;
using System.Linq;
using UnityEngine;

public class AppController : MonoBehaviour
{
	[Header("Controllers")]
	[SerializeField] private MenuController menuController;
	[SerializeField] private GameController gameController;
	[SerializeField] private ChallengesController challengesController;
	[SerializeField] private ShopController shopController;

	[Header("Scene")]
	public int DefaultLCount;
	public int revivePlatfromThreshHold;
	public bool interstitialDuringChallenge;
	public bool isIphoneX;

	[NonSerialized] public bool RED, AUTO, LEVELING_ENABLED, CH, VR;

	[NonSerialized] public int leveledChallengeNumber, bestScore, coinCount, currentBallIndex, ballsComplete,
		lifetimeTotalGamesPlayed, lifetimeTotalRevivesUsed, daysInARow, gamesPlayedThisSession, totalDeathCount;
	[NonSerialized] public bool soundEnabled, vibrationEnabled, controlsInverted, isPremium, firstRound = true;
	[NonSerialized] public bool[] ballCompletions = new bool[18], challengeCompletions = new bool[50];
	/// <summary>
	/// Recounted on every read, unlike ballsComplete, which is a stored count refreshed only in
	/// Awake and SaveBallCompletions.
	/// </summary>
	public int challengesComplete { get { return challengeCompletions.Count(c => c); } }

	void Awake()
	{
		// This runs only on the first launch. Random.Range with ints excludes its upper bound, so
		// the stored index is 0 to count-1, and every later launch reuses it.
		if (!PlayerPrefs.HasKey(PrefKeys.SegmentIndex))
			PlayerPrefs.SetInt(PrefKeys.SegmentIndex, UnityEngine.Random.Range(0, Enum.GetValues(typeof(Segment)).Length));

		// The flags come from substrings of the member's name; a name like RED_X_LCH_VR would set
		// RED, CH, LEVELING_ENABLED and VR and leave AUTO false.
		string segment = ((Segment)PlayerPrefs.GetInt(PrefKeys.SegmentIndex)).ToString();
		RED = segment.StartsWith("RED_");
		AUTO = segment.Contains("_AUTO_");
		CH = segment.Contains("_LCH_");
		LEVELING_ENABLED = CH || segment.Contains("_LNCH_");
		VR = segment.EndsWith("_VR");

		leveledChallengeNumber = PlayerPrefs.GetInt(PrefKeys.LeveledChallengeNumber);
		bestScore = PlayerPrefs.GetInt(PrefKeys.BestScore);
		coinCount = PlayerPrefs.GetInt(PrefKeys.CoinCount);
		soundEnabled = PlayerPrefs.GetInt(PrefKeys.SoundEnabled, 1) == 1;
		vibrationEnabled = PlayerPrefs.GetInt(PrefKeys.VibrationEnabled, 1) == 1;
		controlsInverted = PlayerPrefs.GetInt(PrefKeys.ControlsInverted) == 1;
		currentBallIndex = PlayerPrefs.GetInt(PrefKeys.CurrentBallIndex);
		lifetimeTotalGamesPlayed = PlayerPrefs.GetInt(PrefKeys.LifetimeTotalGamesPlayed);
		lifetimeTotalRevivesUsed = PlayerPrefs.GetInt(PrefKeys.LifetimeTotalRevivesUsed);
		daysInARow = PlayerPrefs.GetInt(PrefKeys.DaysInARow, 1);
		isPremium = PlayerPrefs.GetInt(PrefKeys.IsPremium) == 1;

		// Each key is the prefix plus the index, so "ballc" + 3 gives "ballc3". Ball 0 counts as
		// complete whatever is stored.
		for (int i = 0; i < ballCompletions.Length; i++)
			ballCompletions[i] = i == 0 || PlayerPrefs.GetInt(PrefKeys.BallsComplete + i) == 1;
		ballsComplete = ballCompletions.Count(c => c);

		for (int i = 0; i < challengeCompletions.Length; i++)
			challengeCompletions[i] = PlayerPrefs.GetInt(PrefKeys.ChallengesComplete + i) == 1;
	}

	void Start()
	{
		menuController._Start();
		gameController._Restart(false, "0123456", false, false, false);
		StartCoroutine(AdsManagerInfo.Instance.RequestServer());
		MaxSdk.InitializeSdk();
	}

	void Update()
	{
		gameController._Update();
		menuController._Update();
	}

	public void UpdateDayTimer()
	{
		DateTime today = DateTime.Today;
		if (PlayerPrefs.HasKey(PrefKeys.LastSessionDate))
		{
			// The gap is counted in whole days between the stored date and today. A gap of 1
			// extends the streak (4 becomes 5), a gap above 1 resets it to 1, and 0 or a negative
			// gap leaves it unchanged.
			int days = (today - DateTime.Parse(PlayerPrefs.GetString(PrefKeys.LastSessionDate))).Days;
			if (days == 1)
				daysInARow++;
			else if (days > 1)
				daysInARow = 1;
		}
		PlayerPrefs.SetString(PrefKeys.LastSessionDate, today.ToString("yyyy-MM-dd"));
		PlayerPrefs.SetInt(PrefKeys.DaysInARow, daysInARow);
		// The best streak only grows: with 7 stored and a current streak of 3, it stays 7.
		PlayerPrefs.SetInt(PrefKeys.MaximumDaysInARow, Mathf.Max(daysInARow, PlayerPrefs.GetInt(PrefKeys.MaximumDaysInARow)));
	}

	public void OnEndRound()
	{
		// A challenge counts as finished only if the level-completed screen was shown and leveling
		// is off. The flag is cleared before branching so it cannot carry into the next round.
		bool challengeFinished = menuController.levelCompletedShown && !LEVELING_ENABLED;
		menuController.levelCompletedShown = false;

		if (challengeFinished)
		{
			menuController.FinishChallengeBackToMenu();
		}
		else if (challengesController.GetChallengeActive())
		{
			// An active challenge restarts in place, and only this branch passes
			// interstitialDuringChallenge to the game restart.
			challengesController.RestartChallenge();
			shopController.RestartChallenge();
			menuController.BackToLevel();
			gameController._Restart(false, "0123456", false, interstitialDuringChallenge, true);
		}
		else
		{
			menuController.BackToStart(false);
			gameController._Restart(false, "0123456", false, false, false);
		}
		gameController.PanDown();
	}

	public void OnRestart()
	{
		menuController.BackToStart(false);
		gameController._Restart(false, "0123456", false, false, false);
	}

	public void ShowLeaderboard()
	{
		Social.ReportScore(bestScore, GPGSIds.leaderboard_high_score, (bool success) => { });
		Social.ShowLeaderboardUI();
	}

	public void TryShowReviewNag()
	{
		Store.RequestReview();
	}

	public void RestorePurchases()
	{
		menuController.ShowLoadingIcon();
		// The loading icon is hidden whatever the result, and a failed restore leaves isPremium as
		// it was instead of clearing it.
		Store.RestorePurchases(bought =>
		{
			menuController.HideLoadingIcon();
			if (bought)
			{
				isPremium = true;
				PlayerPrefs.SetInt(PrefKeys.IsPremium, 1);
			}
		});
	}

	public void OpenSyraroInstagram()
	{
		Application.OpenURL("http://www.studio.example/instagram");
	}

	/// <summary>
	/// Each method writes only its own field, so a field changed without its Save call reverts on
	/// the next launch.
	/// </summary>
	public void SaveLeveledChallengeNumber() { PlayerPrefs.SetInt(PrefKeys.LeveledChallengeNumber, leveledChallengeNumber); }
	public void SaveBestScore() { PlayerPrefs.SetInt(PrefKeys.BestScore, bestScore); }
	public void SaveCoinCount() { PlayerPrefs.SetInt(PrefKeys.CoinCount, coinCount); }
	public void SaveSoundEnabled() { PlayerPrefs.SetInt(PrefKeys.SoundEnabled, soundEnabled ? 1 : 0); }
	public void SaveVibrationEnabled() { PlayerPrefs.SetInt(PrefKeys.VibrationEnabled, vibrationEnabled ? 1 : 0); }
	public void SaveControlsInverted() { PlayerPrefs.SetInt(PrefKeys.ControlsInverted, controlsInverted ? 1 : 0); }
	public void SaveCurrentBallIndex() { PlayerPrefs.SetInt(PrefKeys.CurrentBallIndex, currentBallIndex); }
	public void SaveLifetimeTotalGamesPlayed() { PlayerPrefs.SetInt(PrefKeys.LifetimeTotalGamesPlayed, lifetimeTotalGamesPlayed); }
	public void SaveLifetimeTotalRevivesUsed() { PlayerPrefs.SetInt(PrefKeys.LifetimeTotalRevivesUsed, lifetimeTotalRevivesUsed); }

	public void SaveBallCompletions(int index)
	{
		// index must be 0 to 17. Writing slot 0 has no effect on load, because Awake always treats
		// ball 0 as complete.
		PlayerPrefs.SetInt(PrefKeys.BallsComplete + index, ballCompletions[index] ? 1 : 0);
		ballsComplete = ballCompletions.Count(c => c);
	}

	public void SaveChallengeCompletions()
	{
		for (int i = 0; i < challengeCompletions.Length; i++)
			PlayerPrefs.SetInt(PrefKeys.ChallengesComplete + i, challengeCompletions[i] ? 1 : 0);
	}
}
