/// <summary>
/// The settings of the party to create, set in JoinRoom and read when the room and its terrain are made.
/// </summary>
public class PartyGeneratorSingleton
{
    public static PartyGeneratorSingleton Instance { get; } = new PartyGeneratorSingleton();

    public string roomName;
    public int numberOfPlayers;
    public int numberOfPlanets;
    public int numberOfSpecialPlanets;
    public int population;
    public bool events;
}
