// Plays the engine's part for the scripts in src/, on the engine stand-in: registers the GameManager prefab, builds
// the scenes in code (scenes are not written), opens the menu, touches its buttons and plays one level.
// Arguments: the level (default 1), then the menu buttons to touch, in order (default: start).
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Object = UnityEngine.Object;

public static class Example {
	public const float Step = 1f / 30;
	static Dictionary<EasyFontTextMesh, string> shown = new Dictionary<EasyFontTextMesh, string>();

	public static void Main(string[] args) {
		Register();
		Application.LoadLevel("Menu");
		Play(0.2f);
		foreach (string button in args.Skip(1).DefaultIfEmpty("start")) Touch(button);
		Play(0.2f);
		LevelManager level = StartLevel(args.Length > 0 ? int.Parse(args[0]) : 1);
		cGameManager gm = Manager();
		GameObject map = Object.FindObjectsOfType<GameObject>().First(g => g.name.StartsWith("map"));
		Console.WriteLine("level " + gm.inlevel + ": " + map.name + ", mod " + level.mod + ", car " + (Network.instantiated.Count > 0 ? "network-instantiated" : "local"));
		Drive(level);
		Console.WriteLine("money " + gm.money + ", best score " + gm.levelscore[gm.inlevel]);
		foreach (KeyValuePair<string, int> p in PlayerPrefs.saved.Where(p => p.Value != 0)) Console.WriteLine("saved " + p.Key + " = " + p.Value);
	}

	public static cGameManager Manager() { return GameObject.Find("GameManager").GetComponent<cGameManager>(); }

	// Runs frames of 1/30 s for the given time and prints each label that changes.
	public static void Play(float seconds) {
		for (float t = 0; t < seconds - Step / 2; t += Step) {
			EngineHost.Frame(Step);
			foreach (EasyFontTextMesh label in Object.FindObjectsOfType<EasyFontTextMesh>()) {
				string last;
				if (label.Text != null && (!shown.TryGetValue(label, out last) || last != label.Text)) Console.WriteLine("  " + label.gameObject.name + ": " + label.Text.Replace("\n", " "));
				shown[label] = label.Text;
			}
		}
	}

	// A touch as Easy Touch delivers it to the menu; a button not on screen is not picked.
	public static void Touch(string button) {
		Console.WriteLine("touch " + button);
		GameObject menu = GameObject.Find("Menu");
		if (menu != null) menu.SendMessage("On_TouchStart", new Gesture { pickObject = GameObject.Find(button) });
	}

	// What the car select screen does: it sets the level and car and loads the level, through the loader when networked.
	public static LevelManager StartLevel(int level) {
		cGameManager gm = Manager();
		gm.inlevel = level;
		gm.incar = 0;
		if (gm.multi) gm.GetComponent<LoaderLevel>().run("mylevel", 0); else Application.LoadLevel("mylevel");
		Play(Step);
		return Object.FindObjectsOfType<LevelManager>()[0];
	}

	// What the car's physics report through a level: speed, a jump of 1.5 s, a drift, an ark, then the time up and results.
	public static void Drive(LevelManager level) {
		CarController car = GameObject.Find("Car").GetComponent<CarController>();
		car.anyOnGround = true;
		Play(3.5f);
		car.CurrentSpeed = 20;
		Play(1);
		car.anyOnGround = false;
		car.transform.position += new Vector3(0, 2, 0);
		Play(1.5f);
		car.anyOnGround = true;
		car.transform.position -= new Vector3(0, 2, 0);
		car.ondrift = true;
		Play(1);
		car.ondrift = false;
		level.Ark(new GameObject("ark"));
		Play(70);
	}

	public static void Register() {
		GameObject manager = new GameObject("GameManager");
		manager.AddComponent<cGameManager>().AutoPromoMarketUrl = "market://details?id=studio.example.promo";
		manager.AddComponent<LoaderLevel>();
		manager.AddComponent<BluetoothMultiplayerAndroidDemoGui>();
		manager.AddComponent<NetworkView>();
		EngineHost.Prefab("GameManager", manager);
		EngineHost.Scene("Menu", MenuScene);
		EngineHost.Scene("CarSelect", () => { }); // its scripts are not part of this code
		EngineHost.Scene("mylevel", LevelScene);
	}

	static GameObject Obj(string name, GameObject parent = null, string tag = "Untagged") {
		GameObject go = new GameObject(name) { tag = tag };
		if (parent != null) go.transform.parent = parent.transform;
		return go;
	}

	static void MenuScene() {
		Obj("Menu").AddComponent<Menu>();
		Obj("start", Obj("solo"), "Player");
		foreach (string name in new[] { "1", "facebook", "twiter", "chart", "admob", "more", "promo", "blue", "rate", "heyzap" }) Obj(name, null, "Player");
		GameObject multi = Obj("multimenu");
		Obj("create", multi, "Player");
		Obj("join", multi, "Player");
		Obj("info", multi, "Player").AddComponent<Collider>();
	}

	static void LevelScene() {
		GameObject results = Obj("EndRaceGUI"), gui = Obj("BaseGui");
		Obj("restart", results);
		Obj("return", results);
		Obj("Mobile");
		Obj("Car Camera Rig").AddComponent<AutoCam>();
		foreach (string name in new[] { "ArkPoints", "DriftPoints", "LevelScore", "PackFounded", "TotalMoney" }) Obj(name, results).AddComponent<EasyFontTextMesh>();
		foreach (string name in new[] { "TimerLabel", "score", "speed" }) Obj(name, gui).AddComponent<EasyFontTextMesh>();
		Obj("Message").AddComponent<EasyFontTextMesh>();
		for (int i = 0; i < 2; i++) Obj("spawn" + i, null, "Respawn").transform.position = new Vector3(10 * i, 0.5f, 0);

		GameObject car = Obj("car");
		car.AddComponent<CarController>();
		car.AddComponent<CarUserControl>();
		Obj("anticheat", car).transform.localPosition = new Vector3(0, 0.5f, 0);

		GameObject go = Obj("LevelManager");
		LevelManager level = go.AddComponent<LevelManager>();
		level.target = Enumerable.Range(1, 20).Select(i => Obj("target" + i)).ToArray();
		level.map = Enumerable.Range(0, 11).Select(i => EngineHost.Template(Obj("map" + i))).ToArray();
		level.voiture = new[] { EngineHost.Template(car) };
		level.Park = EngineHost.Template(Obj("Park"));
		level.GameMusic = go.AddComponent<AudioSource>();
		level.ImpactSound = go.AddComponent<AudioSource>();
		level.SwooshSound = go.AddComponent<AudioSource>();
	}
}
