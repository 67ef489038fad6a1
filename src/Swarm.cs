/*
 * Picks a random point within fixed bounds on start, stores the unit direction from this object
 * toward it in Meteorite.direct, and destroys this object after 120 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;




public class Swarm : MonoBehaviour
{
    private void Start()
    {


        float randX = Random.Range(minX, maxX);
        float RandY = Random.Range(minY, maxY);
        point = new Vector2(randX, RandY);
        direction = (point - transform.position).normalized;
        Meteorite.direct = direction;

        StartCoroutine(DestroyLater());
    }

    IEnumerator DestroyLater()
    {
        yield return new WaitForSeconds(120);
        Destroy(gameObject);

    }
    int randX, randY;
    private float maxY = 2.57f;
    private float minX = -6.08f;
    private float maxX = 5.6f;
    private float minY = -2.25f;
    Vector2 direction;
    public Vector3 point;
}
