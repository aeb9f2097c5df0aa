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
        Assert.Equal(0, Game.Count("Enemy"));
        Game.Run(1);
        var enemy = GameObject.FindGameObjectsWithTag("Enemy")[0];
        Assert.Contains(GameObject.FindGameObjectsWithTag("Spawner"), s => (s.transform.position - enemy.transform.position).magnitude < 0.01f);
    }
}
