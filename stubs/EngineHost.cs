// Not a Unity type: the host's side of the engine stand-in. The host registers scene builders and prefabs, runs
// frames of a given length, and clears everything between runs.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Object = UnityEngine.Object;

public static class EngineHost {
	internal class Timer { public MonoBehaviour owner; public string name; public float next, rate; }
	internal class Routine { public MonoBehaviour owner; public string name; public IEnumerator body; public float until; public int frame; public bool endOfFrame, done; }

	internal static List<GameObject> scene = new List<GameObject>();
	internal static Dictionary<string, Action> scenes = new Dictionary<string, Action>();
	internal static Dictionary<string, GameObject> prefabs = new Dictionary<string, GameObject>();
	internal static List<Timer> timers = new List<Timer>();
	internal static List<Routine> routines = new List<Routine>();
	internal static List<Tuple<float, Object>> later = new List<Tuple<float, Object>>();
	static int frameCount;

	public static void Scene(string name, Action build) { scenes[name] = build; }
	public static void Prefab(string path, GameObject prefab) { prefabs[path] = Template(prefab); }

	// Takes an object built by the host out of the scene, to serve as a prefab: Find never returns it.
	public static GameObject Template(GameObject go) {
		scene.Remove(go);
		foreach (Transform c in go.transform.children) Template(c.gameObject);
		return go;
	}

	// One frame: delayed destroys, Awake and Start of new behaviours, Update, due invokes and coroutines,
	// LateUpdate, then the coroutines waiting for the end of the frame.
	public static void Frame(float seconds) {
		frameCount++;
		Time.time += seconds * Time.timeScale;
		Time.realtimeSinceStartup += seconds;
		foreach (Tuple<float, Object> d in later.ToArray()) {
			if (d.Item1 <= Time.time) { later.Remove(d); Object.Destroy(d.Item2); }
		}
		AwakeAll();
		Each("Start", false);
		Each("Update", true);
		foreach (Timer t in timers.ToArray()) {
			if (timers.Contains(t) && Time.time >= t.next) { t.next += t.rate; Call(t.owner, t.name, null); }
		}
		foreach (Routine r in routines.ToArray()) {
			if (!r.endOfFrame && r.frame < frameCount && Time.time >= r.until) Step(r);
		}
		Each("LateUpdate", true);
		foreach (Routine r in routines.Where(r => r.endOfFrame).ToArray()) Step(r);
		routines.RemoveAll(r => r.done);
	}

	public static void Reset() {
		foreach (GameObject g in scene) g.destroyed = true;
		scene.Clear(); scenes.Clear(); prefabs.Clear(); timers.Clear(); routines.Clear(); later.Clear();
		Time.time = Time.realtimeSinceStartup = 0; Time.timeScale = 1;
		PlayerPrefs.values.Clear(); PlayerPrefs.saved.Clear();
		Application.loadedLevelName = null; Application.openedURLs.Clear();
		Network.buffered.Clear(); Network.instantiated.Clear(); Network.sendingDisabled.Clear();
		Network.levelPrefix = 0; Network.isMessageQueueRunning = true;
		Heyzap.submissions.Clear(); Chartboost.interstitials = 0;
	}

	internal static void AwakeAll() {
		foreach (Component c in scene.SelectMany(g => g.components).ToArray()) {
			if (!c.awoken) { c.awoken = true; Call(c, "Awake", null); }
		}
	}

	// Calls the method on each enabled behaviour of an active object whose Start has (or, for Start, has not) run.
	static void Each(string method, bool started) {
		foreach (MonoBehaviour b in scene.SelectMany(g => g.components).OfType<MonoBehaviour>().ToArray()) {
			if (b.started == started && b.enabled && b.gameObject.activeInHierarchy && !b.gameObject.destroyed) {
				b.started = true;
				Call(b, method, null);
			}
		}
	}

	// Calls a method by name as SendMessage does: with the value when it takes one.
	internal static object Call(object target, string method, object value) {
		MethodInfo m = target.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
		if (m == null) return null;
		return m.Invoke(target, BindingFlags.DoNotWrapExceptions, null, m.GetParameters().Length == 0 ? null : new[] { value }, null);
	}

	internal static void Start(MonoBehaviour owner, string name, IEnumerator body) {
		Routine r = new Routine { owner = owner, name = name, body = body };
		routines.Add(r);
		Step(r);
	}

	static void Step(Routine r) {
		if (r.done || !r.body.MoveNext()) { r.done = true; return; }
		WaitForSeconds wait = r.body.Current as WaitForSeconds;
		r.endOfFrame = r.body.Current is WaitForEndOfFrame;
		r.until = Time.time + (wait != null ? wait.seconds : 0);
		r.frame = frameCount;
	}
}
