/*
 * Forwards each of three hand events to myPlayer's PlayerControl, calling the method of the same
 * name there through SendMessage.
 */
using UnityEngine;
using UnityEngine.Networking;

public class Hand_MessageRelay : MonoBehaviour {
	public GameObject myPlayer;

	public void gulp()
	{
		myPlayer.GetComponent<PlayerControl>().SendMessage("gulp");
	}

	public void crunchCarton()
	{
		myPlayer.GetComponent<PlayerControl>().SendMessage("crunchCarton");
	}

	public void endCrush()
	{
		myPlayer.GetComponent<PlayerControl>().SendMessage("endCrush");
	}

	
}
