/*
 * Tests starting and leaving a networked game from the lobby menu: a solo host, hosting under a
 * typed name, joining a typed address, and disconnecting from either side. Join fills the address
 * and name boxes and calls joinGame. One Engine.Frame after each menu call lets the scene and the
 * network start before the checks.
 */
using UnityEngine;
using UnityEngine.Networking;
using Xunit;

public class StartTests
{
    [Fact]
    public void SoloStartsAHostWhoseRoundSpawnsTheFirstEnemyAtASpawner()
    {
        Game.Solo();
        Assert.True(NetworkServer.active);
        Assert.True(Game.Player.isLocalPlayer);
        Assert.False(Game.Control.isLobby);
        Game.Run(598);
        // The first enemy appears on frame 599, at the position of a Spawner object.
        Assert.Equal(0, Game.Count("Enemy"));
        Game.Run(1);
        var enemy = GameObject.FindGameObjectsWithTag("Enemy")[0];
        Assert.Contains(GameObject.FindGameObjectsWithTag("Spawner"), s => (s.transform.position - enemy.transform.position).magnitude < 0.01f);
    }

    [Fact]
    public void HostGameSavesTheTypedNameAndThePlayerRegistersIt()
    {
        Game.Lobby();
        Game.Menu.nameBox.text = "Zed";
        Game.Menu.hostGame();
        Engine.Frame();
        Assert.Equal("Zed", PlayerPrefs.GetString("Username"));
        Assert.Equal("Zed", Game.Player.userName);
        Assert.Equal(new[] { "Zed" }, Game.Control.playerNames);
        Assert.Equal(1, Game.Control.playerCount);
    }

    [Fact]
    public void JoinGameStartsAClientAtTheTypedAddressThatCoopOffersAgain()
    {
        Game.Lobby();
        Join();
        // joinGame saves the address as LastIP, which playCoop writes back into the emptied box.
        Assert.Equal("gravehost", PlayerPrefs.GetString("LastIP"));
        Assert.Equal("gravehost", NetworkManager.singleton.networkAddress);
        Assert.False(NetworkServer.active);
        Assert.True(NetworkClient.active);
        Assert.False(Game.Player.isServer);
        Assert.True(Game.Player.isLocalPlayer);
        Assert.Equal("Bo", Game.Player.userName);
        Game.Menu.IPBox.text = "";
        Game.Menu.playCoop();
        Assert.Equal("gravehost", Game.Menu.IPBox.text);
    }

    [Fact]
    public void DisconnectStopsTheHostOrClientAndReloadsTheLobby()
    {
        Game.Solo();
        Game.Hud.disconnectFrom();
        Engine.Frame();
        // Disconnecting as a host and as a client both leave no players and return to the lobby.
        Assert.False(NetworkServer.active || NetworkClient.active);
        Assert.Equal(0, Game.Count("Player"));
        Assert.True(Game.Control.isLobby);
        Join();
        Game.Hud.disconnectFrom();
        Engine.Frame();
        Assert.False(NetworkClient.active);
        Assert.Equal(0, Game.Count("Player"));
        Assert.True(Game.Control.isLobby);
    }

    static void Join()
    {
        Game.Menu.IPBox.text = "gravehost";
        Game.Menu.nameBox.text = "Bo";
        Game.Menu.joinGame();
        Engine.Frame();
    }
}
