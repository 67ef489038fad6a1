/*
 * Works on a space-separated list of color names kept in the Photon room property "planets": it
 * parses the string into a list, joins a list back into a string, and removes a word.
 * addColorToRoom appends the local player's color to that property. SetPlayerToRandomColor takes
 * one random entry out and makes it the local color. Both read the current value, edit the list
 * and write the whole string back.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Photon.Pun;
using UnityEngine;

public class Utils
{
    
    /// <summary>
    /// Null, "" and " " give null with a warning. Otherwise the string is split on single spaces,
    /// so "Red Blue" gives two entries and "Red  Blue" gives an empty one between them.
    /// </summary>
    public static List<string> GetListFromString(string chain)
    {
        if (chain == " " || chain == "" || chain == null)
        {
            Debug.LogWarning("GetListFromString paramater is either empty or null or just a space");
            return null;
        }
        return chain.Split(' ').Select(x=>x).OfType<string>().ToList();
    }

    /// <summary>
    /// Every match is dropped and each kept word gets a trailing space, so "Red Blue Green" without
    /// "Blue" becomes "Red Green ".
    /// </summary>
    public static string RemoveWordFromString(string chain, string word)
    {
        List<string> list = GetListFromString(chain);
        string newstring = "";

        foreach (string s in list)
        {
            if (s != word)
            {
                newstring += s + " ";
            }
        }
        return newstring;
    }

    /// <summary>
    /// Words are joined with no trailing space: ["Red", "Blue"] gives "Red Blue", and an empty list
    /// gives "".
    /// </summary>
    public static string GetStringFromList(List<string> list)
    {
        string newString = "";

        for (int i = 0; i < list.Count; i++)
        {
            if (i == list.Count - 1)
            {
                newString += list[i];
            }
            else
            {
                newString += list[i] + " ";
            }

        }
        return newString;
    }

    /// <summary>
    ///     Add the player planet color to the room custom properties .
    /// </summary>
    public static void addColorToRoom()
    {
        List<string> planets;

        if (GetListFromString((string)PhotonNetwork.CurrentRoom.CustomProperties["planets"]) == null)
        {
            planets = new List<string>();
        } else {
            planets = GetListFromString((string)PhotonNetwork.CurrentRoom.CustomProperties["planets"]);
        }

        planets.Add(OptionsSingleton.Instance.color);
        string newString = GetStringFromList(planets);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "planets", newString } });
    }

    /// <summary>
    ///     Set a randomly selected planet with random color to the player and remove it from the room custom properties.
    /// </summary>
    public static void SetPlayerToRandomColor()
    {
        List<string> planets = GetListFromString((string)PhotonNetwork.CurrentRoom.CustomProperties["planets"]);
        int count = planets.Count;
        // The integer Random.Range excludes its upper bound, so the index runs from 0 to count -
        // 1. The property must hold at least one name.
        int index = Random.Range(0, count);
        
        OptionsSingleton.Instance.color = planets[index];

        planets.RemoveAt(index);

        string newString = GetStringFromList(planets);
        PhotonNetwork.CurrentRoom.SetCustomProperties(new ExitGames.Client.Photon.Hashtable() { { "planets", newString } });
    }
}
