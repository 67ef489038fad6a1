/*
 * Checks satellites: the Satellite panel's price text and Buy for the first, second and third at
 * 50, 70 and 90, the limit of three, the orbit around the owner's planet, firing only on another
 * colour and removal once the owner's planet turns Black.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class SatelliteTests
{
    [Fact]
    public void PanelShowsThePricesAndBuyingTakesThem()
    {
        Play.Started();
        var mine = Play.Mine;
        foreach (var (price, need, launch) in new[] { (50, "first", "the 1st"), (70, "second", "a 2nd"), (90, "third", "a 3rd") })
        {
            mine.PV.RPC("setPopulation", RpcTarget.All, price - 5);
            Play.Click(mine, "wait 0.3");
            Assert.Contains($"\"Need {price} for {need} satellite\"", Play.Shown("Canvas/SatellitePanel/Buy/Price"));
            // Five short of the price, Buy is refused and the panel is closed.
            Assert.Contains("Buy is not interactable.", Play.Run("click Buy", "click Close"));

            mine.PV.RPC("setPopulation", RpcTarget.All, price);
            Play.Click(mine, "wait 0.3");
            Assert.Contains($"\"Launch {launch} satellite : {price}\"", Play.Shown("Canvas/SatellitePanel/Buy/Price"));
            Play.Run("click Buy");
            // Buying takes the whole price, leaving 0 or 1.
            Assert.InRange(mine.population, 0, 1);
        }
        Assert.Equal(3, mine.allSatellites.Count);
        Play.Click(mine, "wait 0.3");
        Assert.Contains("\"Can't launch more satellite\"", Play.Shown("Canvas/SatellitePanel/Buy/Price"));
    }

    [Fact]
    public void SatelliteOrbitsAndShootsOtherColoursOnly()
    {
        Play.Started();
        var mine = Play.Mine;
        mine.PV.RPC("setPopulation", RpcTarget.All, 90);
        Play.Click(mine, "wait 0.3");
        Play.Run("click Buy");
        var satellite = Assert.Single(mine.allSatellites);
        Assert.Contains("sprite " + mine.playerColor, Game.Show().First(l => l.StartsWith("Satellite(Clone) ")));
        Vector2 center = mine.transform.position, at = satellite.transform.position;
        Play.Run("wait 0.5");
        Assert.NotEqual(at, (Vector2)satellite.transform.position);
        // The satellite moves but keeps its distance from the planet's centre, to three decimals.
        Assert.Equal(Vector2.Distance(at, center), Vector2.Distance(satellite.transform.position, center), 3);

        var neighbor = mine.getNeighborsInList().Select(t => t.GetComponent<Planet>()).First(p => p != mine);
        var kills = TerrainGenerator.satKills;
        Play.Click(mine);
        Play.Click(neighbor);
        Play.Run("wait 4");
        // satKills is unchanged while the planet attacks a neutral one; once the neighbour has the
        // enemy colour it rises within 0.5 s and the LineRenderer is enabled.
        Assert.Equal(kills, TerrainGenerator.satKills);

        neighbor.PV.RPC("changeColor", RpcTarget.All, Play.Enemy.playerColor);
        Play.Click(mine);
        Play.Click(neighbor, "wait 0.3");
        Play.Run("click Gift", "wait 0.5");
        Assert.True(TerrainGenerator.satKills > kills);
        Assert.True(satellite.GetComponent<LineRenderer>().enabled);

        mine.PV.RPC("changeColor", RpcTarget.All, "Black");
        Play.Run("wait 0.1");
        // When the owner's planet turns Black the satellite is destroyed within 0.1 s.
        Assert.True(satellite == null);
    }
}
