using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class MatchTests : MatchTest
{
    [Fact]
    public void SpawnAndPlayerSetup()
    {
        LoadMatch(MatchTypes.DeathMatch);
        EngineHost.Step();
        PhotonPlayerController local = Local;
        Assert.False(PhotonNetwork.CurrentRoom.IsOpen);
        Assert.False(PhotonNetwork.CurrentRoom.IsVisible);
        Assert.Equal(Nick, local.name);
        Assert.Equal(Neutral, local.transform.position);
        Assert.Same(local, match._CurrentPlayer);
        PhotonPlayerController[] bots = Object.FindObjectsOfType<PhotonPlayerController>().Where(p => p._IsBot()).ToArray();
        Assert.Equal(4, bots.Length);
        Assert.All(bots, b => Assert.Equal(TeamTwo, b.transform.position));
        PlayerConfig config = local.GetComponent<PlayerConfig>();
        Assert.NotNull(config.Pet);
        Assert.Equal(Color.yellow, config.CharacterMaterial[0].color);
        Assert.Contains(Nick, stats._MatchStadistics.Keys);
    }
}
