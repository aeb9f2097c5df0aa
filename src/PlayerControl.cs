/*
 * Tracks one player's health, calcium and dead flag, and pushes changes into the HUD found by name
 * at Start. In Start, the local player clears the lobby flag and registers its name through
 * CmdRegister, which adds to GameController's names and count. Health reaching zero in getPunched
 * sends CmdDie. The HUD's calcium changes only on endCrush, not on gulp.
 */
using UnityEngine;
using UnityEngine.Networking;

public class PlayerControl : NetworkBehaviour {
	public GameObject thirdpersonModel;
	[SyncVar]
	public string userName;
	public bool menu;
	[SyncVar]
	public bool dead;
	int health = 100;
	int calcium;
	HUDControl hud;

	void Start () {
		hud = GameObject.Find("HUDControl").GetComponent<HUDControl>();
		if (isLocalPlayer)
		{
			GameObject.Find("GameControl").GetComponent<GameController>().isLobby = false;
			CmdRegister(GameObject.Find("Network_Manager").GetComponent<NetworkControl>().username);
			hud.healthTo = health;
		}
	}

	public void getPunched(int damage, int type)
	{
		if (dead) { return; }
		// For example, damage of 130 at full health clamps to 0 and calls CmdDie, while negative
		// damage heals up to a cap of 100.
		health = Mathf.Clamp(health - damage, 0, 100);
		hud.healthTo = health;
		hud.healthY = 20;
		if (health == 0) { CmdDie(); }
	}

	public void endGame()
	{
		menu = true;
		Cursor.visible = true;
		Cursor.lockState = CursorLockMode.None;
	}

	public void gameRestart(int index)
	{
		health = 100;
		dead = false;
		calcium = 0;
		menu = false;
		Cursor.visible = false;
		Cursor.lockState = CursorLockMode.Locked;
		if (isLocalPlayer)
		{
			hud.healthTo = health;
			hud.calciumLevel = calcium;
		}
	}

	public void gulp()
	{
		calcium++;
	}

	public void crunchCarton()
	{
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Crunch") as AudioClip, transform.position);
	}

	public void endCrush()
	{
		if (isLocalPlayer)
		{
			hud.calciumLevel = calcium;
			hud.calciumY = 20;
		}
	}

	[Command]
	void CmdRegister(string name)
	{
		userName = name;
		GameController gc = GameObject.Find("GameControl").GetComponent<GameController>();
		gc.playerNames.Add(name);
		gc.playerCount++;
	}

	[Command]
	void CmdDie()
	{
		dead = true;
	}
}
