using Photon.Pun;
using UnityEngine;

/// <summary>
/// The warning shown before a meteor swarm; its AutoDestroy removes it through PV.
/// </summary>
public class WarningSign : MonoBehaviour
{
    public PhotonView PV;
}
