// Stand-in for the Bluetooth multiplayer plugin's demo GUI: it keeps what was asked and prints it; no radio.
using UnityEngine;

public class BluetoothMultiplayerAndroidDemoGui : MonoBehaviour {
	public string asked;

	public void CreateServer() { asked = "server"; Debug.Log("[bluetooth] create server"); }
	public void JoinServer() { asked = "join"; Debug.Log("[bluetooth] join server"); }
}
