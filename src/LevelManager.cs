/*
 * Runs one timed driving round. Start builds the map, spawns the chosen car at a random "Respawn"
 * point and wires up the HUD. A once-per-second countdown then hands control to the player and
 * starts the level clock. While the round runs, LateUpdate refreshes score and speed and adds up
 * air-time and drift counters every frame. When the clock reaches zero, GameOver shows a message
 * and calls showResults, whose coroutine reveals each score line in turn, pays the total into the
 * shared cGameManager money and saves progress.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class LevelManager : MonoBehaviour {
	
	
	cGameManager GameManager;
	
	CarController car;
	CarUserControl carmov; 
	
	public int time = 60; 	
	public int countDownTime = 4;
	
	/// <summary>
	/// CarController.CurrentSpeed is multiplied by this, then floored and clamped to 0–999 for the
	/// speed label.
	/// </summary>
	const float MphtoMps = 2.237f; //Speedometer Conversion
	
	EasyFontTextMesh TimerLabel; 
	EasyFontTextMesh Message;
	EasyFontTextMesh ArkPointsTEXT;
	EasyFontTextMesh DriftPointsTEXT;
	EasyFontTextMesh LevelScoreTEXT;
	EasyFontTextMesh PackFoundedTEXT;
	EasyFontTextMesh ResultsGUITEXT;
	EasyFontTextMesh TotalMoneyTEXT;
	EasyFontTextMesh ScoreTEXT;
	EasyFontTextMesh SpeedTEXT;
	
	
	GameObject BtGarage;
	GameObject BtRestart;
	GameObject BlackMASK; 
	GameObject controleGUI;
	GameObject EndRaceGUIContainer;

	// Camera
	Camera TheCamera;

	GameObject [] StartPoint;
	public AudioSource GameMusic;
  	public AudioSource ImpactSound;
	public AudioSource SwooshSound;
	public GameObject Park;
	GameObject objreturn, objrestart;


	public GameObject[] target;


	/// <summary>
	/// These flags are static, so their values outlive the instance; Awake clears every one but
	/// gameEnded when a level loads.
	/// </summary>
	static bool gameEnded = false;
	static bool gameStarted = false;
	static bool canNotSlowMotion = false;
	static bool gamePaused = false;
	public bool GamePaused;

	public Transform anticheat;

	public GameObject[] voiture;
	
	public int PackFounded = 0;
	public int ArkCollected = 0;
	public int score = 0;
	public int AirTimeBonus = 0; 
	public int TotalAirTime = 0;
	public int drift = 0;
	/// <summary>
	/// Real-time stamp of when the car left the ground. A value of 0 means not airborne, and
	/// LateUpdate treats it as the signal to begin timing a new jump.
	/// </summary>
	float airstart;
	/// <summary>
	/// Seconds a jump must last before air-time points start to build up.
	/// </summary>
	float minairtime = 0.5f;
	/// <summary>
	/// Set in Start: 2 for levels up to 10, 1 above that.
	/// </summary>
	public int mod ;
	
	
	public GameObject [] map;
	
	
	/// <summary>
	/// Resets per-round state before Start runs; the static flags would otherwise keep the values
	/// left by the previous round.
	/// </summary>
	void Awake(){
		gameStarted = false;
		canNotSlowMotion = false;
		AirTimeBonus = 0;
		TotalAirTime = 0;
		gamePaused = false;
	}


	/// <summary>
	/// Order matters: the car must exist before carmov, anticheat and the camera target are set,
	/// and Message must be found before decompte is scheduled.
	/// </summary>
	void Start () {
		// Load interstitial ad
		SA_Singleton<AndroidAdMobController>.instance.LoadInterstitialAd();
		
		GameObject gm = GameObject.Find("GameManager");
		GameManager = gm.GetComponent<cGameManager>();
		
		Debug.Log("GameStart");
		
		
		
		// Levels 1–10 share map[0]; a higher level n uses map[n-10], so level 12 loads map[2].
		if(GameManager.inlevel <= 10 ){
			
			mod = 2;
			Instantiate(map[0],Vector3.zero , Quaternion.identity);
		}else{
			
			mod = 1;
			Instantiate(map[GameManager.inlevel - 10],Vector3.zero , Quaternion.identity);
		}
		 
		// The loop index is 1-based, so only target[inlevel-1] stays active; for example, level 3
		// keeps target[2] and disables the rest.
		for(int i =1; i <= target.Length ; i++){
			if(i == GameManager.inlevel){
				continue;
			}
			target[i-1].SetActive(false);
				
		}
			
		StartPoint = GameObject.FindGameObjectsWithTag("Respawn");
		
		// Random.Range with int arguments excludes the upper bound, so the index always falls
		// inside StartPoint.
		Transform current = StartPoint[Random.Range(0 , StartPoint.Length)].transform;
		
		GameObject goTemp;
		// In multiplayer the car is spawned with Network.Instantiate in group 0 so peers receive
		// it too; both branches name it "Car".
		if(GameManager.multi == true){
			goTemp =Network.Instantiate(voiture[GameManager.incar], current.position , current.rotation, 0) as GameObject;
			goTemp.name ="Car";
			
		}else{
			goTemp = Instantiate(voiture[GameManager.incar], current.position , current.rotation) as GameObject;
			goTemp.name ="Car";	

		}
		
		car = goTemp.GetComponent<CarController>();
		carmov = goTemp.GetComponent<CarUserControl>();
		// Input stays off until the countdown ends in decompte.
		carmov.enabled = false;
		// This child's height is checked in LateUpdate before air time can count.
		anticheat = goTemp.transform.Find("anticheat");
		AutoCam CmCamera = (GameObject.Find("Car Camera Rig")).GetComponent<AutoCam>();
		CmCamera.SetTarget(goTemp.transform);
		
		
		
		EndRaceGUIContainer = GameObject.Find("EndRaceGUI");
		
		BtRestart = objrestart = GameObject.Find("restart");
		BtGarage = objreturn = GameObject.Find("return");
		ArkPointsTEXT = (GameObject.Find("ArkPoints").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh; 
		DriftPointsTEXT = (GameObject.Find("DriftPoints").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh; 
		LevelScoreTEXT = (GameObject.Find("LevelScore").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		PackFoundedTEXT = (GameObject.Find("PackFounded").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh; 
		ResultsGUITEXT = (GameObject.Find("TimerLabel").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		TotalMoneyTEXT = (GameObject.Find("TotalMoney").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		Message = (GameObject.Find("Message").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		TimerLabel = (GameObject.Find("TimerLabel").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		ScoreTEXT = (GameObject.Find("score").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		SpeedTEXT = (GameObject.Find("speed").GetComponent (typeof(EasyFontTextMesh))) as EasyFontTextMesh;
		
		// The results panel stays hidden during the race and is re-enabled by showResults.
		EndRaceGUIContainer.gameObject.SetActive(false);
		
		
		
		// Runs every second with no initial delay and cancels itself when the countdown reaches
		// zero.
		InvokeRepeating("decompte", 0.0f, 1.0f);
		
		
		Message.Text ="12";
		
			
	}
	
	/// <summary>
	/// Starting from countDownTime 4, successive calls show 3, 2, 1 and then "READY !". On that
	/// last call the round starts, Clock begins one second later and the player gets control.
	/// </summary>
	void decompte(){
		
		Debug.Log("decompte");
		countDownTime = countDownTime -1;
		
		if(countDownTime <= 0)
		{
			gameStarted = true;
			Message.Text ="READY !";
			CancelInvoke("decompte");
			InvokeRepeating("hideMessage", 1.0f, 1.0f);
			InvokeRepeating("Clock", 1.0f, 1.0f);
			carmov.enabled = true;
				
				
			
		}else{
			Message.Text = countDownTime.ToString();
				
		}	
				
	}
	
	void updatescore(){
		
		ScoreTEXT.Text = score.ToString() + "$";
	}
	/// <summary>
	/// Speed example: a CurrentSpeed of 10 gives 22.37, which is floored to 22 and shown as
	/// "22klm".
	/// </summary>
	void LateUpdate () {
		ScoreTEXT.Text = score.ToString() + "$";
		SpeedTEXT.Text =  Mathf.Clamp(Mathf.Floor(car.CurrentSpeed * MphtoMps) , 0 , 999 ).ToString() + "klm";
		
		
		// detect the timer for air start
		
		if(gameStarted == true){
			// The car counts as airborne only when car.anyOnGround is false and the anticheat
			// point is above y 1. Once minairtime has passed, AirTimeBonus grows by one per frame,
			// so the total depends on frame rate: a 1.5 s jump at 60 fps adds about 60.
			if (!car.anyOnGround && anticheat.position.y > 1){
				
				if(airstart == 0)
				{
					airstart = Time.realtimeSinceStartup;
					
					
				}
				if(Time.realtimeSinceStartup > airstart  +  minairtime){
					AirTimeBonus = AirTimeBonus + 1;
					Message.Text = AirTimeBonus.ToString () + "Air Time";
				}
				
				
			}else{
				
				
				// Landing, or staying low, closes the jump: its points move into TotalAirTime and
				// the counter restarts. A jump that never passed minairtime adds nothing.
				airstart = 0;
				TotalAirTime = TotalAirTime + AirTimeBonus;
				AirTimeBonus = 0;
				
				if(Message.Text != string.Empty){
					Message.Text = string .Empty;
				}
					
					
					
			}
			
			// detect drifting for drifting bonus piont
			if(car.ondrift){
			
				drift = drift + 1;
			
			}
		}
		
	}
	
	/// <summary>
	/// Only cancels its own repeat and does not change Message.
	/// </summary>
	void hideMessage(){
		
		
		CancelInvoke("hideMessage");
	}
	
	/// <summary>
	/// Each collected ark is worth 100 later in DelayedScoreShow. The ark object is destroyed at
	/// once, while the spawned Park effect is removed after 3 seconds.
	/// </summary>
	public void Ark(GameObject arkobj){
		ArkCollected = ArkCollected + 1;
		SwooshSound.Play();
		
		
		
		GameObject Explosion = Instantiate(Park , arkobj.transform.position , Quaternion.identity) as GameObject;
		Destroy(arkobj);
		Destroy(Explosion , 3 );
	}
	
	/// <summary>
	/// Runs once a second after the countdown. At zero it stops itself, starts GameOver and sets
	/// the time scale back to 1.
	/// </summary>
	void Clock (){
		
		time = time - 1;
		TimerLabel.Text = time.ToString ();
		
		if(time <= 0){
			
			StopClock();
			
			StartCoroutine(GameOver("timesup"));
			canNotSlowMotion = true;
			Time.timeScale = 1f;
		}
		
	
	}
	
	void cleanInvokes(){
		
		CancelInvoke("Clock");
	}
	
	/// <summary>
	/// Does nothing unless the round is running. "timesup" and "crash" also clear gameStarted,
	/// which stops scoring in LateUpdate and makes a repeat call a no-op. Results are shown one
	/// second later.
	/// </summary>
	public IEnumerator  GameOver (string reason){
		if(gameStarted){
			CancelInvoke("Clock");
			
			if(reason == "timesup"){
				Message.gameObject.SetActive(true);
				Message.Text ="TIME UP !";
				gameStarted = false;
			}
			if(reason == "crash"){
				Message.gameObject.SetActive(true);
				Message.Text ="CRASHED";
				gameStarted = false;
			}
			yield return new WaitForSeconds(1f);
			
			showResults();
		
		
		}
		
	}
	
	/// <summary>
	/// Hides the HUD and input, then opens the results panel with both buttons and every score line
	/// but the ark line hidden, so DelayedScoreShow can reveal them one by one.
	/// </summary>
	public void showResults(){
		
		CancelInvoke("Clock");
		// GameObject.Find only returns active objects, so "Mobile" and "BaseGui" must still be
		// active at this point.
		GameObject.Find("Mobile").SetActive(false);
		
		GameObject.Find("BaseGui").SetActive(false);
		
		carmov.enabled = false;
		EndRaceGUIContainer.gameObject.SetActive(true);
		
		objreturn.SetActive(false);
		objrestart.SetActive(false);

		DriftPointsTEXT.gameObject.SetActive(false);
		LevelScoreTEXT.gameObject.SetActive(false);
		PackFoundedTEXT.gameObject.SetActive(false);
		TotalMoneyTEXT.gameObject.SetActive(false);
		
		StartCoroutine ("DelayedScoreShow");
		
		
	}
	void startDelayedCoroutine(){
		Debug.Log("startDelayedCoroutine");
	}
	
	/// <summary>
	/// Reveals the score lines one by one with ImpactSound and fixed pauses, then the buttons, then
	/// the money total.
	/// </summary>
	IEnumerator  DelayedScoreShow (){
		
		// Drift frames are folded into score here, so the first line already includes them.
		score = score + drift;
		
		DriftPointsTEXT.gameObject.SetActive(true);
		DriftPointsTEXT.Text="Police Points\n" + score.ToString (); 
		ImpactSound.Play();
		
		yield return new WaitForSeconds(2f);
		
		ArkPointsTEXT.gameObject.SetActive(true);
		ArkPointsTEXT.Text ="Ark Bonus\n" + ArkCollected + " * 100 = "+ArkCollected*100 + " $";
		ImpactSound.Play();
		
		
		yield return new WaitForSeconds(2f);
		
		PackFoundedTEXT.gameObject.SetActive(true);
		PackFoundedTEXT.Text="Air time\n" + TotalAirTime + " * 10 = "+TotalAirTime*10 + " $";
		ImpactSound.Play();
		
		yield return new WaitForSeconds(2f);
		
		// The sum pays what the lines show. Example: score 500, 3 arks and 20 air time gives
		// 500 + 300 + 200 = 1000.
		int levelScore = score + ArkCollected*100 + TotalAirTime*10;
		
		LevelScoreTEXT.gameObject.SetActive(true);
		LevelScoreTEXT.Text="Level score\n" + levelScore ;
		ImpactSound.Play();
		
		// Money is credited each time this coroutine runs.
		GameManager.money = GameManager.money + levelScore ;
		
		
		
		yield return new WaitForSeconds(1.25f);
		objreturn.SetActive(true);
		
		objrestart.SetActive(true);
		
		yield return new WaitForSeconds(.75f);
		
		// Show interstitial ad
		SA_Singleton<AndroidAdMobController>.instance.ShowInterstitialAd();
		
		
			
		TotalMoneyTEXT.gameObject.SetActive(true);
		TotalMoneyTEXT.Text="Money\n"+ GameManager.money + " $";
		ImpactSound.Play();
		
		yield return new WaitForSeconds(1.25f);
		ImpactSound.Play();
		ImpactSound.Play();
		
		BtGarage.SetActive(true);
		BtRestart.SetActive(true);
		// Marks the entry after the current level with 1 in levelStars.
		GameManager.levelStars[GameManager.inlevel + 1 ] = 1;
		showContinueBT();
		
		// Only a new best replaces the stored level score. For levels 1–20 it is also submitted
		// through Heyzap to that level's own board identifier; higher levels only update the
		// stored value.
		if(GameManager.levelscore[GameManager.inlevel] < levelScore){
			GameManager.levelscore[GameManager.inlevel] = levelScore;
			
			
			if(GameManager.inlevel == 1){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpU");
				
				
			}else if(GameManager.inlevel == 2){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lp9");
				
			}else if(GameManager.inlevel == 3){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpQ");
				
			}else if(GameManager.inlevel == 4){ 
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpp");
				
			}else if(GameManager.inlevel == 5){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpu");
				
			}else if(GameManager.inlevel == 6){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpr");
				
			}else if(GameManager.inlevel == 7){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lp7");
				
			}else if(GameManager.inlevel == 8){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpc");
				
			}else if(GameManager.inlevel == 9){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpK");
				
			}else if(GameManager.inlevel == 10){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lp2");
				
			}else if(GameManager.inlevel == 11){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpM");
				
			}else if(GameManager.inlevel == 12){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpm");
				
			}else if(GameManager.inlevel == 13){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpo");
				
			}else if(GameManager.inlevel == 14){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpk");
				
			}else if(GameManager.inlevel == 15){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpe");
				
			}else if(GameManager.inlevel == 16){
			
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lp4");
				
			}else if(GameManager.inlevel == 17){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","Lpe");
				
			}else if(GameManager.inlevel == 18){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpC");
				
			}else if(GameManager.inlevel == 19){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpD");
				
			}else if(GameManager.inlevel == 20){
				
				Heyzap.submitScore(levelScore , levelScore.ToString()+"Score","LpG");
				
			}
				
			
			
			
		}
		// Saves after money, levelStars and levelscore have all been updated.
		GameManager.saveProgress();
		StopCoroutine("DelayedScoreShow");
	}
	
	void showContinueBT(){
		
		Debug.Log("ShowContinueBT");
	}
	
	void StopClock (){
		CancelInvoke("Clock");
		
	}
	
	
	
}
