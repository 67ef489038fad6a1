using Photon.Pun;
using UnityEngine.SceneManagement;

public class QuitGame : MonoBehaviourPunCallbacks
{
    public void OnClick_JoinScene()
    {
        // to clean up color lists
        Utils.addColorToRoom();

        // leave current room
        PhotonNetwork.LeaveRoom(true);
        UnityEngine.Debug.Log("Leaving room..");
    }

    public override void OnLeftRoom()
    {
        SceneManager.LoadScene("JoinRoom");
    }
}
