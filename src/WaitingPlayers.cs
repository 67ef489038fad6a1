using System;
using Photon.Pun;
using Photon.Realtime;

/// <summary>
/// The waiting panel. Once the room holds all its players, it hides and starts the game.
/// </summary>
public class WaitingPlayers : MonoBehaviourPunCallbacks
{
    public static Action GameStarted;

    private void Start()
    {
        CheckRoomFull();
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        CheckRoomFull();
    }

    private void CheckRoomFull()
    {
        if (PhotonNetwork.CurrentRoom.PlayerCount < PhotonNetwork.CurrentRoom.MaxPlayers)
        {
            return;
        }

        gameObject.SetActive(false);
        GameStarted?.Invoke();
    }
}
