/*
 * Marks a text label as a good or bad result: setGood turns it green with a smiley, and setBad
 * turns it red with a frown. Start fills one emoticon list for each result.
 */
using System.Collections.Generic;
using TMPro;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

public class WarningPrefab : MonoBehaviour
{
    public TextMeshProUGUI text;
    
    List<string> good = new List<string>();
    List<string> bad = new List<string>();

    void Start()
    {
        good.Add("(◍•ᴗ•◍)❤");
        good.Add("(◕‿◕✿)");
        bad.Add("ಠ╭╮ಠ");
        bad.Add("ಠ_ಠ");
    }

    public void setGood()
    {
        Random.Range(0, good.Count);
        text.color = new Color(0f, 1f, 0f);
        text.text = ":D";
    }
    
    public void setBad()
    {
        Random.Range(0, bad.Count);
        text.color = new Color(1f, 0f, 0f);
        text.text = ":(";
    }
    

    void Update()
    {
    }
}
