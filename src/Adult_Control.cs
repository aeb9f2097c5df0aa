/*
 * Server-simulated enemy that chases a randomly chosen "Player"-tagged object over the nav mesh,
 * kicks it when close, and can be knocked into a physics-driven stun. Update does all of the work
 * only on the server: death by falling, retargeting, walking and kicking flags, the stun countdown
 * and recovery, then it copies the flags into animator bools. Clients only disable their agent.
 * Slaps build up the stun value, while enemy collisions and explosions stun at once. Layer
 * changes, effects, victory and destruction reach clients through ClientRpcs.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections.Generic;

public class Adult_Control : EnemyClass
{
    /// <summary>
    /// Countdown measured in 60-per-second ticks. A stun sets it to 600, which is about ten seconds
    /// of grounded time.
    /// </summary>
    private float stunTime;
    /// <summary>
    /// Slap build-up. Each slap adds 60, and reaching 300 (five slaps from zero) causes a full
    /// stun. Recovery resets it to 0.
    /// </summary>
    private float stun;
    private Rigidbody rigidBody;
    private Animator anim;
    private UnityEngine.AI.NavMeshAgent agent;
    private bool isWalking;
    private bool isKicking;

    private bool smacked;
    /// <summary>
    /// Scratch list that findTarget clears and refills on every call.
    /// </summary>
    List<GameObject> graveList = new List<GameObject>();
    /// <summary>
    /// Compared with Equals(null), so a destroyed Unity object also counts as no target.
    /// </summary>
    public GameObject graveTarg;
    public AudioSource stepPlayer;

    /// <summary>
    /// Set by gameEnd. It stops the chase block in Update for good.
    /// </summary>
    private bool victory;

    /// <summary>
    /// Set by both death paths so a later check does not count this enemy's death again.
    /// </summary>
    bool dead;


    // Use this for initialization
    void Start()
    {
        rigidBody = GetComponent<Rigidbody>();
        anim = GetComponent<Animator>();
        agent = GetComponent<UnityEngine.AI.NavMeshAgent>();
        // Called after the agent is fetched, because findTarget writes the agent's destination.
        findTarget();
    }

    // Update is called once per frame
    void Update()
    {
        // Only the server runs the AI. On clients the agent is switched off, and position comes
        // from the network.
        if (isServer)
        {
            // Falling below y = -4 removes the enemy and lowers enemyCount, but unlike the OOB
            // path it gives no kill credit.
            if (transform.position.y < -4 && !dead)
            {
                dead = true;
                Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
                GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
                RpcDestroy();
                Destroy(gameObject);
            }

            // The current target has died or left, so pick a new one.
            if (graveTarg.Equals(null) || graveTarg.GetComponent<PlayerControl>().dead == true)
            {
                findTarget();
                isWalking = false;
                isKicking = false;
            }

            // Walking simply mirrors whether the agent is stopped. The destination is refreshed
            // every frame so the agent follows a moving target.
            if (!stunned && !victory)
            {
                if (agent.isStopped)
                {
                    isWalking = false;
                }
                if (!agent.isStopped)
                {
                    isWalking = true;
                }
                agent.destination = graveTarg.transform.position;
            }

            if (stunned)
            {
                RaycastHit hit;
                // The timer only runs while a 2-unit downward ray, cast from 0.2 above the pivot,
                // hits layer 10. Time spent airborne or sliding off the ground does not count.
                if (stunTime > 0 && Physics.Raycast(transform.position + new Vector3(0, 0.2f, 0), -Vector3.up, out hit, 2f, 1 << 10))
                {
                    // 60 × deltaTime removes one tick per 1/60 s. At 60 fps, 600 ticks last 600
                    // frames, about 10 s.
                    stunTime -= 1 * Time.deltaTime * 60;
                    if (stunTime <= 0)
                    {
                        stun = 0;
                        // Recovery undoes every stun change: upright rotation, agent back on,
                        // layer 9, rotation frozen, idle pose, and clients restored through
                        // RpcEnableCol.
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
                        UnityEngine.AI.NavMeshHit navhit;
                        if (agent.isStopped == true && UnityEngine.AI.NavMesh.SamplePosition(transform.position, out navhit, 8f, 1))
                        {
                            // If there is a nav mesh, move the object to an edge and reactivate the navmesh agent. 
                            transform.position = navhit.position;
                            agent.isStopped = false;
                            findTarget();
                        }
                    }
                }
            }

            if (agent.enabled == true && !graveTarg.Equals(null))
            {
                // The distance is measured to the agent's destination, which is the target's
                // position. Inside 1.6 units the enemy stops and kicks. Outside that range it
                // resumes walking.
                if ((transform.position - agent.destination).magnitude < 1.6f)
                {
                    agent.isStopped = true;
                    if (graveTarg.GetComponent<PlayerControl>().dead == false)
                    {
                        isKicking = true;
                        // Aim is flattened to the enemy's own height, so it only turns around the
                        // vertical axis. A factor of 0.5 closes half the remaining angle each
                        // frame.
                        transform.rotation = Quaternion.Slerp(transform.rotation, Quaternion.LookRotation((new Vector3(graveTarg.transform.position.x, transform.position.y, graveTarg.transform.position.z) - transform.position).normalized), 0.5f);
                    }
                    else
                    {
                        findTarget();
                        isKicking = false;
                        isWalking = false;

                    }
                }
                else
                {
                    agent.isStopped = false;
                    isKicking = false;
                }
            }


            // Flags are written to the animator every server frame, after all state changes above.
            anim.SetBool("Walking", isWalking);
            anim.SetBool("Kicking", isKicking);
            anim.SetBool("Stunned", stunned);
            if (graveTarg.Equals(null))
            {
                findTarget();
                isKicking = false;
            }
        }
        else
        {
            agent.enabled = false;
        }


    }

    /// <summary>
    /// Networked Command form of getSlapped with the same stun rules.
    /// </summary>
    [Command]
    void CmdGetSmacked(Vector3 slapDir)
    {
        if (!stunned)
        {
            // The threshold is 5 × 60 = 300. On the slap that lifts stun to 300, the second check
            // also passes in the same call, so the stun starts immediately.
            if (stun < 5 * 60)
            {
                stun += 60f;
                anim.Play("Hooligan_Smacked");
                agent.isStopped = true;
            }
            if (stun >= 5 * 60)
            {
                agent.isStopped = true;
                agent.enabled = false;
                stunned = true;
                stunTime = 10 * 60;
                rigidBody.freezeRotation = false;
                gameObject.layer = 13;
                anim.Play("Hooligan_Stun");
                rigidBody.AddForce(slapDir * 700);
                RpcDisableCol();
            }
        }
        // An enemy that is already stunned gets no more stun, only a push of 700 × slapDir.
        if (stunned)
        {
            rigidBody.AddForce(slapDir * 700);
        }
    }

    /// <summary>
    /// Each client plays its own death particles and removes its local copy.
    /// </summary>
    [ClientRpc]
    void RpcDestroy()
    {
        Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
        Destroy(gameObject);
    }

    /// <summary>
    /// Server-side entry for slaps. It does nothing on clients.
    /// </summary>
    public void getSlapped(Vector3 slapDir)
    {
        if (isServer)
        {
            if (!stunned)
            {
                if (stun < 5 * 60)
                {
                    stun += 60f;
                    anim.Play("Hooligan_Smacked");
                    agent.isStopped = true;
                }
                if (stun >= 5 * 60)
                {
                    agent.isStopped = true;
                    agent.enabled = false;
                    stunned = true;
                    stunTime = 10 * 60;
                    rigidBody.freezeRotation = false;
                    gameObject.layer = 13;
                    anim.Play("Hooligan_Stun");
                    rigidBody.AddForce(slapDir * 700);
                    RpcDisableCol();
                }
            }
            if (stunned)
            {
                rigidBody.AddForce(slapDir * 700);
            }
        }
    }

    /// <summary>
    /// Picks a random target from every "Player"-tagged object. With an empty list, the current
    /// target and destination stay unchanged.
    /// </summary>
    public void findTarget()
    {

        graveList.Clear();
        graveList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
        if (graveList.Count > 0)
        {
            // Rounding a value in [0, count - 0.6] keeps the index inside the list. For count 3,
            // the range 0..2.4 rounds to 0, 1 or 2. For count 1 it is always 0.
            graveTarg = graveList[Mathf.RoundToInt(Random.Range(0.0f, graveList.Count - 0.6f))].gameObject;
            agent.destination = graveTarg.transform.position;
            agent.isStopped = false;
        }
    }

    /// <summary>
    /// Ends the chase. The server plays idle, and clients get the victory animation through
    /// RpcVictory.
    /// </summary>
    public void gameEnd()
    {
        victory = true;
        isWalking = false;
        agent.enabled = false;
        isKicking = false;
        anim.Play("Hooligan_Idle", 0, 0);
        RpcVictory();
    }

    /// <summary>
    /// Being hit by another Enemy moving faster than 4 units/s stuns at once, setting stun straight
    /// to 300. No extra force is added.
    /// </summary>
    void OnCollisionEnter(Collision col)
    {
        if (col.gameObject.transform.tag == "Enemy" && !stunned && isServer)
        {
            if (col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 4)
            {
                Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, col.contacts[0].point, Quaternion.Euler(Vector3.zero));
                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
                stun = 5 * 60;
                agent.isStopped = true;
                agent.enabled = false;
                gameObject.layer = 13;
                stunned = true;
                stunTime = 10 * 60;
                rigidBody.freezeRotation = false;
                anim.Play("Hooligan_Stun");
                RpcDisableCol();
                RpcSpawnSmack(col.contacts[0].point);
            }
        }
    }

    /// <summary>
    /// Out-of-bounds triggers only kill a stunned enemy. Kill credit goes to kills[thrownBy] unless
    /// thrownBy is -1.
    /// </summary>
    void OnTriggerStay(Collider col)
    {
        if (col.transform.tag == "OOB" && isServer && stunned && !dead)
        {
            Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
            GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
            if (thrownBy != -1) { GameObject.Find("GameControl").GetComponent<GameController>().kills[thrownBy] += 1; }
            RpcDestroy();
            Destroy(gameObject);

            dead = true;
        }
    }

    public void getGrabbed()
    {

    }

    public void getThrown()
    {

    }

    /// <summary>
    /// An explosion stuns without changing the slap build-up. The push uses the unnormalised offset
    /// from the explosion, so a centre 2 units away pushes twice as hard as one 1 unit away.
    /// </summary>
    void OnTriggerEnter(Collider col)
    {
        if (col.transform.tag == "Explosion" && isServer)
        {
            if (!stunned)
            {
                agent.isStopped = true;
                agent.enabled = false;
                stunned = true;
                gameObject.layer = 13;
                rigidBody.freezeRotation = false;
                anim.Play("Hooligan_Stun");
                stunTime = 10 * 60;
                RpcDisableCol();
            }
            rigidBody.AddForce((transform.position - col.transform.gameObject.transform.position) * 1000);
        }
    }

    /// <summary>
    /// Ray of 2.5 units from one unit above the pivot. It only punches a player whose isLocalPlayer
    /// is true, so it only takes effect on the instance that owns that player.
    /// </summary>
    void castPunch()
    {
        Debug.DrawRay(transform.position + Vector3.up, transform.forward * 3);
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up, transform.forward, out hit, 2.5f) && hit.transform.gameObject.tag == "Player" && hit.transform.gameObject.GetComponent<PlayerControl>().isLocalPlayer)
        {
            hit.transform.gameObject.GetComponent<PlayerControl>().getPunched(10, 0);
        }
    }
    //RPC Calls
    [ClientRpc]
    void RpcDisableCol()
    {
        // Layer 13 is the stunned layer and layer 9 the normal one. These RPCs copy the server's
        // layer switch to clients.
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
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
    }

    [ClientRpc]
    void RpcVictory()
    {
        anim.Play("Hooligan_Victory", 0, 0);
    }

    /// <summary>
    /// Random pitch between 0.8 and 1.2 keeps repeated footsteps from sounding the same.
    /// </summary>
    public void stepSound()
    {
        stepPlayer.pitch = Random.Range(0.8f, 1.2f);
        stepPlayer.Play();
    }

    /// <summary>
    /// Lets the agent move again after a slap, unless a full stun is running. Server only.
    /// </summary>
    public void stopSmack()
    {
        if (!stunned && isServer)
        {
            smacked = false;
            agent.isStopped = false;
        }
    }
}
