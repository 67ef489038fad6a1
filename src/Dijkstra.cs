using System;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class Dijkstra : MonoBehaviour
{
    private static GameObject[] planets;

    private static string targetColor = "";

    public static List<Transform> findShortestPath(Transform start, Transform end)
    {

        targetColor = end.GetComponentInParent<Planet>().playerColor;
        planets = GameObject.FindGameObjectsWithTag("Planet");
        List<Transform> shortestPath = new List<Transform>();
        var result = DijkstrasAlgo(start, end);

        //Create List of all planets in shortest path
        while(result != null)
        {
            shortestPath.Add(result);
            result = result.GetComponentInParent<Planet>().parentPlanet;
        }
        shortestPath.Reverse();

        foreach (var planet in planets)
        {
            var p = planet.GetComponent<Planet>();
            p.weight = float.MaxValue;
            p.parentPlanet = null;
        }

        return shortestPath;
    }

    private static Transform DijkstrasAlgo(Transform start, Transform end)
    {
        //set a list of all transforms
        List<Transform> unVisited = new List<Transform>();
        foreach (var planet in planets)
        {
            unVisited.Add(planet.transform);
        }
        
        //set initial weight to 0
        start.GetComponent<Planet>().weight = 0;

        while (unVisited.Count > 0)
        {
            //sort the list of planets based on weight property of the objects
            unVisited.Sort(delegate(Transform x, Transform y)
            {
                return x.GetComponent<Planet>().weight.CompareTo(y.GetComponent<Planet>().weight);
            });

            //select first element 
            Transform currentPlanet = unVisited[0];

            if (currentPlanet == end)
            {
                return end;
            }

            //remove first element
            unVisited.Remove(currentPlanet);

            //get planet from transform
            Planet currentPl = currentPlanet.GetComponentInParent<Planet>();

            //get all neighbors from item with its parents
            List<Transform> neighbors = currentPl.getNeighborsInList();

            //iterate through every neighbor
            foreach (var neighbour in neighbors)
            {
                //get planet from transform
                Planet pl = neighbour.GetComponent<Planet>();

                //is unvisited
                if (unVisited.Contains(neighbour))
                {
                    //calculate distance
                    float val = Vector2.Distance(neighbour.transform.position, currentPlanet.transform.position);

                    //old distance from current planet to neighbor + this calculated distance = new distance
                    val = currentPl.weight + val;

                    //if new distance is smaller than old distance, set new distance as weight of planet
                    if (val < pl.weight)
                    {
                        pl.weight = val;

                        // if planet is not owned by the player, increase its weight by part of its population
                        //not handling end planet and currentPlayers planets
                        Planet endPlantet = end.GetComponentInParent<Planet>();
                        if (pl != endPlantet && pl.playerColor != OptionsSingleton.Instance.color)
                        {
                            if (pl.playerColor.Contains("Black"))
                            {
                                pl.weight += pl.population / 6f;
                            }
                            else if (!pl.playerColor.Contains(targetColor))
                            {
                                pl.weight += pl.population / 4f;
                            }
                        }
                        
                        //set the neighbor planet parent as current planet
                        pl.parentPlanet = currentPlanet;
                    }
                }
            }
        }

        return end;
    }
}
