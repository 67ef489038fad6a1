/*
 * Checks what a player does with planets: selection by click, drag box and reset, attacks that
 * send planes along a Dijkstra path and capture, the attack panel's All and NotAll, gifts and
 * continuous sending. Planets are set up by PV RPCs for colour and population, targets come from
 * Neighbor, and Drag selects by pressing and moving across a box around two planets.
 */
using System.Linq;
using Photon.Pun;
using UnityEngine;
using Xunit;

public class PlayerActionTests
{
    [Fact]
    public void SelectionByClickDragAndReset()
    {
        Play.Started();
        var mine = Play.Mine;
        var other = Neighbor(mine);
        Play.Click(other);
        // A click on a neutral planet with nothing selected selects nothing.
        Assert.DoesNotContain(Play.Planets, p => p.isSelected);

        Play.Click(mine);
        Assert.True(mine.isSelected);
        Assert.True(mine.outline.activeSelf && mine.reachSprite.activeSelf);
        // Selecting highlights every planet within 1.7 of it.
        Assert.All(Play.Planets.Where(p => Vector2.Distance(p.transform.position, mine.transform.position) < 1.7f), p => Assert.True(p.isHighlighted));
        Play.Click(mine);
        Assert.False(mine.isSelected);

        other.PV.RPC("changeColor", RpcTarget.All, mine.playerColor);
        Drag(mine, other);
        Assert.True(mine.isSelected && other.isSelected);
        // A new drag replaces the selection: over mine alone it keeps mine and drops other.
        Drag(mine, mine);
        Assert.True(mine.isSelected);
        Assert.False(other.isSelected);
        // A press and release on empty space at (0, -4) clears both selection and highlights.
        Play.Run("press 0 -4", "release");
        Assert.DoesNotContain(Play.Planets, p => p.isSelected || p.isHighlighted);
    }

    [Fact]
    public void AttackSendsPlanesAlongThePathAndCaptures()
    {
        Play.Started();
        var mine = Play.Mine;
        var target = Neighbor(mine);
        var far = Play.Planets.OrderBy(p => Vector2.Distance(p.transform.position, mine.transform.position)).Last();
        var path = Dijkstra.findShortestPath(mine.transform, far.transform);
        Assert.True(path.Count > 2);
        Assert.Equal(mine.transform, path[0]);
        Assert.Equal(far, path.Last().GetComponentInParent<Planet>());
        // With an index, Assert.All passes i as the position in the skipped list, so path[i] is
        // the step before step; each hop is 0.5 to 1.82 long.
        Assert.All(path.Skip(1), (step, i) => Assert.InRange(Vector2.Distance(step.position, path[i].position), 0.5f, 1.82f));

        mine.PV.RPC("setPopulation", RpcTarget.All, 50);
        target.PV.RPC("setPopulation", RpcTarget.All, 5);
        Play.Click(mine);
        Play.Click(target);
        Assert.Equal(20, mine.population);
        // From 50 a click attack sends 30, leaving 20, as 30 objects tagged Plane.
        Assert.Equal(30, GameObject.FindGameObjectsWithTag("Plane").Length);
        Play.Run("wait 6");
        Assert.Equal(mine.playerColor, target.playerColor);
        // The 30 capture a planet of 5 with about 25 left; the range allows 2 either way.
        Assert.InRange(target.population, 23, 27);
        Assert.Empty(GameObject.FindGameObjectsWithTag("Plane"));

        var plane = Object.Instantiate(mine.plane, mine.transform);
        plane.SetParameters(mine.id, mine.playerColor, true, target.transform.position, 3);
        Play.Run("wait 0.1");
        Assert.Equal(3, plane.population);
    }

    [Fact]
    public void PanelSendsAllOrNotAllAndEveryFourthPlaneIsFree()
    {
        Play.Started();
        var mine = Play.Mine;
        var target = Neighbor(mine);
        target.PV.RPC("setPopulation", RpcTarget.All, 100);
        mine.PV.RPC("setPopulation", RpcTarget.All, 40);
        Play.Click(mine);
        Play.Click(target, "wait 0.3");
        Assert.NotNull(Game.Find("AttackPanel"));
        Play.Run("click All");
        Assert.Equal(0, mine.population);
        Play.Run("wait 6");
        // All sends the whole 40, yet the target loses 30, from 100 to 70; NotAll below from 50
        // leaves 40.
        Assert.Equal(100 - 30, target.population);

        mine.PV.RPC("setPopulation", RpcTarget.All, 50);
        Play.Click(mine);
        Play.Click(target, "wait 0.3");
        Play.Run("click NotAll");
        Assert.Equal(40, mine.population);
    }

    [Fact]
    public void GiftGoesToAPlayersPlanetOnly()
    {
        Play.Started();
        var mine = Play.Mine;
        var neutral = Neighbor(mine);
        Play.Click(mine);
        Play.Click(neutral, "wait 0.3");
        Assert.Contains("button, not interactable", Play.Shown("Canvas/AttackPanel/Gift"));
        Play.Run("click Close");

        // Chosen by the same rule as neutral above; it is then given the enemy's colour.
        var friend = Neighbor(mine);
        friend.PV.RPC("changeColor", RpcTarget.All, Play.Enemy.playerColor);
        friend.PV.RPC("setPopulation", RpcTarget.All, 10);
        mine.PV.RPC("setPopulation", RpcTarget.All, 50);
        Play.Click(mine);
        Play.Click(friend, "wait 0.3");
        Play.Run("click Gift");
        // The gift takes 20 of 50; five seconds later both planets hold 30 to 33, the friend
        // keeping the enemy colour.
        Assert.Equal(30, mine.population);
        Play.Run("wait 5");
        Assert.InRange(mine.population, 30, 33);
        Assert.Equal(Play.Enemy.playerColor, friend.playerColor);
        Assert.InRange(friend.population, 30, 33);
    }

    [Fact]
    public void ContinuousSendingUntilResetOrCaptured()
    {
        Play.Started();
        var mine = Play.Mine;
        var target = Neighbor(mine);
        var second = Play.Planets.First(p => p != target && p.playerColor == "Black" && Vector2.Distance(p.transform.position, target.transform.position) < 1.5f);
        target.PV.RPC("setPopulation", RpcTarget.All, 300);
        Play.Click(mine);
        Play.Click(target, "wait 0.3");
        Assert.Contains("Continuous set for 1 planet.", Play.Run("click Continuous", "show"));
        Play.Run("wait 1");
        // While continuous, the planet keeps sending, so its population stays at 0 or 1 even after
        // being set to 10.
        Assert.InRange(mine.population, 0, 1);
        mine.PV.RPC("setPopulation", RpcTarget.All, 10);
        Play.Run("wait 1");
        Assert.InRange(mine.population, 0, 1);
        Play.Click(mine);
        // Clicking the planet again ends its continuous sending; the notice is looked for in the
        // click's output and in show's together.
        Assert.Contains("1 continuous removed", Play.Click(mine) + Play.Run("show"));
        Assert.False(mine.isContinuous);

        second.PV.RPC("changeColor", RpcTarget.All, mine.playerColor);
        Drag(mine, second);
        Play.Click(target, "wait 0.3");
        Assert.Contains("Continuous set for 2 planets.", Play.Run("click Continuous", "show"));
        Assert.True(mine.isContinuous && second.isContinuous);
        Drag(mine, second);
        Assert.Contains("Continuous reset for 2 planets.", Play.Click(target) + Play.Run("show"));

        Play.Click(mine);
        Play.Click(target, "wait 0.3");
        Play.Run("click Continuous");
        mine.PV.RPC("changeColor", RpcTarget.All, Play.Enemy.playerColor);
        // Changing the planet's colour ends its continuous sending at once, with no wait.
        Assert.False(mine.isContinuous);
    }

    /// <summary>A neutral neighbour with no other planet near the straight line to it.</summary>
    private static Planet Neighbor(Planet planet) =>
        planet.getNeighborsInList().Select(t => t.GetComponent<Planet>()).Where(p => p.playerColor == "Black" && !p.isSpecial)
            .First(p => Play.Planets.All(o => o == p || o == planet || Distance(o.transform.position, planet.transform.position, p.transform.position) > 0.6f));

    private static float Distance(Vector2 point, Vector2 a, Vector2 b)
    {
        var ab = b - a;
        // t is the projection of point onto a–b as a fraction of its length, clamped to 0..1 so
        // the nearest point stays on the segment; with a=(0,0), b=(2,0) and point (3,1), t=6/4=1.5
        // clamps to 1 and the distance is to b, √2.
        var t = System.Math.Clamp(((point.x - a.x) * ab.x + (point.y - a.y) * ab.y) / (ab.x * ab.x + ab.y * ab.y), 0, 1);
        return Vector2.Distance(point, a + ab * t);
    }

    private static void Drag(Planet from, Planet to)
    {
        Vector2 a = from.transform.position, b = to.transform.position;
        // The box reaches 0.4 past both centres; planets at (1,2) and (3,1) give a press at (0.6,
        // 0.6) and a move to (3.4, 2.4).
        var (x0, y0, x1, y1) = (System.Math.Min(a.x, b.x) - 0.4f, System.Math.Min(a.y, b.y) - 0.4f, System.Math.Max(a.x, b.x) + 0.4f, System.Math.Max(a.y, b.y) + 0.4f);
        Play.Run($"press {x0} {y0}", $"move {x1} {y1}", "release");
    }
}
