/*
 * Tests player health, death, restart and calcium against the HUD in a solo game that spawns no
 * enemies of its own, so each test places its own enemies in front of the player at the origin.
 * Enemy puts a prefab on the +z axis turned toward the player. Tests then trigger punches by
 * message and read HUD fields either at once or after running frames.
 */
using UnityEngine;
using Xunit;

public class PlayerTests
{
    static PlayerControl SoloWithoutSpawns()
    {
        Game.Solo();
        // Setting isLobby back after Solo keeps the round from spawning enemies, so only the ones
        // a test places can punch.
        Game.Control.isLobby = true;
        return Game.Player;
    }

    // An enemy on the +z side facing the player at the origin (a grave stands on the -z side).
    static T Enemy<T>(string prefab, float z) where T : Component
    {
        var e = Game.Spawn<T>(prefab, new Vector3(0, 0, z));
        e.transform.rotation = Quaternion.Euler(0, 180, 0);
        return e;
    }

    [Fact]
    public void AdultPunchInReachTakesTenShownOnTheHudAndCopPunchTakesTwentyPastOtherEnemies()
    {
        SoloWithoutSpawns();
        var adult = Enemy<Adult_Control>("Enemy_Dad", 3.6f);
        adult.SendMessage("castPunch");
        Assert.Equal(100, Game.Hud.healthTo);
        // At z 3.6 the punch fell short, so healthTo stayed 100; from z 2 it lands for 10, and
        // after 15 frames the text reads 90.
        adult.transform.position = new Vector3(0, 0, 2);
        adult.SendMessage("castPunch");
        Game.Run(15);
        Assert.Equal("90", Game.Hud.healthText.text);
        // The adult now stands between the cop and the player.
        Enemy<Cop_Control>("Cop", 2.8f).SendMessage("castPunch");
        // The cop's punch passes the adult and takes 20: 90 - 20 = 70.
        Assert.Equal(70, Game.Hud.healthTo);
    }

    [Fact]
    public void PunchesToZeroKillThePlayerAndItsAdultStopsKickingThenRestartRevivesIt()
    {
        var player = SoloWithoutSpawns();
        var adult = Enemy<Adult_Control>("Enemy_Dad", 2);
        var anim = adult.GetComponent<Animator>();
        Game.Run(30);
        Assert.True(anim.GetBool("Kicking"));
        // Nine punches of 10 leave 10 health; the tenth brings it to 0 and kills.
        for (int i = 0; i < 9; i++) adult.SendMessage("castPunch");
        Assert.False(player.dead);
        adult.SendMessage("castPunch");
        Assert.True(player.dead);
        Game.Run(12);
        Assert.False(anim.GetBool("Kicking"));
        Assert.Equal("0", Game.Hud.healthText.text);
        Assert.Equal(0, Game.Hud.healthY);
        // The cop's ray reaches the dead player past the adult; the HUD's bob shows no hit.
        Enemy<Cop_Control>("Cop", 2).SendMessage("castPunch");
        Assert.Equal(0, Game.Hud.healthY);

        // The cursor is hidden and locked first so the checks show that endGame itself frees it.
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        player.SendMessage("endGame");
        Assert.True(player.menu);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        player.gameRestart(0);
        Assert.False(player.dead);
        Assert.False(player.menu);
        Assert.False(Cursor.visible);
        Assert.Equal(100, Game.Get<int>(player, "health"));
    }

    [Fact]
    public void GulpAndEndCrushOnTheHandShowCalciumOnTheHud()
    {
        SoloWithoutSpawns();
        var hand = GameObject.Find("Hand");
        hand.SendMessage("gulp");
        Game.Run(1);
        Assert.Equal("0", Game.Hud.calciumText.text);
        hand.SendMessage("endCrush");
        Game.Run(1);
        Assert.Equal("1", Game.Hud.calciumText.text);
    }
}
