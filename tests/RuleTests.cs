using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The rules, branches and error paths that the jobs rest on.
public class RuleTests
{
	[Fact]
	public void ChallengeCirclesShowDoneCurrentAndLocked()
	{
		using var g = new Game(setup: () => { PlayerPrefs.SetInt(PrefKeys.ChallengesComplete + 0, 1); PlayerPrefs.SetInt(PrefKeys.ChallengesComplete + 2, 1); });
		g.Wait(0.2f);
		Transform[] circles = EngineHost.AllObjects().Where(o => o.name == "ChallengeCircle(Clone)").Select(o => o.transform).ToArray();
		string Look(Transform c)
		{
			Color color = c.GetComponent<Image>().color;
			bool locked = c.Find("Lock").gameObject.activeSelf, number = c.Find("Number").gameObject.activeSelf;
			return color.Equals(new Color(0.35f, 0.85f, 0.35f)) && !locked && number ? "done"
				: color.Equals(new Color(0.2f, 0.5f, 0.95f)) && !locked && number ? "current"
				: color.Equals(new Color(0.6f, 0.6f, 0.6f)) && locked && !number ? "locked" : "?";
		}
		// a level after a completed one (or the first) is open; the rest stay locked
		Assert.Equal(new[] { "done", "current", "done", "current" }, circles.Take(4).Select(Look));
		Assert.All(circles.Skip(4), c => Assert.Equal("locked", Look(c)));
		Assert.Equal(50, circles.Length);
	}

	[Theory]
	[InlineData(0, "landing", true)]  // platforms: the landing that reaches the goal finishes
	[InlineData(2, "point", true)]    // points: finishes on the landing after the one that reached the goal
	[InlineData(3, "spot", false)]    // spots and shooters: the landing after the goal is reached finishes
	[InlineData(4, "shooter", false)]
	public void ChallengeGoalsCountTheirOwnKind(int level, string kind, bool atProbe)
	{
		using var g = new Game();
		g.Wait(0.2f);
		GameController gc = g.Scene.Game;
		g.Scene.Challenges.OnLevelButton(level);
		g.Scene.Challenges.OnStartButton();
		g.Wait(1);
		Action one = kind == "landing" ? () => gc.OnLandedOnPlatform(false, false, false) : kind == "spot" ? () => gc.OnSpot(true, false, false)
			: kind == "shooter" ? gc.OnShooter : () => gc.AddToScore(1);
		int goal = new[] { 10, 0, 50, 10, 2 }[level];
		for (int i = 1; i < goal; i++) one();
		Assert.False(gc.AddToScore(0));
		one();
		Assert.Equal(atProbe, gc.AddToScore(0));
		if (!atProbe) Assert.True(gc.AddToScore(0));
		Assert.True(g.Scene.App.challengeCompletions[level]);
	}

	[Fact]
	public void TutorialNeverScores()
	{
		using var g = new Game(level: 0);
		g.Do("click StartButton");
		Assert.False(g.Scene.Game.AddToScore(5));
		Assert.Equal("0", g.Text("Canvas/ScoreText"));
	}

	[Fact]
	public void UnlockMilestonesShowOneBallAtATime()
	{
		using var g = new Game();
		AppController app = g.Scene.App;
		GameController gc = g.Scene.Game;
		g.Wait(0.5f);
		int Shown() { g.Wait(0.2f); return Enumerable.Range(0, 18).Single(i => g.Active("UnlockBalls/Ball" + i)); }
		Assert.False(gc.CheckForUnlock(false));
		app.lifetimeTotalGamesPlayed = 3;
		Assert.True(gc.CheckForUnlock(false));
		Assert.Equal(2, Shown());
		Assert.Equal(1, g.Pref(PrefKeys.BallsComplete + 2));
		Assert.False(gc.CheckForUnlock(false)); // an unlocked ball is not offered again
		app.bestScore = 1200; // two score milestones at once: one now, the other at the next check
		Assert.True(gc.CheckForUnlock(false));
		Assert.Equal(6, Shown());
		Assert.True(gc.CheckForUnlock(false));
		Assert.Equal(7, Shown());
		app.leveledChallengeNumber = 26;
		app.daysInARow = 2;
		app.lifetimeTotalRevivesUsed = 5;
		Assert.True(gc.CheckForUnlock(false));
		Assert.Equal(12, Shown()); // levels first, then the queue: 13, streak 9, revives 15
		foreach (int next in new[] { 13, 9, 15 })
		{
			Assert.True(gc.CheckForUnlock(false));
			Assert.Equal(next, Shown());
		}
	}

	[Fact]
	public void ColourOrderFollowsTheLevelAndZonesAreRemapped()
	{
		using var g = new Game(level: 3);
		MenuController menu = g.Scene.Menu;
		Assert.Equal(new[] { 4, 5, 4, 5, 4, 5, 4 }, menu.GetColorOrder("0123456")); // level 3: orange and teal
		g.Scene.App.leveledChallengeNumber = 8;
		Assert.Equal(new[] { 0, 1, 0, 1, 0, 1, 0 }, menu.GetColorOrder("0123456")); // the order comes round every 7 levels
		g.Scene.Game.platformColorRemap = new[] { 6, 2, 3, 0, 1, 4, 5 };
		string Zone(int zone, bool remap) { menu.SetColorTextZone(zone, remap); return g.Text("Canvas/ColorZoneText"); }
		Assert.Equal("yellow", Zone(1, true));
		Assert.Equal("blue", Zone(10, true)); // zone 10 wraps to 3, remapped to 0, and outside RED red and blue swap
		Assert.Equal(new Color(0.2f, 0.5f, 0.95f), g.Obj("Canvas/ColorZoneText").GetComponent<Text>().color);
		Assert.Equal("green", Zone(6, false));
		g.Scene.App.RED = true;
		Assert.Equal("red", Zone(0, false));
	}

	[Theory]
	[InlineData("DoesNotApply", false, 0, "", 1)]         // the rules don't apply: consent assumed and verified
	[InlineData("Applies", false, 0, "ConsentWindow", -1)] // no consent yet: ask
	[InlineData("Applies", true, 1, "FixAlertWindow", -1)] // consent given but a choice is off: ask to fix it
	[InlineData("Applies", true, 0, "", -1)]              // consent given, all on: nothing to show
	[InlineData("Unknown", false, 0, "", -1)]             // unknown state: the check is skipped
	public void ConsentCheckBranches(string state, bool consentTaken, int adsOff, string window, int verified)
	{
		using var g = new Game(setup: () =>
		{
			Environment.SetEnvironmentVariable("MAX_CONSENT_DIALOG_STATE", state);
			if (consentTaken) PlayerPrefs.SetInt("hasConsentTaken", 1);
			PlayerPrefs.SetInt("toggleads", adsOff);
		});
		g.Wait(0.1f);
		string[] windows = { "ConsentWindow", "ManageDataWindow", "SettingWindow", "AlertWindow", "FixAlertWindow" };
		Assert.Equal(window, string.Join(",", windows.Where(g.Active)));
		Assert.Equal(verified, g.Pref("isGDPRVerified"));
		Assert.Equal(state == "Applies", g.Active("Info/ManageDataButton"));
	}

	[Fact]
	public void AdRepliesRewardOnlyAWatchedVideoOnce()
	{
		using var g = new Game();
		int rewards = 0;
		Environment.SetEnvironmentVariable("ANDROID_AD_FLAG", "0");
		g.Scene.Ads.PlayAdsVideo(() => rewards++);
		g.Wait(0.1f);
		Assert.Equal(0, rewards); // closed early
		Environment.SetEnvironmentVariable("ANDROID_AD_FLAG", "1");
		g.Scene.Ads.PlayAdsVideo(() => rewards++);
		g.Wait(0.1f);
		Assert.Equal(1, rewards);
		g.Scene.Ads.ReceiveJavaMessage("{\"cmd\":\"8\",\"flag\":\"1\"}");
		Assert.Equal(1, rewards); // the reward is used up
		g.Scene.Ads.ReceiveJavaMessage("");
		Assert.Contains("ReceiveJavaMessage erro", g.Log);
	}

	[Theory]
	[InlineData("{\"1019\":{\"1117\":{\"1100\":{\"1002\":\"1\",\"1011\":\"0\",\"1014\":\"1\"}}}}", true, true, "0")]
	[InlineData("{\"1019\":{\"1117\":{\"1100\":{\"1011\":\"1\"}}}}", true, false, "1")] // forced exit, no other switch
	[InlineData("{\"1\":{}}", false, false, "0")] // status 0: an unknown game
	[InlineData(null, false, false, "0")]         // no server
	public void ServerSwitchesThenAdsInit(string data, bool adShow, bool switches, string exit)
	{
		Const.adShow = Const.autoVedio = Const.forceToExit = Const.permanent_banner = false;
		string file = Path.GetTempFileName();
		using (var g = new Game(setup: () =>
		{
			if (data == null) Environment.SetEnvironmentVariable("WWW_HOSTS", "game.server.example=127.0.0.1:1");
			File.WriteAllText(file, data ?? "{}");
			Environment.SetEnvironmentVariable("GAME_SERVER_DATA", file);
		}))
		{
			g.Wait(0.1f);
			Assert.Equal((adShow, switches, switches), (Const.adShow, Const.permanent_banner, Const.autoVedio));
			Assert.Contains("receiveUnityMessage {\"cmd\":\"2\",\"exit\":\"" + exit + "\"}", g.Log);
		}
		File.Delete(file);
	}

	[Theory]
	[InlineData(0, 3, 3)] // the same day keeps the streak
	[InlineData(1, 4, 4)] // the next day adds one, and the maximum follows
	[InlineData(3, 1, 3)] // a gap starts again at 1; the maximum stays
	public void DayStreak(int daysAgo, int days, int max)
	{
		using var g = new Game(setup: () =>
		{
			PlayerPrefs.SetString(PrefKeys.LastSessionDate, DateTime.Today.AddDays(-daysAgo).ToString("yyyy-MM-dd"));
			PlayerPrefs.SetInt(PrefKeys.DaysInARow, 3);
			PlayerPrefs.SetInt(PrefKeys.MaximumDaysInARow, 3);
			PlayerPrefs.SetInt(PrefKeys.BallsComplete + 9, 1);
		});
		Assert.Equal((days, max), (g.Pref(PrefKeys.DaysInARow), g.Pref(PrefKeys.MaximumDaysInARow)));
		Assert.Equal(DateTime.Today.ToString("yyyy-MM-dd"), PlayerPrefs.GetString(PrefKeys.LastSessionDate));
	}

	[Fact]
	public void LangAnswersMissingKeysWith404()
	{
		Assert.Equal("404Nofund", Lang.Instance().getWord("NO SUCH LABEL"));
		Assert.Equal("404", Lang.Instance().getWord(0));
	}

	[Fact]
	public void LevelCopiesOwnArraysAndBadColoursStayUnset()
	{
		Level a = new Level { index = 4, platformCount = 20, angleMax = 30, sectionStarts = new[] { 0, 5 }, prefabsForSection = new[] { "p_reg" } };
		Level b = new Level();
		b.CopyFrom(a);
		a.sectionStarts[0] = 9;
		a.prefabsForSection[0] = "other";
		Assert.Equal((4, 20, 30f, 0, "p_reg"), (b.index, b.platformCount, b.angleMax, b.sectionStarts[0], b.prefabsForSection[0]));
		Assert.Throws<NullReferenceException>(() => b.CopyFrom(new Level()));
		LevelWithColor w = new LevelWithColor(new Level { uiColor = "not a colour", matColor = "#00FF00" });
		Assert.Equal(default(Color), w.uiColor);
		Assert.Equal(new Color(0, 1, 0, 1), w.matColor);
	}

	[Fact]
	public void PoolReusesRecycledObjectsAndDestroysStrays()
	{
		using var g = new Game();
		GameObject prefab = EngineHost.CreatePrefab("Piece");
		prefab.CreatePool(1);
		GameObject first = prefab.Spawn(g.Scene.Pole, new Vector3(0, 0, 5));
		Assert.True(first.activeSelf && first.transform.parent == g.Scene.Pole && first.transform.localPosition.z == 5);
		GameObject second = prefab.Spawn(); // the pool is empty: a new copy
		Assert.NotSame(first, second);
		first.Recycle();
		Assert.False(first.activeSelf);
		Assert.Same(first, prefab.Spawn());
		GameObject stray = EngineHost.CreatePrefab("Stray").Spawn();
		stray.Recycle();
		g.Wait(0.05f);
		Assert.True(stray == null);
	}
}
