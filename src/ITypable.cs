/// <summary>
/// Says what an object is: "Planet", "Plane" or "Meteorite".
/// </summary>
public interface ITypable
{
    string type { get; }
}
