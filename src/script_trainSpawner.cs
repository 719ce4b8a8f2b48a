/*
 * Runs a one-shot train hazard as a state machine whose states are method names. Waiting counts
 * down warningTime, then SpawnTrain picks a side and instantiates the train with its Direction
 * set. WaitToDestroy moves the train along x at trainSpeed until timeBeforeDestroy runs out, then
 * destroys both the train and this spawner.
 */
using UnityEngine;

public class script_trainSpawner : MonoBehaviour
{
    public Vector3 spawnPositionRight;
    public Vector3 spawnPositionLeft;
    public GameObject trainObject;
    public float trainSpeed;
    public float warningTime;
    public float timeBeforeDestroy;

    private GameObject spawnedTrain;
    /// <summary>
    /// Holds a method name that Update calls by Invoke, so it must exactly match Waiting,
    /// SpawnTrain or WaitToDestroy.
    /// </summary>
    private string state = "Waiting";

    private void Start()
    {
        // Resets the spawner to the world origin.
        transform.position = Vector3.zero;
    }

    private void Update()
    {
        // Schedules the current state's method with no delay, once per frame.
        Invoke(state, 0f);
    }

    void Waiting()
    {
        if (warningTime > 0)
        {
            warningTime -= Time.deltaTime;
        }
        else
        {
            state = "SpawnTrain";
        }
    }

    void SpawnTrain()
    {
        bool inversed = false;
        float tempDirection = -1f;
        // The int Range returns 0 to 99, so only 51 to 99 (49 of 100 values) pick the right side;
        // otherwise the train starts left.
        if (Random.Range(0, 100) > 50)
        {
            inversed = true;
            // Negating the speed sends a right-side train toward negative x: a speed of 10 becomes
            // -10, with Direction 1.
            trainSpeed *= -1;
            tempDirection = 1f;
        }

        Vector3 selectedPosition;
        if (inversed)
        {
            selectedPosition = spawnPositionRight;
        }
        else
        {
            selectedPosition = spawnPositionLeft;
        }

        Quaternion selectedRotation = Quaternion.identity;
        if (!inversed)
        {
            // Left-side trains are turned 180 degrees about Y, while right-side ones keep no
            // rotation.
            selectedRotation = Quaternion.Euler(0f, 180f, 0f);
        }

        spawnedTrain = Instantiate(trainObject, selectedPosition, selectedRotation);
        spawnedTrain.GetComponent<script_train>().Direction = tempDirection;
        state = "WaitToDestroy";
    }

    void WaitToDestroy()
    {
        if (timeBeforeDestroy > 0)
        {
            spawnedTrain.transform.position += new Vector3(trainSpeed * Time.deltaTime, 0, 0);
            timeBeforeDestroy -= Time.deltaTime;
        }
        else
        {
            Destroy(spawnedTrain);
            Destroy(gameObject);
        }
    }
}
