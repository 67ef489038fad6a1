/*
 * Each frame, in play mode and in the editor, shows a red warning in the assigned text while the
 * Photon settings have no chat app id, and clears the text once one is set.
 */
using UnityEngine;
using UnityEngine.UI;
using Photon.Pun;


[ExecuteInEditMode]
public class ChatAppIdCheckerUI : MonoBehaviour
{
    public Text Description;


    public void Update()
    {
        if (string.IsNullOrEmpty(PhotonNetwork.PhotonServerSettings.AppSettings.AppIdChat))
        {
            if (this.Description != null)
            {
                this.Description.text = "<Color=Red>WARNING:</Color>\nPlease setup a Chat AppId in the PhotonServerSettings file.";
            }
        }
        else if (this.Description != null)
        {
            this.Description.text = string.Empty;
        }
    }
}
