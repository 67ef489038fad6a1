using UnityEngine;

/// <summary>
/// Something with a population that shots and collisions take from.
/// </summary>
public interface IDamageable
{
    int population { get; }

    Vector3 coor { get; }

    void takeDamage(string nameColor, int count);
}
