/*
 * Spawns meteorite swarms on the master client at random intervals once the game has started and
 * events are enabled. Start subscribes to WaitingPlayers.GameStarted and fills two lists of spawn
 * origins; StartGame draws the first interval, Update counts time, and SpawnSwarm draws the next
 * interval and, when total world population is at least 100, creates a warning sign and a cluster
 * of networked meteorites around a random origin, aimed at a random point in the play area.
 */
using System.Collections.Generic;
using UnityEngine;

public class SwarmManager : Photon.Pun.MonoBehaviourPunCallbacks
{
    public Swarm swarm;

    Vector2 point;
    Vector2 direct;
    /// <summary>
    /// coorX and coorY are read by the same index, so entry i of each forms one origin and both
    /// must keep the same count.
    /// </summary>
    List<float> coorX = new List<float>();
    List<float> coorY = new List<float>();

    public Meteorite mete;
    public Photon.Pun.PhotonView PV;
    private int maxPop = 60;
    private int minPop = 20;
    private float maxY = 2.57f;
    private float minX = -6.08f;
    private float maxX = 5.6f;
    private float minY = -2.25f;

    public GameObject warningSign;

    int numberOfMeteorite = 25;

    /// <summary>
    /// Mean interval of 80 s with a spread of 40, so each wait is drawn between 40 and 120 seconds.
    /// </summary>
    float time = 80;
    float randomX, randomY;
    float rangeRandom = 40;
    float timeRandom;
    float tempTime;
    int randomInArray;

    bool gameStarted = false;
    private void Update()
    {
        if (!gameStarted)
            return;

            if (Photon.Pun.PhotonNetwork.IsMasterClient && PartyGeneratorSingleton.Instance.events)
            {
                tempTime += Time.deltaTime;

                // SpawnSwarm draws the next interval before its population check, so timing
                // continues even when it returns early.
                if (tempTime > timeRandom)
                {
                    SpawnSwarm();
                    tempTime = 0;
                }
            }
        
    }

    private void SetNextRandomTime()
    {
        timeRandom = Random.Range(time - rangeRandom, time + rangeRandom);
    }

    private void StartGame()
    {
        SetNextRandomTime();
        gameStarted = true;
    }

    private void StopGame()
    {
        gameStarted = false;
    }
    private void OnDestroy()
    {
        WaitingPlayers.GameStarted -= StartGame;
    }

    private void Start()
    {
        WaitingPlayers.GameStarted += StartGame;

        coorX.Add(-15);
        coorY.Add(9);

        coorX.Add(-6);
        coorY.Add(13);

        coorX.Add(-1);
        coorY.Add(15);

        coorX.Add(-13);
        coorY.Add(16);

        coorX.Add(17);
        coorY.Add(9);

        coorX.Add(18);
        coorY.Add(2);

        coorX.Add(17);
        coorY.Add(-3);

        coorX.Add(11);
        coorY.Add(-15);

        coorX.Add(10);
        coorY.Add(-14);

        coorX.Add(-5);
        coorY.Add(-15);

        coorX.Add(-8);
        coorY.Add(-15);

        coorX.Add(-13);
        coorY.Add(-7);

        coorX.Add(-18);
        coorY.Add(-2);
    }

    void SpawnSwarm()
    {
        SetNextRandomTime();

        int worldPerc = TerrainGenerator.GetTotalPopulation();

        if (worldPerc < 100)
            return; //Dont pop meteors if its mid game

        var sign = Photon.Pun.PhotonNetwork.InstantiateSceneObject(warningSign.name, gameObject.transform.position, Quaternion.identity);
        sign.transform.position = new Vector3(0, 0, 0);

        // Integer division drops remainders: total population 250 with 2 players gives 250 / 100 =
        // 2, so maxPop is 2 * 10 / 2 = 10 and minPop is 2 * 7 / 2 = 7.
        maxPop = (worldPerc / 100 * 10) / Photon.Pun.PhotonNetwork.CurrentRoom.PlayerCount;
        minPop = (worldPerc / 100 * 7) / Photon.Pun.PhotonNetwork.CurrentRoom.PlayerCount;

        randomX = Random.Range(minX, maxX);
        randomY = Random.Range(minY, maxY);
        randomInArray = Random.Range(0, coorX.Count);


        point = new Vector2(randomX, randomY);
        direct = new Vector2(coorX[randomInArray], coorY[randomInArray]);


        Debug.Log("Direct : " + direct);

        // The integer Random.Range excludes its upper bound, so a swarm has 15 to 34 meteorites,
        // rotateDirection is 0 or 1, and sprite is 0 to 2.
        int count = Random.Range(numberOfMeteorite - 10, numberOfMeteorite + 10);
        for (int i = 0; i < count; i++)
        {
            int rotateSpeed = Random.Range(40, 150);
            int rotateDirection = Random.Range(0, 2);
            float sizeMete = Random.Range(0.5f, 1.5f);
            int sprite = Random.Range(0, 3);
            float speed = Random.Range(30f, 60f);
            Vector2 randomPosition = Random.insideUnitCircle;
            // Population scales with size and is halved: a roll of 10 and size 1.5 give (int)(15 /
            // 2) = 7.
            int pop = (int)((Random.Range(minPop, maxPop) * sizeMete) / 2);
            // Each meteorite starts within 3 units of the origin and gets its settings as
            // instantiation data in this order, all sharing one unit direction from the origin
            // toward the chosen point.
            Photon.Pun.PhotonNetwork.InstantiateSceneObject("Meteorite", direct + randomPosition * 3, Quaternion.identity, 0, new object[] { rotateSpeed, rotateDirection, (point - direct).normalized, sizeMete, sprite, speed, pop });
        }
    }

}
