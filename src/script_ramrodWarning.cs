/*
 * Marks a ramrod landing spot just above the ground. It counts down timer, then spawns one ramrod
 * at its own position and triggers the Animator's closing animation.
 */
using UnityEngine;

public class script_ramrodWarning : MonoBehaviour
{

    public GameObject ramrodObject;

    private bool spawnedRamrod;

    public float timer;

    void Awake(){
        Vector3 position = transform.position;

        // Places the marker just above y 0, where ramrods land.
        position.y = 0.006f;

        transform.position = position;
    }
    // Update is called once per frame
    void Update()
    {
        timer -= Time.deltaTime;

        if(timer <= 0f && !spawnedRamrod){
            SpawnRamrod();

            gameObject.GetComponent<Animator>().SetBool("closeAnimation", true);

            // The flag keeps the spawn to one, even though timer keeps decreasing below zero.
            spawnedRamrod = true;
        }
    }

    private void SpawnRamrod(){
        Instantiate(ramrodObject).GetComponent<script_ramrod>().startingPosition = transform.position;
    }

    private void SelfDestruct(){
        Destroy(gameObject);
    }
}
