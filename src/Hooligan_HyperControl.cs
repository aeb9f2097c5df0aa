/*
 * Drives a networked grave-kicking enemy whose AI runs only on the server: it picks a random
 * object tagged "Grave", walks a NavMeshAgent to it, and kicks it, with periodic drink pauses.
 * Slaps, fast-moving enemies and explosions build up or force a stun that hands the body to
 * physics until it has spent enough time grounded. Death comes from falling below the world or
 * touching an "OOB" trigger while stunned, and clients receive these outcomes through ClientRpc
 * calls. Clients disable their agent each frame, so only the server moves the agent.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AI;

public class Hooligan_HyperControl : EnemyClass {

	//Private Variables
	private float stunTime;

	private int stun;

	private Rigidbody rigidBody;

	private Animator anim;

	private NavMeshAgent agent;

	private bool isWalking;

	private bool isKicking;

	private bool smacked;

	//Public Variables
	public GameObject graveTarg;

	public AudioSource stepPlayer;

	public GameObject skeleton;

	/// <summary>
	/// Frames left until the next drink pause; with 480 and one decrement per Update, a pause
	/// starts every 480 frames spent walking or kicking.
	/// </summary>
	private int slurpTime = 480;

	private bool victory;

	private Vector3 armaPos;

	private bool drink;

	private List<GameObject> graveList = new List<GameObject> ();

	private bool dead;
	//Functions and Methods

	// Use this for initialization
	void Start () {
		rigidBody = GetComponent<Rigidbody> ();
		anim = GetComponent<Animator> ();
		agent = GetComponent<NavMeshAgent> ();
		findTarget ();
		// Captured once so the per-frame jitter in Update always offsets from the rest pose
		// instead of drifting.
		armaPos = skeleton.transform.localPosition;
	}

	// Update is called once per frame
	void Update () {
		if (isServer) {
			//Checks if it is in the void
			if (transform.position.y < -4f && !dead) {
				Instantiate (Resources.Load ("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler (Vector3.zero));
				GameObject.Find ("GameControl").GetComponent<GameController> ().enemyCount -= 1;
				RpcDestroy ();
				Destroy (gameObject);
				// Destroy takes effect at the end of the frame, so this flag keeps the enemy count
				// from being decremented twice.
				dead = true;
			}
		}
		if (isServer) {
			//Checks to see if needs to go idle/walking
			if (!stunned && !victory && !drink) {
				if (agent.isStopped) {
					isWalking = false;
				}
				if (!agent.isStopped) {
					isWalking = true;
				}
				// drink stays true until endDrink is called, which also freezes this countdown
				// while the pause lasts.
				if (slurpTime > 0 && --slurpTime<=0) {
					drink = true;
					slurpTime = 480;
					anim.Play ("Hooligan_Drink", 0, 0);
					agent.isStopped = true;
					isWalking = false;
					isKicking = false;
				}
			}
			if (stunned && stunTime > 0) {
				RaycastHit hit;
				if (Physics.Raycast (transform.position + new Vector3 (0f, 0.2f, 0f), -Vector3.up, out hit, 2f, 1 << 10)) {
					// Recovery only counts down while a downward ray finds ground within 2 units;
					// at 60 fps each frame removes about 1, so 600 is roughly ten grounded
					// seconds.
					stunTime -= 1f * (Time.deltaTime * 60f);
					if (stunTime <= 0) {
						stun = 0;
						transform.rotation = Quaternion.Euler (Vector3.zero);
						agent.enabled = true;
						agent.isStopped = false;
						stunned = false;
						gameObject.layer = 9;
						rigidBody.freezeRotation = true;
						anim.Play ("Hooligan_Idle");
						isKicking = false;
						RpcEnableCol ();
						findTarget ();
						NavMeshHit nhit;
						if (agent.isStopped && NavMesh.SamplePosition (transform.position, out nhit, 8, 1)) {
							transform.position = nhit.position;
							agent.isStopped = false;
							findTarget ();
						}
					}
				}
			}
			if (agent.enabled && !graveTarg.Equals (null) && !smacked && !drink) {
				if ((transform.position - agent.destination).magnitude < 0.8f) {
					agent.isStopped = true;
					// Within 0.8 units of the destination it stops and turns halfway toward the
					// grave each frame.
					transform.rotation = Quaternion.Slerp (transform.rotation, Quaternion.LookRotation ((graveTarg.transform.position - transform.position).normalized), 0.5f);
					isKicking = true;
				} else {
					agent.isStopped = false;
				}
			}

			anim.SetBool ("Walking", isWalking);
			anim.SetBool ("Kicking", isKicking);
			anim.SetBool ("Stunned", stunned);
			// Unity's Equals(null) turns true once the targeted grave is destroyed, so a new grave
			// is chosen.
			if (graveTarg.Equals (null)) {
				findTarget ();
				isKicking = false;
			}
		} else {
			agent.enabled = false;
		}
		// Runs on server and clients alike, shaking the skeleton up to 0.1 units on each axis.
		skeleton.transform.localPosition = armaPos + new Vector3 (Random.Range (-0.1f, 0.1f), Random.Range (-0.1f, 0.1f), Random.Range (-0.1f, 0.1f));
	}

	public void getSlapped(Vector3 slapDir) {
		if (isServer) {
			if (!stunned) {
				// Each slap adds 60 while stun is below 140: 0, 60, 120, then 180, so the third
				// slap stuns in the same call.
				if (stun < 140) {
					stun += 60;
					//animation handling
					anim.Play ("Hooligan_Smacked");

					agent.isStopped=true;

				}
				if (stun >= 140) {
					agent.isStopped = true;
					agent.enabled = false;
					stunned = true;
					gameObject.layer = 13;
					rigidBody.freezeRotation = false;
					anim.Play ("Hooligan_Stun");
					stunTime = 600;
					RpcDisableCol ();
					rigidBody.AddForce (slapDir * 700);
				}
			}
			if (stunned) {
				rigidBody.AddForce (slapDir * 700);
			}
		}
	}

	public void findTarget() { // Sets a random grave as target;
		graveList.Clear ();
		graveList.AddRange(GameObject.FindGameObjectsWithTag ("Grave"));
		if (graveList.Count > 0) {
			// Rounding a value in 0 to Count-0.6 keeps the index within range; with 3 graves the
			// range is 0 to 2.4, giving 0, 1 or 2.
			graveTarg = graveList [Mathf.RoundToInt(Random.Range (0f, graveList.Count -0.6f))].gameObject;
			agent.destination = graveTarg.transform.position;
			agent.isStopped = false;
		}
	}

	public void getGrabbed () {
		if (isServer) {
			RpcDisableCol ();
		}
	}

	public void getThrown () {
	}

	public void stopSmack () {
		if (!stunned && isServer) {
			smacked = false;
			agent.isStopped = false;
		}
	}

	public void gameEnd () {
		victory = true;
		isWalking = false;
		agent.enabled = false;
		isKicking = false;
		anim.Play ("Hooligan_Victory", 0, 0);
		RpcVictory ();
	}

	void OnCollisionEnter(Collision col){
		if (col.gameObject.transform.tag == "Enemy" && !stunned && isServer) {
			// Being hit by another enemy moving faster than 4 stuns at once, setting stun to 300
			// without the slap build-up.
			if (col.gameObject.GetComponent<Rigidbody> ().velocity.magnitude > 4f) {
				Instantiate (Resources.Load ("Effects/Effect_Slap") as GameObject, col.contacts [0].point, Quaternion.Euler (Vector3.zero));
				AudioSource.PlayClipAtPoint (Resources.Load ("Audio/Snd_Punch") as AudioClip, transform.position);
				stun = 300;
				gameObject.layer = 13;
				agent.isStopped = true;
				agent.enabled = false;
				stunned = true;
				stunTime = 600;
				rigidBody.freezeRotation = false;
				anim.Play ("Hooligan_Stun");
				RpcDisableCol ();
				RpcSpawnSmack (col.contacts [0].point);
			}
		}
	}
	void OnTriggerStay(Collider col){
		if (col.transform.tag == "OOB" && isServer && stunned && !dead) {
			Instantiate (Resources.Load ("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler (Vector3.zero));
			GameObject.Find ("GameControl").GetComponent<GameController> ().enemyCount -= 1;
			// A thrownBy of -1 means no player gets the kill credit.
			if (thrownBy != -1) {
				GameObject.Find ("GameControl").GetComponent<GameController> ().kills [thrownBy]++;
			}
			RpcDestroy ();
			Destroy (gameObject);
			dead = true;
		}
	}

	void OnTriggerEnter (Collider col) {
		if (col.transform.tag == "Explosion" && isServer) {
			if (!stunned) {
				agent.isStopped = true;
				agent.enabled = false;
				stunned = true;
				gameObject.layer = 13;
				rigidBody.freezeRotation = false;
				anim.Play ("Hooligan_Stun");
				stunTime = 600;
				RpcDisableCol ();
			}
			// The offset is not normalized, so the push grows with distance from the explosion's
			// centre.
			rigidBody.AddForce ((transform.position - col.transform.gameObject.transform.position) * 1000f);
		}
	}

	void castKick() {
		if (isServer) {
			RaycastHit hit;
			if (Physics.Raycast (transform.position, transform.forward, out hit, 3f)) {
				if (hit.transform.gameObject.tag == "Grave") {
					// Values from 0.5 up to 1.4 round to 1, so about nine times in fourteen the
					// enemy retargets before the kick lands.
					if (Mathf.RoundToInt (Random.Range (0f, 1.4f)) == 1) {
						findTarget ();
					}
					hit.transform.gameObject.GetComponent<GraveControl> ().getKicked ();
					isKicking = false;
				}
			}
		}
	}

	public void stepSound() {
		stepPlayer.clip = Resources.Load ("Audio/Snd_EnemyStep") as AudioClip;
		stepPlayer.pitch = Random.Range (0.8f, 1.2f);
		stepPlayer.Play ();
	}

	[Command]
	void CmdGetSmacked(Vector3 slapDir) {
		// Same slap logic as getSlapped, but as a Command it runs on the server at a client's
		// request.
		if (!stunned) {
			if (stun < 140) {
				stun += 60;
				//animation handling
				anim.Play ("Hooligan_Smacked");

				agent.isStopped=true;
			}
			if (stun >= 140) {
				agent.isStopped = true;
				agent.enabled = false;
				gameObject.layer = 13;
				stunned = true;
				stunTime = 600;
				rigidBody.freezeRotation = false;
				anim.Play ("Hooligan_Stun");
				rigidBody.AddForce (slapDir * 700);
				RpcDisableCol ();
			}
		}
		if (stunned) {
			rigidBody.AddForce (slapDir * 700);
		}

	}

	[ClientRpc]
	void  RpcDestroy () {
		Instantiate (Resources.Load ("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler (Vector3.zero));
		Destroy (gameObject);		
	}

	[ClientRpc]
	void  RpcVictory () {
		anim.Play ("Hooligan_Victory", 0, 0);
	}

	[ClientRpc]
	void  RpcDisableCol () {
		gameObject.layer = 13;
	}

	[ClientRpc]
	void  RpcEnableCol () {
		rigidBody.detectCollisions = true;
		gameObject.layer = 9;
	}
	[ClientRpc]
	void RpcSpawnSmack (Vector3 pos) {
		Instantiate (Resources.Load ("Effects/Effect_Slap") as GameObject, pos, Quaternion.Euler (Vector3.zero));
		AudioSource.PlayClipAtPoint (Resources.Load ("Audio/Snd_Punch") as AudioClip, transform.position);
	}
	public void playSlurp () {
		// Shares stepPlayer with stepSound, so a slurp replaces any step sound that is playing.
		stepPlayer.clip = Resources.Load ("Audio/Snd_Slurp") as AudioClip;
		stepPlayer.Play();
	}
	public void endDrink () {
		drink = false;
	}
}
