// What the menu, the level and the loader do, through the scripts as the example joins them. The engine
// stand-in's scene is static, so the tests run one at a time and each starts from a cleared engine.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

public class ScriptTests {
	/// <summary>
	/// Reset also clears the scene builders and prefabs, so Register must follow it for the
	/// GameManager prefab and the three scenes to exist again.
	/// </summary>
	public ScriptTests() {
		EngineHost.Reset();
		Example.Register();
	}

	/// <summary>
	/// 0.2 s is six frames of 1/30 s, enough for the menu's Awake and Start and its first updates
	/// to run before any touch.
	/// </summary>
	static void OpenMenu() {
		Application.LoadLevel("Menu");
		Example.Play(0.2f);
	}

	static string Label(string name) { return GameObject.Find(name).GetComponent<EasyFontTextMesh>().Text; }

	/// <summary>
	/// Counts the OnNetworkLoadedLevel messages it gets; EngineHost.Call finds the private method
	/// because it searches non-public members too.
	/// </summary>
	class Receiver : MonoBehaviour {
		public int loaded;
		void OnNetworkLoadedLevel() { loaded++; }
	}

	[Fact]
	public void MenuOpening() {
		Application.LoadLevel("Menu");
		Example.Play(Example.Step);
		// One frame after loading, a touch on start must leave the menu loaded; the same touch
		// after 0.1 s more must load CarSelect.
		Example.Touch("start");
		Assert.Equal("Menu", Application.loadedLevelName);
		Example.Play(0.1f);
		Example.Touch("start");
		Assert.Equal("CarSelect", Application.loadedLevelName);
		cGameManager gm = Example.Manager();
		Assert.True(gm.chart);
		gm.multi = true;
		// Reopening the menu must leave exactly one cGameManager, the kept one, and must set multi
		// back to false.
		OpenMenu();
		Assert.Same(gm, Assert.Single(Object.FindObjectsOfType<cGameManager>()));
		Assert.False(gm.multi);
	}

	[Fact]
	public void MenuLinks() {
		OpenMenu();
		foreach (string button in new[] { "facebook", "twiter", "more", "rate", "promo" }) Example.Touch(button);
		// The URLs are checked in the order of the touches, one URL for each of the five buttons.
		List<string> urls = Application.openedURLs;
		Assert.Equal(5, urls.Count);
		Assert.StartsWith("https://www.facebook.com/pages/", urls[0]);
		Assert.StartsWith("https://twitter.com/", urls[1]);
		Assert.Equal("http://studio.example/", urls[2]);
		Assert.StartsWith("https://play.google.com/store/apps/details?id=", urls[3]);
		Assert.Equal(Example.Manager().AutoPromoMarketUrl, urls[4]);
	}

	[Fact]
	public void MenuAds() {
		OpenMenu();
		Example.Touch("chart");
		Assert.Equal(1, Chartboost.interstitials);
		// Reading instance creates the AdMob controller if none exists, so it counts from zero
		// before the admob touch.
		Assert.Equal(0, SA_Singleton<AndroidAdMobController>.instance.shown);
		Example.Touch("admob");
		Assert.Equal(1, SA_Singleton<AndroidAdMobController>.instance.shown);
	}

	[Fact]
	public void MenuMultiplayer() {
		OpenMenu();
		Assert.Null(GameObject.Find("multimenu"));
		Example.Touch("blue");
		Assert.NotNull(GameObject.Find("multimenu"));
		Assert.Null(GameObject.Find("solo"));
		GameObject create = GameObject.Find("create"), join = GameObject.Find("join");
		Example.Touch("create");
		cGameManager gm = Example.Manager();
		Assert.Equal("server", gm.GetComponent<BluetoothMultiplayerAndroidDemoGui>().asked);
		Assert.True(gm.multi && gm.iamserver);
		Assert.False(create.activeSelf || join.activeSelf);

		// The create path has already changed the manager and the buttons, so the join path starts
		// again from a cleared engine.
		EngineHost.Reset();
		Example.Register();
		OpenMenu();
		Example.Touch("blue");
		GameObject info = GameObject.Find("info");
		Example.Touch("join");
		gm = Example.Manager();
		Assert.Equal("join", gm.GetComponent<BluetoothMultiplayerAndroidDemoGui>().asked);
		Assert.True(gm.multi);
		Assert.False(gm.iamserver);
		Assert.False(info.collider.enabled);
		Assert.Null(GameObject.Find("join"));
	}

	[Fact]
	public void NetworkedLoad() {
		// Replaces the empty CarSelect builder so that the new scene holds a Receiver that is not
		// kept across the load.
		EngineHost.Scene("CarSelect", () => new GameObject("peer").AddComponent<Receiver>());
		OpenMenu();
		Receiver kept = GameObject.Find("GameManager").AddComponent<Receiver>();
		Example.Touch("blue");
		Example.Touch("info");
		Assert.Equal("CarSelect", Application.loadedLevelName);
		// Right after the touch, the prefix is 1 and group 0 is not sending. The first frame stops
		// the message queue, and the second restarts it and reenables sending. By then both the
		// kept Receiver and the one in the new scene have each been told once.
		Assert.Equal(1, Network.levelPrefix);
		Assert.Contains(0, Network.sendingDisabled);
		Example.Play(Example.Step);
		Assert.False(Network.isMessageQueueRunning);
		Example.Play(Example.Step);
		Assert.True(Network.isMessageQueueRunning);
		Assert.Empty(Network.sendingDisabled);
		Assert.Equal(1, kept.loaded);
		Assert.Equal(1, Object.FindObjectsOfType<Receiver>().Single(r => r != kept).loaded);
		// With these options the stub sends the message with a null value, and the disconnect must
		// bring back the menu.
		GameObject.Find("GameManager").SendMessage("OnDisconnectedFromServer", SendMessageOptions.DontRequireReceiver);
		Assert.Equal("Menu", Application.loadedLevelName);
	}

	[Theory]
	[InlineData(3, "map0(Clone)", 2, false)]
	[InlineData(12, "map2(Clone)", 1, true)]
	public void LevelStart(int inlevel, string map, int mod, bool multi) {
		OpenMenu();
		Example.Manager().multi = multi;
		LevelManager level = Example.StartLevel(inlevel);
		Assert.NotNull(GameObject.Find(map));
		Assert.Equal(mod, level.mod);
		// Of the twenty targets, only the one named for the chosen level may stay active.
		Assert.Equal(new[] { "target" + inlevel }, level.target.Where(t => t.activeSelf).Select(t => t.name));
		GameObject car = GameObject.Find("Car");
		// The car must stand on one of the two Respawn points, at x 0 or x 10 with y 0.5.
		Assert.Contains(GameObject.FindGameObjectsWithTag("Respawn"), s => s.transform.position.Equals(car.transform.position));
		Assert.False(car.GetComponent<CarUserControl>().enabled);
		Assert.Same(car.transform, GameObject.Find("Car Camera Rig").GetComponent<AutoCam>().target);
		// A networked level must create the car through Network.Instantiate; a solo level must
		// not.
		Assert.Equal(multi, Network.instantiated.Contains(car));
	}

	[Fact]
	public void Countdown() {
		OpenMenu();
		LevelManager level = Example.StartLevel(1);
		CarUserControl input = GameObject.Find("Car").GetComponent<CarUserControl>();
		input.transform.position = new Vector3(0, 3, 0); // still dropping onto the road, so the message is not cleared
		List<string> seen = new List<string> { Label("Message") };
		// Records each new text of the Message label until the countdown gives back control of the
		// car.
		while (!input.enabled) {
			Example.Play(Example.Step);
			if (Label("Message") != seen.Last()) seen.Add(Label("Message"));
		}
		Assert.Equal(new[] { "3", "2", "1", "READY !" }, seen);
		// 1.05 s after control returns, the timer shows 59; after another second, time is 58.
		Example.Play(1.05f);
		Assert.Equal("59", Label("TimerLabel"));
		Example.Play(1);
		Assert.Equal(58, level.time);
	}

	[Fact]
	public void DuringPlay() {
		OpenMenu();
		LevelManager level = Example.StartLevel(1);
		CarController car = GameObject.Find("Car").GetComponent<CarController>();
		Example.Play(3.1f);
		car.CurrentSpeed = 100.6f;
		Example.Play(Example.Step);
		Assert.Equal("225klm", Label("speed"));
		// A speed of 1000 must show as 999, so the label never grows past three digits.
		car.CurrentSpeed = 1000;
		Example.Play(Example.Step);
		Assert.Equal("999klm", Label("speed"));
		Assert.Equal("0$", Label("score"));

		// Lifted 3 up: after 0.4 s there is no bonus yet, and by 0.7 s there is a bonus of 1 to 6.
		car.transform.position = new Vector3(0, 3, 0);
		Example.Play(0.4f);
		Assert.Equal(0, level.AirTimeBonus);
		Example.Play(0.3f);
		int bonus = level.AirTimeBonus;
		Assert.InRange(bonus, 1, 6);
		Assert.Equal(bonus + "Air Time", Label("Message"));
		car.transform.position = new Vector3(0, 0.2f, 0); // off the ground but low: a bump, not a jump
		Example.Play(Example.Step);
		Assert.Equal(bonus, level.TotalAirTime);
		Assert.Equal(0, level.AirTimeBonus);
		Assert.Equal("", Label("Message"));

		// Three frames of drifting must give a drift count of 3, one for each frame.
		car.ondrift = true;
		Example.Play(3 * Example.Step);
		Assert.Equal(3, level.drift);
	}

	[Fact]
	public void Ark() {
		OpenMenu();
		LevelManager level = Example.StartLevel(1);
		GameObject ark = new GameObject("ark");
		ark.transform.position = new Vector3(4, 1, 2);
		level.Ark(ark);
		Assert.Equal(1, level.ArkCollected);
		Assert.Null(GameObject.Find("ark"));
		// The Park clone appears where the ark was. It still exists 2.9 s later and is gone by 3.1
		// s.
		Assert.Equal(ark.transform.position, GameObject.Find("Park(Clone)").transform.position);
		Example.Play(2.9f);
		Assert.NotNull(GameObject.Find("Park(Clone)"));
		Example.Play(0.2f);
		Assert.Null(GameObject.Find("Park(Clone)"));
	}

	[Fact]
	public void TimeUp() {
		OpenMenu();
		LevelManager level = Example.StartLevel(2);
		Example.Drive(level);
		// A level's score adds 100 for its one ark and 10 for each unit of air time; with air 30,
		// score + 100 + 300.
		int air = level.TotalAirTime, levelScore = level.score + 100 + air * 10;
		Assert.InRange(air, 25, 35);
		Assert.Equal("TIME UP !", Label("Message"));
		Assert.Equal("Police Points\n" + level.drift, Label("DriftPoints"));
		Assert.Equal("Ark Bonus\n1 * 100 = 100 $", Label("ArkPoints"));
		Assert.Equal("Air time\n" + air + " * 10 = " + air * 10 + " $", Label("PackFounded"));
		Assert.Equal("Level score\n" + levelScore, Label("LevelScore"));
		Assert.Equal("Money\n" + levelScore + " $", Label("TotalMoney"));
		Assert.True(GameObject.Find("return").activeSelf && GameObject.Find("restart").activeSelf);
		cGameManager gm = Example.Manager();
		// Finishing level 2 must give level 3 one star, save that star, and store the level score
		// as level 2's best.
		Assert.Equal(1, gm.levelStars[3]);
		Assert.Equal(levelScore, gm.levelscore[2]);
		Assert.Equal(new[] { levelScore, 1, levelScore }, new[] { PlayerPrefs.saved["money"], PlayerPrefs.saved["levelStars3"], PlayerPrefs.saved["levelscore2"] });
		Assert.Equal(System.Tuple.Create(levelScore, levelScore + "Score", "Lp9"), Assert.Single(Heyzap.submissions));

		// A second run of the same drive scores the same, so the saved money doubles, but no new
		// leaderboard entry is made.
		Example.StartLevel(2);
		Example.Drive(Object.FindObjectsOfType<LevelManager>()[0]);
		Assert.Equal(2 * levelScore, PlayerPrefs.saved["money"]);
		Assert.Single(Heyzap.submissions); // the same score does not beat the best
	}

	[Fact]
	public void Crash() {
		OpenMenu();
		LevelManager level = Example.StartLevel(1);
		Example.Play(4.1f);
		// Crashes at 4.1 s, after the countdown and about a second of play. 1.1 s later the play
		// GUI has gone and the results GUI shows.
		level.StartCoroutine(level.GameOver("crash"));
		Assert.Equal("CRASHED", Label("Message"));
		Example.Play(1.1f);
		Assert.Null(GameObject.Find("BaseGui"));
		Assert.NotNull(GameObject.Find("EndRaceGUI"));
		Example.Play(10);
		int money = Example.Manager().money;
		Assert.Equal(59, level.time);
		// A time-up after the crash must change nothing: the message stays CRASHED, the money
		// stays put, and the timer stays at 59.
		level.StartCoroutine(level.GameOver("timesup"));
		Example.Play(11);
		Assert.Equal("CRASHED", Label("Message"));
		Assert.Equal(money, Example.Manager().money);
		Assert.Equal(59, level.time);
	}
}
