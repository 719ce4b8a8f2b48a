using UnityEngine;
using TMPro;

public class script_bomb : MonoBehaviour
{
    //globals
    Globals global;

    //bomb reference
    public GameObject bombObject;

    //text reference
    public GameObject textObject;


    //time
    [HideInInspector] public float timeLeft;
    [SerializeField] float bombTimeBeforeExplosion;

    //explosion
    public GameObject explosionObject;

    //distance of text and bomb above player head
    [SerializeField] float distanceAboveHead;


    //getting dropoffs 
    GameObject[] dropOffSpots;

    void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        dropOffSpots = GameObject.FindGameObjectsWithTag("Bomb Dropoff");
        InvokeRepeating("makeBeepSound", 0f, 1f);
    }

    void Start()
    {
        global.bombExists = true;
        global.bombObject = this.gameObject;

        timeLeft = bombTimeBeforeExplosion;
    }

    // Update is called once per frame
    void Update()
    {
        if (global.bombHeld) //if a player is holding the bomb
        {
            //get the player position
            Vector3 playerPos = global.playerHoldingBomb.transform.position;

            //offset it to look like they are holding it
            playerPos.y += distanceAboveHead;

            //move the bomb to where the player is
            bombObject.transform.position = playerPos;
        }
        else //if a player isn't holding a bomb
        {
            //bomb goes at ground height
            Vector3 newPos = bombObject.transform.position;
            newPos.y = 0.25f;
            bombObject.transform.position = newPos;
        }

        //update the bomb position for reference in globals
        global.bombLocation = bombObject.transform.position;

        //decrease the time
        timeLeft -= Time.deltaTime;

        //give the text just a small offset from the bomb
        float offsetDistance = 0.3f;
        Vector3 textOffset = global.bombLocation;
        textOffset.y += offsetDistance;

        textObject.transform.position = textOffset;

        //text is the time left rounded
        textObject.GetComponent<TextMeshPro>().text = Mathf.RoundToInt(timeLeft).ToString();

        //if explosion time has reached zero
        if (timeLeft <= 0)
        {
            //spawn the explosion
            Instantiate(explosionObject, global.bombLocation, this.transform.rotation);

            //reset global values
            global.bombExists = false;
            global.bombHeld = false;

            destroyCloseDropoffs();

            //destroy this object
            Destroy(this.gameObject);
         
        }
    }

    void makeBeepSound() {
        AudioController audio = State.AudioController;
        audio.PlaySfx(audio.clip_bomb_beep);
    }

    void destroyCloseDropoffs()
    {
        for (int i = 0; i < dropOffSpots.Length; i++)
        {
            if (Vector3.Distance(bombObject.transform.position, dropOffSpots[i].transform.position) <= 1f)
            {
                dropOffSpots[i].GetComponent<script_bombDropoff>().exploded = true;
                dropOffSpots[i].GetComponent<script_bombDropoff>().UpdateMaterial();
            }
        }
    }
}
