/*
 * Shows a short-lived join or leave notice under content for each player who enters or leaves the
 * room. PrefabPlayerListing words the notice and removes it after three seconds.
 */
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class PlayerListing : MonoBehaviourPunCallbacks
{
    [SerializeField] public PrefabPlayerListing listingPrefab;
    [SerializeField] private Transform content;

    public WaitingPlayers playerListingGame;

    private WaitingPlayers players;

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        Instantiate(listingPrefab, content).SetPrefabInfo(newPlayer, "join");
    }

    public override void OnPlayerLeftRoom(Player otherPlayer)
    {
        Instantiate(listingPrefab, content).
            SetPrefabInfo(otherPlayer, "leave");
    }
}
