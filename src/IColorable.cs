/// <summary>
/// Gives the colour name of the player that owns an object, "Black" for nobody.
/// </summary>
public interface IColorable
{
    string getColor();
}
