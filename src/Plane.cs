/*
 * Flies a plane sprite from its home planet toward a target planet, along a planet-to-planet path,
 * and trades damage with whatever it overlaps. SetParameters must run first. A leader finds its
 * target planet from its destination point, finds its home planet by id and asks Dijkstra for the
 * path. A follower copies the path, color and planets from the leader that shares its id. Each
 * physics step Fly casts three short rays against planets, lets HitAPlanet turn the plane or
 * advance its waypoint, and then moves it forward. Contacts go through takeDamage, which spawns a
 * particle burst and destroys the plane once its population runs out.
 */
using System.Collections.Generic;
using UnityEngine;
using Photon.Pun;

public class Plane : MonoBehaviour,IColorable, IDamageable, IIdeable, ITypable
{
    Vector2 destination = new Vector2(0f, 0f);
    float speed = 0.6f;
    private int idDestination;
    private List<Vector2> path = new List<Vector2>();
    public int id { get; set; }
    public Vector3 coor { get; set; }
    
    public string type { get; set; }
    private string color;
    
    public int population { get; set; } = 1;
    
    //raycast
    int layerPlanet = 1<<9;
    /// <summary>
    /// Side rays reach 0.3 units and the forward ray 0.55. angleHalfRay is the sideways offset
    /// added to local up, so the side rays point about 39 degrees (atan 0.8) off forward.
    /// </summary>
    float rangeRay = 0.3f;
    float rangeMidRay = 0.55f;
    float angleHalfRay = 0.8f;
    
    /// <summary>
    /// Index into path of the point being steered to. It starts at 1, so path[0] is never a target
    /// and path needs at least two entries.
    /// </summary>
    int waypoint = 1;
    
    public PhotonView PV ;
    
    // explosion
    public bool isLeader;
    public ParticleSystem particle;

    private Plane leaderPlane;
    private Transform parentPlanet;

    public string getColor()
    {
        return color;
    }
    Vector2 rDir;
    Vector2 lDir;
    Vector2 fDir;
    Vector2 vectorToTarget;
    
    private void Start()
    {
        this.type = "Plane";
    }

    /// <summary>
    /// Any name not listed, including the default empty one, leaves the sprite white.
    /// </summary>
    private Color getColor(string color)
    {
        Color tmp = new Color(1f, 1f, 1f);
        if (color == "Blue")
        {
            tmp = new Color(0.09491812f, 0.5876189f, 0.745283f);
        }
        else if (color == "Green")
        {
            tmp = new Color(0.1807123f, 0.745283f, 0.08085619f);
        }
        else if (color == "Purple")
        {
            tmp = new Color(0.974405f, 0.15f, 1f);
        }
        else if (color == "Red")
        {
            tmp = new Color(0.9056604f,0.1f, 0.006f);
        }
        else if (color == "Yellow")
        {
            tmp = new Color(1f,0.4366033f,0f);
        }
        return tmp;
    }

    /// <summary>
    /// id is matched against Planet.id to find the home planet and against other planes to find the
    /// leader, so a leader and its followers carry the id of the planet they left.
    /// </summary>
    public void SetParameters(int id, string colorName ="", bool isLeader = false, Vector2? dest = null, int pop = 1)
    {
        //used when plane is constructed to know if it has to follow or be followed
        this.isLeader = isLeader; 
        this.id = id;
        
        if (isLeader)
        {
            //if the destination hasn't been set, default destination (zero)
            if (dest == null)
            {
                dest = Vector2.zero;
            }

            Transform parentTransform;

            //set destination and get the parent
            this.gameObject.GetComponent<SpriteRenderer>().color = getColor(colorName);
            color = colorName;
            population = pop;
            this.destination = dest.Value;
            // The destination must lie on a planet collider. The hit collider's own transform
            // becomes the path end, because GetComponentInParent checks the object itself first,
            // and the Planet above it supplies idDestination.
            Collider2D other = Physics2D.OverlapCircle(dest.Value,0.01f);
            parentTransform = other.GetComponentInParent<Transform>();
            idDestination = other.GetComponentInParent<Planet>().id;
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Planet"))
            {
                Planet planet = go.GetComponent<Planet>();
                if (planet != null)
                {
                    if (planet.id == id)
                    {
                        parentPlanet = planet.GetComponent<Transform>();
                    }
                }
            }
        
            //used to get the path to target from its parentPlanet
            foreach (Transform planet in Dijkstra.findShortestPath(parentPlanet, parentTransform))
            {
                path.Add(planet.position);
            }
        }
        else
        {
            //The plane is initialized as the one following the parent
            // next lines copy all params from its leader
            foreach (GameObject go in GameObject.FindGameObjectsWithTag("Plane"))
            {
                Plane p = go.GetComponent<Plane>();
                if (p.id == this.id && p.isLeader == true)
                {
                    leaderPlane = p;
                    destination = leaderPlane.destination;
                    idDestination = leaderPlane.idDestination;
                    parentPlanet = leaderPlane.parentPlanet;
                    color = leaderPlane.color;
                    // This keeps a reference to the leader's list, not a copy, so both read the
                    // same waypoints. If no leader has this id, path stays empty.
                    path = leaderPlane.path;
                    this.gameObject.GetComponent<SpriteRenderer>().color = leaderPlane.GetComponent<SpriteRenderer>().color;
                }
            }
        }
    }

    private void HitAPlanet(string dir, Collider2D coll)
    {
        Planet p = coll.GetComponentInParent<Planet>();
        Vector2 planetPos = p.transform.position;
        
        // we don't handle planet where the plane was born and that have not the plane color
        if (planetPos == parentPlanet.position || p.playerColor != color)
            return;
        
        //rotate away from a side planet unless it is the destination
        if (dir == "left" && planetPos != path[path.Count - 1])
        {
            // A negative angle turns clockwise around z, away from a planet on the left. A
            // right-side hit turns the other way by the same 5 degrees each physics step.
            transform.RotateAround(transform.position, transform.forward, -5f);
        }

        if (dir == "right" && planetPos != path[path.Count - 1])
        {
            transform.RotateAround(transform.position,transform.forward,5f);
        }
        // The waypoint only advances while another remains beyond it. With 4 waypoints, the index
        // stops at 3.
        if (path.Count - (waypoint + 1) >= 1 )
        {
            // A waypoint counts as reached only when a ray touches that planet while it has the
            // plane's color, because planets of other colors returned above.
            if (planetPos == path[waypoint])
            {
                waypoint++;
            }

            if (dir == "center")
            {
                Vector3 vectorToTarget = new Vector3(path[waypoint].x,path[waypoint].y,0) - transform.position;
                // Atan2 gives the target's angle from the x axis, and subtracting 90 aims the
                // sprite's up axis at it. For example, a target straight to the right gives -90
                // degrees. At a 0.02 s physics step, Slerp covers 6% of the remaining angle per
                // step.
                Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90, Vector3.forward);
                transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 3);
            }
        }
    }

    private void FixedUpdate()
    {
        Fly();
    }

    private void Update()
    {
        // stores the plane position
        coor = transform.position;

    }

    void Fly()
    {
        // These flags record a side hit even when HitAPlanet ignored the planet, so a home or
        // foreign planet beside the plane still suspends normal steering.
        bool hitLeft = false;
        bool hitRight = false;
        
        //Create a few rays so that the plane avoids planets smoothly
        rDir = transform.TransformDirection(Vector2.up + new Vector2(angleHalfRay, 0.0f));
        lDir = transform.TransformDirection(Vector2.up - new Vector2(angleHalfRay, 0.0f));
        fDir = transform.TransformDirection(Vector2.up);
        RaycastHit2D lhit = Physics2D.Raycast(transform.position, lDir, rangeRay,layerPlanet);
        RaycastHit2D rhit = Physics2D.Raycast(transform.position, rDir, rangeRay,layerPlanet);
        RaycastHit2D mid = Physics2D.Raycast(transform.position, fDir, rangeMidRay,layerPlanet);

        Debug.DrawRay(transform.position, lDir * rangeRay);
        Debug.DrawRay(transform.position, rDir * rangeRay);
        Debug.DrawRay(transform.position,fDir*rangeMidRay);

        //Handles the collision of the ray.
        if (lhit.collider != null)
        {
            hitLeft = true;
            HitAPlanet("left",lhit.collider);
            Debug.DrawRay(transform.position, lDir * rangeRay,Color.green);
        }
        else if (rhit.collider != null)
        {
            hitRight = true;
            HitAPlanet("right",rhit.collider);
            Debug.DrawRay(transform.position, rDir * rangeRay,Color.green);
        }

        if (mid.collider && lhit.collider == null && rhit.collider == null )
        {
            HitAPlanet("center",mid.collider);
            Debug.DrawRay(transform.position,fDir*rangeMidRay,Color.green);
        }

        //Steer toward the current waypoint when no side ray hits
        destination = path[waypoint];

        if (!hitLeft && !hitRight)
        {
            vectorToTarget = new Vector3(destination.x, destination.y, 0) - transform.position;
            Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 3);
        }

        // deactivate raycast for first planet
        if (waypoint == 1)
        {
            vectorToTarget = new Vector3(destination.x, destination.y, 0) - transform.position;
            Quaternion q = Quaternion.AngleAxis(Mathf.Atan2(vectorToTarget.y, vectorToTarget.x) * Mathf.Rad2Deg - 90, Vector3.forward);
            transform.rotation = Quaternion.Slerp(transform.rotation, q, Time.deltaTime * 3);
        }
        // Inside FixedUpdate, Time.deltaTime is the physics step, so at 0.02 s and a speed of 0.6
        // the plane advances 0.012 units per step.
        transform.position += transform.up * Time.deltaTime*speed;
    }

    void OnTriggerStay2D(Collider2D coll)
    {

        // Each interface is looked up on the touched object or its parents, and other planes are
        // skipped by their type.
        IIdeable i = coll.gameObject.GetComponentInParent(typeof(IIdeable)) as IIdeable;
        ITypable t = coll.gameObject.GetComponentInParent(typeof(ITypable)) as ITypable;
        IDamageable d = coll.gameObject.GetComponentInParent(typeof(IDamageable)) as IDamageable;
        IColorable c = coll.gameObject.GetComponentInParent(typeof(IColorable)) as IColorable;
        if (t.type == "Plane")
        {
            return;
        }

        if (t.type == "Meteorite")
        {
            // A meteorite takes damage equal to this plane's whole population. The plane then also
            // loses 1 unless their ids match.
            d.takeDamage(color,population);
        }

        // Its home planet shares the id and costs nothing. Any other object costs one population
        // for every physics step the overlap lasts.
        if (i.id == id)
            return;
        
        takeDamage(color,1); //asynchronousity issue due to two instance of the same projectile, make one plane die for the other
    }

    /// <summary>
    /// Each call spawns a burst tinted with the sprite color. With population 3 and count 1, the
    /// third call reaches 0 and destroys the plane.
    /// </summary>
    public void takeDamage(string nameColor, int count)
    {
        var explosion = Instantiate(particle, transform.position, Quaternion.identity);

        var m = explosion.main;
        m.startColor = this.gameObject.GetComponent<SpriteRenderer>().color ;
        population -= count;
        if (population <= 0)
        {
            Destroy(this.gameObject);
        }
    }
    
}
