/// <summary>
/// The local player's options: the colour taken in the room, and the nickname.
/// </summary>
public class OptionsSingleton
{
    public static OptionsSingleton Instance { get; } = new OptionsSingleton();

    public string color;
    public string nickName;
}
