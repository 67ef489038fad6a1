using System.Collections;
using Photon.Pun;
using TMPro;
using Photon.Realtime;
using ExitGames.Client.Photon;
using UnityEngine;
using UnityEngine.UI;


public class CreateRoom : MonoBehaviourPunCallbacks
{
    Photon.Realtime.RoomOptions roomOptions = new Photon.Realtime.RoomOptions();
    ExitGames.Client.Photon.Hashtable customProperties = new ExitGames.Client.Photon.Hashtable();

    //This function will be called when you press the create room button
    public void OnClick_CreatePhotonRoom() {
        // Check if we are connected to the server before trying to create a room, if not nothing will happen
        if (!PhotonNetwork.IsConnected)
        {
            Debug.Log("You're not connected to the server! Connect to the server before trying to create a room");
            return;
        }

        //room options
        roomOptions.MaxPlayers = (byte)PartyGeneratorSingleton.Instance.numberOfPlayers;
        customProperties["Planets"] = PartyGeneratorSingleton.Instance.numberOfPlanets;
        customProperties["isParty"] = false;
        roomOptions.CustomRoomPropertiesForLobby = new string[] { "Planets", "isParty"};
        roomOptions.CustomRoomProperties = customProperties;


        //We don't want an empty room name, will work but the player will not be able to see it in the room list
        if (!string.IsNullOrEmpty(PartyGeneratorSingleton.Instance.roomName))
        {
            // CreateRoom takes two parameters, (1) the name of the room and (2) the optional room options
            PhotonNetwork.CreateRoom(PartyGeneratorSingleton.Instance.roomName, roomOptions);
        }
        else
        {
            Debug.LogError("You have to specify a room name before creating a room duh");
        }
    }

    public override void OnCreatedRoom()
    {
        Debug.Log("Room " + PartyGeneratorSingleton.Instance.roomName + " successfully created.");
        PhotonNetwork.JoinRoom(PartyGeneratorSingleton.Instance.roomName);
    }

    public override void OnCreateRoomFailed(short returnCode, string message)
    {
        Debug.Log("Failed to create the room" + PartyGeneratorSingleton.Instance.roomName + ", cause : " + message);
    }

    public override void OnJoinedRoom()
    {
        Debug.Log("Room " + PartyGeneratorSingleton.Instance.roomName + " successfully joined! :D With " + PhotonNetwork.NickName + " Nickname");
        PhotonNetwork.LoadLevel("InGame");
    }

    public override void OnJoinRoomFailed(short returnCode, string message)
    {
        Debug.Log("Failed to join the room" + PartyGeneratorSingleton.Instance.roomName + ", cause : " + message);
    }
}
