using System.Collections.Generic;

using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

/// <summary>
/// Drives a round from one scene object. The host runs the wave timers, spawning, grave repair and
/// failure check, then pushes state to clients through SyncVars and ClientRpcs. Every peer fades
/// its own music and wind audio from the synced isWave.
/// </summary>
public class GameController : NetworkBehaviour {

	//List used for enemy spawning.
	List <GameObject> spawnerList;
	//Sets the array for enemy spawn points
	public GameObject [] spawnPoints;

	//Sets the list for the enemies that will spawn as actual space occupants
	List <GameObject> enemyList = new List <GameObject>();

	//Enemy interval value
	public float hooliganTimer = 600.0f;

	//Gets the player's username.
	public string userName = "Player";

	//Starting enemy spawn interval
	public int hooliganDelay = 800;
	//Enemy alotted spawn amount for a given wave
	[SyncVar]
	public int enemyCount = 10;
	//Current wave number
	[SyncVar]
	public int wave = 0;
	//Maximum number of enemies to spawn on a wave
	public int enemyQuota = 10;
	//Tracks the number of enmies spawned
	public int enemiesSpawned = 0;

	//Wave counter timer
	public float waveTimer = 0.0f;
	//Repeat counter that determines how many enemies to spawn in a given spawn.
	int repeat = 2;
	//Same as above, but a float. Used to calculate repeats.
	float repeatQuota = 2.0f;
	//Sets the var for spawning enemies
	[SyncVar]
	bool isWave = true;

	//Sets a failure variable
	bool failure = false;
	//Sets a timer for the failure state
	float failTime = 480.0f;

	//The main player music
	public AudioSource musicPlayer;
	//The sfx player
	public AudioSource windPlayer;
	//Tracks volume variables for number crunching.
	float musicVol  = 1.0f;
	float musicMax;
	float maxVol     = 0.70f;
	float maxSfxVol  = 0.70f;

	//Network Manager object
	public GameObject manager;

	//Tells the game state. LOBBY will pause the game.
	public bool isLobby = true;

	public SyncListInt playerStats = new SyncListInt();

	public int[] doots;
	public int[] kills;
	public int[] smacks;
	public int wavesDone = 0;
	[SyncVar]
	public int playerCount = 0;
	public List <string> epitaphs = new List <string>();
	public List <string> playerNames = new List <string>();

	// Use this for initialization
	void Start () {

		maxVol = PlayerPrefs.GetFloat("MusicVolume");
		musicVol = maxVol;

		spawnerList = new List <GameObject>();

		List <GameObject> graveList = new List <GameObject>();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));

		musicPlayer.volume = PlayerPrefs.GetFloat("MusicVolume");
		manager = GameObject.Find("Network_Manager");

		//Start playing the prelim music.
		musicPlayer.Play();

		if(graveList.Count > 0) {
			foreach(GameObject obj in graveList) {
				// Random.Range with floats can return its upper bound, so the top is Count - 0.6
				// to keep the rounded index at most Count - 1. With 5 epitaphs, 0..4.4 rounds to
				// 0..4. The list must hold at least one entry.
				int index = Mathf.RoundToInt(Random.Range (0.0f, epitaphs.Count - 0.6f));
				string greet = epitaphs[index].Replace('$', '\n');
				obj.GetComponentInChildren<TextMesh>().text = greet;
			}
		}
	}

	// Update is called once per frame
	void Update () {

		// GAMEPLAY CONTROL
		if(!isLobby)
		{
			//Server-side wave, spawning and failure control.
			if (isServer)
			{
				if (!failure)
				{
					//Timer decrease for spawning basic enemies
					if (hooliganTimer >= 0.0f && enemiesSpawned < enemyQuota && isWave == true)
					{
						// Timers count in 60ths of a second whatever the frame rate, because
						// deltaTime * 60 is 1 per frame at 60 fps. A hooliganTimer of 600 is about
						// 10 seconds.
						hooliganTimer -= 1.0f * (Time.deltaTime * 60.0f);

						//If the enemy counter ends/zeroes out, spawn an Enemy
						if (hooliganTimer <= 0.0f)
						{
							if(enemiesSpawned < enemyQuota) {
								spawnHooligan();
							}

							//When task is done, one will check to see if there will be anymore
							//spawning repetitions done.
							if (repeat <= 0)
							{
								// The burst is finished, so wait the full wave delay and refill
								// the burst size from repeatQuota. With repeatQuota at 2.5,
								// FloorToInt gives 2.
								hooliganTimer = hooliganDelay;
								repeat = Mathf.FloorToInt(repeatQuota);
							}

							//If another spawn needs to occur, the spawner will spawn an enemy again.
							else
							{
								// More of this burst remains, so the next enemy comes after 5
								// units, about 1/12 of a second.
								repeat--;
								hooliganTimer = 5.0f;
							}
						}

					}
				//Making sure the timer doesn't dip below zero
				if (hooliganTimer < 0.0f)
						hooliganTimer = 5.0f;

					//Decreasing the music volume
					//and moving in the waves for the next wave.
					if (isWave == false)
					{
						if (musicVol > 0.0f)
						{
							musicVol -= 0.01f * (Time.deltaTime * 60.0f);
						}
						else
						{
							musicPlayer.Stop();
						}
						if (windPlayer.volume < maxSfxVol)
						{
							windPlayer.volume += 0.01f;
						}

						// waveTimer is set to 600 when a wave ends, so the break between waves
						// lasts about 10 seconds.
						waveTimer -= 1.0f * (Time.deltaTime * 60.0f);
						if (waveTimer <= 0.0f)
						{
							wave++;
							isWave = true;
							// The quota grows by 5 each wave: wave 1 has 15 enemies and wave 3 has
							// 25. enemyCount is a SyncVar, so clients see it too.
							enemyCount = 10 + (wave * 5);
							enemyQuota = enemyCount;
							// The burst size grows by half an enemy per wave, so after flooring it
							// goes up by one every second wave.
							repeatQuota += 0.5f;
								// Clients restart their music and set isWave here. The host has
								// already set its own isWave above.
								RpcStartWave();
							repeat = Mathf.FloorToInt(repeatQuota);

							//Hooligan delay progressively grows in difficulty
							hooliganDelay = 800 - wave*30;
							// The delay shrinks by 30 per wave (wave 3 gives 710). From wave 25 on
							// it stays at the floor of 60, about 1 second.
							hooliganDelay = Mathf.Clamp(hooliganDelay, 60, 800);
							enemiesSpawned = 0;
							hooliganTimer = hooliganDelay;
						}
					}

					//Turning up the music volume
					//and progressing through the waves.
					if (isWave == true)
					{
						if (musicVol < maxVol)
						{
							musicVol += 0.01f * (Time.deltaTime * 60.0f);
						}
						if (windPlayer.volume > 0.0f)
						{
							windPlayer.volume -= 0.01f;
						}
						else
						{
							windPlayer.Stop();
						}
					}

					//Immediately after enemyCount hits zero, trigger a graveyard repair.
					//Restart counter and decrement until counter hits zero.
					musicPlayer.volume = Mathf.Clamp(musicVol, 0.0f, maxVol);
					// The wave ends when enemyCount reaches zero while a wave is running. Setting
					// isWave to false first makes this run only once per wave.
					if (enemyCount <= 0 && isWave == true)
					{
						isWave = false;
						waveTimer = 600.0f;
					// The RPC also runs on the host, where it resets enemiesSpawned and starts the
					// wind player at volume 0 so the fade-in above takes over.
					RpcEndWave(wave);
						GameObject.Find("HUDControl").GetComponent<Animator>().Play ("HUD_WaveOver");

						List <GameObject> graveList = new List <GameObject>();
						graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
						if(graveList.Count > 0) {
							foreach(GameObject obj in graveList) {
								obj.GetComponent<GraveControl>().repairGrave();
							}
						}
					}

				//Checks if all graves are destroyed. If they are destroyed, end the game and generate a score.
				List <GameObject> failList = new List <GameObject>();
				failList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
				// With no Grave-tagged objects left the round is lost. failure stops all further
				// spawning and wave logic.
				if(failList.Count == 0) {
					failure = true;
					// The layout is fixed at 12 entries: doots for players 0-3, then kills 0-3,
					// then smacks 0-3. RpcResults reads these same indices, so both places must
					// keep this order. The doots, kills and smacks arrays each need at least 4
					// slots.
					playerStats.Clear();
					playerStats.Add (doots[0]);
					playerStats.Add (doots[1]);
					playerStats.Add (doots[2]);
					playerStats.Add (doots[3]);
					playerStats.Add (kills[0]);
					playerStats.Add (kills[1]);
					playerStats.Add (kills[2]);
					playerStats.Add (kills[3]);
					playerStats.Add (smacks[0]);
					playerStats.Add (smacks[1]);
					playerStats.Add (smacks[2]);
					playerStats.Add (smacks[3]);

					musicPlayer.Stop();
					musicPlayer.clip = Resources.Load("Audio/GS2_Failure") as AudioClip;
					musicPlayer.loop = false;
					musicPlayer.volume = 1.0f;
					musicPlayer.Play();

					// The RPC also runs on the host, so the host plays the failure clip a second
					// time and its players get endGame twice, once here and once from the RPC.
					RpcEndGame();

					//Kill all enemies.
					List <GameObject> enemyList = new List <GameObject>();
					enemyList.AddRange(GameObject.FindGameObjectsWithTag("Enemy"));
					foreach(GameObject obj in enemyList) {
						obj.SendMessage("gameEnd");
					}

					List <GameObject> playerList = new List <GameObject>();
					playerList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
					foreach(GameObject player in playerList) {
						player.SendMessage ("endGame");
					}
				}
			}

			// The results screen shows after a pause of 480 units, about 8 seconds at 60 fps.
			// failTime then stays at or below zero, so this fires only once.
			if(failure && failTime > 0.0f) {
				failTime -= 1.0f * (Time.deltaTime * 60.0f);

				if(failTime <= 0.0f) {
					GameObject.Find("HUDControl").GetComponent<HUDControl>().startResults();
					// The host opens its own results directly. Clients copy playerStats into their
					// arrays first, inside the RPC.
					RpcResults();
				}
			}
			}

			//(CLIENTS) Client music and ambience following the wave state.
			if(!isServer)
			{
				//Decreasing the music volume
				//and moving in the waves for the next wave.
				if (isWave == false)
				{
					if (musicVol > 0.0f)
					{
						musicVol -= 0.01f * (Time.deltaTime * 60.0f);
					}
					else
					{
						musicPlayer.Stop();
					}
					if (windPlayer.volume < maxSfxVol)
					{
						windPlayer.volume += 0.01f;
					}
				}

				//Turning up the music volume
				//and progressing through the waves.
				if (isWave == true)
				{
					if (musicVol < maxVol)
					{
						musicVol += 0.01f * (Time.deltaTime * 60.0f);
					}
					if (windPlayer.volume > 0.0f)
					{
						windPlayer.volume -= 0.01f;
					}
					else
					{
						windPlayer.Stop();
					}
				}


				musicPlayer.volume = Mathf.Clamp(musicVol, 0.0f, maxVol);

			}
		}


	}

	/// <summary>
	/// Resets the round on each peer. The host destroys networked objects with
	/// NetworkServer.Destroy, respawns the nine graves and resets every counter to its starting
	/// value. A client only clears its local objects and restarts its music.
	/// </summary>
	public void restartGame() {
		if(isServer) {
			// Kill All Enemies
			List <GameObject> enemyList = new List <GameObject>();
			enemyList.AddRange(GameObject.FindGameObjectsWithTag("Enemy"));
			foreach(GameObject obj in enemyList) {
				NetworkServer.Destroy(obj);
			}

			List <GameObject> milkList = new List <GameObject>();
			milkList.AddRange(GameObject.FindGameObjectsWithTag("Milk"));
			foreach(GameObject obj in milkList) {
				Destroy(obj);
			}

			// Kill All Graves
			List <GameObject> graveList = new List <GameObject>();
			graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
			foreach(GameObject obj in graveList) {
				NetworkServer.Destroy(obj);
			}

			List <GameObject> rocketList = new List <GameObject>();
			rocketList.AddRange(GameObject.FindGameObjectsWithTag("Rocket"));
			foreach(GameObject obj in rocketList) {
				NetworkServer.Destroy(obj);
			}

			// Restart the game
			int i = 0;
			List <GameObject> playerList = new List <GameObject>();
			playerList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
			foreach(GameObject player in playerList) {
				// Each player gets its position in the find order as an index.
				player.GetComponent<PlayerControl>().gameRestart(i);
				i++;
			}

			// MAKE NEW GRAVES
			// Back-Left
			GameObject graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3( -10.0f, 0.09f, -9.92f), Quaternion.Euler (-90, 0, 0));
			// Graves are spawned through the server so clients receive them. Their epitaphs are
			// then written locally and again by RpcEpitaphs.
			NetworkServer.Spawn(graves);
			// Back-Middle
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3(  0.0f,  0.09f, -9.92f), Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Middle-Left
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3(-20.0f, 0.09f, 0.08f),      Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Middle-Middle 1
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3(-10.0f, 0.09f, -0.92f),     Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Middle-Middle 2
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3(0.0f,  0.09f, -0.92f),      Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Front-Left
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3(-20.0f, 0.09f, 9.92f),      Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Front-Middle
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3( -10.0f, 0.09f, 9.92f),     Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);
			// Front-Right
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3( 0.0f,  0.09f, 9.92f),      Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);

			// Back-Right
			graves = (GameObject)Instantiate (Resources.Load ("Prefabs/Graveyard_Grave"), new Vector3( -20.0f,  0.09f, -9.92f),  Quaternion.Euler (-90, 0, 0));
			NetworkServer.Spawn(graves);

			// Reset Game Controller Variables
			hooliganDelay = 800;
			hooliganTimer = 600.0f;
			enemyCount = 10;
			wave = 0;
			enemyQuota = 10;
			enemiesSpawned = 0;
			waveTimer = 0.0f;
			repeat = 2;
			repeatQuota = 2.0f;
			isWave = true;
			failure = false;
			failTime = 480.0f;
			// The epitaph RPC is sent here, before the host writes its own text below. Each peer
			// picks texts at random, so graves can show different epitaphs on different peers.
			RpcEpitaphs();
			doots[0] = 0;
			doots[1] = 0;
			doots[2] = 0;
			doots[3] = 0;
			kills[0] = 0;
			kills[1] = 0;
			kills[2] = 0;
			kills[3] = 0;
			smacks[0] = 0;
			smacks[1] = 0;
			smacks[2] = 0;
			smacks[3] = 0;
			wavesDone = 0;

			GameObject.Find("HUDControl").GetComponent<HUDControl>().resultsGroup.SetActive(false);

			List <GameObject> graveList2 = new List <GameObject>();
			graveList2.AddRange(GameObject.FindGameObjectsWithTag("Grave"));

			musicPlayer.volume = PlayerPrefs.GetFloat("MusicVolume");
			musicPlayer.clip = Resources.Load("Audio/GS2_GraveyardGroove") as AudioClip;
			musicPlayer.loop = true;

			//Start playing the prelim music.
			musicPlayer.Play();

			if(graveList2.Count > 0) {
				foreach(GameObject obj in graveList2) {
					int index = Mathf.RoundToInt(Random.Range (0.0f, epitaphs.Count - 0.6f));
					string greet = epitaphs[index].Replace('$', '\n');
					obj.GetComponentInChildren<TextMesh>().text = greet;
				}
			}
		}

		if(!isServer) {
			// Kill All Enemies
			List <GameObject> enemyList = new List <GameObject>();
			enemyList.AddRange(GameObject.FindGameObjectsWithTag("Enemy"));
			foreach(GameObject obj in enemyList) {
				Destroy(obj);
			}

			List <GameObject> milkList = new List <GameObject>();
			milkList.AddRange(GameObject.FindGameObjectsWithTag("Milk"));
			foreach(GameObject obj in milkList) {
				Destroy(obj);
			}

			// Kill All Graves
			List <GameObject> graveList = new List <GameObject>();
			graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
			foreach(GameObject obj in graveList) {
				Destroy(obj);
			}
			List <GameObject> rocketList = new List <GameObject>();
			rocketList.AddRange(GameObject.FindGameObjectsWithTag("Rocket"));
			foreach(GameObject obj in rocketList) {
				Destroy(obj);
			}

			int i = 0;
			// Restart the game for client.
			List <GameObject> playerList = new List <GameObject>();
			playerList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
			foreach(GameObject player in playerList) {
				player.GetComponent<PlayerControl>().gameRestart(i);
				i++;
			}

			musicPlayer.volume = PlayerPrefs.GetFloat("MusicVolume");
			musicPlayer.clip = Resources.Load("Audio/GS2_GraveyardGroove") as AudioClip;
			musicPlayer.loop = true;
			musicPlayer.Play();
		}
	}

	public void spawnHooligan() {
		// No more than 20 enemies exist at once. At the cap, the spawn is skipped and retried
		// after 30 units (half a second), and enemiesSpawned is not counted.
		if(GameObject.FindGameObjectsWithTag("Enemy").Length < 20) {
			enemiesSpawned += 1;

			//Clears each list before doing anything else, so that they don't
			//duplicate over an over again.
			spawnerList.Clear();
			spawnerList.AddRange(GameObject.FindGameObjectsWithTag("Spawner"));

			enemyList.Clear();
			// From wave 2 on there is a coin flip, because integer Random.Range(0, 2) returns 0 or
			// 1. On heads, the hyper and chubby types join the pool.
			if(wave >= 2)
			if(Random.Range (0, 2) >= 1)
			{
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Hyper") as GameObject);
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Chubby") as GameObject);
			}
			// Each tier adds a Basic entry alongside its new type, so Basic stays common as the
			// pool grows.
			if(wave < 2) {
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Basic") as GameObject);
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Basic") as GameObject);
			}
			if(wave >= 2) {
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Basic") as GameObject);
				enemyList.Add(Resources.Load("Prefabs/Enemy_Dad") as GameObject);
			}
			if(wave >= 4) {
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Basic") as GameObject);
				enemyList.Add(Resources.Load("Prefabs/Cop") as GameObject);
			}
			if(wave >= 6) {
				enemyList.Add(Resources.Load("Prefabs/Hooligan_Basic") as GameObject);
				enemyList.Add(Resources.Load("Prefabs/Soldier") as GameObject);
			}

			// The same rounding rule as the epitaphs keeps both indexes in range. At least one
			// Spawner-tagged object must exist.
			GameObject temp = Instantiate(enemyList[Mathf.RoundToInt(Random.Range (0, enemyList.Count - 0.6f))],
				spawnerList[Mathf.RoundToInt(Random.Range(0, spawnerList.Count - 0.6f))].transform.position,
				this.gameObject.transform.rotation
			) as GameObject;

			NetworkServer.Spawn(temp);
		} else { hooliganTimer = 30.0f; }
	}

	//The server tells all players that the wave has ended.
	//Sets all values accordingly.
	[ClientRpc]
	void RpcEndWave(int newWave)
	{
		isWave = false;
		wave = newWave;
		enemiesSpawned = 0;
		windPlayer.volume = 0.0f;
		windPlayer.Play();

		GameObject.Find("HUDControl").GetComponent<Animator>().Play ("HUD_WaveOver");
	}

	//Used to set the playerStats SyncList on the server into the
	//doots, kills and smacks arrays of the GameController.
	//This is only triggered once the game ends, so that the HUD
	//can then read from those values and populate the player results.
	[ClientRpc]
	void RpcResults()
	{
		// This relies on the host having filled all 12 playerStats entries before the RPC, in the
		// order described where they are added.
		doots[0] = playerStats[0];
		doots[1] = playerStats[1];
		doots[2] = playerStats[2];
		doots[3] = playerStats[3];
		kills[0] = playerStats[4];
		kills[1] = playerStats[5];
		kills[2] = playerStats[6];
		kills[3] = playerStats[7];
		smacks[0] = playerStats[8];
		smacks[1] = playerStats[9];
		smacks[2] = playerStats[10];
		smacks[3] = playerStats[11];
		GameObject.Find("HUDControl").GetComponent<HUDControl>().startResults();
	}

	[ClientRpc]
	void RpcEndGame()
	{
		//Tell all players to end the game.
		musicPlayer.Stop();
		musicPlayer.clip = Resources.Load("Audio/GS2_Failure") as AudioClip;
		musicPlayer.loop = false;
		musicPlayer.volume = 1.0f;
		musicPlayer.Play();

		List <GameObject> playerList = new List <GameObject>();
		playerList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
		foreach(GameObject player in playerList) {
			player.SendMessage ("endGame");
		}
	}

	[ClientRpc]
	void RpcStartWave() {
		musicPlayer.Play();
		isWave = true;
	}

	/// <summary>
	/// The host sends RpcStopServer so clients leave too, and then calls StopHost. Either way this
	/// peer then loads the lobby scene.
	/// </summary>
	public void disconnectFrom() {
		if(!isServer) {
			NetworkManager.singleton.StopClient();
		} else {
			RpcStopServer();
			NetworkManager.singleton.StopHost();
		}

		SceneManager.LoadScene("Scene_Lobby");
	}

	[ClientRpc]
	void RpcStopServer() {
		NetworkManager.singleton.StopClient();
		SceneManager.LoadScene("Scene_Lobby");
	}

	/// <summary>
	/// Rewrites the host's graves, then asks every client to write its own at random.
	/// </summary>
	public void writeStones() {

		List <GameObject> graveList = new List <GameObject>();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));

		if(graveList.Count > 0) {
			foreach(GameObject obj in graveList) {
				int index = Mathf.RoundToInt(Random.Range (0.0f, epitaphs.Count - 0.6f));
				string greet = epitaphs[index].Replace('$', '\n');
				obj.GetComponentInChildren<TextMesh>().text = greet;
			}
		}

		RpcEpitaphs();
	}

	[ClientRpc]
	void RpcEpitaphs() {

		List <GameObject> graveList = new List <GameObject>();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));

		if(graveList.Count > 0) {
			foreach(GameObject obj in graveList) {
				int index = Mathf.RoundToInt(Random.Range (0.0f, epitaphs.Count - 0.6f));
				string greet = epitaphs[index].Replace('$', '\n');
				obj.GetComponentInChildren<TextMesh>().text = greet;
			}
		}
	}
}
