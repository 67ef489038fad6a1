/*
 * Runs one networked planet. In Start, the master client rolls its id, size and starting
 * population. In Update, the master grows or drains population on a timer that depends on size,
 * and pushes each change to all clients through the setPopulation RPC. Collisions arrive in
 * OnEntered from a child PlanetRenderer trigger, and only the master turns them into population
 * changes or a change of owner through changeColor. SpawnPlanes turns population into Plane
 * objects by RPC, and MasterSpawnSatellite creates a Satellite that registers itself in
 * allSatellites. OnPlayerEnteredRoom replays population, color, size and id so a client that joins
 * late matches the master, while outlines and text are recomputed locally every frame.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Photon.Pun;
using Photon.Realtime;
using TMPro;
using UnityEngine;
using Random = UnityEngine.Random;

public class Planet : MonoBehaviourPunCallbacks, IColorable, IDamageable, IHealable, IIdeable, ITypable, IPunInstantiateMagicCallback
{
    // configurable variables to vary the planet generation
    private float popBig = 15;
    /// <summary>
    /// Base starting populations for Big, Medium and Small, before the random spread and the room
    /// population percentage are applied.
    /// </summary>
    private float popMed = 10;
    private float popSmall = 5;
    /// <summary>
    /// Start multiplies popBig, popMed and popSmall by this on special planets, so popBig 15
    /// becomes 45.
    /// </summary>
    private float extraPopulationForSpecialPlanets = 3;

    /// <summary>
    /// Satellites orbiting this planet. Each Satellite adds itself here in OnPhotonInstantiate by
    /// matching this planet's id, SpawnSatelite stops at three entries, and changeColor empties the
    /// list on the master when the owner changes.
    /// </summary>
    public List<Satellite> allSatellites = new List<Satellite>();


    /// <summary>
    /// Seconds per population tick for player-owned planets. Update multiplies them by
    /// slowDownBotPlanetPopulationRegen for other planets, so a big bot planet ticks every 2 * 10 =
    /// 20 seconds instead of 2.
    /// </summary>
    private float regenBigPermanent = 2f;
    private float regenMediumPermanent = 3f;
    private float regenSmallPermanent = 4f;

    // client sided variables that help with the prefabs and planet generation
    private int slowDownBotPlanetPopulationRegen = 10;
    /// <summary>
    /// Lets Update run before the game starts. Delay clears it half a second after SetParameters,
    /// and it stays true if SetParameters is never called.
    /// </summary>
    private bool isSettingUp = true;

    /// <summary>
    /// Visual scales indexed Big, Medium, Small by the size switch in Update.
    /// </summary>
    private List<float> scales = new List<float>() { 0.3f, 0.24f, 0.17f };


    #region Delegates

    /// <summary>
    /// Raised from OnPhotonInstantiate with the new planet, so listeners can collect planets that
    /// were instantiated over the network.
    /// </summary>
    public static Action<Planet> OnInstantiated { get; set; }

    #endregion

    public bool isPlayer;
    public bool isSpecial;

    /// <summary>
    /// When set, Update sends the whole population toward destination about once per second.
    /// changeColor clears it on any change of owner and on turning Black.
    /// </summary>
    public bool isContinuous;

    // multiple options to changed colors for the planet and satellite
    public Material[] colors;

    // variables to generate the planet size and population
    public TextMeshPro textPopulation;
    public int rangeRandomPopulation;
    /// <summary>
    /// Name of a material in colors, and changeColor only applies names that match one. "Black"
    /// marks an unowned planet.
    /// </summary>
    public string playerColor;
    public GameObject outline;
    public GameObject smallOutline;

    public GameObject reachSprite;

    /// <summary>
    /// Room population percentage read in Start: 100 keeps the rolled value and 200 doubles it.
    /// </summary>
    private int populationMulti;

    // variables to give the planets the respawn population rate
    private float regenBigCurrent;
    /// <summary>
    /// Active tick intervals, recomputed from the permanent values every frame in Update.
    /// </summary>
    private float regenMediumCurrent;
    private float regenSmallCurrent;
    /// <summary>
    /// Seconds since the last population tick. It is reset after a drain of 2, or whenever
    /// population rose during the frame.
    /// </summary>
    private float elapsedTime;

    /// <summary>
    /// Random roll from 1 to 3 in Start that picks Big, Medium or Small.
    /// </summary>
    public int scale;

    public PhotonView PV;

    public CircleCollider2D circleCollider;

    public Plane plane;
    public GameObject nice;
    public ParticleSystem particle;
    /// <summary>
    /// Point probed each second in continuous mode; the collider found within 0.05 units of it
    /// receives the planes.
    /// </summary>
    public Vector2 destination;

    /// <summary>
    /// Frame time accumulated for the once-per-second continuous send.
    /// </summary>
    private float timeCount;

    public float weight = float.MaxValue; //Planet order

    public Satellite satelite;
    /// <summary>
    /// Last satellite this client created through MasterSpawnSatellite. Only the master assigns it,
    /// and changeColor uses it as the sign that satellites exist.
    /// </summary>
    private Satellite sat;

    /// <summary>
    /// Set by WaitingPlayers.GameStarted; together with isSettingUp it decides whether Update runs.
    /// </summary>
    private bool startGame;

    /// <summary>
    /// Local references to every plane this planet created through the SpawnPlane RPC.
    /// </summary>
    private List<Plane> planeList = new List<Plane>();

    public GameObject imagePlanet;
    public Collider2D colliderCircle;
    public Transform parentPlanet;

    /// <summary>
    /// Counts enemy plane hits in OnEntered so that every fourth one does no damage.
    /// </summary>
    private int countToIgnoreDamage;

    public bool isSelected { get; private set; }

    public bool isHighlighted { get; private set; }

    public Vector3 coor { get; set; }

    public string type { get; set; }

    public int population { get; set; }

    public int id { get; set; }

    public PlanetSize currentPlanetSize;

    public enum PlanetSize
    {
        Small,
        Medium,
        Big
    }

    /// <summary>
    /// Photon calls this on each client when the planet is network-instantiated, and it forwards
    /// the planet to OnInstantiated.
    /// </summary>
    public void OnPhotonInstantiate(PhotonMessageInfo info)
    {
        OnInstantiated?.Invoke(this);
    }

    // get the list of planet neigbors
    public List<Transform> getNeighborsInList()
    {
        // Collects planets that have a collider within 1.52 units of this center, resolving each
        // collider to its parent Planet and skipping this planet itself.
        var neighbors = new List<Transform>();
        foreach (var neighbor in Physics2D.OverlapCircleAll(gameObject.transform.position, 1.52f))
        {
            var planet = neighbor.GetComponentInParent<Planet>();
            if (planet != null && !planet.Equals(GetComponent<Planet>()))
            {
                neighbors.Add(planet.transform);
            }
        }

        // An empty list is still returned; the warning is only logged.
        if (neighbors.Count <= 0)
        {
            Debug.LogWarning("Planet doesn't have neighbor wtf");
        }

        return neighbors;
    }

    [PunRPC]
    private void UpdateSize(int size)
    {
        // Casts the synced int back using enum order: Small 0, Medium 1, Big 2.
        currentPlanetSize = (PlanetSize)size;
    }

    [PunRPC]
    private void UpdatePopulation(int pop)
    {
        // Re-broadcasts the value as a setPopulation RPC, which floors it and refreshes the text
        // on each client.
        PV.RPC("setPopulation", RpcTarget.All, pop);
    }

    [PunRPC]
    private void UpdateId(int id)
    {
        this.id = id;
    }

    /// <summary>
    /// Sets owner and size for a planet configured by code rather than by the roll in Start. It
    /// applies the color through changeColor and opens the half-second setup window in which Update
    /// runs before the game starts.
    /// </summary>
    public void SetParameters(bool isPlayer, PlanetSize size, string playerColor = "Black")
    {
        this.isPlayer = isPlayer;
        currentPlanetSize = size;

        changeColor(playerColor);

        StartCoroutine(Delay());
    }

    public void SetParameters(bool isPlayer, PlanetSize size, int population, string playerColor = "Black")
    {
        SetParameters(isPlayer, size, playerColor);
        // Population is applied after the color so the text shows the final value.
        setPopulation(population);
    }

    private IEnumerator Delay()
    {
        yield return new WaitForSeconds(0.5f);
        isSettingUp = false;
    }

    /// <summary>
    /// Only the master replays its state. Each RPC reaches all clients, so existing clients reapply
    /// the same values while the newcomer catches up.
    /// </summary>
    public override void OnPlayerEnteredRoom(Player newPlayer)
    {
        // have to update paramete when a player enter the room
        if (PhotonNetwork.IsMasterClient)
        {
            PV.RPC(nameof(UpdatePopulation), RpcTarget.All, population);
            PV.RPC(nameof(changeColor), RpcTarget.All, playerColor);
            PV.RPC(nameof(UpdateSize), RpcTarget.All, (int)currentPlanetSize);
            PV.RPC(nameof(UpdateId), RpcTarget.All, id);
        }
    }

    /// <summary>
    /// Every client subscribes to game start, but only the master rolls id, color, size and
    /// population; other clients get these through the RPCs sent on room entry.
    /// </summary>
    private void Start()
    {
        WaitingPlayers.GameStarted += OnGameStarted;

        type = "Planet";

        circleCollider.enabled = false;

        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        // generate planet id and set the color
        id = IdGenerator.getRandomId();
        changeColor(playerColor);

        if (isSpecial)
        {
            popBig = popBig * extraPopulationForSpecialPlanets;
            popMed = popMed * extraPopulationForSpecialPlanets;
            popSmall = popSmall * extraPopulationForSpecialPlanets;
        }

        // The integer overload of Random.Range excludes its upper bound, so scale is 1, 2 or 3.
        scale = Random.Range(1, 4);

        populationMulti = PartyGeneratorSingleton.Instance.population;

        switch (scale)
        {
            case 1:

                // Rolls around popBig and then scales by the room percentage in integer math.
                // popBig 15 rolls 12 to 17, and with populationMulti 150 a roll of 14 gives 14 *
                // 150 / 100 = 21. This is a direct local call, not an RPC.
                setPopulation(getRandomizedFloat(rangeRandomPopulation, popBig) * populationMulti / 100);

                currentPlanetSize = PlanetSize.Big;
                break;
            case 2:
                setPopulation(getRandomizedFloat(rangeRandomPopulation, popMed) * populationMulti / 100);

                currentPlanetSize = PlanetSize.Medium;
                break;
            case 3:
                setPopulation(getRandomizedFloat(rangeRandomPopulation, popSmall) * populationMulti / 100);

                currentPlanetSize = PlanetSize.Small;
                break;
        }

        // set regeneration timers per planet size
        regenBigCurrent = regenBigPermanent;
        regenMediumCurrent = regenMediumPermanent;
        regenSmallCurrent = regenSmallPermanent;
    }

    private void OnGameStarted()
    {
        startGame = true;
    }

    private void OnDestroy()
    {
        WaitingPlayers.GameStarted -= OnGameStarted;
    }

    /// <summary>
    /// Shows the nice object only while population is exactly 69 on a planet of the local player's
    /// color. Update re-evaluates it every frame.
    /// </summary>
    private void CheckForNice()
    {
        nice.SetActive(population == 69 && playerColor == OptionsSingleton.Instance.color);
    }

    private void Update()
    {
        // Update runs during the setup window and after GameStarted. Between the end of setup and
        // game start it does nothing.
        if (!startGame && !isSettingUp)
        {
            return;
        }

        if (sat != null)
        {
            // Forces the last spawned satellite's scale every frame.
            sat.transform.localScale = new Vector2(0.05f, 0.05f);
        }

        timeCount += Time.deltaTime;

        // Continuous mode needs more than one population and at least one second since the last
        // send. SpawnPlanes gets 100 percent, so a population of 12 leaves as 12 planes.
        if (isContinuous && population > 1 && timeCount >= 1)
        {
            //we need to get the neighbour position on update

            Transform send = Physics2D.OverlapCircle(destination, 0.05f).GetComponent<Transform>();
            SpawnPlanes(send, 100, "");
            timeCount = 0f;
        }

        // to cap the population at 400
        if (population > 400)
        {
            // The cap is applied locally on each client, not through an RPC.
            setPopulation(400);
        }

        reachSprite.transform.localScale = new Vector2(0.48f, 0.48f);

        // This only switches the outline on. SetHighlighted(false) can hide it, but the next frame
        // shows it again on the local player's own planets.
        if (playerColor == OptionsSingleton.Instance.color)
        {
            smallOutline.SetActive(true);
        }

        CheckForNice();

        // if planet text is not the color, don't show text
        if (!OptionsSingleton.Instance.color.Contains(playerColor))
        {
            // Contains is a substring test on the local color name. Black planets always show
            // their text through the check below.
            textPopulation.enabled = false;
        }
        // if the planet color is the same, show the population text
        else if (OptionsSingleton.Instance.color.Contains(playerColor))
        {
            textPopulation.enabled = true;
        }

        if (playerColor == "Black")
        {
            textPopulation.enabled = true;
        }

        // bot planets have a slower population regen rate

        if (!isPlayer)
        {
            // Bot planets tick ten times slower, so a small one waits 4 * 10 = 40 seconds per
            // tick.
            regenBigCurrent = regenBigPermanent * slowDownBotPlanetPopulationRegen;
            regenMediumCurrent = regenMediumPermanent * slowDownBotPlanetPopulationRegen;
            regenSmallCurrent = regenSmallPermanent * slowDownBotPlanetPopulationRegen;
        }
        else
        {
            regenBigCurrent = regenBigPermanent;
            regenMediumCurrent = regenMediumPermanent;
            regenSmallCurrent = regenSmallPermanent;
        }


        elapsedTime += Time.deltaTime;

        // planet size sets a certain scaling factor for the GameObjcet assets
        // if there is a population overdraft, then the population slowly declines
        var tempPop = population;

        // Only the master changes population here, always by RPC to all. Below the cap (150 Big,
        // 120 Medium, 90 Small) it adds 1 per interval. Above the cap it removes 2 and restarts
        // the timer. At exactly the cap neither branch fires.
        switch (currentPlanetSize)
        {
            case PlanetSize.Big:
                // The +1 branch does not reset elapsedTime itself; the tempPop comparison after
                // the switch does, once the higher population is visible here.
                if (elapsedTime >= regenBigCurrent && PhotonNetwork.IsMasterClient && population < 150)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population + 1);
                }

                if (elapsedTime >= regenBigCurrent && PhotonNetwork.IsMasterClient && population > 150)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population - 2);
                    elapsedTime = 0;
                }

                // Big uses scales[0] for the planet image and outline, while smallOutline uses its
                // own fixed size.
                imagePlanet.transform.localScale = new Vector2(scales[0], scales[0]);
                outline.transform.localScale = new Vector2(scales[0], scales[0]);
                smallOutline.transform.localScale = new Vector2(0.37f, 0.37f);
                break;
            case PlanetSize.Medium:

                if (elapsedTime >= regenMediumCurrent && PhotonNetwork.IsMasterClient && population < 120)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population + 1);
                }

                if (elapsedTime >= regenMediumCurrent && PhotonNetwork.IsMasterClient && population > 120)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population - 2);
                    elapsedTime = 0;
                }

                imagePlanet.transform.localScale = new Vector2(scales[1], scales[1]);
                outline.transform.localScale = new Vector2(scales[1], scales[1]);
                smallOutline.transform.localScale = new Vector2(0.3f, 0.3f);
                break;
            case PlanetSize.Small:

                if (elapsedTime >= regenSmallCurrent && PhotonNetwork.IsMasterClient && population < 90)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population + 1);
                }

                if (elapsedTime >= regenSmallCurrent && PhotonNetwork.IsMasterClient && population > 90)
                {
                    PV.RPC("setPopulation", RpcTarget.All, population - 2);
                    elapsedTime = 0;
                }

                imagePlanet.transform.localScale = new Vector2(scales[2], scales[2]);
                outline.transform.localScale = new Vector2(scales[2], scales[2]);
                smallOutline.transform.localScale = new Vector2(0.2f, 0.2f);
                break;
        }
        // Restarts the tick timer after a +1 tick, and after any other rise seen during this
        // frame.
        if (population > tempPop)
        {
            elapsedTime = 0;
        }
    }

    /// <summary>
    /// Shows or hides the hover outline and records the state.
    /// </summary>
    public void SetHighlighted(bool value) /*Called when mouse enters collider attach to planet*/
    {
        smallOutline.SetActive(value);
        isHighlighted = value;
    }

    /// <summary>
    /// Selecting also highlights every planet with a collider within 1.45 units, this one included.
    /// Deselecting hides only this planet's reach sprite and outline, not the neighbors'
    /// highlights.
    /// </summary>
    public void SetSelected(bool value = true) /*Called when mouse button down attach to planet*/
    {
        reachSprite.SetActive(value);
        outline.SetActive(value);
        isSelected = value;
        if (value)
        {
            foreach (var p in Physics2D.OverlapCircleAll(transform.position, 1.45f))
            {
                var planet = p.GetComponentInParent<Planet>();
                if (planet != null)
                {
                    planet.SetHighlighted(true);
                }
            }
        }
    }

    /// <summary>
    /// Applies an owner color on every client. A name with no matching material leaves playerColor
    /// and the visuals as they were, but if it differs it still clears continuous mode and the
    /// satellites.
    /// </summary>
    [PunRPC]
    private void changeColor(string color)
    {
        if (color != playerColor)
        {
            isContinuous = false;

            if (sat != null && PhotonNetwork.IsMasterClient)
            {
                // Iterates backwards so RemoveAt does not shift entries not yet visited. Network
                // destruction happens only on the master, and only when this client holds a sat
                // reference.
                for (int i = allSatellites.Count - 1; i >= 0; i--)
                {
                    PhotonNetwork.Destroy(allSatellites[i].PV);
                    allSatellites.RemoveAt(i);
                }
            }
        }

        foreach (var mat in colors)
        {
            if (mat.name == color)
            {
                imagePlanet.GetComponent<SpriteRenderer>().color = mat.color;
                reachSprite.GetComponent<SpriteRenderer>().color = mat.color;

                playerColor = mat.name;

                // Any name without "Black" counts as player-owned, which moves the planet onto the
                // faster tick intervals in Update.
                if (!mat.name.Contains("Black"))
                {
                    isPlayer = true;
                }
                else
                {
                    // Turning Black also drops the selection.
                    isContinuous = false;
                    SetSelected(false);
                    isPlayer = false;
                }
            }
        }
    }

    public void addPopulation()
    {
        // Both helpers send the new value through setPopulation, which floors it at zero.
        PV.RPC("setPopulation", RpcTarget.All, population + 1);
    }

    public void removePopulation(int count)
    {
        PV.RPC("setPopulation", RpcTarget.All, population - count);
    }


    /// <summary>
    /// Single path for population changes. Negative values become 0, so 3 - 5 gives 0, and the text
    /// is rewritten.
    /// </summary>
    [PunRPC]

    // setting the population
    private void setPopulation(int pop)
    {
        this.population = Math.Max(pop, 0);
        textPopulation.SetText(population + "");
    }

    /// <summary>
    /// Returns a value within number percent of number. For 10 the factor is 0.1 and the range is 9
    /// to 11; for 45 it is 24.75 to 65.25, truncated to 24 to 65.
    /// </summary>
    private int getRandomizedFloat(int rangeRandomPopulation, float number)
    {
        var factor = number / 100f;
        return (int)Random.Range(number - (number * factor), number + (number * factor));
    }

    /// <summary>
    /// Runs on each client: it creates a local Plane as a child, jitters its position by up to a
    /// quarter unit, and divides its scale by the planet's own scale. The leader receives
    /// destination and color, while followers get only the source id.
    /// </summary>
    [PunRPC]
    public void SpawnPlane(bool isLeader, Vector2 dest, string color)
    {
        var plane = Instantiate(this.plane, gameObject.transform);
        plane.transform.position = plane.transform.position + Random.insideUnitSphere / 4f;

        if (isLeader)
        {
            plane.SetParameters(id, color, true, dest);
        }
        else if (!isLeader)
        {
            plane.SetParameters(id);
        }

        plane.transform.localScale
            = new Vector2(0.01f / transform.localScale.x, 0.01f / transform.localScale.y);

        planeList.Add(plane);
    }

    public void SpawnPlanes(Transform dest, float perc, string color = "")
    {
        // The plane count is fixed before the loop as perc percent of population, truncated, so 37
        // at 50 percent gives 18. An empty color means the planet's own color.
        var toRemoveAmount = (int)((population / 100f) * perc);
        color = color == "" ? playerColor : color;
        for (var i = 0; i < toRemoveAmount; i++)
        {
            // The assignment inside the argument lowers population locally at once, so each pass
            // sends a value one lower. Only the first SpawnPlane carries the destination.
            PV.RPC("setPopulation", RpcTarget.All, population = population - 1);

            if (i == 0)
            {
                PV.RPC("SpawnPlane", RpcTarget.All, true, (Vector2)dest.position, color);
            }
            else
            {
                PV.RPC("SpawnPlane", RpcTarget.All, false, Vector2.zero, color);
            }
        }
    }

    public string getColor()
    {
        return playerColor;
    }

    public void takeDamage(string colorName, int count)
    {
    }

    /// <summary>
    /// Sent to all clients, but only the master creates the satellite as a scene object. It sits to
    /// the right of the planet by the image's x scale plus 0.25, with data that
    /// Satellite.OnPhotonInstantiate reads as color, orbit center, size, planet id.
    /// </summary>
    [PunRPC]
    public void MasterSpawnSatellite()
    {
        if (PhotonNetwork.IsMasterClient)
        {
            sat = PhotonNetwork.InstantiateSceneObject(satelite.name,
                        new Vector2(transform.position.x + imagePlanet.transform.localScale.x + 0.25f,
                            transform.position.y),
                        Quaternion.identity, 0,

                        new object[]
                        {
                            playerColor, new Vector2(transform.position.x, transform.position.y),
                            (int)currentPlanetSize, id
                        })
                    .GetComponent<Satellite>();
        }
    }

    public void SpawnSatelite()
    {
        Debug.Log("Spawning satellites");
        // At most three satellites per planet, counted from allSatellites.
        if (allSatellites.Count >= 3)
        {
            return;
        }

        PV.RPC("MasterSpawnSatellite", RpcTarget.All);
    }

    /*
     * What happens when THIS object enters THAT object
     * all the collider stuff happens in here
     */
    public void OnEntered(ITypable typable, IColorable colorable, IDamageable damageable, IIdeable ideable)
    {
        // Only the master resolves collisions; other clients receive the results through RPCs.
        if (!PhotonNetwork.IsMasterClient)
        {
            return;
        }

        // receive all objects that entered something                    

        if (colorable.getColor() == playerColor && ideable.id != id && typable.type == "Plane")
        {
            // A friendly plane from another planet adds its population, and handling stops here.
            PV.RPC(
                nameof(setPopulation),
                RpcTarget.All,
                population + damageable.population
            );
            return;
        }

        // Black planets absorb a meteorite's population, while owned planets lose that much. If
        // the meteorite's population is at least the planet's, the planet turns Black with the
        // difference, so 20 against 25 leaves a Black planet of 5.
        if (typable.type == "Meteorite")
        {
            if (playerColor == "Black")
            {
                PV.RPC(nameof(setPopulation), RpcTarget.All, population + damageable.population);
            }

            if (playerColor != "Black")
            {
                if (damageable.population >= population)
                {
                    var newPop = damageable.population - population;
                    PV.RPC(nameof(changeColor), RpcTarget.All, "Black");
                    PV.RPC(nameof(setPopulation), RpcTarget.All, newPop);
                }
                else
                {
                    PV.RPC(
                        nameof(setPopulation),
                        RpcTarget.All,
                        population - damageable.population
                    );
                }
            }

            // For visual and sound effects when collide
            ((Meteorite)typable).Explode();
        }

        // Enemy planes cost one population except every fourth, which resets the counter: hits 1,
        // 2 and 3 subtract 1, and hit 4 subtracts nothing. One counter is shared by all enemy
        // colors.
        if (typable.type == "Plane" && colorable.getColor() != playerColor && ideable.id != id)
        {
            countToIgnoreDamage++;
            //increase amount of planes needed to entering before you take dmg from enemy plane collision.
            if (countToIgnoreDamage % 4 == 0)
            {
                countToIgnoreDamage = 0;
            }
            else
            {
                PV.RPC(nameof(setPopulation), RpcTarget.All, population - 1);
            }
        }

        if (typable.type == "Plane" && colorable.getColor() == playerColor && ideable.id != id)
        {
            PV.RPC(nameof(setPopulation), RpcTarget.All, population + 1);
        }

        // Capture check: at population 0, a plane from another planet hands the planet its color,
        // and a particle burst is spawned.
        if (population == 0 && typable.type == "Plane" && ideable.id != id)
        {
            PV.RPC(
                nameof(changeColor),
                RpcTarget.All,
                colorable.getColor()
            );

            // startColor is set on the referenced particle system itself, taken from the planet
            // sprite's current color, before a copy is instantiated at the planet.
            var customOptions = particle.main;
            customOptions.startColor = imagePlanet.GetComponent<SpriteRenderer>().color;

            Instantiate(
                particle,
                transform.position,
                Quaternion.identity
            );
        }
    }
}
