/*
 * Builds the map once the InGame scene starts: a frame after Start, the master client instantiates
 * the planets at positions from GetPositions and gives player colours to planets spread over that
 * list. It marks the first neutral planets as special and publishes the colours as the room
 * property "planets". Then every client takes a colour through Utils and raises OnGenerated. The
 * settings come from PartyGeneratorSingleton; GetTotalPopulation sums over active planets.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using UnityEngine;
using Random = UnityEngine.Random;

/// <summary>
/// The master places the planets in the play area, each within reach of one placed before it, and
/// hands out the player colours through the room property "planets"; then every client takes its
/// colour.
/// </summary>
public class TerrainGenerator : MonoBehaviour
{
    public static Action OnGenerated;

    public Planet planetPrefab;

    /// <summary>
    /// Static and only ever incremented, so the count lasts across scene loads within the process.
    /// </summary>
    public static int satKills { get; private set; }

    private float minDistance = 0.8f;
    private float maxDistance = 1.5f;
    private float maxY = 2.57f;
    private float minX = -6.08f;
    private float maxX = 5.6f;
    private float minY = -2.25f;

    private List<string> playerColors = new List<string>() { "Blue", "Green", "Purple", "Red", "Yellow" };

    public static int GetTotalPopulation()
    {
        int total = 0;
        foreach (var planet in FindObjectsByType<Planet>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            total += planet.population;
        }

        return total;
    }

    // counts the shots of the local player's satellites
    public static void addSatKills()
    {
        satKills++;
    }

    private void Start()
    {
        StartCoroutine(Generate());
    }

    private IEnumerator Generate()
    {
        // one frame later, every script of the scene has subscribed to OnGenerated
        yield return null;

        if (PhotonNetwork.IsMasterClient)
        {
            int numberOfPlayers = PartyGeneratorSingleton.Instance.numberOfPlayers;
            List<Vector2> positions = GetPositions(PartyGeneratorSingleton.Instance.numberOfPlanets);
            List<string> colors = new List<string>();
            int special = PartyGeneratorSingleton.Instance.numberOfSpecialPlanets;

            for (int i = 0; i < positions.Count; i++)
            {
                var planet = PhotonNetwork.InstantiateSceneObject(planetPrefab.name, positions[i], Quaternion.identity)
                    .GetComponent<Planet>();
                // Unity's integer Random.Range excludes its upper end, giving sizes 0, 1 or 2.
                var size = (Planet.PlanetSize)Random.Range(0, 3);

                // player planets are spread over the list, the others are neutral
                if (colors.Count < numberOfPlayers && i % (positions.Count / numberOfPlayers) == 0)
                {
                    // With 20 positions and 3 players the step is 20 / 3 = 6, so planets 0, 6 and
                    // 12 are coloured; 18 also matches the step, but three colours are taken by
                    // then. Each colour is removed from the list once drawn, so no two players
                    // share one.
                    string color = playerColors[Random.Range(0, playerColors.Count)];
                    playerColors.Remove(color);
                    colors.Add(color);
                    planet.SetParameters(true, size, color);
                }
                else
                {
                    // With special at 2, the first two neutral planets become special; later ones
                    // see zero or less.
                    planet.isSpecial = special-- > 0;
                    planet.SetParameters(false, size);
                }
            }

            PhotonNetwork.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "planets", Utils.GetStringFromList(colors) } });
        }

        // Non-master clients skip the block above and only take their colour.
        Utils.SetPlayerToRandomColor();
        OnGenerated?.Invoke();
    }

    private List<Vector2> GetPositions(int count)
    {
        var positions = new List<Vector2>();
        while (positions.Count < count)
        {
            // The first point is anywhere in the area; each later one lies 0.8 to 1.5 from a
            // random placed point.
            Vector2 position = positions.Count == 0
                ? new Vector2(Random.Range(minX, maxX), Random.Range(minY, maxY))
                : positions[Random.Range(0, positions.Count)] + Random.insideUnitCircle.normalized * Random.Range(minDistance, maxDistance);

            // A point is kept only inside the area and at least minDistance from every placed one.
            if (position.x >= minX && position.x <= maxX && position.y >= minY && position.y <= maxY &&
                positions.TrueForAll(p => Vector2.Distance(p, position) >= minDistance))
            {
                positions.Add(position);
            }
        }

        return positions;
    }
}
