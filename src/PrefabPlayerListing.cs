/*
 * Fills a player notice with a join or leave message and destroys it three seconds later.
 */
using System.Collections;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PrefabPlayerListing : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI text;

    public void SetPrefabInfo(Player player, string status)
    {
        // Any status other than join or leave leaves the text as it was, but the timed destroy
        // still runs.
        if (status == "join")
        {
            text.text = $"Player : " + player.NickName + " has joined !";
        }

        if (status == "leave")
        {
            text.text = "Player : " + player.NickName + " just left ";
        }

        StartCoroutine(DestroyThis(3));
    }

    private IEnumerator DestroyThis(int s)
    {
        yield return new WaitForSeconds(s);
        Destroy(gameObject);
    }
}
