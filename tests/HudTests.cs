/*
 * Checks the HUD in started games: counters set on the game controller, player damage, name
 * plates, the results screen and pausing, each read back from the HUD's texts and groups after
 * whole frames.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class HudTests
{
    [Fact]
    public void EnemyCountAndWaveTextsFollowTheRound()
    {
        Game.Solo();
        // Values are set directly; one frame later the texts show them.
        Game.Control.enemyCount = 7;
        Game.Control.wave = 3;
        Game.Run(1);
        Assert.Equal("7", Game.Hud.enemyCount.text);
        Assert.Equal("WAVE 3", Game.Hud.waveCount.text);
    }

    [Fact]
    public void ShownHealthEasesHalfwayTowardItsTargetEachFrameThenSettles()
    {
        Game.Solo();
        Game.Run(20);
        Assert.Equal("100", Game.Hud.healthText.text);
        // Shown health moves half the gap each frame and is rounded: 100 to 80, 70, 65, then 62.5
        // shows as 62, 61.25 and 60.625 as 61, and 60.3125 as 60.
        Game.Player.getPunched(40, 0);
        var shown = new List<string>();
        for (int i = 0; i < 9; i++) { Game.Run(1); shown.Add(Game.Hud.healthText.text); }
        Assert.Equal(new[] { "80", "70", "65", "62", "61", "61", "60", "60", "60" }, shown);
        Assert.Equal(0.6f, Game.Hud.healthFill.fillAmount);
    }

    [Fact]
    public void EachVisiblePlayerGetsANamePlateOnTheHud()
    {
        Game.Lobby();
        Game.Menu.nameBox.text = "Ann";
        Game.Menu.hostGame();
        // Bob starts at z -60 and gets no plate; moved to z 5, he gets one.
        var bob = Game.Spawn<PlayerControl>("Player", new Vector3(-10, 0, -60));
        bob.userName = "Bob";
        Game.Run(2);
        // labelList is private and read by reflection.
        var plates = Game.Get<List<GameObject>>(Game.Hud, "labelList");
        Assert.Equal(new[] { "Ann" }, plates.Select(p => p.GetComponent<Text>().text));
        Assert.Equal(Game.Hud.transform, plates[0].transform.parent);
        bob.transform.position = new Vector3(-10, 0, 5);
        Game.Run(2);
        plates = Game.Get<List<GameObject>>(Game.Hud, "labelList");
        Assert.Equal(new[] { "Ann", "Bob" }, plates.Select(p => p.GetComponent<Text>().text).OrderBy(n => n));
    }

    [Fact]
    public void ResultsShowWavesAndRowsThenRestartAfter900Frames()
    {
        Game.Solo();
        var gc = Game.Control;
        var hud = Game.Hud;
        gc.isLobby = true;
        gc.doots[0] = 4; gc.kills[0] = 5; gc.smacks[0] = 6;
        // Zero waves, one wave and several waves each give their own sentence.
        foreach (var (wave, text) in new[] { (0, "YOU WERE STOMPED."), (1, "YOU SURVIVED ONE WAVE!"), (3, "YOU SURVIVED 3 WAVES!") })
        {
            gc.wave = wave;
            hud.startResults();
            Assert.Equal(text, hud.wavesSurvived.text);
        }
        Assert.Equal(new[] { "Player", "4", "5", "6" }, new[] { hud.playerNames, hud.dootCounts, hud.killCounts, hud.slapCounts }.Select(r => r[0].text));
        // A grave removed by hand stays missing through 899 frames; on frame 900 the results
        // close, all nine graves return and the wave resets to 0.
        Object.Destroy(GameObject.FindGameObjectsWithTag("Grave")[0]);
        Game.Run(899);
        Assert.True(hud.results);
        Assert.Equal(8, Game.Count("Grave"));
        Game.Run(1);
        Assert.False(hud.results);
        Assert.False(hud.resultsGroup.activeSelf);
        Assert.Equal(9, Game.Count("Grave"));
        Assert.Equal(0, gc.wave);
    }

    [Fact]
    public void CancelPausesThePlayersAndPressingAgainOrTheResumeButtonResumes()
    {
        Game.Solo();
        Cursor.visible = false;
        Cursor.lockState = CursorLockMode.Locked;
        Engine.Press("Cancel");
        Game.Run(1);
        Assert.True(Game.Player.menu);
        Assert.True(Cursor.visible);
        Assert.Equal(CursorLockMode.None, Cursor.lockState);
        Assert.True(Game.Hud.pauseGroup.activeSelf);
        // resumeGame acts at once without a frame; a second Cancel press also resumes and relocks
        // the cursor.
        Game.Hud.resumeGame();
        Assert.False(Game.Player.menu);
        Assert.False(Game.Hud.pauseGroup.activeSelf);
        Engine.Press("Cancel");
        Game.Run(1);
        Assert.True(Game.Player.menu);
        Engine.Press("Cancel");
        Game.Run(1);
        Assert.False(Game.Player.menu);
        Assert.False(Cursor.visible);
        Assert.Equal(CursorLockMode.Locked, Cursor.lockState);
        Assert.False(Game.Hud.pauseGroup.activeSelf);
    }
}
