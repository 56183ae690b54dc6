// Stand-in for the Unity engine (namespace UnityEngine), not the engine itself: only the members that the scripts
// call. It keeps the engine's books for real (objects, components, scenes, invokes, coroutines, time); it renders,
// simulates, plays and sends nothing. EngineHost runs its frames.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;

namespace UnityEngine {
	public class Object {
		public string name;
		internal bool destroyed;

		public static Object Instantiate(Object original) {
			Transform t = ((GameObject)original).transform;
			return Instantiate(original, t.position, t.rotation);
		}
		public static Object Instantiate(Object original, Vector3 position, Quaternion rotation) {
			GameObject clone = ((GameObject)original).Clone(null);
			clone.transform.position = position;
			clone.transform.rotation = rotation;
			EngineHost.AwakeAll();
			return clone;
		}
		/// <summary>
		/// Destroys at once and takes only GameObjects: a component fails on the cast. Unity
		/// removes a component too, and it defers all destruction to the end of the frame.
		/// </summary>
		public static void Destroy(Object obj) {
			((GameObject)obj).Remove();
		}
		public static void Destroy(Object obj, float t) {
			EngineHost.later.Add(Tuple.Create(Time.time + t, obj));
		}
		public static void DontDestroyOnLoad(Object target) {
			Component c = target as Component;
			(c != null ? c.gameObject : (GameObject)target).keep = true;
		}
		public static T[] FindObjectsOfType<T>() where T : Object {
			return EngineHost.scene.Where(g => g.activeInHierarchy).SelectMany(g => g.components.Prepend<Object>(g)).OfType<T>().ToArray();
		}
	}

	public sealed class GameObject : Object {
		public string tag = "Untagged";
		public bool activeSelf { get; private set; } = true;
		public Transform transform { get; private set; }
		internal bool keep;
		internal List<Component> components = new List<Component>();

		public GameObject(string name) {
			this.name = name;
			transform = new Transform { gameObject = this };
			EngineHost.scene.Add(this);
		}
		public GameObject gameObject { get { return this; } }
		public bool activeInHierarchy { get { return activeSelf && (transform.parent == null || transform.parent.gameObject.activeInHierarchy); } }
		public Collider collider { get { return GetComponent<Collider>(); } }
		/// <summary>
		/// Only the flag changes. No OnEnable or OnDisable runs, unlike Unity.
		/// </summary>
		public void SetActive(bool value) { activeSelf = value; }
		/// <summary>
		/// Awake waits for the next AwakeAll, which comes with a frame, an Instantiate or a
		/// LoadLevel. Unity runs Awake inside AddComponent on an active object.
		/// </summary>
		public T AddComponent<T>() where T : Component, new() {
			T c = new T { gameObject = this };
			components.Add(c);
			return c;
		}
		public T GetComponent<T>() { return components.OfType<T>().FirstOrDefault(); }
		public Component GetComponent(Type type) { return components.FirstOrDefault(type.IsInstanceOfType); }
		public void SendMessage(string methodName, SendMessageOptions options) { SendMessage(methodName, (object)null); }
		/// <summary>
		/// A message that no component takes is skipped without a word, and the options are
		/// ignored. Unity logs an error for a missing receiver unless told DontRequireReceiver.
		/// </summary>
		public void SendMessage(string methodName, object value) {
			foreach (Component c in components.ToArray()) EngineHost.Call(c, methodName, value);
		}
		/// <summary>
		/// Matches the whole name only. Unity also takes a path with slashes.
		/// </summary>
		public static GameObject Find(string name) {
			return EngineHost.scene.FirstOrDefault(g => g.name == name && g.activeInHierarchy);
		}
		public static GameObject[] FindGameObjectsWithTag(string tag) {
			return EngineHost.scene.Where(g => g.tag == tag && g.activeInHierarchy).ToArray();
		}

		// Takes this object and its children out of the scene, with their invokes and coroutines.
		internal void Remove() {
			destroyed = true;
			transform.parent = null;
			EngineHost.scene.Remove(this);
			EngineHost.timers.RemoveAll(t => t.owner.gameObject == this);
			foreach (EngineHost.Routine r in EngineHost.routines) if (r.owner.gameObject == this) r.done = true;
			foreach (Transform c in transform.children.ToArray()) c.gameObject.Remove();
		}

		// Copies this object, its components' field values (arrays copied too) and its children into the scene.
		internal GameObject Clone(Transform parent) {
			GameObject copy = new GameObject(parent == null ? name + "(Clone)" : name) { tag = tag, activeSelf = activeSelf };
			copy.transform.parent = parent;
			copy.transform.localPosition = transform.localPosition;
			copy.transform.rotation = transform.rotation;
			foreach (Component c in components) {
				Component n = (Component)Activator.CreateInstance(c.GetType());
				n.gameObject = copy;
				copy.components.Add(n);
				for (Type t = c.GetType(); t != typeof(Component); t = t.BaseType) {
					foreach (FieldInfo f in t.GetFields(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly)) {
						object v = f.GetValue(c);
						f.SetValue(n, v is Array a ? a.Clone() : v);
					}
				}
			}
			foreach (Transform c in transform.children.ToArray()) c.gameObject.Clone(copy.transform);
			return copy;
		}
	}

	public class Component : Object {
		public GameObject gameObject { get; internal set; }
		internal bool awoken, started;
		public Transform transform { get { return gameObject.transform; } }
		public NetworkView networkView { get { return GetComponent<NetworkView>(); } }
		public T GetComponent<T>() { return gameObject.GetComponent<T>(); }
		public Component GetComponent(Type type) { return gameObject.GetComponent(type); }
	}

	public class Behaviour : Component {
		public bool enabled = true;
	}

	public class MonoBehaviour : Behaviour {
		public void InvokeRepeating(string methodName, float time, float repeatRate) {
			EngineHost.timers.Add(new EngineHost.Timer { owner = this, name = methodName, next = Time.time + time, rate = repeatRate });
		}
		public void CancelInvoke(string methodName) {
			EngineHost.timers.RemoveAll(t => t.owner == this && t.name == methodName);
		}
		public void StartCoroutine(IEnumerator routine) { EngineHost.Start(this, null, routine); }
		// As the engine does, a value given to a method that takes none is an error and starts nothing.
		public void StartCoroutine(string methodName, object value = null) {
			if (value != null && GetType().GetMethod(methodName, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic).GetParameters().Length == 0) {
				Debug.Log("Failed to call function " + methodName + ": it takes no parameter");
				return;
			}
			EngineHost.Start(this, methodName, (IEnumerator)EngineHost.Call(this, methodName, value));
		}
		public void StopCoroutine(string methodName) {
			foreach (EngineHost.Routine r in EngineHost.routines) if (r.owner == this && r.name == methodName) r.done = true;
		}
	}

	public class Transform : Component {
		Transform parentTransform;
		internal List<Transform> children = new List<Transform>();
		public Vector3 localPosition;
		public Quaternion rotation = Quaternion.identity;

		public Transform parent {
			get { return parentTransform; }
			set {
				if (parentTransform != null) parentTransform.children.Remove(this);
				parentTransform = value;
				if (value != null) value.children.Add(this);
			}
		}
		/// <summary>
		/// Adds the parent's position only and ignores its rotation and scale, where Unity applies
		/// the parent's full transform.
		/// </summary>
		public Vector3 position {
			get { return parent == null ? localPosition : parent.position + localPosition; }
			set { localPosition = parent == null ? value : value - parent.position; }
		}
		/// <summary>
		/// Looks only at direct children, by exact name. Unity also follows slash paths.
		/// </summary>
		public Transform Find(string name) { return children.FirstOrDefault(c => c.gameObject.name == name); }
	}

	public class Collider : Behaviour { }
	public class Camera : Behaviour { }
	public class AudioSource : Behaviour {
		public void Play() { }
	}

	public struct Vector3 {
		public float x, y, z;
		public Vector3(float x, float y, float z) { this.x = x; this.y = y; this.z = z; }
		public static Vector3 zero { get { return new Vector3(); } }
		public static Vector3 operator +(Vector3 a, Vector3 b) { return new Vector3(a.x + b.x, a.y + b.y, a.z + b.z); }
		public static Vector3 operator -(Vector3 a, Vector3 b) { return new Vector3(a.x - b.x, a.y - b.y, a.z - b.z); }
	}

	public struct Quaternion {
		public float x, y, z, w;
		public static Quaternion identity { get { return new Quaternion { w = 1 }; } }
	}

	public static class Mathf {
		public static float Clamp(float value, float min, float max) { return Math.Max(min, Math.Min(max, value)); }
		public static float Floor(float f) { return (float)Math.Floor(f); }
	}

	public static class Random {
		static System.Random generator = new System.Random();
		public static int Range(int min, int max) { return generator.Next(min, max); }
	}

	public static class Time {
		public static float time { get; internal set; }
		public static float realtimeSinceStartup { get; internal set; }
		public static float timeScale = 1f;
	}

	public class WaitForSeconds {
		internal float seconds;
		public WaitForSeconds(float seconds) { this.seconds = seconds; }
	}
	public class WaitForEndOfFrame { }
	public enum SendMessageOptions { DontRequireReceiver }

	public static class Debug {
		public static void Log(object message) { Console.WriteLine(message); }
	}

	public static class PlayerPrefs {
		internal static Dictionary<string, int> values = new Dictionary<string, int>();
		// What the last Save wrote: the device's storage.
		public static Dictionary<string, int> saved = new Dictionary<string, int>();
		public static void SetInt(string key, int value) { values[key] = value; }
		public static void Save() { saved = new Dictionary<string, int>(values); }
	}

	public static class Application {
		public static string loadedLevelName;
		public static List<string> openedURLs = new List<string>();

		public static void LoadLevel(string name) {
			Debug.Log("[scene] " + name);
			foreach (GameObject g in EngineHost.scene.Where(g => g.transform.parent == null && !g.keep).ToArray()) g.Remove();
			loadedLevelName = name;
			Action build;
			if (EngineHost.scenes.TryGetValue(name, out build)) build();
			EngineHost.AwakeAll();
		}
		public static void OpenURL(string url) {
			openedURLs.Add(url);
			Debug.Log("[url] " + url);
		}
	}

	public static class Resources {
		public static Object Load(string path) {
			GameObject prefab;
			EngineHost.prefabs.TryGetValue(path, out prefab);
			return prefab;
		}
	}

	public sealed class RPC : Attribute { }
	public enum RPCMode { AllBuffered }

	public class NetworkView : Behaviour {
		public int group;

		// Only this peer is here: the [RPC] method runs on this object's components, and the call is buffered.
		public void RPC(string name, RPCMode mode, params object[] args) {
			Network.buffered.Add(Tuple.Create(group, name));
			foreach (Component c in gameObject.components.ToArray()) {
				MethodInfo m = c.GetType().GetMethod(name, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic);
				if (m != null && m.IsDefined(typeof(RPC))) m.Invoke(c, args);
			}
		}
	}

	public static class Network {
		public static List<Tuple<int, string>> buffered = new List<Tuple<int, string>>();
		public static List<Object> instantiated = new List<Object>();
		public static HashSet<int> sendingDisabled = new HashSet<int>();
		public static int levelPrefix;
		public static bool isMessageQueueRunning = true;

		/// <summary>
		/// The group argument is not used. Unity puts the new object's network views in that group.
		/// </summary>
		public static Object Instantiate(Object prefab, Vector3 position, Quaternion rotation, int group) {
			Object clone = Object.Instantiate(prefab, position, rotation);
			instantiated.Add(clone);
			return clone;
		}
		public static void RemoveRPCsInGroup(int group) { buffered.RemoveAll(b => b.Item1 == group); }
		public static void SetSendingEnabled(int group, bool enabled) {
			if (enabled) sendingDisabled.Remove(group); else sendingDisabled.Add(group);
		}
		public static void SetLevelPrefix(int prefix) { levelPrefix = prefix; }
	}
}
