/*
 * Drives each enemy prefab through its behaviour in a solo game: Spawn clones prefabs at chosen
 * points, Game.Run steps frames and SendMessage delivers trigger, collision and other calls by
 * hand. Assertions read animator bools and states, agents, tags and the controller's counters, and
 * the frame counts mark the exact frame a change must happen.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.AI;
using Xunit;

public class EnemyTests
{
    /// <summary>
    /// Every test starts here: a solo game, then the controller's isLobby flag set to true.
    /// </summary>
    static void Host()
    {
        Game.Solo();
        Game.Control.isLobby = true;
    }

    static Animator Anim(Component c) => c.GetComponent<Animator>();
    static bool Plays(Component c, string state) => Anim(c).GetCurrentAnimatorStateInfo(0).IsName(state);
    static NavMeshAgent Agent(Component c) => c.GetComponent<NavMeshAgent>();

    [Fact]
    public void BasicKicksAtItsGraveThirdSlapStunsItRecoversAfter600GroundedFramesAndCheersAtGameEnd()
    {
        Host();
        var h = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-10, 0, -5));
        Game.Run(2);
        Assert.True(Anim(h).GetBool("Walking"));
        Assert.False(Anim(h).GetBool("Kicking"));
        // After 402 frames the target is tagged Grave, the hooligan is kicking and stands within
        // 0.8 units of it.
        Game.Run(400);
        Assert.Equal("Grave", h.graveTarg.tag);
        Assert.True(Anim(h).GetBool("Kicking"));
        Assert.True((h.transform.position - h.graveTarg.transform.position).magnitude < 0.8f);

        // Two slaps leave it standing and the third stuns it.
        h.getSlapped(Vector3.forward);
        h.getSlapped(Vector3.forward);
        Assert.False(h.stunned);
        h.getSlapped(Vector3.forward);
        Assert.True(h.stunned);
        Assert.True(Plays(h, "Hooligan_Stun"));
        // The stun holds through 599 frames and ends on the 600th, back in the idle state.
        Game.Run(599);
        Assert.True(h.stunned);
        Game.Run(1);
        Assert.False(h.stunned);
        Assert.True(Plays(h, "Hooligan_Idle"));

        // Component.SendMessage goes to the whole game object, so any script there with gameEnd
        // receives it.
        h.SendMessage("gameEnd");
        Assert.True(Plays(h, "Hooligan_Victory"));
    }

    [Fact]
    public void BasicIsStunnedByExplosionsAndFastEnemiesAndDiesOutOfBoundsOrBelowTheMap()
    {
        Host();
        var a = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-10, 0, -40));
        var b = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-14, 0, -40));
        var c = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-18, 0, -40));
        Game.Run(1);
        var gc = Game.Control;
        // Read after the first frame; the checks below expect it to drop by one per hooligan
        // removed.
        int count = gc.enemyCount;
        var oob = GameObject.Find("OOB").GetComponent<BoxCollider>();

        // thrownBy is the index credited in kills: the removal below raises kills[2] to 1.
        a.thrownBy = 2;
        // While standing, a stay in the OOB trigger does not remove it; once an Explosion trigger
        // has stunned it, the same message removes it on the next frame.
        a.gameObject.SendMessage("OnTriggerStay", oob);
        Game.Run(1);
        Assert.False(a == null);
        var boom = new GameObject("Boom") { tag = "Explosion" }.AddComponent<BoxCollider>();
        a.gameObject.SendMessage("OnTriggerEnter", boom);
        Assert.True(a.stunned);
        Assert.True(Plays(a, "Hooligan_Stun"));
        a.gameObject.SendMessage("OnTriggerStay", oob);
        Game.Run(1);
        Assert.True(a == null);
        Assert.Equal(count - 1, gc.enemyCount);
        Assert.Equal(1, gc.kills[2]);

        var hit = new Collision { gameObject = c.gameObject, contacts = new[] { new ContactPoint { point = b.transform.position } } };
        // Another hooligan hitting at speed 4 leaves b standing while 4.1 stuns it, so the cutoff
        // lies between the two.
        c.GetComponent<Rigidbody>().velocity = new Vector3(4, 0, 0);
        b.gameObject.SendMessage("OnCollisionEnter", hit);
        Assert.False(b.stunned);
        c.GetComponent<Rigidbody>().velocity = new Vector3(4.1f, 0, 0);
        b.gameObject.SendMessage("OnCollisionEnter", hit);
        Assert.True(b.stunned);
        Assert.True(Plays(b, "Hooligan_Stun"));

        c.thrownBy = 1;
        // Dropping c to y = -5 removes it within a frame, yet kills[1] stays 0: falling below the
        // map credits no kill.
        c.transform.position = new Vector3(-18, -5, -40);
        Game.Run(1);
        Assert.True(c == null);
        Assert.Equal(count - 2, gc.enemyCount);
        Assert.Equal(0, gc.kills[1]);
    }

    [Fact]
    public void HyperStopsToDrinkAfter480WalkingFramesAndWalksOnAfterTheDrinkEnds()
    {
        Host();
        var h = Game.Spawn<Hooligan_HyperControl>("Hooligan_Hyper", new Vector3(-10, 0, 60));
        // 479 frames of walking; on the 480th the drink starts, walking stops and the agent is
        // stopped, and the position then holds for 60 frames.
        Game.Run(479);
        Assert.True(Anim(h).GetBool("Walking"));
        Assert.False(Plays(h, "Hooligan_Drink"));
        Game.Run(1);
        Assert.True(Plays(h, "Hooligan_Drink"));
        Assert.False(Anim(h).GetBool("Walking"));
        Assert.True(Agent(h).isStopped);
        var at = h.transform.position;
        Game.Run(60);
        Assert.Equal(at, h.transform.position);

        // endDrink is sent by hand; within two frames walking and the agent resume.
        h.SendMessage("endDrink");
        Game.Run(2);
        Assert.True(Anim(h).GetBool("Walking"));
        Assert.False(Agent(h).isStopped);
    }

    [Fact]
    public void ChubbyKidIsSurprisedByANearPlayerFleesToASpawnerAndLeavesAndDropsMilkOnlyOnce()
    {
        Host();
        // The kid at z 6.5 is surprised on the first frame while the one at (60, 0, 60) is not.
        var kid = Game.Spawn<ChubKid_Control>("Hooligan_Chubby", new Vector3(0, 0, 6.5f));
        var milky = Game.Spawn<ChubKid_Control>("Hooligan_Chubby", new Vector3(60, 0, 60));
        int count = Game.Control.enemyCount;
        Game.Run(1);
        Assert.True(Plays(kid, "Hooligan_Surprised"));
        Assert.False(Plays(milky, "Hooligan_Surprised"));
        // Three slaps stun it and leave exactly one Milk; after it recovers, three more stun it
        // again without a second Milk.
        for (int i = 0; i < 3; i++) milky.getSlapped(Vector3.forward);
        Assert.True(milky.stunned);
        Assert.Equal(1, Game.Count("Milk"));

        Game.Run(30);
        Assert.True(Anim(kid).GetBool("Flee"));
        Assert.Equal("Spawner", kid.fleeTarg.tag);
        var to = kid.fleeTarg.transform.position;
        var last = kid.transform.position;
        // Steps up to 500 frames until the kid is removed; last keeps its position from the frame
        // before, which must be within 1 unit of its spawner.
        for (int i = 0; i < 500 && kid != null; i++)
        {
            last = kid.transform.position;
            Game.Run(1);
        }
        Assert.True(kid == null);
        Assert.True((last - to).magnitude < 1);
        Assert.Equal(count - 1, Game.Control.enemyCount);

        Game.Run(600);
        Assert.False(milky.stunned);
        for (int i = 0; i < 3; i++) milky.getSlapped(Vector3.forward);
        Assert.True(milky.stunned);
        Assert.Equal(1, Game.Count("Milk"));
    }

    [Fact]
    public void AdultWalksToAPlayerAndTheFifthSlapStunsIt()
    {
        Host();
        var dad = Game.Spawn<Adult_Control>("Enemy_Dad", new Vector3(0, 0, 10));
        // Sixty frames bring the adult from z 10 to below z 7, walking toward the player object.
        Game.Run(60);
        Assert.Same(Game.Player.gameObject, dad.graveTarg);
        Assert.True(Anim(dad).GetBool("Walking"));
        Assert.True(dad.transform.position.z < 7);

        for (int i = 0; i < 4; i++) dad.getSlapped(Vector3.forward);
        Assert.False(dad.stunned);
        dad.getSlapped(Vector3.forward);
        Assert.True(dad.stunned);
        Assert.True(Plays(dad, "Hooligan_Stun"));
    }

    [Fact]
    public void CopDropsItsLightsAndTheNinthSlapStunsIt()
    {
        Host();
        var cop = Game.Spawn<Cop_Control>("Cop", new Vector3(0, 0, 20));
        // No lights right after the clone; they appear during the cop's first frame.
        Assert.Null(GameObject.Find("CopLights"));
        Game.Run(1);
        Assert.NotNull(GameObject.Find("CopLights").GetComponent<CopLight_Control>());

        // Eight slaps leave it standing; the ninth stuns it.
        for (int i = 0; i < 8; i++) cop.getSlapped(Vector3.forward);
        Assert.False(cop.stunned);
        cop.getSlapped(Vector3.forward);
        Assert.True(cop.stunned);
        Assert.True(Plays(cop, "Hooligan_Stun"));
    }

    [Fact]
    public void SoldierPatrolsSpawnPointsShootsAfter240WalkingFramesAndFiresARocket()
    {
        Host();
        var s = Game.Spawn<Soldier_Control>("Soldier", new Vector3(-10, 0, 0));
        // For 239 frames the soldier walks toward a SpawnPoint; on the 240th it is in the kick
        // state and its agent stops.
        Game.Run(239);
        Assert.Equal("SpawnPoint", s.graveTarg.tag);
        Assert.True(Anim(s).GetBool("Walking"));
        Assert.False(Anim(s).GetBool("Kicking"));
        Game.Run(1);
        Assert.True(Anim(s).GetBool("Kicking"));
        Assert.True(Plays(s, "Hooligan_Kick"));
        Assert.True(Agent(s).isStopped);

        Assert.Equal(0, Game.Count("Rocket"));
        // fireZook, sent by hand, adds one Rocket at once with no frame run.
        s.SendMessage("fireZook");
        Assert.Equal(1, Game.Count("Rocket"));
    }

    [Fact]
    public void AdultCopAndSoldierGetUpAfter600GroundedFramesFromSlapAndThrownEnemyStuns()
    {
        Host();
        // One adult, one cop and one soldier, 10 units apart on x, at the given z.
        EnemyClass[] Three(float z) => new EnemyClass[] {
            Game.Spawn<Adult_Control>("Enemy_Dad", new Vector3(-40, 0, z)),
            Game.Spawn<Cop_Control>("Cop", new Vector3(-30, 0, z)),
            Game.Spawn<Soldier_Control>("Soldier", new Vector3(-20, 0, z)) };
        var slapped = Three(-60);
        var struck = Three(-70);
        var thrown = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(20, 0, 60));
        Game.Run(1);
        thrown.GetComponent<Rigidbody>().velocity = new Vector3(5, 0, 0);
        var hit = new Collision { gameObject = thrown.gameObject, contacts = new[] { new ContactPoint() } };
        foreach (var e in slapped)
            for (int i = 0; i < 10; i++) e.gameObject.SendMessage("getSlapped", Vector3.forward);
        foreach (var e in struck) e.gameObject.SendMessage("OnCollisionEnter", hit);
        var all = slapped.Concat(struck).ToArray();
        Assert.All(all, e => Assert.True(e.stunned));
        // Whether stunned by slaps or by the thrown hooligan, all six recover on frame 600, not
        // 599, and return to idle.
        Game.Run(599);
        Assert.All(all, e => Assert.True(e.stunned));
        Game.Run(1);
        Assert.All(all, e => Assert.False(e.stunned));
        Assert.All(all, e => Assert.True(Plays(e, "Hooligan_Idle")));
    }
}
