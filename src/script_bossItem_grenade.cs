using UnityEngine;

public class script_bossItem_grenade : MonoBehaviour
{
    [SerializeField] GameObject explosionObject;
    [SerializeField] GameObject groundIndicatorReference;
    GameObject groundIndicator;

    //for generating the variable vlaues of the grenades
    private float ySpeed;
    private float forwardSpeed;
    private Vector3 direction;

    //for assigning values from the projectile
    [SerializeField] float damage = 1f;

    //global
    Globals global;

    //decay values
    private float yDecay = 3f;
    private float forwardDecay = 0.3f;

    //explosion range
    private float hitRange = 1.5f;
    bool exploded;


    void Awake()
    {
        ySpeed = Random.Range(1f, 2f);
        forwardSpeed = Random.Range(1f, 1.5f);
        direction = new Vector3(Random.Range(-forwardSpeed, forwardSpeed), 0, Random.Range(-forwardSpeed, forwardSpeed));

        global = FindObjectOfType<Globals>();

        groundIndicator = Instantiate(groundIndicatorReference);
    }

    // Update is called once per frame
    void Update()
    {
        //speed of object
        float scale = 2;
        Vector3 movement = direction * forwardSpeed;
        movement.y = ySpeed;
        movement *= scale;
        transform.position += movement * Time.deltaTime * scale;

        //lower z and y speed after every frame to slow it down
        forwardSpeed -= forwardDecay * Time.deltaTime;
        ySpeed -= yDecay * Time.deltaTime;

        //so the object doesn't go negative
        if (forwardSpeed < 0)
        {
            forwardSpeed = 0;
        }

        //keep the indicator on the ground below the grenade
        groundIndicator.transform.position = new Vector3(transform.position.x, 0.01f, transform.position.z);

        //detecting wether we are on the ground
        if (this.transform.position.y <= 0)
        {
            Explode();
        }
    }

    void OnTriggerEnter(Collider other)
    {
        if(other.tag == "Wall") {
            Explode();
        }
    }

    void Explode() {
        if (exploded) return;
        exploded = true;
        //make explosion
        GameObject explo = Instantiate(explosionObject, gameObject.transform.position, gameObject.transform.rotation);
        explo.GetComponent<script_explosion>().damage = damage;

        //find all players in the scene
        for (int i = 0; i < global.playerCount; i++)
        {
            //if the player is still alive, but not dead AND close to the explosion
            if (global.playerInfo[i].alive &&
                (Vector3.Distance(this.transform.position, global.players[i].transform.position) <= hitRange))
            {
                //hit the player id
                hitPlayerID(i);
            }
        }

        Destroy(groundIndicator);
        Destroy(gameObject);
    }

    //my own collision handling for this
    void hitPlayerID(int playerID)
    {
        //sound and animation
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit);
        global.addCameraShake(1f);
        global.players[playerID].hitTime = global.player_hitTimeMax;

        //apply damage
        global.playerInfo[playerID].health -= damage;
        global.flawlessRound = false;
    }
}
