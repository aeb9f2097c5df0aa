/*
 * Holds the username that each local player passes to CmdRegister at Start.
 */
using UnityEngine;

public class NetworkControl : MonoBehaviour {
	public string username = "Player";
}
