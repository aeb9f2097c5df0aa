/*
 * Drives a networked enemy that walks to randomly chosen spawn points and, on a cooldown, stops to
 * face a random player and play its kick animation. It can be slapped, knocked down by fast-moving
 * enemies or explosions, and is removed if it falls below the map or touches an out-of-bounds
 * trigger while stunned. All decisions run on the server in Update and the physics callbacks.
 * Clients disable their NavMeshAgent and only receive Rpc calls that copy layer changes, effects,
 * sounds, destruction and the victory pose. Timers lose 60 units per second whatever the frame
 * rate, so 600 is about ten seconds.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;

public class Soldier_Control : EnemyClass
{
    /// <summary>
    /// Remaining knockdown time in frame units. It is set to 600 on any knockdown and only counts
    /// down while the body rests on ground.
    /// </summary>
    private float stunTime;
    /// <summary>
    /// Stun built up by slaps: 60 per slap, so a knockdown comes at 600, after ten slaps from zero.
    /// It is reset to 0 on recovery.
    /// </summary>
    private int stun;

    private Rigidbody rigidBody;
    private Animator anim;
    private UnityEngine.AI.NavMeshAgent agent;
    private bool isWalking;
    private bool isKicking;
    private bool smacked;
    public GameObject graveTarg;
    /// <summary>
    /// Scratch list that both findTarget (spawn points) and findShootTarget (players) clear and
    /// refill.
    /// </summary>
    private List<GameObject> graveList = new List<GameObject>();
    public AudioSource stepPlayer;
    /// <summary>
    /// Set by gameEnd. It blocks the movement branch in Update for the rest of the object's life.
    /// </summary>
    private bool victory;
    private GameObject shootTarg;
    public GameObject zookBarrel;
    private bool dead;
    /// <summary>
    /// Cooldown in frame units. It only drops while the agent is walking, so 240 means about four
    /// seconds of walking between attacks.
    /// </summary>
    private float fireCD = 240;
    // Use this for initialization
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();

        findTarget();
    }

    // Update is called once per frame
    void Update()
    {

        // For network authority. Only the server will have control, but the others will see and hear the result.

        if (isServer)
        {
            //Deletes hooligan if he falls off the map

            if (transform.position.y < -4 && !dead)
            {
                // The dead flag keeps enemyCount from dropping twice, because Destroy only takes
                // effect at the end of the frame.
                Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
                GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
                RpcDestroy();
                Destroy(gameObject);
                dead = true;
            }

            //Controls how the Hooligan will move. Makes sure he only moves if he can walk (not stunned).

            if (stunned == false && victory == false && isKicking == false)
            {
                if (agent.isStopped == true)
                {
                    isWalking = false;
                }
                if (agent.isStopped == false)
                {
                    isWalking = true;
                    // 1 * deltaTime * 60 takes about 60 per second off the cooldown, e.g. 240 runs
                    // out after about 4 seconds of walking.
                    fireCD -= 1 * (Time.deltaTime * 60); // Update fireCD
                }

                // Destroyed spawn points compare equal to null through Unity's Equals override, so
                // the destination is only refreshed while the target still exists.
                if (!graveTarg.Equals(null))
                    agent.destination = graveTarg.transform.position;
            }

            if (fireCD <= 0)
            {
                // Resets the cooldown before the attack starts, so the next attack needs another
                // full 240 units of walking.
                fireCD = 240;
                findShootTarget(); // Find a new player target

                isKicking = true; // start shooting
                anim.Play("Hooligan_Kick");
                // Stopping the agent sends the walking branch above to isWalking = false on the
                // next frame.
                agent.isStopped = true;
            }

            if (isKicking == true)
            {
                // A shoot target that has left is swapped for another player.
                if (shootTarg.Equals(null))
                    findShootTarget();
                // The target's height is replaced with this object's own, so the turn stays
                // horizontal. Slerping halfway each frame closes most of the gap within a few
                // frames.
                transform.rotation = Quaternion.Slerp(transform.rotation,Quaternion.LookRotation((new Vector3(shootTarg.transform.position.x,transform.position.y,shootTarg.transform.position.z) - transform.position).normalized),0.5f);
            }

            //Controls the Hooligan's unstun and makes sure he returns to moving after being unstunned
            
            if ( stunned == true)
            {
                RaycastHit hit;
                // Layer mask 1 << 10 only counts layer 10. The timer pauses while the body is
                // airborne or more than 2 units above such ground, so a thrown enemy stays stunned
                // until it lands.
                if (stunTime > 0 && Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -Vector3.up, out hit, 2.0f, 1 << 10))
                {
                    stunTime -= 1 * (Time.deltaTime * 60);

                    if (stunTime <= 0)
                    {
                        stun = 0;
                        // Rotation was unfrozen during the stun, so the body is stood upright
                        // before the agent takes over again.
                        transform.rotation = Quaternion.Euler(Vector3.zero);
                        agent.enabled = true;

                        gameObject.layer = 9;

                        agent.isStopped = false;
                        stunned = false;
                        rigidBody.freezeRotation = true;
                        anim.Play("Hooligan_Idle");
                        isKicking = false;
                        RpcEnableCol();
                        findTarget();

                        UnityEngine.AI.NavMeshHit checkWalk;

                        // If the agent still reports stopped after findTarget, the body is snapped
                        // to the nearest NavMesh point within 8 units (area mask 1), then the
                        // agent is restarted with a new target.
                        if (agent.isStopped == true)
                        {
                            if (UnityEngine.AI.NavMesh.SamplePosition(transform.position, out checkWalk, 8, 1))
                            {
                                transform.position = checkWalk.position;
                                agent.isStopped = false;
                                findTarget();
                            }
                        }
                    }
                }
            }

            //Picks a new target once the current one is reached

            if (agent.enabled == true)
            {
                if ( graveTarg.Equals(null) == false && isKicking == false)
                {
                    // Within 1.6 units of the destination, a new spawn point is picked. Otherwise
                    // the agent is kept moving.
                    if ((transform.position - agent.destination).magnitude < 1.6f)
                    {
                        findTarget();
                    }
                    else
                    {
                        agent.isStopped = false;
                        isKicking = false;
                    }
                }
            }

            //Control animations

            anim.SetBool("Walking", isWalking);
            anim.SetBool("Kicking", isKicking);
            anim.SetBool("Stunned", stunned);

            // Covers a spawn point destroyed while this enemy was heading to it. A fresh target is
            // chosen and any attack is cancelled.
            if (graveTarg.Equals(null))
            {
                findTarget();
                isKicking = false;
            }
        }
        else
            agent.enabled = false;
    }

    // What happens if the player slaps the Hooligan
    public void getSlapped(Vector3 slapDir)
    {
        // A slap received on a client does nothing here.
        if (isServer) // Locally control and display the slap outcome
        {
            if (stunned == false)
            {
                if (stun < 600)
                {
                    // Each slap adds 60, interrupts an attack and resets the cooldown to 120
                    // (about two seconds of walking). The tenth slap from zero reaches 600 and
                    // falls through into the knockdown below.
                    stun += 60;
                    anim.Play("Hooligan_Smacked");
                    agent.isStopped = true;
                    isKicking = false;
                    fireCD = 120;   //shoot sooner after getting smacked
                }

                if (stun >= 600)
                {
                    agent.isStopped = true;
                    agent.enabled = false;
                    stunned = true;
                    stunTime = 600;
                    rigidBody.freezeRotation = false;

                    gameObject.layer = 13;

                    anim.Play("Hooligan_Stun");
                    // On the slap that knocks it down, the stunned block after this also runs, so
                    // that slap pushes with 700 twice.
                    rigidBody.AddForce(slapDir * 700);

                    RpcDisableCol();
                }
            }
            if (stunned == true)
            {
                // Once stunned, every further slap only pushes the body, which is how it can be
                // knocked off the map.
                rigidBody.AddForce(slapDir * 700);
            }
        }
    }


    public void findTarget()
    {
        graveList.Clear();
        graveList.AddRange(GameObject.FindGameObjectsWithTag("SpawnPoint"));

        if (graveList.Count > 0)
        {
            // Random.Range(0, Count - 0.6) then rounding gives each index up to Count - 1, e.g.
            // Count 3 gives 0 to 2.4, which rounds to 0, 1 or 2.
            graveTarg = graveList[Mathf.RoundToInt(Random.Range(0.0f, graveList.Count - 0.6f))].gameObject;
            agent.destination = graveTarg.transform.position;
            agent.isStopped = false;
        }

    }

    public void findShootTarget()
    {
        graveList.Clear();
        graveList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
        // Uses the same rounding as findTarget, but over objects tagged Player.
        shootTarg = graveList[Mathf.RoundToInt(Random.Range(0.0f, graveList.Count - 0.6f))].gameObject;
    }
    // Victory pose on end of game
    public void gameEnd()
    {
        victory = true;
        isWalking = false;
        // Disabling the agent with victory set keeps Update from walking or starting attacks
        // again.
        agent.enabled = false;
        isKicking = false;
        anim.Play("Hooligan_Idle",0,0);
        RpcVictory();
    }

    // Play footstep sound
    public void stepSound()
    {
        stepPlayer.pitch = Random.Range(0.8f, 1.2f);
        stepPlayer.Play();
    }

    public void stopSmack()
    {
        // Skipped while stunned, so recovery in Update stays in charge of restarting the agent.
        if (stunned == false && isServer)
        {
            smacked = false;
            agent.isStopped = false;
        }
    }

    private void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.transform.tag == "Enemy" && stunned == false && isServer)
        {
            // Only another enemy moving faster than 4 units per second knocks this one down. It
            // sets stun to 300, halfway to the slap threshold.
            if (col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 4)
            {
                Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, col.contacts[0].point, Quaternion.Euler(Vector3.zero));
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);

                stun = 300;
                agent.isStopped = true;
                agent.enabled = false;
                gameObject.layer = 13;

                stunned = true;
                stunTime = 600;
                rigidBody.freezeRotation = false;
                anim.Play("Hooligan_Stun");

                RpcDisableCol();
                RpcSpawnSmack(col.contacts[0].point);
            }
        }
    }

    private void OnTriggerStay(Collider col)
    {
        if (col.transform.tag == "OOB" && isServer)
        {
            // The cooldown is held at 240 while inside the trigger, so no attack starts there.
            fireCD = 240;
            // Only a stunned enemy dies here. If thrownBy is not -1, it indexes the player whose
            // kill count goes up.
            if (stunned && !dead)
            {
                Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
                GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
                if (thrownBy != -1)
                {
                    GameObject.Find("GameControl").GetComponent<GameController>().kills[thrownBy] += 1;
                }
                RpcDestroy();
                Destroy(gameObject);
                dead = true;
            }
        }
    }

    private void OnTriggerEnter(Collider col)
    {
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
            // The push points away from the explosion and grows with distance from its centre. It
            // is applied even if the enemy was already stunned.
            rigidBody.AddForce((transform.position - col.transform.gameObject.transform.position)* 1000);
        }
    }

    void castPunch()
    {
        Debug.DrawRay(transform.position + Vector3.up, transform.forward * 3);
        RaycastHit hit;

        // Casts 2.5 units forward from 1 unit up. Damage is only applied when the hit player is
        // this machine's local player.
        if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, 2.5f))
        {
            if (hit.transform.gameObject.tag == "Player" && hit.transform.gameObject.GetComponent<PlayerControl>().isLocalPlayer)
            {
                hit.transform.gameObject.GetComponent<PlayerControl>().getPunched(10, 0);
            }
        }
    }

    public void fireZook()
    {
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_RocketLaunch") as AudioClip, transform.position,2f);
        // The rocket is aimed from the barrel straight at shootTarg's position when fired.
        GameObject rocket = Instantiate(Resources.Load("Prefabs/Rocket") as GameObject, zookBarrel.transform.position, Quaternion.LookRotation((shootTarg.transform.position - zookBarrel.transform.position).normalized));
        Instantiate(Resources.Load("Effects/Particles_Rocket_Fire") as GameObject, zookBarrel.transform.position,zookBarrel.transform.rotation);

        // Only the rocket object is spawned on the network. Sound and muzzle particles are local,
        // so RpcFire repeats them on clients.
        NetworkServer.Spawn(rocket); // Spawn the rocket across the network to everyone

        RpcFire();
    }

    // Cut off kick on end of game
    public void stopZook()
    {
        isKicking = false;
    }

    [ClientRpc]
    void RpcFire()
    {
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_RocketLaunch") as AudioClip, transform.position, 2f);
        Instantiate(Resources.Load("Effects/Particles_Rocket_Fire") as GameObject, zookBarrel.transform.position, zookBarrel.transform.rotation);
    }

    /// <summary>
    /// Runs on the server with the same stun build-up as getSlapped, but leaves isKicking and
    /// fireCD unchanged.
    /// </summary>
    [Command]
    void CmdGetSmacked(Vector3 slapDir)
    {
        print("Receive Smack");
        if (stunned == false)
        {
            if (stun < 600)
            {
                stun += 60;
                anim.Play("Hooligan_Smacked");
                agent.isStopped = true;
            }

            if (stun >= 600)
            {
                agent.isStopped = true;
                agent.enabled = false;
                stunned = true;
                stunTime = 600;
                rigidBody.freezeRotation = false;

                gameObject.layer = 13;

                anim.Play("Hooligan_Stun");
                rigidBody.AddForce(slapDir * 700);

                RpcDisableCol();
            }
        }
        if (stunned == true)
        {
            rigidBody.AddForce(slapDir * 700);
        }
    }

    [ClientRpc]
    void RpcDestroy()
    {
        // Each client plays the death particles and removes its own copy.
        Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
        Destroy(gameObject);
    }

    public void getGrabbed()
    {
    }

    public void getThrown()
    {
    }

    [ClientRpc]
    void RpcDisableCol()
    {
        // Keeps the client's layer in step with the server's 13 during a stun. RpcEnableCol
        // restores 9.
        gameObject.layer = 13;
    }

    [ClientRpc]
    void RpcEnableCol()
    {
        gameObject.layer = 9;
    }

    [ClientRpc]
    void RpcSpawnSmack(Vector3 pos)
    {
        Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, pos, Quaternion.Euler(Vector3.zero));
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position); // Networked AudioSource.PlayClipAtPoint
    }

	[ClientRpc]
	void RpcVictory()
	{
		// Restarts the victory clip from time 0 on layer 0, as gameEnd does on the server.
		anim.Play("Hooligan_Victory", 0, 0);
	}
}
