using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using TMPro;
using UnityEngine;
using Cursor = UnityEngine.Cursor;

public class PlayerManager : MonoBehaviour
{
    public GameObject splashText;

    private bool theBool;

    private float tmep;
    private string color;

    public Material[] colors;

    private void OnApplicationQuit()
    {
        Utils.addColorToRoom();
    }

    // Update is called once per frame
    private void Update()
    {
        tmep += Time.deltaTime;
        if (!theBool && tmep > 0.3f)
        {
            checkIfPlayerDead();
        }
    }

    // if only one color remains on the board, show win text
    // if the player loses all the planets, show lost text
    public void checkIfPlayerDead()
    {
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

        if (!theirPlanets)
        {
            splashText.GetComponent<TextMeshPro>().text = "You've won :D !";
            StartCoroutine(lolUDed());
            theBool = true;
        }

        if (!yourPlanet)
        {
            splashText.GetComponent<TextMeshPro>().text = "Maybe another time :(";

            StartCoroutine(lolUDed());
            theBool = true;
        }
    }

    private IEnumerator lolUDed()
    {
        yield return new WaitForSeconds(1);
        color = OptionsSingleton.Instance.color;

        foreach (var mat in colors)
        {
            if (mat.name == color)
            {
                splashText.GetComponent<TextMeshPro>().color = mat.color;
            }
        }

        Instantiate(splashText, gameObject.transform);
    }
}
