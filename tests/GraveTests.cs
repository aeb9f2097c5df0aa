/*
 * Tests a grave placed apart from the lobby's nine against a basic hooligan whose kicks are sent
 * by hand as castKick messages.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.Networking;
using Xunit;

public class GraveTests
{
    // A grave away from the lobby's nine and a standing basic hooligan z units in front of it.
    static (GraveControl, Hooligan_Control) Setup(float z)
    {
        Game.Lobby();
        NetworkServer.active = true;
        var kicker = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(50, 0, -z));
        // With the agent off the hooligan stays exactly where it was placed.
        kicker.GetComponent<NavMeshAgent>().enabled = false;
        return (Game.Spawn<GraveControl>("Graveyard_Grave", new Vector3(50, 0, 0)), kicker);
    }

    static void Kick(Component kicker, int n)
    {
        for (int i = 0; i < n; i++) kicker.SendMessage("castKick");
    }

    [Fact]
    public void FifteenKicksFromWithinThreeUnitsBreakTheGrave()
    {
        var (grave, kicker) = Setup(3.3f);
        // At 3.3 units the kick misses, so hp stays 15; from 2.9 units each kick counts.
        Kick(kicker, 1);
        Assert.Equal(15, grave.hp);
        kicker.transform.position = new Vector3(50, 0, -2.9f);
        Kick(kicker, 14);
        Game.Run(1);
        Assert.Equal(10, Game.Count("Grave"));
        // The fifteenth counted kick breaks it, yet the grave stays until the next frame, when the
        // count falls from ten to nine.
        Kick(kicker, 1);
        Assert.Equal(10, Game.Count("Grave"));
        Game.Run(1);
        Assert.Equal(9, Game.Count("Grave"));
        Assert.True(grave == null);
    }

    [Fact]
    public void KickedGraveWigglesBackToItsScaleAndRepairRestoresItsHp()
    {
        var (grave, kicker) = Setup(2);
        var scale = grave.transform.localScale = new Vector3(2, 3, 4);
        Game.Run(1);
        // Five kicks cost five hp, 15 to 10; the wobble changes the set scale and restores it
        // exactly after 20 frames.
        Kick(kicker, 5);
        Game.Run(1);
        Assert.NotEqual(scale, grave.transform.localScale);
        Game.Run(19);
        Assert.Equal(scale, grave.transform.localScale);
        Assert.Equal(10, grave.hp);
        grave.repairGrave();
        Assert.Equal(15, grave.hp);
    }
}
