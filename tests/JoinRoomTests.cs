/*
 * Checks the room setup screen: the nickname as default room name, the sliders and Events toggle
 * feeding PartyGeneratorSingleton and their labels, creating a room with those settings, refused
 * creates, quitting, the chat channel buttons and the chat app id warning. Tests drive the widgets
 * by name through Play.Run and read PartyGeneratorSingleton and PhotonNetwork.CurrentRoom.
 */
using Photon.Pun;
using Xunit;

public class JoinRoomTests
{
    [Fact]
    public void SetupStartsFromTheNicknameAndFollowsTheWidgets()
    {
        Play.Open("Alice");
        Assert.Contains("input \"Alice\"", Play.Shown("Canvas/RoomName"));
        Assert.Equal("Alice", PartyGeneratorSingleton.Instance.roomName);
        // Defaults as (players, planets, special planets, population %, events): 2, 20, 2, 100 and
        // on.
        Assert.Equal((2, 20, 2, 100, true), Party());

        Play.Run("slide Players 3", "slide Planets 25", "slide TargetPlanets 4", "slide Population 150", "toggle Events off");
        Assert.Contains("\"Players : 3\"", Play.Shown("Canvas/PlayersText"));
        Assert.Contains("\"Planets : 25\"", Play.Shown("Canvas/PlanetsText"));
        Assert.Contains("\"Target planets : 4\"", Play.Shown("Canvas/TargetPlanetsText"));
        Assert.Contains("\"Population : 150 %\"", Play.Shown("Canvas/PopulationText"));
        Assert.Equal((3, 25, 4, 150, false), Party());

        // Players 9 is clamped to 5, and typing an empty room name after Duel leaves roomName at
        // Duel.
        Play.Run("slide Players 9", "type RoomName Duel", "type RoomName");
        Assert.Equal(5, PartyGeneratorSingleton.Instance.numberOfPlayers);
        Assert.Equal("Duel", PartyGeneratorSingleton.Instance.roomName);
    }

    [Fact]
    public void CreateRoomLoadsInGameWithTheSettings()
    {
        Play.Open("Alice");
        var output = Play.Run("slide Players 3", "slide Planets 25", "type RoomName Duel", "click Create");

        Assert.Contains("Room Duel successfully created.", output);
        Assert.Contains("Room Duel successfully joined! :D With Alice Nickname", output);
        Assert.Equal(3, PhotonNetwork.CurrentRoom.MaxPlayers);
        // The planet count travels in the room's custom properties under Planets.
        Assert.Equal(25, PhotonNetwork.CurrentRoom.CustomProperties["Planets"]);
        Assert.Equal(false, PhotonNetwork.CurrentRoom.CustomProperties["isParty"]);
        Assert.NotNull(Game.Find("WaitingPanel"));
        Assert.Equal(25, Play.Planets.Length);
    }

    [Fact]
    public void CreateRoomRefusesWithoutConnectionOrNameOrWhenTaken()
    {
        Play.Open("");
        Assert.Contains("Error: You have to specify a room name", Play.Run("click Create"));
        Assert.Null(PhotonNetwork.CurrentRoom);

        PhotonNetwork.Disconnect();
        Assert.Contains("You're not connected to the server!", Play.Run("type RoomName Solo", "click Create"));
        Assert.Null(PhotonNetwork.CurrentRoom);
        Assert.NotNull(Game.Find("Create"));

        Play.Open("Taken");
        // Taken is created, joined by Bob and left by the local player, so the second Create asks
        // for a name already in use; the message has no space before the name.
        Play.Run("click Create", "join Bob", "click Quit");
        Assert.Contains("Failed to create the roomTaken", Play.Run("click Create"));
        Assert.Null(PhotonNetwork.CurrentRoom);
    }

    [Fact]
    public void QuitEndsTheProgram()
    {
        Play.Open();
        Play.Run("click Quit");
        Assert.False(Game.Running);
    }

    [Fact]
    public void ChannelButtonsShowTheirChannel()
    {
        Play.Open();
        Play.Run("click general");
        Assert.Contains("text \"general\"", Play.Shown("Canvas/Chat/Channel"));
        Play.Run("click help");
        Assert.Contains("text \"help\"", Play.Shown("Canvas/Chat/Channel"));
    }

    [Fact]
    public void ChatAppIdWarningShowsUntilOneIsSet()
    {
        Play.Open();
        Assert.Contains("WARNING:", Play.Shown("Canvas/Chat/AppIdCheck/Description"));
        PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat = "an-app-id";
        Play.Run("wait 0.1");
        Assert.Contains("text \"\"", Play.Shown("Canvas/Chat/AppIdCheck/Description"));
        // A new Play.Open brings the warning back, so the app id set above does not last into the
        // next opening.
        Play.Open();
        Assert.Contains("WARNING:", Play.Shown("Canvas/Chat/AppIdCheck/Description"));
    }

    /// <summary>
    /// Reads the five party settings in the order of the tuples compared above.
    /// </summary>
    private static (int, int, int, int, bool) Party()
    {
        var party = PartyGeneratorSingleton.Instance;
        return (party.numberOfPlayers, party.numberOfPlanets, party.numberOfSpecialPlanets, party.population, party.events);
    }
}
