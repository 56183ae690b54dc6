/*
 * Loads a scene on every networked peer. run clears buffered RPCs and sends a buffered securec
 * call. Each peer's LoadLevel then pauses network traffic, switches the level prefix, loads the
 * scene, resumes traffic and notifies every object.
 */
using UnityEngine;
using System.Collections;

public class LoaderLevel : MonoBehaviour {
	
	private int lastLevelPrefix;
	private string supportedNetworkLevels = "mylevel";
	private string disconnectedLevel = "Menu";
	
	void Awake()
	{
		// Kept across scene loads so it can finish the load coroutine and handle disconnects.
		DontDestroyOnLoad(this);
		networkView.group =1;
		
	}
	
	public void run(string level,int levelPrefix)
	{
		Network.RemoveRPCsInGroup(0);
		Network.RemoveRPCsInGroup(1);
		// The prefix sent is one more than the last one used, so messages tagged for the old scene
		// are dropped.
		networkView.RPC("securec",RPCMode.AllBuffered,level,lastLevelPrefix +1);
	}
	
	[RPC]
	public void securec(string level,int levelPrefix)
	{
		StartCoroutine(LoadLevel(level,levelPrefix));
	}
	
	IEnumerator LoadLevel(string level,int levelPrefix)
	{
		lastLevelPrefix = levelPrefix;
		
		Network.SetSendingEnabled(0,false);
		
		Network.isMessageQueueRunning = false;
		
		Network.SetLevelPrefix(levelPrefix);

		Application.LoadLevel(level);
		
		// Waiting two frames lets the new scene finish loading before queued messages reach its
		// objects.
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		
		Network.isMessageQueueRunning =true;
		
		Network.SetSendingEnabled(0,true);
		
		GameObject [] gos = GameObject.FindObjectsOfType<GameObject>();
		foreach(GameObject go in gos){
			go.SendMessage("OnNetworkLoadedLevel" , SendMessageOptions.DontRequireReceiver);
		}
		
	}	
	
	void OnDisconnectedFromServer()
	{
		Application.LoadLevel(disconnectedLevel);
	}

}
