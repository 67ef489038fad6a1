/// <summary>
/// An object with an id. A plane carries the id of the planet it is launched from.
/// </summary>
public interface IIdeable
{
    int id { get; }
}
