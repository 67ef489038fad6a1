/*
 * Checks a started game: the generated map's layout, connectivity, colours, ids and labels,
 * starting populations against size and the Population percent, growth and the cap, waiting for a
 * full room, join and leave notices, and a late join. Most tests build the game with Play.Started,
 * which creates the room and joins the missing players, then move time on with "wait" commands and
 * read planets through Play.Planets and Play.Mine.
 */
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class InGameStartTests
{
    [Fact]
    public void TerrainHoldsReachablePlanetsInTheirColours()
    {
        Play.Started();
        var planets = Play.Planets;

        Assert.Equal(20, planets.Length);
        Assert.All(planets, p => Assert.InRange(p.transform.position.x, -6.08f, 5.6f));
        Assert.All(planets, p => Assert.InRange(p.transform.position.y, -2.25f, 2.57f));
        // Every pair of planets is at least 0.6 apart; each pair is checked from both ends.
        Assert.All(planets, p => Assert.All(planets.Where(o => o != p), o => Assert.True(Vector2.Distance(p.transform.position, o.transform.position) >= 0.6f)));
        // Breadth-first walk over getNeighborsInList from the first planet; reached.Add returns
        // false for a planet already seen, so each is queued once, and reaching all 20 shows the
        // neighbour graph is connected.
        var reached = new HashSet<Transform> { planets[0].transform };
        for (var queue = new Queue<Transform>(reached); queue.Count > 0;)
        {
            foreach (var neighbor in queue.Dequeue().GetComponent<Planet>().getNeighborsInList().Where(reached.Add))
            {
                queue.Enqueue(neighbor);
            }
        }
        Assert.Equal(20, reached.Count);

        var players = planets.Where(p => p.playerColor != "Black").Select(p => p.playerColor).ToList();
        Assert.Equal(2, players.Distinct().Count());
        Assert.Contains(OptionsSingleton.Instance.color, players);
        Assert.Equal(players.Single(c => c != OptionsSingleton.Instance.color), PhotonNetwork.CurrentRoom.CustomProperties["planets"]);
        Assert.Equal(2, planets.Count(p => p.isSpecial && p.playerColor == "Black"));
        Assert.Equal(20, planets.Select(p => p.id).Distinct().Count());

        var enemy = planets.Single(p => p.playerColor != "Black" && p != Play.Mine);
        Assert.Contains("text \"" + Play.Mine.population + "\"", Shown(Play.Mine));
        // Population labels show for the local and neutral planets but not for the enemy's.
        Assert.Null(Shown(enemy));
        Assert.NotNull(Shown(planets.First(p => p.playerColor == "Black")));
    }

    [Fact]
    public void PopulationFollowsSizeAndPercent()
    {
        Play.Started("slide Population 50");
        foreach (var planet in Play.Planets)
        {
            var size = (planet.currentPlanetSize == Planet.PlanetSize.Big ? 15 : planet.currentPlanetSize == Planet.PlanetSize.Medium ? 10 : 5) * (planet.isSpecial ? 3 : 1);
            var spread = size * size / 100f;
            // At Population 50 a planet holds about half its size, within half of size² / 100
            // either way; for a big planet, size 15 and spread 2.25 give (int)12.75 / 2 - 1 = 5 up
            // to 17.25 / 2 = 8.625, the integer division and the -1 loosening the lower bound.
            Assert.InRange(planet.population, (int)(size - spread) / 2 - 1, (size + spread) / 2);
        }
    }

    [Fact]
    public void IdsDoNotRepeat()
    {
        var ids = Enumerable.Range(0, 1000).Select(_ => IdGenerator.getRandomId()).ToList();
        Assert.Equal(1000, ids.Distinct().Count());
        // Puts the 1000 drawn ids into IdGenerator.numberList, the list a destroyed meteorite's id
        // returns to in MeteorTests.
        IdGenerator.numberList.AddRange(ids);
    }

    [Fact]
    public void GameWaitsForAFullRoom()
    {
        Play.Open();
        Play.Run("click Create");
        var mine = Play.Mine;
        var populations = Play.Planets.Select(p => p.population).ToList();
        Play.Click(mine);
        Play.Run("wait 10");
        Assert.False(mine.isSelected);
        // Populations are matched by index in Play.Planets, here and in the IndexOf below, so the
        // planets must be listed in the same order on each call.
        Assert.Equal(populations, Play.Planets.Select(p => p.population));
        Assert.NotNull(Game.Find("WaitingPanel"));

        Play.Run("join Bob");
        Assert.Null(Game.Find("WaitingPanel"));
        Play.Click(mine);
        Assert.True(mine.isSelected);
        Play.Run("wait 4");
        Assert.True(mine.population > populations[System.Array.IndexOf(Play.Planets, mine)]);
    }

    [Fact]
    public void JoinAndLeaveNoticesShowForThreeSeconds()
    {
        Play.Open();
        Play.Run("slide Players 3", "click Create");
        Assert.Contains("\"Player : Bob has joined !\"", Play.Run("join Bob", "show"));
        Assert.Contains("\"Player : Bob just left \"", Play.Run("leave Bob", "show"));
        Assert.DoesNotContain("Player : Bob", Play.Run("wait 3", "show"));
    }

    [Fact]
    public void PopulationGrowsBySizeUpToItsCap()
    {
        Play.Started();
        var mine = Play.Mine;
        var neutral = Play.Planets.First(p => p.playerColor == "Black" && p.currentPlanetSize == Planet.PlanetSize.Big);
        int start = mine.population, neutralStart = neutral.population;
        // Seconds per +1 of growth: 2 for big, 3 for medium, 4 for small; in 12.1 s a big planet
        // gains 6 or 7.
        var every = mine.currentPlanetSize == Planet.PlanetSize.Big ? 2 : mine.currentPlanetSize == Planet.PlanetSize.Medium ? 3 : 4;
        Play.Run("wait 12.1");
        Assert.InRange(mine.population - start, 12 / every, 12 / every + 1);
        Assert.Equal(neutralStart, neutral.population);
        Play.Run("wait 9");
        Assert.Equal(neutralStart + 1, neutral.population);

        var cap = mine.currentPlanetSize == Planet.PlanetSize.Big ? 150 : mine.currentPlanetSize == Planet.PlanetSize.Medium ? 120 : 90;
        mine.PV.RPC("setPopulation", RpcTarget.All, cap);
        Play.Run("wait " + (every * 3));
        Assert.Equal(cap, mine.population);
        // Above the cap, 500 is down to 398–400 within 0.1 s, holds until every seconds have
        // passed in all and drops by 2 just after; for a big planet it is unchanged at 2.0 s and
        // two less at 2.15 s.
        mine.PV.RPC("setPopulation", RpcTarget.All, 500);
        Play.Run("wait 0.1");
        Assert.InRange(mine.population, 398, 400);
        var capped = mine.population;
        Play.Run("wait " + (every - 0.1));
        Assert.Equal(capped, mine.population);
        Play.Run("wait 0.15");
        Assert.Equal(capped - 2, mine.population);
    }

    [Fact]
    public void LateJoinerSyncChangesNothingForTheMaster()
    {
        Play.Started("slide Players 3", "slide Population 200");
        var mine = Play.Mine;
        mine.PV.RPC("setPopulation", RpcTarget.All, 60);
        Play.Click(mine, "wait 0.3");
        // Other2 leaves after the satellite is bought, which frees the third seat for Late.
        Play.Run("click Buy", "wait 1", "leave Other2");
        var satellite = Assert.Single(mine.allSatellites);
        var before = Play.Planets.Select(p => (p.population, p.playerColor, p.currentPlanetSize, p.id)).ToList();
        var orbit = satellite.transform.position;

        var errors = new System.IO.StringWriter();
        var console = System.Console.Error;
        // Standard error is captured around the late join, so any error written during the sync
        // fails the empty-string check below.
        System.Console.SetError(errors);
        Assert.True(PhotonNetwork.OtherPlayerEnters("Late"));
        System.Console.SetError(console);

        Assert.Equal("", errors.ToString());
        Assert.Equal(before, Play.Planets.Select(p => (p.population, p.playerColor, p.currentPlanetSize, p.id)));
        Assert.Equal(orbit, satellite.transform.position);
    }

    /// <summary>
    /// Finds a planet's population label by the planet's position, printed as a Vector2 after the
    /// label path; null when no such line is shown.
    /// </summary>
    private static string Shown(Planet planet) =>
        Game.Show().FirstOrDefault(l => l.StartsWith("Planet(Clone)/Population " + (Vector2)planet.transform.position));
}
