/*
 * Drives the title menu. Start finds the buttons, makes sure one object named "GameManager" exists
 * and takes its cGameManager, LoaderLevel and Bluetooth components, then resets multiplayer.
 * Touches are handled in On_TouchStart by the picked object's name, but only after the short delay
 * set by go.
 */
using UnityEngine;
using System.Collections;

public class Menu : MonoBehaviour {
	
	
	
	private GameObject unibill;
	
	GameObject[] bouton;
	
	string urlmarket ;
	
	
	
	cGameManager GameManager;
	private bool ready;
	
	LoaderLevel loader;
	BluetoothMultiplayerAndroidDemoGui bluet;
	
	
	
	GameObject join,info,create,multi,solo;
	
	void Start () { 
		
		
		bouton = GameObject.FindGameObjectsWithTag("Player");
		
		join = GameObject.Find("join");
		info = GameObject.Find("info");
		create = GameObject.Find("create");
		multi = GameObject.Find("multimenu");
		solo = GameObject.Find("solo");
		
		multi.SetActive(false);
		
		
		GameObject manager =(GameObject) Resources.Load("GameManager");
		
		GameObject gm = GameObject.Find("GameManager");
		
		
		
		// The manager prefab is only instantiated when none exists yet. It is renamed so that
		// later GameObject.Find("GameManager") lookups in other scenes find it.
		if(gm == null){			
			
			GameObject inst = Instantiate(manager) as GameObject;
			
			GameManager = inst.GetComponent<cGameManager>();
			loader = inst.GetComponent<LoaderLevel>();
			bluet = inst.GetComponent<BluetoothMultiplayerAndroidDemoGui>();
			
			inst.name = "GameManager";
		
		}else{
			
			GameManager = gm.GetComponent<cGameManager>();
			loader = gm.GetComponent<LoaderLevel>();
			bluet = gm.GetComponent<BluetoothMultiplayerAndroidDemoGui>();
		}
		
		
		// Each visit to the menu starts in single-player until create or join sets multi again.
		GameManager.multi = false;
		
		
		urlmarket = GameManager.AutoPromoMarketUrl;
		
		StartCoroutine(go());
		
		
		if(GameManager.chart == true){
			
			
		}
		
		
	
	}
	
	/// <summary>
	/// Touches are ignored until this sets ready, 0.1 s after Start.
	/// </summary>
	IEnumerator go(){
		yield return new WaitForSeconds(0.1f);
		Debug.Log("ok");
		ready = true;
	}
	
	void Update(){
		
		
	
		if(GameManager.uni){
			
		}
		
	}
	
	
	
	void menuintro(){
		

		
		for(int i = 0; i<bouton.Length;i++){
			int rX = Random.Range(-10,20);
			int rY = Random.Range(-10,20);
			
		}
		
		
	}
	
	
	
	/// <summary>
	/// Names are compared in order; a name matching no branch does nothing.
	/// </summary>
	void On_TouchStart (Gesture gesture){
		
		if(gesture.pickObject != null ){
				
				
			
			if(ready ){
				
				if(gesture.pickObject.name == "1"){
					
				}
				if(gesture.pickObject.name == "start"){
					
						Application.LoadLevel("CarSelect");
						
						GameManager.chart = true;
						
					
				}else if(gesture.pickObject.name == "facebook"){
					
					
					Application.OpenURL("https://www.facebook.com/pages/GarvaRo/175402839194156");
					
				}else if(gesture.pickObject.name == "twiter"){
					Application.OpenURL("https://twitter.com/GarvaRo");
					
				}else if(gesture.pickObject.name =="chart"){
					GameManager.chartshow();
					
				}else if(gesture.pickObject.name =="admob"){
					GameManager.admobshow();
					
				}else if (gesture.pickObject.name == "more"){
					
					Application.OpenURL("http://studio.example/");
					
				}else if(gesture.pickObject.name == "promo"){
					
					Application.OpenURL(urlmarket);
					
				}else if(gesture.pickObject.name == "create"){
					
					// Only the server side sets iamserver. Both create and join hide the two role
					// buttons, so only one role can be chosen.
					Debug.Log("create server");
					bluet.CreateServer();
					
					GameManager.multi = true;
					GameManager.iamserver = true;
					
					GameObject.Find("create").SetActive(false);
					GameObject.Find("join").SetActive(false);
					
				}else if(gesture.pickObject.name == "join"){
					
					bluet.JoinServer();
					
					GameManager.multi = true;
					GameObject.Find("create").SetActive(false);
					GameObject.Find("join").SetActive(false);
					// The joining side loses the "info" collider, so only the server can start the
					// shared load through info.
					GameObject.Find("info").collider.enabled = false;
					
				}else if(gesture.pickObject.name == "info"){
					
					
					Debug.Log("ready");
					// Sends every peer to "CarSelect" through LoaderLevel.
					loader.run("CarSelect",0);	
					
				}else if(gesture.pickObject.name == "blue"){
					
					// Swaps the solo buttons for the multiplayer submenu that Start hid.
					multi.SetActive(true);
					solo.SetActive(false);
					
				}else if(gesture.pickObject.name == "rate"){
					
					Application.OpenURL("https://play.google.com/store/apps/details?id=com.garvaro.policeparkingcrashtest");
				}else if(gesture.pickObject.name == "heyzap"){
					
				}
				
				
			}
			
			
				
			}
		
		
	}
	
	
}
