/*
 * Checks the meteor event: the swarm after the warning sign, no swarm with Events off, what hits
 * do to neutral and player planets, damage and destruction of one meteorite, and each one keeping
 * its direction. Launch spawns single meteorites as Photon scene objects, so hits are tested
 * without waiting for a swarm.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class MeteorTests
{
    [Fact]
    public void SwarmComesAfterTheWarningSignAndCrossesTheMap()
    {
        Play.Started();
        Assert.True(Meteorite.direct.x > 0 && Meteorite.direct.y < 0);
        var output = "";
        // Waits in 1 s steps, up to 121 s, until "Direct :" is printed; the swarm is expected to
        // be out then.
        for (var second = 0; second < 121 && !output.Contains("Direct :"); second++)
        {
            output += Play.Run("wait 1");
        }
        Assert.Contains("WarningSign(Clone) (0.00, 0.00) sprite", Play.Run("show"));
        var meteorites = Object.FindObjectsByType<Meteorite>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);
        Assert.InRange(meteorites.Length, 15, 34);
        Assert.All(meteorites, m => Assert.Equal(m.population.ToString(), m.text.GetComponent<TMPro.TextMeshPro>().text));
        Assert.All(meteorites, m => Assert.InRange(m.transform.localScale.x, 0.5f, 1.5f));

        Play.Run("wait 3");
        Assert.Null(Game.Find("WarningSign(Clone)"));
        Play.Run("wait 30");
        // Destroyed Unity objects compare equal to null, so every meteorite is gone 33 s after
        // they were found.
        Assert.All(meteorites, m => Assert.True(m == null));
        Play.Run("wait 120");
        Assert.Null(Game.Find("Swarm"));
    }

    [Fact]
    public void NoSwarmWithEventsOff()
    {
        Play.Started("toggle Events off");
        Assert.DoesNotContain("Direct :", Play.Run("wait 121"));
    }

    [Fact]
    public void HitsAddToNeutralsAndTakeFromPlayers()
    {
        Play.Started();
        var mine = Play.Mine;
        var enemy = Play.Planets.Single(p => p.playerColor != "Black" && p != mine);
        var neutral = Play.Planets.First(p => p.playerColor == "Black");
        foreach (var (planet, population) in new[] { (mine, 30), (enemy, 5), (neutral, 10) })
        {
            planet.PV.RPC("setPopulation", RpcTarget.All, population);
            Launch(planet.transform.position, planet == enemy ? 12 : 10);
        }

        Play.Run("wait 0.1");
        // Mine loses the hit, 30 - 10 = 20; the neutral gains it, 10 + 10 = 20; the enemy's 5 hit
        // by 12 turns Black holding the 7 left over.
        Assert.Equal((20, 7, 20), (mine.population, enemy.population, neutral.population));
        Assert.Equal("Black", enemy.playerColor);
        // The hits shake the camera off the origin; it is back at zero a second later.
        Assert.NotEqual(Vector2.zero, (Vector2)Camera.main.transform.position);
        Assert.NotNull(Game.Find("Explosion(Clone)"));
        Assert.NotNull(Game.Find("Dust(Clone)"));
        Play.Run("wait 1");
        Assert.Equal(Vector2.zero, (Vector2)Camera.main.transform.position);
        Assert.Empty(Object.FindObjectsByType<Meteorite>(FindObjectsInactive.Exclude, FindObjectsSortMode.None));
    }

    [Fact]
    public void DamageToZeroExplodesAndReturnsTheId()
    {
        Play.Started();
        var meteorite = Launch(new Vector2(0, -10), 3);
        Play.Run("wait 0.1");
        var id = meteorite.id;
        // A live meteorite's id is out of IdGenerator.numberList and goes back into it once the
        // meteorite is destroyed.
        Assert.DoesNotContain(id, IdGenerator.numberList);
        meteorite.takeDamage("Red", 2);
        Play.Run("wait 0.1");
        Assert.Equal("1", meteorite.text.GetComponent<TMPro.TextMeshPro>().text);
        meteorite.takeDamage("Red", 2);
        Play.Run("wait 0.1");
        Assert.True(meteorite == null);
        Assert.Contains(id, IdGenerator.numberList);
        Assert.NotNull(Game.Find("Explosion(Clone)"));
    }

    [Fact]
    public void EachMeteoriteKeepsItsDirection()
    {
        Play.Started();
        var down = Launch(new Vector2(0, -10), 3);
        var up = Launch(new Vector2(0, 10), 3, Vector2.up);
        Play.Run("wait 1");
        Assert.True(down.transform.position.y < -10 && up.transform.position.y > 10);
    }

    /// <summary>
    /// The instantiation data carries the direction third, down by default, and the population
    /// last; the other values are passed as they stand.
    /// </summary>
    private static Meteorite Launch(Vector2 at, int population, Vector2? direction = null) =>
        PhotonNetwork.InstantiateSceneObject("Meteorite", at, Quaternion.identity, 0, new object[] { 50, 1, direction ?? Vector2.down, 1.5f, 0, 40f, population })
            .GetComponent<Meteorite>();
}
