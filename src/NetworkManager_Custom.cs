using UnityEngine;
using UnityEngine.Networking;

public class NetworkManager_Custom : NetworkManager {

	public void StartupHost()
	{
		NetworkServer.dontListen = false;
		StartHost();
	}

	public void JoinGame()
	{
		StartClient();
	}

	//A solo game is a host that takes no other player.
	public void StartupSolo()
	{
		NetworkServer.dontListen = true;
		StartHost();
	}
}
