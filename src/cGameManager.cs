using UnityEngine;
using System.Collections;

/// <summary>
/// The game's state across scenes, on the GameManager prefab beside LoaderLevel, which keeps it loaded: the level
/// and car chosen, money, the play mode, unlocked levels and best scores.
/// </summary>
public class cGameManager : MonoBehaviour {
	
	public int inlevel = 1;
	public int incar = 0;
	public int money = 0;
	
	public bool multi = false;
	public bool iamserver = false;
	public bool chart = false;
	public bool uni = false;
	
	public string AutoPromoMarketUrl;
	
	// Levels are 1 to 20; index 0 is unused and levelStars also has the entry after the last level.
	public int[] levelStars = new int[22];
	public int[] levelscore = new int[21];
	
	public void saveProgress(){
		PlayerPrefs.SetInt("money", money);
		for(int i = 1; i < levelscore.Length; i++){
			PlayerPrefs.SetInt("levelStars" + i, levelStars[i]);
			PlayerPrefs.SetInt("levelscore" + i, levelscore[i]);
		}
		PlayerPrefs.Save();
	}
	
	public void admobshow(){
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
	}
	
	public void chartshow(){
		Chartboost.showInterstitial("Default");
	}
}
