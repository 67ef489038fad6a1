/*
 * Runs a networked satellite that orbits its planet and shoots enemy planes and meteorites.
 * Instantiation data from Planet.MasterSpawnSatellite supplies color, orbit center, size and
 * owning planet id, and the satellite adds itself to that planet's allSatellites. Each frame it
 * circles the center, collects targets of other colors within range, and every rateOfFire seconds
 * hits one at random for 2 damage while a fading line marks the shot. The master resends its state
 * to newcomers.
 */
using System;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using UnityEngine;

public class Satellite : MonoBehaviourPunCallbacks, IPunInstantiateMagicCallback
{
    private string colorString = "Black";

    // Center position of the planet. Used for the orbiting of the satellite
    private Vector2 positionToRotateAround = new Vector2(0, 0);

    private Planet.PlanetSize sizePlanet;

    private LineRenderer lineRend;

    /// <summary>Transparancy variable for the line renderer</summary>
    private float alpha = 1f;

    /// <summary>Determines the amount of time before another satellite can fire</summary>
    private float rateOfFire = 0.33f;

    /// <summary>Time count to check against rateOfFire to determine when it is time to fire</summary>
    public float count;

    private float shootingRange = 1.3f;
    public PhotonView PV;

    public Material[] colors;

    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        object[] instantiationData = info.photonView.InstantiationData;

        setParameters(
            instantiationData[0].ToString(),
            (Vector2)instantiationData[1],
            (Planet.PlanetSize)instantiationData[2]
        );

        // Matches planets by id converted to a 16-bit integer, and every planet with that id gets
        // the satellite.
        foreach (var planet in FindObjectsByType<Planet>(FindObjectsInactive.Exclude, FindObjectsSortMode.None))
        {
            if (planet.id == Convert.ToInt16(instantiationData[3]))
            {
                planet.allSatellites.Add(this);
            }
        }
    }

    /// <summary>
    /// Full state sent by the master when a player joins. It includes the current position so the
    /// newcomer's orbit starts in step.
    /// </summary>
    [PunRPC]
    private void UpdateAll(string colorString, Vector2 position, int size, Vector3 scale,
        Vector3 pos)
    {
        this.colorString = colorString;
        this.positionToRotateAround = position;
        this.sizePlanet = (Planet.PlanetSize)size;

        transform.localScale = scale;
        transform.position = pos;

        changeColor(colorString);
    }

    /// <summary>
    /// A color name without a matching material leaves the sprite color as it was.
    /// </summary>
    [PunRPC]
    private void changeColor(string color)
    {
        foreach (var mat in colors)
        {
            if (mat.name == color)
            {
                GetComponent<SpriteRenderer>().color = mat.color;
            }
        }
    }

    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        PV.RPC(nameof(UpdateAll), RpcTarget.All,
            colorString,
            positionToRotateAround,
            (int)sizePlanet,
            transform.localScale,
            transform.position
        );
    }

    public void setParameters(string colorString, Vector2 position, Planet.PlanetSize size)
    {
        this.colorString = colorString;
        positionToRotateAround = position;
        sizePlanet = size;

        changeColor(colorString);
    }

    private void Start()
    {
        lineRend = gameObject.GetComponent<LineRenderer>();
    }


    private void Update()
    {
        // Orbits the planet center around the z axis at 110 degrees per second, about 3.3 seconds
        // per lap.
        transform.RotateAround(positionToRotateAround, new Vector3(0f, 0f, 1f), 110 * Time.deltaTime);

        count += Time.deltaTime;

        Collider2D[] colliders = Physics2D.OverlapCircleAll(
            gameObject.transform.position,
            shootingRange
        );

        List<IDamageable> damageList = new List<IDamageable>();

        // Colliders without ITypable or IColorable give null lookups, and the exception that
        // follows is swallowed, so those colliders are skipped, as are targets of the satellite's
        // own color.
        foreach (var col in colliders)
        {
            ITypable entityType = col.gameObject.GetComponent(typeof(ITypable)) as ITypable;
            IColorable entityColor = col.gameObject.GetComponent(typeof(IColorable)) as IColorable;
            try
            {
                if ((entityType.type == "Plane" || entityType.type == "Meteorite") &&
                    entityColor.getColor() != colorString)
                {
                    damageList.Add(
                        col.gameObject.GetComponent(typeof(IDamageable)) as IDamageable
                    );
                }
            }
            catch (Exception)
            {
            }
        }

        // Fires at most once per 0.33 seconds at a random target. count keeps growing while
        // nothing is in range, so the next target that comes into range is hit at once.
        if (count >= rateOfFire && damageList.Count > 0)
        {
            int randomInt = UnityEngine.Random.Range(0, damageList.Count);

            alpha = 1f;
            lineRend.SetPosition(0, gameObject.transform.position);
            lineRend.SetPosition(1, damageList[randomInt].coor);
            lineRend.enabled = true;

            damageList[randomInt].takeDamage(colorString, 2);
            if (colorString == OptionsSingleton.Instance.color)
            {
                // The kill is counted only by the client whose color matches the satellite's.
                TerrainGenerator.addSatKills();
            }

            count = 0;
        }

        // The shot line fades at 1.5 per second, from full to invisible in about 0.67 seconds.
        // With shots every 0.33 seconds it is near 0.5 when the next shot resets it.
        alpha -= Time.deltaTime * 1.5f;
        Color color = new Color(
            GetComponent<SpriteRenderer>().color.r,
            GetComponent<SpriteRenderer>().color.g,
            GetComponent<SpriteRenderer>().color.b,
            alpha);

        lineRend.SetColors(color, color);
    }
}
