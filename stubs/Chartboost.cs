// Stand-in for the Chartboost SDK: interstitials are counted and printed; no ad is shown.
using UnityEngine;

public static class Chartboost {
	public static int interstitials;

	public static void showInterstitial(string location) {
		interstitials++;
		Debug.Log("[chartboost] interstitial at " + location);
	}
}
