/// <summary>
/// An interface with no members; implementing it adds only the type.
/// </summary>
public interface IHealable
{
}
