/*
 * Drives a networked enemy that, on the server, chases a randomly chosen player with a
 * NavMeshAgent and kicks once it is close and facing the player. Slaps fill a stun meter, and a
 * full meter, a fast-moving enemy hitting it or an explosion knocks it over: the agent is switched
 * off, rotation is unfrozen and the layer becomes 13, so physics moves the body until a grounded
 * countdown ends. Falling below y -4, or touching an "OOB" trigger while stunned, destroys it on
 * the server and on clients and lowers the GameController enemyCount. Non-server copies only
 * disable their agent, and ClientRpc calls carry the layer changes, effects and animations to
 * clients.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.AI;

public class Cop_Control : EnemyClass {

    /// <summary>
    /// The player currently being chased, set by findTarget; the Equals(null) checks also catch a
    /// player object that has been destroyed.
    /// </summary>
    public GameObject graveTarg;
    public AudioSource stepPlayer;

    /// <summary>
    /// Countdown in 60 fps frames; a knockdown sets it to 600, about ten seconds.
    /// </summary>
    float stunTime;
    /// <summary>
    /// Slap meter, raised by 60 per slap; from 0 the ninth slap takes it from 480 to 540 and knocks
    /// the enemy over in that same call.
    /// </summary>
    int stun;

    Rigidbody rigidBody; //Our rigidbody :0

    List<GameObject> graveList = new List<GameObject>();

    bool victory;

    /// <summary>
    /// Keeps the death branches from running twice while Destroy is still pending, so enemyCount
    /// drops only once.
    /// </summary>
    bool dead;

    Animator anim;

    NavMeshAgent agent;

    bool isWalking;
    bool isKicking;

    bool smacked;

    // Use this for initialization
    void Start()
    {

        rigidBody = GetComponent<Rigidbody>();

        anim = GetComponent<Animator>();

        agent = GetComponent<NavMeshAgent>();

        // Must follow the agent lookup, because findTarget writes agent.destination.
        findTarget();

        Instantiate(Resources.Load("Prefabs/CopLights") as GameObject, transform.position, transform.rotation);
    }

    // Update is called once per frame
    void Update()
    {
        NavMeshHit closestHit;

        if (isServer)
        {
            // Falling off the level counts as a death even when the enemy is not stunned.
            if (transform.position.y < -4 && dead == false)
            {
                Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));

                GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;

                RpcDestroy();
                Destroy(gameObject);

                dead = true;

            }

            // A dead or departed target is swapped for a new random player before the chase step
            // below.
            if (graveTarg.Equals(null) || graveTarg.GetComponent<PlayerControl>().dead)
            {
                findTarget();
                isWalking = false;
                isKicking = false;
            }

            // The destination is refreshed every frame so the agent follows a player who is
            // moving.
            if (stunned == false && victory == false)
            {
                if (agent.isStopped == true)
                {
                    isWalking = false;
                }

                if (agent.isStopped == false)
                {
                    isWalking = true;
                }

                agent.destination = graveTarg.transform.position;


            }
            if (stunned == true)
            {
                RaycastHit hit;
                // The countdown only runs while a 3-unit downward ray from 1 unit up hits layer
                // 10, so a body in the air stays stunned; at 30 fps each frame subtracts 2.
                if (stunTime > 0 && Physics.Raycast(transform.position + new Vector3(0, 1, 0), -Vector3.up, out hit, 3f, 1 << 10))
                {
                    stunTime -= 1 * (Time.deltaTime * 60);
                    if (stunTime <= 0)
                    {
                        // Recovery undoes each knockdown change: meter cleared, upright rotation,
                        // agent and layer 9 restored, rotation frozen again and a new target
                        // chosen.
                        stun = 0;

                        transform.rotation = Quaternion.Euler(Vector3.zero);

                        agent.enabled = true;


                        gameObject.layer = 9;
                        agent.isStopped = false;

                        stunned = false;

                        rigidBody.freezeRotation = true; ;

                        anim.Play("Hooligan_Idle");

                        isKicking = false;

                        RpcEnableCol();

                        findTarget();

                        // If the agent is still stopped, the body is moved onto the nearest
                        // NavMesh point within 8 units (area mask 1) and sent after a target
                        // again.
                        if (agent.isStopped == true && NavMesh.SamplePosition(transform.position, out closestHit, 8, 1))
                        {
                            transform.position = closestHit.position;
                            agent.isStopped = false;
                            findTarget();
                        }

                    }
                }
            }
            if (agent.enabled == true && !graveTarg.Equals(null))
            {

                // Kick range: within 1.6 units of the destination and within 30 degrees of facing
                // it; a target 1.2 units away at 45 degrees sends control to the else branch.
                if ((transform.position - agent.destination).magnitude < 1.6f && Vector3.Angle((agent.destination - transform.position).normalized, transform.forward) < 30.0f)
                {
                    //stop dude, kick
                    agent.isStopped = true;

                    // While kicking, the enemy turns halfway toward the target each frame, with
                    // the height ignored.
                    if (graveTarg.GetComponent<PlayerControl>().dead == false)
                    {
                        isKicking = true;

                        //rotate towards target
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
                    // Movement is not resumed until the kick animation has finished, so a kick
                    // that has started is not cut off.
                    if (!anim.GetCurrentAnimatorStateInfo(0).IsName("Hooligan_Kick"))
                    {
                        agent.isStopped = false;
                    }
                    isKicking = false;
                }
            }
            // The animator bools are written from the flags worked out above on every server
            // frame.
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
            // Only the server steers, so client copies keep their agents off.
            agent.enabled = false;
        }
    }

    /// <summary>
    /// Server-side slap: a slap on an enemy that is not stunned raises the meter and briefly halts
    /// it. Once the enemy is stunned, slaps only push, and the knockdown slap itself gets the 700
    /// force at both the first and the second AddForce.
    /// </summary>
    public void getSlapped(Vector3 slapDir)
    {
        if (isServer)
        {
            if (stunned == false)
            {
                if (stun < 500)
                {
                    stun += 60;

                    anim.Play("Hooligan_Smacked");

                    agent.isStopped = true;
                }

                if (stun >= 500)
                {
                    agent.isStopped = true;
                    agent.enabled = false;

                    stunned = true;
                    stunTime = 60 * 10;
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


    }

    /// <summary>
    /// Picks a random object tagged "Player", dead or alive; with none found the old target stays.
    /// </summary>
    public void findTarget()
    {
        graveList.Clear();
        graveList.AddRange(GameObject.FindGameObjectsWithTag("Player"));
        if (graveList.Count > 0)
        {
            // Rounding a float from 0 to count-0.6 gives a valid index; with 3 players the range
            // is 0 to 2.4, giving 0, 1 or 2.
            graveTarg = graveList[Mathf.RoundToInt(Random.Range(0, graveList.Count - 0.6f))].gameObject;
            agent.destination = graveTarg.transform.position;
            agent.isStopped = false;

        }
    }

    /// <summary>
    /// Freezes the enemy in place for the end of the game; clients play the victory animation
    /// through RpcVictory.
    /// </summary>
    public void gameEnd()
    {
        victory = true;
        isWalking = false;
        agent.enabled = false;
        isKicking = false;
        anim.Play("Hooligan_Idle",0,0);

        RpcVictory();
        
    }
    /// <summary>
    /// Plays a footstep with pitch randomized between 0.8 and 1.2.
    /// </summary>
    public void stepSound()
    {
        stepPlayer.pitch = Random.Range(0.8f, 1.2f);
        stepPlayer.Play();
    }

    /// <summary>
    /// Lets a slapped, unstunned enemy move again; on clients it does nothing.
    /// </summary>
    public void stopSmack()
    {
        if (stunned==false && isServer)
        {
            smacked = false;
            agent.isStopped = false;
        }
    }

    void OnCollisionEnter(Collision col)
    {
        // Another enemy moving faster than 4 units per second knocks this one over and sets the
        // meter to 300.
        if (col.gameObject.transform.tag == "Enemy" && stunned == false && isServer)
        {
            if (col.gameObject.GetComponent<Rigidbody>().velocity.magnitude > 4)
            {

                Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, col.contacts[0].point, Quaternion.Euler(Vector3.zero));

                AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);


                stun = 300;

                agent.isStopped = true;
                agent.enabled = false;

                gameObject.layer = 13;

                stunned = true;
                stunTime = 60 * 10;
                rigidBody.freezeRotation = false;

                anim.Play("Hooligan_Stun");

                RpcDisableCol();

                RpcSpawnSmack(col.contacts[0].point);
            }
        }
    }

    void OnTriggerStay(Collider col)
    {
        // Being stunned is required, so only enemies that were knocked over die out of bounds;
        // thrownBy of -1 means no player gets a kill.
        if (col.transform.tag == "OOB" && isServer && stunned && !dead)
        {
            Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
            GameObject.Find("GameControl").GetComponent<GameController>().enemyCount -= 1;
            if (thrownBy != -1)
            {
                GameObject.Find("GameControl").GetComponent<GameController>().kills[thrownBy]++;
            }
            RpcDestroy();
            Destroy(gameObject);
            dead = true;
        }
    }

    void OnTriggerEnter(Collider col)
    {
        // The push uses the unnormalized offset from the explosion centre, so it grows with
        // distance: 2 units away gives a force of 2000.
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

                stunTime = 60 * 10;

                RpcDisableCol();
            }

            rigidBody.AddForce((transform.position - col.transform.gameObject.transform.position) * 1000);
        }
    }

    /// <summary>
    /// Casts 2.5 units forward from chest height on layer 12 and damages only the player owned by
    /// this machine, so each client applies the hit to its own player.
    /// </summary>
    void castPunch()
    {
        Debug.DrawRay(transform.position + Vector3.up, transform.forward*3);
        RaycastHit hit;
        if (Physics.Raycast(transform.position + Vector3.up , transform.forward, out hit, 2.5f, 1 << 12) && hit.transform.gameObject.tag == "Player" && hit.transform.gameObject.GetComponent<PlayerControl>().isLocalPlayer)
        {
            hit.transform.gameObject.GetComponent<PlayerControl>().getPunched(20, 1);
        }
    }

    /// <summary>
    /// Same slap logic as getSlapped, reached as a network Command and run on the server.
    /// </summary>
    [Command] void CmdGetSmacked(Vector3 slapDir)//has to be in all EnemyClass scripts >:C
    {
        if (stunned == false)
        {
            if (stun < 500)
            {
                stun += 60;

                anim.Play("Hooligan_Smacked");

                agent.isStopped = true;
            }

            if (stun >= 500)
            {
                agent.isStopped = true;
                agent.enabled = false;

                stunned = true;
              rigidBody.freezeRotation = false; ;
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

    /// <summary>
    /// Runs on clients so each removes its local copy with the same death particles.
    /// </summary>
    [ClientRpc]void RpcDestroy()
    {
        Instantiate(Resources.Load("Effects/Particles_Enemy_Death") as GameObject, transform.position, Quaternion.Euler(Vector3.zero));
        Destroy(gameObject);
    }
    public void getGrabbed()
    {

    }
    public void getThrown()
    {

    }

    /// <summary>
    /// Layer 13 marks the knocked-over state on clients, and layer 9 restores the normal one.
    /// </summary>
    [ClientRpc]void RpcDisableCol()
    {
        gameObject.layer = 13;
    }

    [ClientRpc]void RpcEnableCol()
    {
        gameObject.layer = 9;
    }

    [ClientRpc] void RpcSpawnSmack(Vector3 pos)
    {
        Instantiate(Resources.Load("Effects/Effect_Slap") as GameObject, pos, Quaternion.Euler(Vector3.zero));
        AudioSource.PlayClipAtPoint(Resources.Load("Audio/Snd_Punch") as AudioClip, transform.position);
    }

    /// <summary>
    /// Starts the victory animation from its first frame on every client.
    /// </summary>
    [ClientRpc] void RpcVictory()
    {
        anim.Play("Hooligan_Victory",0,0);
    }
    
}
