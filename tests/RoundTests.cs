/*
 * Tests the round controller from start to finish: epitaphs on the graves, hooligan spawn timing
 * and its cap, the end of a wave and the start of the next, music fading, the loss of every grave
 * and a full restart. Most tests start a solo host and count frames with Game.Run, then read
 * controller fields such as enemyCount, hooliganDelay and enemiesSpawned. LobbyWithMusic lets
 * fading be measured from a volume of 1.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Networking;
using UnityEngine.SceneManagement;
using Xunit;

public class RoundTests
{
    // The lobby loaded again with a saved music volume of 1, so the round's Start reads maxVol 1.
    static void LobbyWithMusic()
    {
        Game.Lobby();
        PlayerPrefs.SetFloat("MusicVolume", 1);
        // The scene is reloaded so the round's Start reads the new volume, and the frame after
        // lets the load finish.
        SceneManager.LoadScene("Scene_Lobby");
        Engine.Frame();
    }

    [Fact]
    public void StartWritesAnEpitaphWithLineBreaksOnEveryGrave()
    {
        Game.Lobby();
        // Each '$' in an epitaph becomes a line break in the grave's text.
        var texts = Game.Control.epitaphs.Select(e => e.Replace('$', '\n')).ToList();
        var graves = GameObject.FindGameObjectsWithTag("Grave");
        Assert.Equal(9, graves.Length);
        foreach (var g in graves) Assert.Contains(g.GetComponentInChildren<TextMesh>().text, texts);
    }

    [Fact]
    public void EnemiesComeInBurstsOfThreeThenAfterHooliganDelay()
    {
        Game.Solo();
        // Trace: the first enemy comes at frame 599, the second at 604 and the third at 609. After
        // an 800-frame gap the fourth comes at 1409, so a burst is three enemies five frames
        // apart.
        Game.Run(599);
        Assert.Equal(1, Game.Count("Enemy"));
        Game.Run(4);
        Assert.Equal(1, Game.Count("Enemy"));
        Game.Run(1);
        Assert.Equal(2, Game.Count("Enemy"));
        Game.Run(5);
        Assert.Equal(3, Game.Count("Enemy"));
        Game.Run(799);
        Assert.Equal(3, Game.Count("Enemy"));
        Game.Run(1);
        Assert.Equal(4, Game.Count("Enemy"));
        Assert.Equal(4, Game.Control.enemiesSpawned);
    }

    [Fact]
    public void AtTwentyEnemiesSpawnHooliganSkipsUncountedAndRetriesAfter30Frames()
    {
        Game.Solo();
        // Twenty placed hooligans reach the cap before the round's first spawn at frame 599, so
        // that spawn adds no enemy and counts none.
        for (int i = 0; i < 20; i++) Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-10, 0, 60));
        Game.Run(599);
        Assert.Equal(20, Game.Count("Enemy"));
        Assert.Equal(0, Game.Control.enemiesSpawned);
        Game.Control.spawnHooligan();
        Assert.Equal(30f, Game.Control.hooliganTimer);
        Assert.Equal(0, Game.Control.enemiesSpawned);
        // Destroy takes effect at the end of the frame, so the count shows 19 during the 30-frame
        // wait, and the retry then spawns and counts the twentieth.
        Object.Destroy(GameObject.FindGameObjectsWithTag("Enemy")[0]);
        Game.Run(29);
        Assert.Equal(19, Game.Count("Enemy"));
        Game.Run(1);
        Assert.Equal(20, Game.Count("Enemy"));
        Assert.Equal(1, Game.Control.enemiesSpawned);
    }

    [Fact]
    public void OnlyBasicHooligansSpawnBelowWave2AndSoldiersJoinAtWave6()
    {
        Game.Lobby();
        var basic = new List<bool>();
        var soldier = new List<bool>();
        for (int i = 0; i < 400; i++)
        {
            Game.Control.wave = i < 200 ? 1 : 6;
            Game.Control.spawnHooligan();
            // Lobby mode spawns nothing of its own, so Single finds only the enemy just made, and
            // the frame after Destroy removes it before the next draw.
            var e = GameObject.FindGameObjectsWithTag("Enemy").Single();
            (i < 200 ? basic : soldier).Add(i < 200 ? e.GetComponent<Hooligan_Control>() != null : e.GetComponent<Soldier_Control>() != null);
            Object.Destroy(e);
            Engine.Frame();
        }
        Assert.All(basic, Assert.True);
        Assert.Contains(true, soldier);
    }

    [Fact]
    public void NoEnemiesLeftEndsTheWaveRepairsGravesFadesMusicAndStartsWave1After600Frames()
    {
        LobbyWithMusic();
        Game.Menu.playSolo();
        Engine.Frame();
        var gc = Game.Control;
        var grave = GameObject.FindGameObjectsWithTag("Grave")[0].GetComponent<GraveControl>();
        grave.getKicked();
        Assert.Equal(14, grave.hp);
        // Zeroing enemyCount ends wave 0 on the next frame, which also brings the kicked grave
        // from 14 back to 15 hp.
        gc.enemyCount = 0;
        Game.Run(1);
        Assert.Equal(15, grave.hp);
        Assert.True(Game.Hud.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("HUD_WaveOver"));
        Game.Run(50);
        Assert.InRange(gc.musicPlayer.volume, 0.45f, 0.55f);
        Assert.InRange(gc.windPlayer.volume, 0.45f, 0.55f);
        // Wave 1 begins 601 frames after the wave ends; against the restart values of 10 and 800,
        // enemyCount rises to 15 and hooliganDelay drops to 770.
        Game.Run(549);
        Assert.Equal(0, gc.wave);
        Game.Run(1);
        Assert.Equal(1, gc.wave);
        Assert.Equal(15, gc.enemyCount);
        Assert.Equal(770, gc.hooliganDelay);
    }

    [Fact]
    public void OnAClientMusicFadesOutAndWindInAfterTheWaveEnds()
    {
        LobbyWithMusic();
        Game.Menu.playCoop();
        Game.Menu.joinGame();
        Engine.Frame();
        Assert.False(NetworkServer.active);
        var gc = Game.Control;
        Assert.Equal(1f, gc.musicPlayer.volume);
        // A client learns that the wave ended only through RpcEndWave; 30 frames take music from 1
        // to about 0.7 and wind to about 0.3.
        gc.gameObject.SendMessage("RpcEndWave", 1);
        Game.Run(30);
        Assert.Equal(1, gc.wave);
        Assert.InRange(gc.musicPlayer.volume, 0.65f, 0.75f);
        Assert.InRange(gc.windPlayer.volume, 0.25f, 0.35f);
    }

    [Fact]
    public void LosingEveryGraveStoresStatsEndsTheGameAndOpensResultsAfter480Frames()
    {
        Game.Solo();
        var gc = Game.Control;
        // playerStats stores the doots, then the kills, then the smacks of the four players: 1-4,
        // 5-8 and 9-12.
        for (int i = 0; i < 4; i++) { gc.doots[i] = i + 1; gc.kills[i] = i + 5; gc.smacks[i] = i + 9; }
        var enemy = Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-10, 0, 40));
        foreach (var g in GameObject.FindGameObjectsWithTag("Grave")) Object.Destroy(g);
        Game.Run(2);
        Assert.Equal(Enumerable.Range(1, 12), gc.playerStats);
        Assert.True(Game.Player.menu);
        Assert.True(enemy.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).IsName("Hooligan_Victory"));
        // The results open on frame 481 after the loss, not on frame 480.
        Game.Run(478);
        Assert.False(Game.Hud.results);
        Game.Run(1);
        Assert.True(Game.Hud.results);
    }

    [Fact]
    public void RestartGameBringsBackNineGravesAndTheStartingRound()
    {
        Game.Solo();
        var gc = Game.Control;
        Game.Spawn<Hooligan_Control>("Hooligan_Basic", new Vector3(-10, 0, 40));
        foreach (var g in GameObject.FindGameObjectsWithTag("Grave")) Object.Destroy(g);
        Game.Run(2);
        gc.wave = 3; gc.enemyCount = 4; gc.hooliganDelay = 710; gc.enemyQuota = 25; gc.enemiesSpawned = 7;
        gc.restartGame();
        Game.Run(1);
        Assert.Equal(9, Game.Count("Grave"));
        Assert.Equal(0, Game.Count("Enemy"));
        Assert.False(Game.Player.menu);
        Assert.Equal((0, 10, 800, 10, 0), (gc.wave, gc.enemyCount, gc.hooliganDelay, gc.enemyQuota, gc.enemiesSpawned));
        Game.Run(598);
        Assert.Equal(0, Game.Count("Enemy"));
        Game.Run(1);
        Assert.Equal(1, Game.Count("Enemy"));
    }
}
