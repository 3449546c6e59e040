using System;
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// One launch of the game as the example makes it: a fresh PlayerPrefs file (with what setup saves in it),
// the config server stand-in behind WWW_HOSTS, the example's scene and its script commands; the console is kept.
public sealed class Game : IDisposable
{
	public SceneBuilder.Scene Scene { get; private set; }
	readonly StringWriter log = new StringWriter();
	readonly TextWriter console = Console.Out;
	readonly string prefs = Path.Combine(Path.GetTempPath(), "prefs-" + Guid.NewGuid() + ".json");

	public Game(Segment segment = Segment.BLU_AUTO_OLD_NVR, int level = 1, Action setup = null)
	{
		Console.SetOut(TextWriter.Synchronized(log));
		foreach (string v in new[] { "MAX_CONSENT_DIALOG_STATE", "ANDROID_AD_FLAG", "GAME_SERVER_DATA" })
			Environment.SetEnvironmentVariable(v, null);
		Environment.SetEnvironmentVariable("WWW_HOSTS", "game.server.example=" + ConfigServer.Start());
		Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", prefs);
		PlayerPrefs.Reload();
		PlayerPrefs.SetInt(PrefKeys.SegmentIndex, (int)segment);
		if (level > 0) PlayerPrefs.SetInt(PrefKeys.LeveledChallengeNumber, level);
		setup?.Invoke();
		UnityEngine.Random.InitState(7);
		Relaunch();
	}

	// the app closed and started again on the same saved progress
	public void Relaunch()
	{
		EngineHost.Reset();
		// the game's static flags outlive a scene, as they would outlive a scene load in Unity
		GameController.isGamePlay = GameController.isRescue = false;
		Scene = SceneBuilder.Build();
		EngineHost.Frame();
	}

	public string Log => log.ToString();

	// a line of the example's script (click, press, touch, drag, release, wait); it must not report an error
	public void Do(params string[] lines)
	{
		foreach (string line in lines)
		{
			int from = log.ToString().Length;
			Program.Run(line);
			Assert.DoesNotContain("error:", log.ToString().Substring(from));
		}
	}

	public void Wait(float seconds) => EngineHost.Run(seconds);

	int x;

	// a player's finger held on the screen, swiping each frame so that the next platform comes under the ball
	public void Steer(float seconds, bool inverted = false, double aim = 0)
	{
		if (Input.touchCount == 0) Do("touch " + (x = 540) + " 1200");
		for (float end = Time.time + seconds; Time.time < end;)
		{
			Vector3 next = Scene.Pole.GetComponentsInChildren<PlatformController>().Where(p => !p.completed && p.GetZPos() > -1)
				.OrderBy(p => p.GetZPos()).Select(p => p.GetPos()).FirstOrDefault();
			double turn = next.y == 0 ? 0 : Math.IEEERemainder(aim - 90 - Math.Atan2(next.y, next.x) * 180 / Math.PI, 360);
			x += (int)(3 * Math.Clamp(turn, -40, 40) * (inverted ? -1 : 1));
			Do("drag " + x + " 1200");
		}
	}

	// a long swipe that turns the next platform away from the ball; the finger stays down
	public void SwipeAway() => Do("drag " + (x += 300) + " 1200", "wait 2");

	public GameObject Obj(string path) => EngineHost.AllObjects().First(g => ("/" + PathOf(g)).EndsWith("/" + path));

	static string PathOf(GameObject g) => g.transform.parent == null ? g.name : PathOf(g.transform.parent.gameObject) + "/" + g.name;

	public bool Active(string path) => Obj(path).activeInHierarchy;

	public string Text(string path) => Obj(path).GetComponent<Text>()?.text ?? Obj(path).GetComponent<TextMesh>().text;

	public int Pref(string key) => PlayerPrefs.GetInt(key, -1);

	public void Dispose()
	{
		Console.SetOut(console);
		File.Delete(prefs);
	}
}
