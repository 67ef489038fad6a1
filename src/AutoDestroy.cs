/*
 * Three seconds after starting, the master client destroys the linked warning's networked object
 * if one is set; otherwise this object destroys itself locally.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;
using Random = UnityEngine.Random;

public class AutoDestroy : MonoBehaviour
{
    public WarningSign warning;
    public bool isNetworked = false;

    private void Start() {
        StartCoroutine(DestroyLater());
    }

    private IEnumerator DestroyLater(){
        yield return new WaitForSeconds(3);
        if(PhotonNetwork.IsMasterClient && warning != null){
            PhotonNetwork.Destroy(warning.PV);
        }else{
            Destroy(this.gameObject);
        }
    }
}
