/*
 * Checks how a game ends for the player: the splash once one of the two sides has no coloured
 * planet left, the colour handed back to the room on quitting, the feedback smileys and the name
 * label. Tests start from Play.Open or Play.Started and change planets through their PV RPCs.
 */
using System.Linq;
using Photon.Pun;
using Xunit;

public class EndTests
{
    [Theory]
    [InlineData(false, "You've won :D !")]
    [InlineData(true, "Maybe another time :(")]
    public void SplashWhenOneSideHasNoPlanetLeft(bool mineLost, string splash)
    {
        Play.Started();
        Play.Run("wait 1");
        Assert.Null(Game.Find("SplashText(Clone)"));
        // Single needs that side to hold exactly one coloured planet: with mineLost it is the
        // local one, otherwise the only other coloured one.
        var lost = Play.Planets.Single(p => p.playerColor != "Black" && (p == Play.Mine) == mineLost);
        lost.PV.RPC("changeColor", RpcTarget.All, "Black");
        Play.Run("wait 1.1");
        Assert.Contains($"text \"{splash}\" {OptionsSingleton.Instance.color}", Play.Shown("PlayerManager/SplashText(Clone)"));
    }

    [Fact]
    public void LeavingGivesTheColourBack()
    {
        Play.Started();
        var room = PhotonNetwork.CurrentRoom;
        var color = OptionsSingleton.Instance.color;
        Play.Run("click Quit");
        // The room is read before Quit, as CurrentRoom is null afterwards; its planets property is
        // a space-separated colour list that gets the colour back.
        Assert.Contains(color, ((string)room.CustomProperties["planets"]).Split(' '));
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.Contains("Room Again successfully created.", Play.Run("type RoomName Again", "click Create"));

        room = PhotonNetwork.CurrentRoom;
        color = OptionsSingleton.Instance.color;
        Play.Run("quit");
        Assert.Contains(color, ((string)room.CustomProperties["planets"]).Split(' '));
    }

    [Fact]
    public void FeedbackShowsSmileys()
    {
        Play.Open();
        Assert.Contains("text \":D\" #00FF00", Play.Run("click Good", "show"));
        Assert.Contains("text \":(\" #FF0000", Play.Run("click Bad", "show"));
    }

    [Fact]
    public void PlayerNameLabelShowsTheName()
    {
        Play.Open("Alice");
        Assert.Contains("text \"Alice\"", Play.Shown("Canvas/PlayerName/Name"));
    }
}
