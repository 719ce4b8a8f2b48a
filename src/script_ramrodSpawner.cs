/*
 * Moves a spawner that starts within about one unit of a random player toward a random point
 * inside the arena bounds, dropping a ramrod at its own position every timeMax seconds. Halfway
 * through its short random lifetime, it picks a new target once. It destroys itself when it leaves
 * the bounds, when its lifetime ends, or when it gets within 0.1 units of its target.
 */
using UnityEngine;

public class script_ramrodSpawner : MonoBehaviour
{
    Globals global;

    public GameObject ramrodObject;

    private float speed;

    private float timeMax;
    private float time;

    private float timeAliveSoFar;
    private float timeAlive;
    private bool switchesDirection;

    private bool[] directionSwitch = new bool[4];
    private Vector3 targetPosition;

    void Awake(){
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }
    void Start()
    {
        speed = Random.Range(10f, 20f);

        timeAlive = Random.Range(0.25f, 0.5f);
        timeMax = Random.Range(0.05f, 0.1f);

        if(timeAlive > 2f && Random.Range(0, 100) > 50){
            switchesDirection = true;
        }

        // The integer Random.Range excludes its upper bound, so any index from 0 to playerCount-1
        // can be picked.
        Vector3 closeTo = global.players[Random.Range(0, global.playerCount)].gameObject.transform.position;

        closeTo.x += Random.Range(-1f, 1f);
        closeTo.z += Random.Range(-1f, 1f);

        transform.position = closeTo;

        // Uses the same x -19.5 to 9.5 and z -9.5 to 9.5 bounds that Update enforces.
        targetPosition = new Vector3(Random.Range(-19.5f, 9.5f), 0f, Random.Range(-9.5f, 9.5f));
    }

    void Update()
    {
        if(transform.position.x < -19.5f ||
            transform.position.x > 9.5f ||
            transform.position.z > 9.5f ||
            transform.position.z < -9.5f){
                Destroy(gameObject);
        }

        transform.position = Vector3.MoveTowards(transform.position, targetPosition, speed * Time.deltaTime);

        // time starts at zero, so the first ramrod drops on the first Update.
        time -= Time.deltaTime;

        timeAliveSoFar += Time.deltaTime;

        // directionSwitch[0] makes the halfway re-targeting happen only once.
        if(!directionSwitch[0] && timeAliveSoFar > timeAlive / 2f){
            directionSwitch[0] = true;
            
            targetPosition = new Vector3(Random.Range(-19.5f, 9.5f), 0f, Random.Range(-9.5f, 9.5f));
        }
        
        //spawn ramrod
        if(time <= 0.0f){
            Quaternion ramrodRotation = Quaternion.Euler(new Vector3(-90f, 0f, 0f));

            // startingPosition is assigned before the new ramrod's Start runs, so it falls onto
            // this x/z.
            Instantiate(ramrodObject, gameObject.transform.position, ramrodRotation).GetComponent<script_ramrod>().startingPosition = transform.position;

            // With timeMax 0.08 and timeAlive 0.4, roughly five ramrods drop along the path.
            time = timeMax;
        }

        if(timeAliveSoFar >= timeAlive || Vector3.Distance(transform.position, targetPosition) < 0.1f){
            Destroy(gameObject);
        }
    }
}
