/*
 * Runs the game's jobs end to end as xUnit facts. Each test opens a Game, which brings a fresh
 * PlayerPrefs file, the config server behind WWW_HOSTS and the built scene. It advances time with
 * Wait, feeds script lines through Do or moves the ball with Steer and SwipeAway, then asserts on
 * object texts and activity, saved prefs and the captured console log. PlayerPrefs, environment
 * variables and Console.Out are process-wide, so each test disposes its Game with using, and the
 * assembly-wide CollectionBehavior attribute keeps tests from running in parallel. Pref gives -1
 * for a key never written, which is how tests check that nothing was saved.
 */
using System;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// One test a job of the project, each from a launch of the example's scene.
public class JobTests
{
	/// <summary>
	/// Launches on segment BLU_MANU_LNCH_NVR at level 3 with a saved best of 42, then checks the
	/// home screen, the pole's contents and the messages logged at launch.
	/// </summary>
	[Fact]
	public void LaunchLoadsProgressAndShowsHome()
	{
		// Game runs setup after saving segment and level and before building the scene, so the
		// best score is already in the file when the scene first reads it.
		using var g = new Game(Segment.BLU_MANU_LNCH_NVR, 3, () => PlayerPrefs.SetInt(PrefKeys.BestScore, 42));
		g.Wait(1);
		Assert.True(g.Scene.App.LEVELING_ENABLED && !g.Scene.App.RED && !g.Scene.App.AUTO);
		Assert.Equal("最佳42", g.Text("Canvas/BestText"));
		// The two level squares show the saved level and the one after it: 3 and 4.
		Assert.Equal(new[] { "3", "4" }, new[] { g.Text("Square0/Text"), g.Text("Square1/Text") });
		Assert.Equal("常规控制", g.Text("ControlsButton/Text"));
		Assert.Equal("sound on", g.Obj("SoundButton").GetComponent<Image>().sprite.name);
		// Cast<Transform> walks only the pole's direct children, and the activeSelf filter leaves
		// out inactive ones, so only pieces currently laid out are counted.
		Assert.Equal(6, g.Scene.Pole.Cast<Transform>().Count(t => t.name.StartsWith("Tube") && t.gameObject.activeSelf));
		Assert.Equal(8, g.Scene.Pole.Cast<Transform>().Count(t => t.name.StartsWith("Platform") && t.gameObject.activeSelf));
		// These are substring matches against everything written to the console since the Game was
		// made, including the config server's request line.
		Assert.Contains("{\"cmd\":\"10\"}", g.Log);
		Assert.Contains("[server] /s/SwitchingState.aspx gameid=1019 platid=1117 versionnumber=1100", g.Log);
		Assert.Contains("receiveUnityMessage {\"cmd\":\"2\",\"exit\":\"0\"}", g.Log);
		Assert.Contains("[max] InitializeSdk", g.Log);
	}

	/// <summary>
	/// Level 0 makes Game skip writing LeveledChallengeNumber, so the launch looks like a first one
	/// and the tutorial runs.
	/// </summary>
	[Fact]
	public void TutorialOnFirstLaunchEndsWithOkay()
	{
		using var g = new Game(level: 0);
		g.Wait(1);
		Assert.False(g.Active("LevelProgress"));
		g.Do("click StartButton", "wait 2");
		Assert.Equal("教程", g.Text("TutorialTitleText"));
		g.Do("click OkayButton", "wait 2");
		Assert.False(g.Active("TutorialTitleText"));
		// Okay on the tutorial is what first writes the level pref, as 1.
		Assert.Equal(1, g.Pref(PrefKeys.LeveledChallengeNumber));
		Assert.True(g.Active("StartButton"));
	}

	/// <summary>
	/// On a manual-controls segment, clicking ControlsButton before the round switches to inverted
	/// controls for the whole round.
	/// </summary>
	[Fact]
	public void RoundScoresSpeedsUpAndEndsOnAMiss()
	{
		using var g = new Game(Segment.BLU_MANU_OLD_NVR);
		g.Wait(1);
		g.Do("click ControlsButton", "click StartButton", "touch 540 1200", "drag 600 1200");
		// The drag moves the finger 60 pixels right, and the pole ends at 350 degrees, that is 10
		// degrees the other way.
		Assert.Equal(350, g.Scene.Pole.eulerAngles.z, 0); // inverted controls: a swipe right turns the tube left
		// inverted: true flips the sign of each Steer step, so its swipes still bring the next
		// platform under the ball.
		g.Steer(5, inverted: true);
		int score = int.Parse(g.Text("Canvas/ScoreText"));
		// Five seconds of steering must reach at least 9 points, giving enough landings for the
		// speed check that follows.
		Assert.True(score >= 9, "score " + score);
		Assert.True(g.Scene.Game.currentPlatformSpeed < 0.3f); // the jumps got shorter
		g.SwipeAway();
		// SwipeAway keeps the finger down, so release is needed before the offer's countdown can
		// run out and the home screen return.
		g.Do("release", "wait 6"); // the second-chance offer runs out
		Assert.True(g.Active("StartButton"));
		Assert.Equal("最佳" + score, g.Text("Canvas/BestText"));
		// With a fresh prefs file both counters start unset, so the best equals this round's score
		// and exactly one game is counted.
		Assert.Equal((score, 1), (g.Pref(PrefKeys.BestScore), g.Pref(PrefKeys.LifetimeTotalGamesPlayed)));
	}

	[Fact]
	public void SpotsStepTheScoreUpAndShootersRecolourTheWayAhead()
	{
		using var g = new Game();
		g.Wait(1);
		g.Do("click StartButton");
		// Score reads the HUD text; Land steers one 1/60 s step at a time for up to 60 steps until
		// the score changes and returns the points gained, or 0 if nothing landed within that
		// second.
		int Score() => int.Parse(g.Text("Canvas/ScoreText"));
		// aim shifts the angle Steer turns the next platform to, in degrees; 24 puts the ball off
		// the platform's centre.
		int Land(double aim = 0) { int s = Score(); for (int f = 0; f < 60 && Score() == s; f++) g.Steer(1 / 60f, aim: aim); return Score() - s; }
		// The tallest inner visual on the pole; spots are expected to raise it above 0.2, and it
		// settles at 0.15 without them.
		float Height() => g.Scene.Pole.GetComponentsInChildren<PlatformController>().Max(p => p.transform.Find("plat visual/inner").localScale.y);
		int step = 0;
		// Up to 40 landings are tried until one is worth 3 points, the third spot in a row.
		for (int i = 0; i < 40 && step < 3; i++) step = Land();
		Assert.Equal(3, step); // two spots in a row: each landing is worth one more
		Assert.True(Height() > 0.2f);
		for (int i = 0; i < 40 && step > 1; i++) step = Land(24); // landing off-centre misses a spot
		Assert.Equal(1, step);
		// After the streak is broken, 0.4 s of steering is enough for every inner visual to settle
		// back to a height of 0.15.
		g.Steer(0.4f);
		Assert.Equal(0.15f, Height(), 3);

		PlatformController[] Platforms() => g.Scene.Pole.GetComponentsInChildren<PlatformController>();
		Color Inner(PlatformController p) => p.transform.Find("plat visual/inner").GetComponent<MeshRenderer>().material.color;
		// Steers frame by frame for up to 3000 steps, 50 s at 1/60 s each, until some platform
		// shows its shooter rod.
		for (int i = 0; i < 3000 && !Platforms().Any(p => p.transform.Find("plat visual/shooter/rod").gameObject.activeInHierarchy); i++) g.Steer(1 / 60f);
		// Snapshots the inner colour of each platform more than 1 unit ahead along z; after 0.8 s
		// of play each of them must have changed colour.
		var ahead = Platforms().Where(p => p.GetZPos() > 1).ToDictionary(p => p, Inner);
		g.Steer(0.8f);
		Assert.NotEmpty(ahead);
		Assert.All(ahead, p => Assert.NotEqual(p.Value, Inner(p.Key)));
	}

	/// <summary>
	/// On an auto segment the round is steered until LevelFailText appears, which shows the pass
	/// message here.
	/// </summary>
	[Fact]
	public void LevelPassesAtItsPlatformCount()
	{
		using var g = new Game(Segment.BLU_AUTO_LNCH_NVR);
		g.Wait(1);
		g.Do("click StartButton");
		float checkerGap = 0; // how far the level's end (checker) platform is laid beyond the one before it
		// Up to 1800 steps of 0.01 s, 18 s of play; the gap is taken on the first step where the
		// checker platform has another platform before it.
		for (int i = 0; i < 1800 && !g.Active("LevelFailText"); i++)
		{
			g.Steer(0.01f);
			var byZ = g.Scene.Pole.GetComponentsInChildren<PlatformController>().OrderBy(p => p.GetZPos()).ToList();
			int c = byZ.FindIndex(p => p.isChecker);
			if (checkerGap == 0 && c > 0) checkerGap = byZ[c].GetZPos() - byZ[c - 1].GetZPos();
		}
		Assert.True(checkerGap > 6, "checker laid " + checkerGap + " ahead"); // 1.3 separations of 4, and 1 more
		// The pass text names level 1, and the saved level moves on to 2.
		Assert.Equal("关卡1\n通过了！", g.Text("LevelFailText"));
		Assert.Equal(2, g.Pref(PrefKeys.LeveledChallengeNumber));
		g.Do("release", "wait 2", "click RestartButton", "wait 2");
		// After restart the squares show the new level 2 and the one after it, 3.
		Assert.Equal(new[] { "2", "3" }, new[] { g.Text("Square0/Text"), g.Text("Square1/Text") });
		Assert.True(g.Active("StartButton"));
	}

	[Fact]
	public void ChallengeIsPickedPlayedSavedAndLost()
	{
		using var g = new Game(setup: () => PlayerPrefs.SetInt(PrefKeys.LifetimeTotalGamesPlayed, 2)); // the third game unlocks a ball
		g.Wait(1);
		// Reads the first three challenge circle clones: a visible Lock child means locked, the
		// green (0.35, 0.85, 0.35) means done, anything else open.
		string[] Circles() => EngineHost.AllObjects().Where(o => o.name == "ChallengeCircle(Clone)").Take(3)
			.Select(c => c.transform.Find("Lock").gameObject.activeSelf ? "locked" : c.GetComponent<Image>().color.Equals(new Color(0.35f, 0.85f, 0.35f)) ? "done" : "open").ToArray();
		Assert.Equal("0/50", g.Text("ChallengeButton/CompletionText"));
		g.Do("click ChallengeButton");
		Assert.Equal(new[] { "open", "locked", "locked" }, Circles());
		g.Do("click Number");
		Assert.Equal(("#1", "Jump on 10 platforms"), (g.Text("Panel/LevelPanel/TitleText"), g.Text("Panel/LevelPanel/DescriptionText")));
		g.Do("click Panel/LevelPanel/StartButton", "wait 1", "click StartButton");
		// Steers in 0.1 s steps, up to 20 s, until the restart button appears at the challenge's
		// end.
		for (int i = 0; i < 200 && !g.Active("RestartButton"); i++) g.Steer(0.1f);
		Assert.Equal(("完成！", "1/50"), (g.Text("LevelFailText"), g.Text("ChallengeButton/CompletionText")));
		g.Do("release", "click RestartButton", "wait 1"); // tapped at once: the ball unlock follows
		Assert.Equal("NEW BALL!", g.Text("UnlockText"));
		g.Do("wait 3", "click EquipButton", "wait 1");
		// The key is the ChallengesComplete prefix with 0 appended, the first challenge's entry.
		Assert.Equal(1, g.Pref(PrefKeys.ChallengesComplete + 0));
		Assert.Equal(new[] { "done", "open", "locked" }, Circles());

		// A second challenge is started and lost on purpose; the circles must stay as they were.
		g.Do("click Number", "click Panel/LevelPanel/StartButton", "wait 1", "click StartButton");
		g.Steer(1);
		g.SwipeAway();
		g.Do("release", "wait 1.5", "click RestartButton", "wait 1"); // no thanks to the second chance
		Assert.Equal(new[] { "done", "open", "locked" }, Circles());
		Assert.False(g.Scene.Challenges.GetChallengeActive());
		Assert.True(g.Scene.Challenges.GetChallengePanelOut());
		// Relaunch rebuilds the scene on the same prefs file, so the completed challenge must
		// still count after a restart.
		g.Relaunch();
		g.Wait(1);
		Assert.Equal("1/50", g.Text("ChallengeButton/CompletionText"));
		Assert.Equal(new[] { "done", "open", "locked" }, Circles());
	}

	[Fact]
	public void SecondChanceRevivesOnceAfterAVideo()
	{
		using var g = new Game();
		g.Wait(1);
		g.Do("click StartButton");
		g.Steer(4);
		g.SwipeAway();
		Assert.True(g.Active("Revive"));
		// The second-chance view opens with its countdown at 3.
		Assert.Equal(("第二次机会", "3"), (g.Text("Revive/SecondChanceText"), g.Text("Revive/CountText")));
		g.Do("click Revive", "wait 1");
		Assert.Contains("receiveUnityMessage {\"cmd\":\"6\"}", g.Log);
		Assert.Contains("Reviving...", g.Log);
		Assert.False(g.Active("Revive"));
		// Reviving is counted in the lifetime prefs, and the score must keep rising afterwards.
		Assert.Equal(1, g.Pref(PrefKeys.LifetimeTotalRevivesUsed));
		int score = int.Parse(g.Text("Canvas/ScoreText"));
		g.Steer(2);
		Assert.True(int.Parse(g.Text("Canvas/ScoreText")) > score);
		g.SwipeAway(); // no second offer
		Assert.False(g.Active("Revive"));
		g.Do("release", "wait 1");
		Assert.True(g.Active("StartButton"));
	}

	[Fact]
	public void MilestoneUnlocksABallAfterARound()
	{
		// Two games already played make this round the third, which unlocks ball 2.
		using var g = new Game(setup: () => PlayerPrefs.SetInt(PrefKeys.LifetimeTotalGamesPlayed, 2));
		g.Wait(1);
		g.Do("click StartButton");
		g.Steer(1.5f);
		g.SwipeAway();
		g.Do("release", "wait 1");
		Assert.Equal("NEW BALL!", g.Text("UnlockText"));
		Assert.True(g.Active("UnlockBalls/Ball2") && g.Active("EquipButton"));
		Assert.Equal("装备", g.Text("EquipButton/Text"));
		// The key is the BallsComplete prefix with 2 appended, ball 2's unlock flag; equipping
		// then saves 2 as the current ball.
		Assert.Equal(1, g.Pref(PrefKeys.BallsComplete + 2));
		g.Do("click EquipButton", "wait 1");
		Assert.Equal(2, g.Pref(PrefKeys.CurrentBallIndex));
		Assert.True(g.Active("StartButton") && !g.Active("UnlockView"));
	}

	[Fact]
	public void ShopPicksUnlockedBallsAndExplainsLockedOnes()
	{
		// Ball 3 is saved as unlocked and the best score as 120, which feeds the locked ball's
		// progress text.
		using var g = new Game(setup: () => { PlayerPrefs.SetInt(PrefKeys.BallsComplete + 3, 1); PlayerPrefs.SetInt(PrefKeys.BestScore, 120); });
		g.Wait(0.5f);
		// The prefs hold only ball 3, so the count of 2 means one more ball is open without any
		// saved flag.
		Assert.Equal("2/18", g.Text("ShopButton/CompletionText"));
		g.Do("click ShopButton", "click Ball3");
		Assert.Equal(3, g.Pref(PrefKeys.CurrentBallIndex));
		Assert.True(g.Active("Player/Ball/Ball3") && !g.Active("Player/Ball/Ball0"));
		g.Do("click Ball6");
		// A locked ball explains its condition, with the saved best 120 shown against the 500
		// needed.
		Assert.Equal("得分500分以上\n(120/500)", g.Text("Shop/Panel/LevelPanel/DescriptionText"));
		g.Do("click OkButton", "click Ball1");
		Assert.Equal(("在Instagram上关注我们", "关注"), (g.Text("ActionPanel/DescriptionText"), g.Text("ActionButton/Text")));
		// The follow action opens a URL and unlocks ball 1 at once, with its pref saved and the
		// unlock view shown.
		g.Do("click ActionButton", "wait 1");
		Assert.Contains("OpenURL http://www.partner.example/instagram", g.Log);
		Assert.Equal(1, g.Pref(PrefKeys.BallsComplete + 1));
		Assert.True(g.Active("UnlockBalls/Ball1"));
	}

	[Fact]
	public void SettingsAreSavedAndButtonsReachOut()
	{
		using var g = new Game();
		g.Wait(0.5f);
		g.Do("click SettingsButton", "click SoundButton", "click VibrateButton", "click ControlsButton");
		// One click each flips sound and vibration to 0 and controls to inverted, 1.
		Assert.Equal((0, 0, 1), (g.Pref(PrefKeys.SoundEnabled), g.Pref(PrefKeys.VibrationEnabled), g.Pref(PrefKeys.ControlsInverted)));
		Assert.Equal("sound off", g.Obj("SoundButton").GetComponent<Image>().sprite.name);
		Assert.Equal("倒置控制", g.Text("ControlsButton/Text"));
		g.Do("click InfoButton");
		// The info overlay blocks touches while open and stops blocking once the info view is
		// closed.
		Assert.True(g.Obj("InfoFrost").GetComponent<Image>().raycastTarget);
		g.Do("click URLButton", "click Info/CloseButton");
		Assert.False(g.Obj("InfoFrost").GetComponent<Image>().raycastTarget);
		g.Do("click PrivacyPolicyButton", "click LeaderboardButton", "click RestoreButton");
		Assert.True(g.Obj("LoadingIcon/icon").GetComponent<Image>().enabled && g.Active("BlackFrost")); // until the store answers
		g.Do("wait 0.5");
		Assert.False(g.Obj("LoadingIcon/icon").GetComponent<Image>().enabled || g.Active("BlackFrost"));
		g.Do("click InstagramButton", "click MoreGamesButton", "click PrivacyButton");
		// The first entry ends in a newline so that it matches only the bare site URL as a whole
		// line, since the other two URLs start with the same text.
		foreach (string line in new[] { "OpenURL http://www.studio.example/\n", "OpenURL http://www.studio.example/terms/privacypolicy.html",
			"[leaderboard] ReportScore 0 YOUR_LEADERBOARD_ID", "[leaderboard] ShowLeaderboardUI", "[store] RestorePurchases",
			"OpenURL http://www.studio.example/instagram", "{\"cmd\":\"5\"}", "{\"cmd\":\"20\"}" })
			Assert.Contains(line, g.Log);
		// Restoring leaves the player not premium, and the premium pref is never written.
		Assert.Equal((false, -1), (g.Scene.App.isPremium, g.Pref(PrefKeys.IsPremium)));
	}

	[Fact]
	public void ConsentFlowAsksAndKeepsTheChoices()
	{
		// Game clears MAX_CONSENT_DIALOG_STATE before it runs setup, so the value set here is the
		// one the scene sees at launch.
		using var g = new Game(setup: () => Environment.SetEnvironmentVariable("MAX_CONSENT_DIALOG_STATE", "Applies"));
		g.Wait(0.1f);
		// isRescue is one of the static flags Relaunch resets; the consent window must set it
		// again and the managing flow clear it.
		Assert.True(g.Active("ConsentWindow") && GameController.isRescue && g.Active("Info/ManageDataButton"));
		g.Do("click ManageButton", "click ManageDataWindow/SettingsButton");
		Assert.False(GameController.isRescue);
		Assert.True(g.Active("SettingWindow/BackButton") && !g.Active("SettingWindow/CloseButton"));
		g.Do("click AdsToggle/Button", "click SettingWindow/AcceptButton");
		Assert.Equal("toggle off", g.Obj("AdsToggle/Button").GetComponent<Image>().sprite.name);
		Assert.True(g.Active("AlertWindow"));
		// After the first accept the alert opens, toggleads reads 1 and isGDPRVerified is still
		// unwritten.
		Assert.Equal((1, -1), (g.Pref("toggleads"), g.Pref("isGDPRVerified")));
		g.Do("click AlertWindow/FixButton", "click AdsToggle/Button", "click SettingWindow/AcceptButton");
		Assert.False(g.Active("SettingWindow"));
		// Toggling again and accepting closes the window and saves all three consent prefs.
		Assert.Equal((0, 1, 1), (g.Pref("toggleads"), g.Pref("isGDPRVerified"), g.Pref("hasConsentTaken")));
		g.Do("click Info/ManageDataButton");
		// Reached from the info view, the settings window shows Close instead of Back.
		Assert.True(g.Active("SettingWindow/CloseButton") && !g.Active("SettingWindow/BackButton"));
	}

	[Fact]
	public void AdBridgeSendsCommandsAndTakesReplies()
	{
		using var g = new Game();
		bool closed = false;
		// The command message is logged during the call itself, but the close callback runs only
		// after 0.05 s of frames.
		g.Scene.Ads.AddInsertScreenAds(() => closed = true);
		Assert.Contains("receiveUnityMessage {\"cmd\":\"7\"}", g.Log);
		Assert.False(closed);
		g.Wait(0.05f);
		Assert.True(closed);
		Assert.Contains("=============={\"cmd\":\"9\",\"flag\":\"1\"}", g.Log);
	}

	[Fact]
	public void StreakAndLifetimeStatsAreCountedAndShown()
	{
		using var g = new Game(setup: () =>
		{
			// A last session dated yesterday and a 3-day streak make today's launch the fourth day
			// in a row; DateTime.Today keeps this true on any run date.
			PlayerPrefs.SetString(PrefKeys.LastSessionDate, DateTime.Today.AddDays(-1).ToString("yyyy-MM-dd"));
			PlayerPrefs.SetInt(PrefKeys.DaysInARow, 3);
			PlayerPrefs.SetInt(PrefKeys.BallsComplete + 9, 1);
			PlayerPrefs.SetInt(PrefKeys.LifetimeTotalGamesPlayed, 2);
			PlayerPrefs.SetInt(PrefKeys.LifetimeTotalRevivesUsed, 2);
		});
		g.Wait(0.5f);
		Assert.Equal((4, 4), (g.Pref(PrefKeys.DaysInARow), g.Pref(PrefKeys.MaximumDaysInARow)));
		// Opens a locked ball's panel, reads its condition text and closes the panel again with
		// OkButton.
		string Condition(int ball) { g.Do("click Ball" + ball); string s = g.Text("Shop/Panel/LevelPanel/DescriptionText"); g.Do("click OkButton"); return s; }
		g.Do("click ShopButton");
		// The streak ball shows the new 4 days against the 5 needed; the other two show the
		// lifetime counters saved in setup.
		Assert.Equal("连续玩5天\n(4/5)", Condition(10));
		Assert.Equal("玩50场游戏\n(2/50)", Condition(3));
		Assert.Equal("使用10次继续\n(2/10)", Condition(16));
	}

	[Fact]
	public void MarketingPanelSetsBackgroundFingerAndLevel()
	{
		using var g = new Game();
		g.Wait(0.5f);
		// The URL names the one-shot loopback server; 0.1 s gives the response time to arrive
		// before the toggles are pressed.
		g.Do("type GameController/backgroundInput http://" + ServePng(64, 32) + "/bg.png", "press GameController.LoadBackground", "wait 0.1", "press GameController.OnBackgroundEnabled true", "press GameController.OnFingerEnabled false");
		GameObject bg = g.Obj("GameController/backgroundSprite");
		// With a 64x32 image the expected x scale is 16800 / 32 = 525, so the scale follows the
		// image's height.
		Assert.True(bg.activeSelf && bg.GetComponent<SpriteRenderer>().sprite != null && bg.transform.localScale.x == 16800f / 32);
		// Every active tube on the pole must have its mesh renderer turned off.
		void TubesHidden() => Assert.All(g.Scene.Pole.Cast<Transform>().Where(t => t.name.StartsWith("Tube") && t.gameObject.activeSelf), t => Assert.False(t.GetComponentInChildren<MeshRenderer>().enabled));
		TubesHidden();
		Assert.False(g.Active("GameController/fingerTransform"));
		// Choosing level 7 in the selector sets the squares to 7 and 8, logs the choice and
		// changes the App's level.
		g.Do("press GameController.OnLevelSelectorStatusChanged true", "click Level-7");
		Assert.Equal(new[] { "7", "8" }, new[] { g.Text("Square0/Text"), g.Text("Square1/Text") });
		Assert.Contains("On Level Selected..7", g.Log);
		Assert.Equal(7, g.Scene.App.leveledChallengeNumber);
		g.Do("wait 1", "click EquipButton", "wait 1", "click StartButton"); // level 7 passed 6: a ball was unlocked
		g.Steer(4);
		TubesHidden(); // the tubes spawned during the round too
	}

	// a one-shot HTTP server on loopback that answers a PNG header of that size
	static string ServePng(int width, int height)
	{
		// Port 0 makes the system pick a free port; the probe is stopped so that HttpListener can
		// bind that same port.
		TcpListener probe = new TcpListener(IPAddress.Loopback, 0);
		probe.Start();
		string address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
		probe.Stop();
		HttpListener listener = new HttpListener();
		listener.Prefixes.Add("http://" + address + "/");
		listener.Start();
		listener.BeginGetContext(ar =>
		{
			HttpListenerContext c = listener.EndGetContext(ar);
			// 33 bytes: the header bytes below, then width and height big-endian at offsets 16 and
			// 20, where the WWW stub's LoadImageIntoTexture reads them; the rest stay zero.
			byte[] png = new byte[33];
			new byte[] { 0x89, (byte)'P', (byte)'N', (byte)'G', 13, 10, 26, 10, 0, 0, 0, 13, (byte)'I', (byte)'H', (byte)'D', (byte)'R' }.CopyTo(png, 0);
			BitConverter.GetBytes(IPAddress.HostToNetworkOrder(width)).CopyTo(png, 16);
			BitConverter.GetBytes(IPAddress.HostToNetworkOrder(height)).CopyTo(png, 20);
			c.Response.OutputStream.Write(png);
			c.Response.Close();
			listener.Close();
		}, null);
		return address;
	}

	[Fact]
	public void LabelsComeThroughLang()
	{
		using var g = new Game();
		g.Wait(0.5f);
		// Default labels as they come through the language tables, with a best score of 0 on fresh
		// prefs.
		Assert.Equal(("点击屏幕继续", "常规控制", "最佳0"), (g.Text("TapToContinueText"), g.Text("ControlsButton/Text"), g.Text("Canvas/BestText")));
		g.Do("click ShopButton");
		Assert.Equal("球", g.Text("Shop/Panel/TitleText"));
	}

	[Fact]
	public void AdTimerCountsGameplaySecondsOnly()
	{
		using var g = new Game();
		g.Wait(2);
		// Two seconds on the home screen must leave the timer at 0; only the round's 3 seconds
		// count, and a range is allowed rather than exactly 3.
		Assert.Equal(0, TimerManager.Instance.AdTimer);
		g.Do("click StartButton");
		g.Steer(3);
		Assert.InRange(TimerManager.Instance.AdTimer, 2, 3);
	}

	[Fact]
	public void LoadingIconSpinsOnlyWhileShown()
	{
		using var g = new Game();
		g.Do("press MenuController.ShowLoadingIcon", "wait 0.5");
		Transform icon = g.Obj("Canvas/LoadingIcon").transform;
		Assert.True(g.Obj("LoadingIcon/icon").GetComponent<Image>().enabled && g.Active("BlackFrost"));
		// After 0.5 s shown, the icon is expected at 360 - 350 × 0.5 = 185 degrees.
		Assert.Equal(360 - 350 * 0.5f, icon.eulerAngles.z, 0);
		Assert.NotEqual(1f, icon.localScale.x);
		g.Do("press MenuController.HideLoadingIcon", "wait 0.5");
		Assert.False(g.Obj("LoadingIcon/icon").GetComponent<Image>().enabled || g.Active("BlackFrost"));
		// While hidden the icon keeps its angle of 185 degrees.
		Assert.Equal(360 - 350 * 0.5f, icon.eulerAngles.z, 0);
		// Expected 100 × 61/60 ≈ 101.7 degrees: unlike the icon, the Spinner keeps turning through
		// both waits.
		Assert.Equal(100 * 61 / 60f, g.Obj("LoadingIcon/Spinner").transform.localEulerAngles.z, 1);
	}

	[Fact]
	public void ComponentsNoOtherClassDrives()
	{
		using var g = new Game();
		ProgressController progress = g.Obj("Canvas/Progress").GetComponent<ProgressController>();
		// _Start leaves the progress view hidden but already shows the level 3.
		progress._Start(3, new Color(1, 0, 0));
		Assert.False(progress.gameObject.activeSelf);
		Assert.Equal("3", g.Text("Progress/levelText"));
		progress.ToStart(false, 4, new Color(0, 0, 1));
		progress.SetProgressPerc(0.37f);
		Assert.True(progress.gameObject.activeSelf && progress.GetComponent<Button>().interactable);
		// 0.37 passed in gives a fill of 0.36, compared exactly through the tuple, and the level
		// text takes the colour passed to ToStart.
		Assert.Equal(("4", new Color(0, 0, 1), 0.36f), (g.Text("Progress/levelText"), g.Obj("Progress/levelText").GetComponent<Text>().color, g.Obj("Progress/progSectorImage").GetComponent<Image>().fillAmount));
		progress.ToGame();
		Assert.False(progress.GetComponent<Button>().interactable);

		ProgressController_Old old = new GameObject("OldProgress", typeof(RectTransform)).AddComponent<ProgressController_Old>();
		new Filler().Fill(old);
		Slider slider = old.GetComponentInChildren<Slider>();
		slider.maxValue = 50;
		old._Start(2, new Color(1, 0, 0));
		old.SetProgressPerc(0.5f);
		// With maxValue 50, a progress of 0.5 puts the slider at 25; the side texts show level 2
		// and the next, 3.
		Assert.Equal(("2", "3", 25f), (g.Text("OldProgress/leftRightTexts0"), g.Text("OldProgress/leftRightTexts1"), slider.value));
		old.ToStart(true, 2, new Color(1, 0, 0));
		g.Wait(0.3f);
		// ToStart with true brings the slider back to 0 within 0.3 s.
		Assert.Equal(0, slider.value);

		PlatformController_Old1 plat = new GameObject("OldPlatform").AddComponent<PlatformController_Old1>();
		GameObject[] sectors = new[] { "platform", "platform", "red" }.Select(tag =>
		{
			// Two sectors tagged platform and one tagged red, each with a collider and a
			// rigidbody, are placed under the platform.
			GameObject s = new GameObject(tag, typeof(MeshCollider), typeof(Rigidbody)) { tag = tag };
			s.transform.SetParent(plat.transform, false);
			return s;
		}).ToArray();
		plat.Setup(5, 30);
		Assert.Equal((5f, 30f), (plat.GetYPos(), plat.transform.localEulerAngles.y));
		// Explode succeeds only once; a second call on the same platform returns false.
		Assert.True(plat.Explode() && !plat.Explode());
		// Exploding detaches every sector and turns gravity on for it.
		Assert.True(sectors.All(s => s.transform.parent == null && s.GetComponent<Rigidbody>().useGravity));
		g.Wait(2.1f);
		Assert.True(sectors.All(s => !s.activeSelf));
		plat._Recycle();
		g.Wait(0.05f);
		// A frame after _Recycle the platform and all its sectors compare equal to null, that is,
		// they are destroyed.
		Assert.True(plat == null && sectors.All(s => s == null));
	}

	[Fact]
	public void DataHelpers()
	{
		LevelWithColor level = new LevelWithColor(new Level { uiColor = "#3366FF", matColor = "orange" });
		// "#3366FF" gives 0x33/255 = 0.2, 0x66/255 = 0.4 and 0xFF/255 = 1; the name orange gives
		// (1, 165/255, 0).
		Assert.Equal((new Color(0.2f, 0.4f, 1f, 1f), new Color(1f, 165 / 255f, 0f, 1f)), (level.uiColor, level.matColor));
		Level wrapped = level.level;
		level.CopyFrom(new LevelWithColor(new Level { index = 3, uiColor = "red", sectionStarts = new int[0], prefabsForSection = new string[0] }));
		// CopyFrom writes into the Level held before the call, so the earlier reference sees index
		// 3.
		Assert.Equal((3, new Color(1, 0, 0)), (wrapped.index, level.uiColor)); // copied into the same Level

		using var g = new Game();
		ScreenSize.cam = g.Obj("Main Camera").GetComponent<Camera>();
		ScreenSize.screenPixelSize = new Vector2(Screen.width, Screen.height);
		ScreenSize.screenWidthToHeightRatio = Screen.width / (float)Screen.height;
		// Height 10 is twice an orthographic size of 5; the width of 5.625 and 10/1920 units per
		// pixel imply a 0.5625 ratio and a 1920-pixel screen height.
		Assert.Equal((5.625f, 2.8125f, 10f, 10f / 1920), (ScreenSize.UnitWidth(), ScreenSize.UnitHalfWidth(), ScreenSize.UnitHeight(), ScreenSize.UnitToPixelRatio()));
		RectTransform rect = (RectTransform)new GameObject("Rect", typeof(RectTransform)).transform;
		rect.sizeDelta = new Vector2(200, 100);
		Assert.Equal(new Vector2(200, 100), ScreenSize.GetRectWorldSize(rect));
		// The expected values match 3t² - 2t³ at t = 0.25 (0.1875 - 0.03125) and 1 - (1 - t)³ at t
		// = 0.5.
		Assert.Equal((0.25f, 0.15625f, 0.875f), (Tools.Juice(0.25f, Tools.Flavor.LINEAR), Tools.Juice(0.25f, Tools.Flavor.SMOOTH), Tools.Juice(0.5f, Tools.Flavor.CUBE_UP)));
	}
}
