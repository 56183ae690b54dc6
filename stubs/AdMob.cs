// Stand-in for the AdMob plugin: it counts and prints the calls; no ad is loaded or shown.
using UnityEngine;

public class SA_Singleton<T> : MonoBehaviour where T : Component, new() {
	static T current;

	// One T on its own GameObject, kept across scenes.
	public static T instance {
		get {
			if (current == null || current.gameObject.destroyed) {
				GameObject go = new GameObject(typeof(T).Name);
				DontDestroyOnLoad(go);
				current = go.AddComponent<T>();
			}
			return current;
		}
	}
}

public class AndroidAdMobController : SA_Singleton<AndroidAdMobController> {
	public int loaded, shown;
	public void LoadInterstitialAd() { loaded++; Debug.Log("[admob] interstitial loaded"); }
	public void ShowInterstitialAd() { shown++; Debug.Log("[admob] interstitial shown"); }
}
