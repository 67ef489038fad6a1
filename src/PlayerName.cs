/*
 * Sets a UI text label to a given string.
 */
using TMPro;
using UnityEngine;

public class PlayerName : MonoBehaviour
{
    public TextMeshProUGUI text;

    public void SetInfo(string text)
    {
        this.text.text = text;
    }
}
