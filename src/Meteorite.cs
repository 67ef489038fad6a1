/*
 * Drives a networked meteorite. Photon instantiation data sets its spin, heading, size, skin,
 * speed and population, and each fixed step physics pushes and spins it. The master client removes
 * it once it leaves a box reaching 26 units from the origin. Damage lowers the shown population,
 * and at zero or below the meteorite returns its id to the pool. It then plays explosion particles
 * on every client through an RPC and is destroyed on the network.
 */
using System;
using UnityEngine;
using TMPro;
using Random = UnityEngine.Random;
using Photon.Pun;

public class Meteorite : MonoBehaviour, IDamageable, ITypable, IColorable, IIdeable, IPunInstantiateMagicCallback
{
    /// <summary>
    /// Shared default heading. Each instance copies this value when it is created, so later changes
    /// affect only meteorites created afterwards.
    /// </summary>
    public static Vector2 direct =Vector2.down;
    private Vector2 heading = direct;
    public float multi = 1;
    private int randomRotateSpeed;
    public Sprite[] allSkins;
    /// <summary>
    /// Spin direction: 1 rotates toward Vector3.forward and 0 toward Vector3.back; any other value
    /// leaves the meteorite unrotated.
    /// </summary>
    public int direction;
    public GameObject text;
    public float scale;
    public int randomSkin;
    public float randomSpeed;

    public string color = "Black";
    public ParticleSystem bigExplosion;
    public ParticleSystem bigExplosionn;
    
    public int population { get; set; }
    public string type { get; set; }
    public Vector3 coor { get; set; }
    public int id { get; set; }
    private PhotonView PV;
    
    public string getColor()
    {
        return color;
    }

    private void Awake(){
        PV = GetComponent<PhotonView>();
    }

    public void OnPhotonInstantiate(PhotonMessageInfo info){
        object[] data = info.photonView.InstantiationData;
        // The order of the instantiation data must match the SetParamaters parameters: rotate
        // speed, rotate direction, heading, scale, skin index, speed and population.
        this.SetParamaters(Convert.ToInt32(data[0]), Convert.ToInt32(data[1]), (Vector2)data[2], (float)data[3], Convert.ToInt32(data[4]), (float)data[5],Convert.ToInt32(data[6]));
    }

    public void SetParamaters(int rotateSpeed, int rotateDirection, Vector2 direction, float scale, int idSkin, float speed, int population){
        randomRotateSpeed = rotateSpeed;
        this.direction = rotateDirection;
        heading = direction;
        this.scale = scale;
        randomSkin = idSkin;
        randomSpeed = speed;
        this.population = population;
        this.transform.localScale = new Vector2(scale, scale);
        Sprite skin = allSkins[randomSkin];
        this.gameObject.GetComponent<SpriteRenderer>().sprite = skin;
        text.GetComponent<TextMeshPro>().text = this.population.ToString();
    }

    void Start()
    {
        type = "Meteorite";
        id = IdGenerator.getRandomId();
    }

    private void FixedUpdate() {
        // The (3 - scale) factor weakens the push for larger meteorites; for example, scale 1 gets
        // twice the force of scale 2.
        this.gameObject.GetComponent<Rigidbody2D>().AddForce(heading * randomSpeed * 0.3f * (3-scale) * Time.deltaTime);
        if (direction == 1){
            transform.Rotate(Vector3.forward * randomRotateSpeed * Time.deltaTime);
        }
        if (direction == 0){
            transform.Rotate(Vector3.back * randomRotateSpeed * Time.deltaTime);
        }
    }

    private void Update() {
        coor = this.transform.position;
        if (PhotonNetwork.IsMasterClient && (this.transform.position.x < -26 || this.transform.position.x > 26 || this.transform.position.y < -26 || this.transform.position.y > 26))
        {
            PhotonNetwork.Destroy(this.gameObject);
        }
    }

    public void Explode(){
        // The RPC is sent before the network destroy, so every client plays the particles at the
        // meteorite's position.
        PV.RPC("playParticles",RpcTarget.All);
        PhotonNetwork.Destroy(this.gameObject);
    }

    [PunRPC]
    private void playParticles(){
        ShakeCamera.ShakeOnce(scale/2 - 0.2f, scale/2 - 0.4f);
        var mainModule = bigExplosionn.main;
        mainModule.startColor = new Color(0.5f,0.5f,0.5f);
        Instantiate(bigExplosion, transform.position, Quaternion.identity);
        Instantiate(bigExplosionn, transform.position, Quaternion.identity);
    }

    public void takeDamage(string nameColor, int count)
    {
        this.population -= count;
        text.GetComponent<TextMeshPro>().text = this.population.ToString();

        if (population <= 0)
        {
            ShakeCamera.ShakeOnce(scale / 2 - 0.2f, scale / 2 - 0.4f);
            // Returns the id to IdGenerator's pool so it can be drawn again.
            IdGenerator.numberList.Add(id);
            Explode();
        }
    }
}
