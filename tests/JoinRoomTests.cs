using System.Linq;
using Photon.Pun;
using Xunit;

public class JoinRoomTests
{
    [Fact]
    public void CreateRoomLoadsInGameWithTheSettings()
    {
        Play.Open("Alice");
        var output = Play.Run("slide Players 3", "slide Planets 25", "type RoomName Duel", "click Create");

        Assert.Contains("Room Duel successfully created.", output);
        Assert.Equal("Duel", PhotonNetwork.CurrentRoom.Name);
        Assert.Equal(3, PhotonNetwork.CurrentRoom.MaxPlayers);
        Assert.Equal(25, PhotonNetwork.CurrentRoom.CustomProperties["Planets"]);
        Assert.Equal(false, PhotonNetwork.CurrentRoom.CustomProperties["isParty"]);
        Assert.NotNull(Game.Find("WaitingPanel"));
        Assert.Equal(25, Play.Planets.Length);
    }
}
