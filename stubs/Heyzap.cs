// Stand-in for the Heyzap SDK's leaderboards: each submission is kept and printed; no server.
using System;
using System.Collections.Generic;
using UnityEngine;

public static class Heyzap {
	public static List<Tuple<int, string, string>> submissions = new List<Tuple<int, string, string>>();

	public static void submitScore(int score, string displayScore, string leaderboardId) {
		submissions.Add(Tuple.Create(score, displayScore, leaderboardId));
		Debug.Log("[heyzap] " + displayScore + " (" + score + ") to leaderboard " + leaderboardId);
	}
}
