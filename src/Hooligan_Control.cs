/*
 * Drives a networked enemy that walks a NavMeshAgent to a randomly chosen grave and kicks it,
 * while slaps, fast enemy collisions and explosions stun it into a loose physics body. The server
 * runs all movement, stun timing and death checks in Update, and mirrors state to clients through
 * SyncVars and ClientRpc calls; on clients the agent is switched off. Slaps build a stun counter.
 * Once stunned, the body sits on layer 13 until a 600-frame timer, counted only while grounded,
 * restores the agent and picks a new grave. Falling below y -4, or touching an OOB trigger while
 * stunned, removes it and lowers the controller's enemyCount.
 */
using UnityEngine;
using System.Collections.Generic;
using UnityEngine.Networking;
using UnityEngine.AI;

public class Hooligan_Control : EnemyClass {
	/// <summary>
	/// Frames of stun left, drained at 60 per second.
	/// </summary>
	float stunTime;
	/// <summary>
	/// Each slap adds 60 and reaching 140 stuns, so from zero the third slap stuns (60, 120, 180).
	/// </summary>
	int stun;
	Rigidbody rigidBody;
	Animator anim;
	NavMeshAgent agent;
	[SyncVar]
	bool isWalking;
	[SyncVar]
	bool isKicking;
	bool smacked;
	public GameObject graveTarg;
	List<GameObject> graveList = new List<GameObject>();
	public AudioSource stepPlayer;
	bool victory;
	bool dead;

	void Start () {
		rigidBody = GetComponent<Rigidbody>();
		anim = GetComponent<Animator>();
		agent = GetComponent<NavMeshAgent>();
		findTarget();
	}
	
	
	void Update () {
		RaycastHit hit;
		NavMeshHit nhit;

		if (isServer) // Server-only code.
		{
			// The dead flag stops this running again before Destroy takes effect at the end of the
			// frame.
			if (transform.position.y < -4 && !dead)
			{
				Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
				GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
				RpcDestroy();
				Destroy(this.gameObject);
				dead = true;
			}

			if (stunned == false && victory == false)
			{
				if (agent.isStopped == true){
					isWalking = false;}

				if (agent.isStopped == false){
					isWalking = true;}
			}

			// Stun only drains while a short downward ray hits layer 10 within 2 units, so an
			// airborne body stays stunned.
			if (stunned == true && stunTime > 0 && Physics.Raycast(transform.position + new Vector3(0,0.2f,0), -Vector3.up, out hit, 2, 1 << 10))
			{ 
				stunTime = stunTime - 1 * (Time.deltaTime * 60);
				if (stunTime <= 0)
				{
					stun = 0;
					transform.rotation = Quaternion.Euler(Vector3.zero);
					agent.enabled = true;
					agent.isStopped = false;
					stunned = false;
					gameObject.layer = 9;
					rigidBody.freezeRotation = true;
					anim.Play("Hooligan_Idle");
					isKicking = false;
					RpcEnableCol();
					findTarget();
					// Runs only if isStopped is still true after the resets above; it then snaps
					// the body to a navmesh point within 8 units and retargets.
					if (agent.isStopped == true)
					{
						if (NavMesh.SamplePosition(transform.position, out nhit, 8, 1))
		         		{
		         			transform.position = nhit.position;
		         			agent.isStopped = false;
		         			findTarget();
		         		}
					}
				}
			}

			// Equals(null) also treats a grave Unity has destroyed as missing.
			if (agent.enabled == true && !graveTarg.Equals(null) && !smacked)
			{
				// Within 0.8 units of the destination the agent halts, turns halfway toward the
				// grave each frame and switches to kicking.
				if (Vector3.Magnitude(transform.position - agent.destination) < 0.8f)
				{
					agent.isStopped = true;
					transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((graveTarg.transform.position - transform.position).normalized),0.5f);
					isKicking = true;

				}
				else {agent.isStopped = false;}
			}

			anim.SetBool("Walking", isWalking);
			anim.SetBool("Kicking", isKicking);
			anim.SetBool("Stunned", stunned);

			if (graveTarg.Equals(null))
			{
				findTarget();
				isKicking = false;
			}
		}
		else {agent.enabled = false;}
		

	}

	public void getSlapped(Vector3 slapDir)
	{
		if (isServer)
		{
			if (stunned == false) 
			{ 
				// Both checks run in one call, so the slap that lifts stun to 140 or more stuns at
				// once and pushes with slapDir*700 here and again below.
				if (stun < 140) 
				{
					stun = stun + 60;
					anim.Play("Hooligan_Smacked");
					agent.isStopped = true;		
				}
				if (stun >= 140) 
				{
					agent.isStopped = true;
					agent.enabled = false;
					stunned = true;
					gameObject.layer = 13;
					rigidBody.freezeRotation = false;
					anim.Play("Hooligan_Stun");
					stunTime = 600;
					RpcDisableCol();
					rigidBody.AddForce(slapDir * 700);
				}
			}
			
			if (stunned == true) { rigidBody.AddForce(slapDir * 700); }
		}

		
		
	}

	public void findTarget()
	{
		graveList.Clear();
		graveList.AddRange(GameObject.FindGameObjectsWithTag("Grave"));
		if (graveList.Count > 0)
		{
				// Rounding a float from 0 to Count-0.6 gives a valid index: with 3 graves, 0 to
				// 2.4 rounds to 0, 1 or 2. An empty list leaves the target unchanged.
				graveTarg = graveList[(Mathf.RoundToInt(Random.Range(0,graveList.Count-.6f)))].gameObject;
				agent.destination = graveTarg.transform.position;
				agent.isStopped = false;
		}
		
	}

	/// <summary>
	/// Only moves the body to layer 13 on clients; stun state is untouched.
	/// </summary>
	public void getGrabbed()
	{
		if (isServer)
		{
			RpcDisableCol();
		}
	}

	public void getThrown()
	{

	}

	
	public void stopSmack()
	{
		if (stunned == false && isServer)
		{
		smacked = false ;
		agent.isStopped = false ;
		}
	}

	/// <summary>
	/// Setting victory and disabling the agent keeps Update from resetting isWalking or resuming
	/// the kick.
	/// </summary>
	public void gameEnd()
	{
		victory = true;
		isWalking = false;
		agent.enabled = false;
		isKicking = false;
		anim.Play("Hooligan_Victory",0,0.0f);
		RpcVictory();
	}

	void OnCollisionEnter (Collision col)
	{
		// Another enemy hitting faster than 4 units per second stuns outright, setting stun to 300
		// and the 600-frame timer.
		if (col.gameObject.transform.tag == "Enemy" && stunned == false && isServer)
		{
			if (col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 4)
				{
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
	void OnTriggerStay (Collider col)
	{
		if (col.transform.tag == "OOB" && isServer && stunned == true && dead == false)
		{
			Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
			GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
			// With -1 no kill is credited; otherwise that index in kills goes up by one.
			if (thrownBy != -1) 
			{GameObject.Find("GameControl").GetComponent<GameController>().kills[thrownBy] += 1;}
			RpcDestroy();
			Destroy(this.gameObject);
			dead = true;
		}
	}

	void OnTriggerEnter (Collider col){
		if (col.transform.tag == "Explosion" && isServer)
		{
			if (stunned == false) 
			{
				agent.isStopped = true;
				agent.enabled = false;
				stunned = true;
				gameObject.layer = 13;
				rigidBody.freezeRotation = false;
				anim.Play("Hooligan_Stun");
				stunTime = 600;
				RpcDisableCol();
			}
			// The offset is not normalized, so force grows with distance from the explosion: 2
			// units away gives 2000.
			rigidBody.AddForce((transform.position - col.transform.gameObject.transform.position) * 1000);
		}
	}

	void castKick(){
		RaycastHit hit;
		// Kicks land only on a Grave-tagged object within 3 units straight ahead.
		if (isServer && Physics.Raycast(transform.position,transform.forward,out hit,3) && hit.transform.gameObject.tag == "Grave")
		{
			hit.transform.gameObject.GetComponent<GraveControl>().getKicked();
		}
	}
	public void stepSound(){
		// A random pitch between 0.8 and 1.2 varies each step.
		stepPlayer.pitch = Random.Range(0.8f, 1.2f);
		stepPlayer.Play();
	}

	//Networking ----------
	[Command]
	void CmdGetSmacked(Vector3 slapDir)
	{
		// Repeats getSlapped's stun logic on the server when a client sends it.
		if (stunned == false) 
			{ 
				if (stun < 140) 
				{
					stun = stun + 60;
					anim.Play("Hooligan_Smacked");
					agent.isStopped = true;		
				}
				if (stun >= 140) 
				{
					agent.isStopped = true;
					agent.enabled = false;
					gameObject.layer = 13;
					stunned = true;
					stunTime = 600;
					rigidBody.freezeRotation = false;
					anim.Play("Hooligan_Stun");
					rigidBody.AddForce(slapDir * 700);
					RpcDisableCol();
				}
			}
			
			if (stunned == true) { rigidBody.AddForce(slapDir * 700); }
	}
	[ClientRpc]
	void RpcDestroy()
	{
		Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
		Destroy(this.gameObject);
	}
	[ClientRpc]
	void RpcVictory()
	{
		anim.Play("Hooligan_Victory",0,0.0f);
	}
	[ClientRpc]
	void RpcDisableCol()
	{
		// Matches the layer the server sets on stun, so clients agree; RpcEnableCol restores layer
		// 9.
		this.gameObject.layer = 13;
	}
	[ClientRpc]
	void RpcEnableCol()
	{
		rigidBody.detectCollisions = true;
		this.gameObject.layer = 9;
	}
	[ClientRpc]
	void RpcSpawnSmack(Vector3 pos)
	{
		Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, pos, Quaternion.Euler(Vector3.zero));
		AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
	}
}
