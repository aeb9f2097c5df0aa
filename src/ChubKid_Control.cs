/*
 * Drives a networked enemy that walks toward random "Grave" objects, stops near them to kick, and
 * turns to flee toward a random "Spawner" once any "Player" comes within 7 units or it recovers
 * from a stun. Update runs the whole state machine only on the server, using the shared flags
 * saunter, surprise, flee and stunned and the frame counters saunterTime, surpriseTime and
 * stunTime; clients just disable their NavMeshAgent. Slaps, fast-moving enemies and explosions
 * switch it into a stun, where the agent is off and the rigidbody tumbles freely. ClientRpc
 * methods copy the effects, sounds and layer changes to clients. Each removal path lowers
 * GameController.enemyCount and is guarded by dead.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;


public class ChubKid_Control : EnemyClass {
	/// <summary>
	/// Set to 600 on each stun and lowered by deltaTime*60 only while grounded, so at 60 fps this
	/// is about ten seconds on the ground.
	/// </summary>
	float stunTime;
	/// <summary>
	/// Grows by 60 per slap; reaching 140 means a full stun, so the third slap stuns (0, 60, 120,
	/// then 180).
	/// </summary>
	int stun;
	Rigidbody rigidBody;
	Animator anim;
	UnityEngine.AI.NavMeshAgent agent;
	bool isWalking;
	bool isKicking;
	bool smacked;
	public GameObject graveTarg;
	public AudioSource stepPlayer;
	/// <summary>
	/// Shared scratch list, refilled by both findTarget and findFleeTarget.
	/// </summary>
	List<GameObject> graveList = new List<GameObject>();
	public bool flee;
	bool saunter;
	/// <summary>
	/// Counts down frames in the current walk or stand phase.
	/// </summary>
	int saunterTime = 120;
	public GameObject fleeTarg;
	bool surprise;
	int surpriseTime;
	/// <summary>
	/// Ensures at most one milk carton is dropped per enemy.
	/// </summary>
	bool dropMilk;
	bool victory;
	/// <summary>
	/// Destroy only takes effect at end of frame, so this stops enemyCount from being lowered
	/// twice.
	/// </summary>
	bool dead;

	void Start () {
		rigidBody = GetComponent <Rigidbody>();
		anim = GetComponent <Animator>();
		agent = GetComponent <UnityEngine.AI.NavMeshAgent>();
		findTarget();
	}

	void Update () {
		RaycastHit hit;
		if (isServer) {
			if (transform.position.y < -4 && !dead) {
				Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
				GameObject.Find ("GameControl").GetComponent <GameController>().enemyCount -= 1;
				RpcDestroy();
				Destroy(gameObject);
				dead = true;
			}
			if (flee) {
				if ((transform.position - agent.destination).magnitude < 1 && !dead) {
					dead = true;
					GameObject.Find ("GameControl").GetComponent <GameController>().enemyCount -= 1;
					RpcDestroy();
					Destroy(gameObject);
				}
			}
			if (!stunned && !surprise && !smacked && !victory) {
				if (!flee) {
					// Walk and stand phases alternate: ending a walk gives 60–119 frames of
					// standing, and ending a stand gives 120–239 frames of walking, since the
					// integer Random.Range excludes its max.
					if (saunter && !isKicking) {
						agent.isStopped = false;
						saunterTime -= 1;
						if (saunterTime <= 0) {
							saunterTime = 60+Random.Range(0,60);
							saunter = false;
						}
					}
	
					if (!saunter && !isKicking) {
						agent.isStopped = true;
						saunterTime -= 1;
						if (saunterTime <= 0) {
							saunterTime = 120+Random.Range(0,120);
							saunter = true;
						}
					}
				}
				if (agent.isStopped) {
					isWalking = false;
				}
				if (!agent.isStopped) {
					isWalking = true;
				}
			}
			// After 30 frames of surprise, the enemy switches to fleeing toward a spawner.
			if (surpriseTime > 0 && !stunned) {
				surpriseTime -= 1;
				if (surpriseTime <=0) {
					surprise = false;
					flee = true;
					agent.enabled = true;
					agent.isStopped = false;
					anim.Play("Hooligan_Flee",0,0);
					findFleeTarget();
				}
			}
			if (flee && !surprise) {
				agent.speed = 5;
			}
			if (stunned) {
				if (stunTime > 0) {
					// The stun timer only runs while a 2-unit downward ray hits layer mask 1024,
					// so an airborne enemy stays stunned.
					if (Physics.Raycast(transform.position+new Vector3(0,0.2f,0),-Vector3.up,out hit, 2, 1024)) {
						stunTime -= 1 * (Time.deltaTime * 60);
					}
					if (stunTime <= 0) {
						stun = 0;
						transform.rotation = Quaternion.Euler(Vector3.zero);
						agent.enabled = true;
						agent.isStopped = false;
						surprise = false;
						// Recovering from a stun always leads to fleeing, never back to wandering.
						flee = true;
						stunned = false;
						gameObject.layer = 9;
						rigidBody.freezeRotation = true;
						anim.Play("Hooligan_Idle");
						isKicking = false;
						findFleeTarget();
						RpcEnableCol();
						UnityEngine.AI.NavMeshHit navHit;
						if (agent.isStopped) {
							// Snaps the enemy back onto the NavMesh if it is within 8 units of it.
							if (UnityEngine.AI.NavMesh.SamplePosition(transform.position, out navHit, 8.0f, 1)) {
								transform.position = navHit.position;
								agent.isStopped = false;
								findFleeTarget();
							}
						}
					}
				}
			}
			if (agent.enabled) {
				if (!graveTarg.Equals(null)) {
					if (!smacked && saunter) {
						// Within 0.8 units of the grave destination during a walk phase, it stops,
						// turns halfway toward the grave each frame and plays the kick.
						if ((transform.position - agent.destination).magnitude < 0.8f) {
							agent.isStopped = true;
							transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((graveTarg.transform.position-transform.position).normalized),0.5f);
							isKicking = true;
						} else {
							agent.isStopped = false;
							isKicking = false;
						}
					}
				}
			}
			anim.SetBool("Walking", isWalking);
			anim.SetBool("Kicking", isKicking);
			anim.SetBool("Flee", flee);
			anim.SetBool("Stunned", stunned);
			// Each player within 7 units restarts the surprise; setting saunterTime to 9000 keeps
			// the walk cycle from resuming.
			if (!flee && !surprise && !stunned) {
				List<GameObject> players = new List<GameObject>();
				players.AddRange(GameObject.FindGameObjectsWithTag("Player"));
				foreach (GameObject player in players) {
					if ((transform.position - player.transform.position).magnitude < 7) {
						anim.Play("Hooligan_Surprised",0,0);
						Instantiate(Resources.Load("Effects/Effect_Notice") as GameObject, transform.position + transform.up * 2, Quaternion.Euler(Vector3.zero));
						AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Notice") as AudioClip, transform.position);
						saunter = false;
						saunterTime = 9000;
						RpcSurprise();
						isWalking = false;
						agent.isStopped = true;
						surpriseTime = 30;
						surprise = true;
					}
				}
			}
			// Picks a new grave once the current one is gone.
			if (graveTarg.Equals(null)) {
				findTarget();
				isKicking = false;
			}
		} else {
			agent.enabled = false;
		}
	}

	/// <summary>
	/// Server-only slap handling. On the slap that brings stun to 140 or more, both the stun block
	/// and the stunned block run, so the force of 700 is applied twice. Further slaps on a stunned
	/// enemy only push it.
	/// </summary>
	public void getSlapped(Vector3 slapDir) {
		if (isServer) {
			if (!stunned) {
				if (stun < 140) {
					stun += 60;
					anim.Play("Hooligan_Smacked");
					agent.isStopped = true;
				}
				if (stun >= 140) {
					if (!dropMilk) {
						dropMilk = true;
						Instantiate(Resources.Load("Prefabs/MilkCarton_Async") as GameObject, transform.position, Quaternion.Euler(-90,0,0));
						RpcMilk();
					}
					agent.isStopped = true;
					agent.enabled = false;
					stunned = true;
					gameObject.layer = 13;
					rigidBody.freezeRotation = false;
					anim.Play("Hooligan_Stun");
					stunTime = 600;
					rigidBody.AddForce(slapDir*700);
					RpcDisableCol();
				}
			}
			if (stunned) {
				rigidBody.AddForce(slapDir*700);
			}
		}
	}
	
	public void findTarget() {
		graveList.Clear();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
		if (graveList.Count > 0) {
			// With 3 graves, Random.Range(0, 2.4) rounds to 0, 1 or 2, so the index stays inside
			// the list. If no graves are found, the previous target is kept.
			graveTarg = graveList[Mathf.RoundToInt(Random.Range(0,graveList.Count-0.6f))].gameObject;
			agent.destination = graveTarg.transform.position;
			agent.isStopped = false;
		}
	}
	
	public void findFleeTarget() {
		graveList.Clear();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Spawner"));
		// Uses the same rounded index scheme as findTarget, here over "Spawner" objects.
		fleeTarg = graveList[Mathf.RoundToInt(Random.Range(0,graveList.Count-0.6f))].gameObject;
		agent.destination = fleeTarg.transform.position;
	}
	
	public void getGrabbed() {
		if (isServer) {
			// Only switches the layer to 13 on clients; the server's own layer is left as it was.
			RpcDisableCol();
		}
	}
	
	public void getThrown() {
	
	}
	
	public void stopSmack() {
		if (!stunned) {
			if (isServer) {
				smacked = false;
				agent.isStopped = false;
			}
		}
	}
	
	/// <summary>
	/// Setting victory stops the walk, stand and kick logic in Update; the agent is disabled and
	/// the victory animation plays on clients.
	/// </summary>
	public void gameEnd() {
		victory = true;
		isWalking = false;
		agent.enabled = false;
		isKicking = false;
		RpcVictory();
	}
	
	[ClientRpc]
	void RpcDestroy() {
		Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
		Destroy(gameObject);
	}
	
	[ClientRpc]
	void RpcVictory() {
		anim.Play("Hooligan_Victory",0,0);
	}
	
	void OnCollisionEnter(Collision col) {
		if (col.gameObject.transform.tag == "Enemy") {
			if (!stunned) {
				if (isServer) {
					// Hit by another enemy moving faster than 4 units per second, it is stunned at
					// once, with stun set to 300.
					if (col.gameObject.GetComponent <Rigidbody>().velocity.magnitude > 4) {
						if (!dropMilk) {
							dropMilk = true;
							Instantiate(Resources.Load("Prefabs/MilkCarton_Async") as GameObject, transform.position, Quaternion.Euler(-90,0,0));
							RpcMilk();
						}
						Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, col.contacts[0].point, Quaternion.Euler(Vector3.zero));
						AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
						stun = 300;
						gameObject.layer = 13;
						agent.isStopped = true;
						agent.enabled = false;
						stunned = true;
						stunTime = 600;
						rigidBody.freezeRotation = false;
						anim.Play("Hooligan_Stun");
						RpcDisableCol();
						RpcSpawnSmack(col.contacts[0].point);
					}
				}
			}
		}
	}
	
	[ClientRpc]
	void RpcDisableCol() {
		gameObject.layer = 13;
	}
	
	[ClientRpc]
	void RpcEnableCol() {
		rigidBody.detectCollisions = true;
		gameObject.layer = 9;
	}
	
	[ClientRpc]
	void RpcSurprise() {
		anim.Play("Hooligan_Surprised",0,0);
		Instantiate(Resources.Load("Effects/Effect_Notice") as GameObject, transform.position + transform.up * 2, Quaternion.Euler(Vector3.zero));
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Notice") as AudioClip, transform.position);
	}
	
	[ClientRpc]
	void RpcSpawnSmack(Vector3 pos) {
		Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, pos, Quaternion.Euler(Vector3.zero));
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
	}
	
	[ClientRpc]
	void RpcMilk() {
		// The server has already spawned its own carton, so a host does not spawn a second one.
		if (!isServer) {
			Instantiate(Resources.Load("Prefabs/MilkCarton_Async") as GameObject, transform.position, Quaternion.Euler(-90,0,0));
		}
	}
	
	void OnTriggerStay(Collider col) {
		// While stunned inside an "OOB" trigger, the enemy dies and the kill is credited to
		// thrownBy unless that is -1. An unstunned enemy there is forced into a 120-frame walk
		// phase.
		if (col.transform.tag == "OOB") {
			if (isServer) {
				if (stunned && !dead) {
					Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
					GameObject.Find ("GameControl").GetComponent <GameController>().enemyCount -= 1;
					if (thrownBy != -1) {
						GameObject.Find ("GameControl").GetComponent <GameController>().kills[thrownBy] ++;
					}
					RpcDestroy();
					Destroy(gameObject);
					dead = true;
				}
				if (!stunned) {
					saunterTime = 120;
					saunter = true;
				}
			}
		}
	}
	
	void OnTriggerEnter(Collider col) {
		if (col.transform.tag == "Explosion" && isServer) {
			if (!stunned) {
				agent.isStopped = true;
				agent.enabled = false;
				stunned = true;
				gameObject.layer = 13;
				rigidBody.freezeRotation = false;
				anim.Play("Hooligan_Stun");
				stunTime = 600;
				RpcDisableCol();
			}
			// The push vector is not normalized, so an enemy farther from the explosion centre is
			// pushed harder.
			rigidBody.AddForce((transform.position - col.transform.gameObject.transform.position)*1000);
		}
	}

	void castKick() {
		RaycastHit hit;
		// Casts a 3-unit ray forward and kicks the first object hit if it is tagged "Grave".
		if (isServer && Physics.Raycast(transform.position,transform.forward,out hit, 3)) {
			if (hit.transform.gameObject.tag == "Grave") {
				hit.transform.gameObject.GetComponent <GraveControl>().getKicked();
			}
		}
	}
	
	public void stepSound() {
		// Randomizes the pitch between 0.8 and 1.2 so repeated steps sound different.
		stepPlayer.pitch = Random.Range(0.8f, 1.2f);
		stepPlayer.Play();
	}
	
	[Command]
	void CmdGetSmacked(Vector3 slapDir) {
		if (!stunned) {
			if (stun < 140) {
				stun += 60;
				anim.Play("Hooligan_Smacked");
				agent.isStopped = true;
			}
			if (stun >= 140) {
				if (!dropMilk) {
					dropMilk = true;
					Instantiate(Resources.Load("Prefabs/MilkCarton_Async") as GameObject, transform.position, Quaternion.Euler(-90,0,0));
					RpcMilk();
				}
				agent.isStopped = true;
				agent.enabled = false;
				gameObject.layer = 13;
				stunned = true;
				stunTime = 600;
				rigidBody.freezeRotation = false;
				anim.Play("Hooligan_Stun");
				rigidBody.AddForce(slapDir*700);
				RpcDisableCol();
			}
		}
		if (stunned) {
			rigidBody.AddForce(slapDir*700);
		}
	}
	
}
