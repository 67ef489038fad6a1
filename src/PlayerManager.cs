/*
 * Decides how the match ends from planet ownership, starting 0.3 seconds after this object starts.
 * Until a result is reached, every frame scans all Planet-tagged objects. A win means no planet
 * holds a color other than the local one or Black, and a loss means none holds the local color.
 * ShowSplashText then tints a copy of splashText and spawns it one second later.
 */
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Cursor = UnityEngine.Cursor;

public class PlayerManager : MonoBehaviour
{
    public GameObject splashText;

    private bool isGameOver;

    private float elapsedTime;
    private string color;

    public Material[] colors;

    private void OnApplicationQuit()
    {
        Utils.addColorToRoom();
    }

    // Update is called once per frame
    private void Update()
    {
        elapsedTime += Time.deltaTime;
        if (!isGameOver && elapsedTime > 0.3f)
        {
            checkIfPlayerDead();
        }
    }

    // if only one color remains on the board, show win text
    // if the player loses all the planets, show lost text
    public void checkIfPlayerDead()
    {
        // Reads playerColor from each Planet component; Black planets count for neither side.
        List<GameObject> list = new List<GameObject>(
            GameObject.FindGameObjectsWithTag("Planet")
        );

        var yourPlanet = false;
        var theirPlanets = false;

        foreach (GameObject planet in list)
        {
            if (planet.GetComponent<Planet>().playerColor == OptionsSingleton.Instance.color)
            {
                yourPlanet = true;
            }
            else if (planet.GetComponent<Planet>().playerColor != OptionsSingleton.Instance.color &&
                     planet.GetComponent<Planet>().playerColor != "Black")
            {
                theirPlanets = true;
            }
        }

        // If both conditions hold in one scan, the loss message is written second, so it is the
        // text in place.
        if (!theirPlanets)
        {
            splashText.GetComponent<TextMeshPro>().text = "You've won :D !";
            StartCoroutine(ShowSplashText());
            isGameOver = true;
        }

        if (!yourPlanet)
        {
            splashText.GetComponent<TextMeshPro>().text = "Maybe another time :(";

            StartCoroutine(ShowSplashText());
            isGameOver = true;
        }
    }

    private IEnumerator ShowSplashText()
    {
        yield return new WaitForSeconds(1);
        color = OptionsSingleton.Instance.color;

        foreach (var mat in colors)
        {
            if (mat.name == color)
            {
                // Uses the material whose name equals the local color; with no match the text
                // keeps its color.
                splashText.GetComponent<TextMeshPro>().color = mat.color;
            }
        }

        Instantiate(splashText, gameObject.transform);
    }
}
