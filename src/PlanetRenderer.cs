/*
 * Forwards 2D trigger entries on a planet's collider to the parent Planet's OnEntered, on the
 * master client only.
 */
using UnityEngine;
using Photon.Pun;

public class PlanetRenderer : MonoBehaviour
{
    public Planet Parent;

    private void OnTriggerEnter2D(Collider2D coll)
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        // Each interface is looked up separately, so a missing one arrives as null.
        var typable =
            coll.gameObject.GetComponent(typeof(ITypable)) as ITypable;
        var coloring =
            coll.gameObject.GetComponent(typeof(IColorable)) as IColorable;
        var damageable =
            coll.gameObject.GetComponent(typeof(IDamageable)) as IDamageable;
        var ideable =
            coll.gameObject.GetComponent(typeof(IIdeable)) as IIdeable;

        Parent.OnEntered(typable, coloring, damageable, ideable);
    }
}
