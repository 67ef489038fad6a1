using System;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

// The tests share the scenes and the Photon room: one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>Drives the example as a user would, and reads the scene.</summary>
public static class Play
{
    private static int players;

    /// <summary>JoinRoom, as a new player (so each test has a room name of its own).</summary>
    public static void Open(string nickName = null)
    {
        UnityEngine.Random.InitState(7);
        Game.Start(nickName ?? "Player" + ++players);
    }

    /// <summary>InGame with a created room, after the other players have joined.</summary>
    public static void Started(params string[] setup)
    {
        Open();
        Run(setup);
        Run("click Create");
        Run(Enumerable.Range(1, PartyGeneratorSingleton.Instance.numberOfPlayers - 1).Select(i => "join Other" + i).ToArray());
    }

    /// <summary>Runs the commands; returns what they printed.</summary>
    public static string Run(params string[] lines)
    {
        var output = new StringWriter();
        var console = Console.Out;
        Console.SetOut(output);
        try
        {
            foreach (var line in lines)
            {
                Game.Run(line);
            }
        }
        finally
        {
            Console.SetOut(console);
        }
        return output.ToString();
    }

    /// <summary>A click on the planet; a long one with hold "wait 0.3".</summary>
    public static string Click(Planet planet, string hold = "wait 0")
    {
        var at = planet.transform.position;
        return Run($"press {at.x} {at.y}", hold, "release");
    }

    public static string Shown(string path) => Game.Show().Where(l => l.StartsWith(path + " ")).FirstOrDefault();

    public static Planet[] Planets => UnityEngine.Object.FindObjectsByType<Planet>(FindObjectsInactive.Exclude, FindObjectsSortMode.None);

    public static Planet Mine => Planets.First(p => p.playerColor == OptionsSingleton.Instance.color);

    public static Planet Enemy => Planets.First(p => p.playerColor != "Black" && p.playerColor != OptionsSingleton.Instance.color);
}
