/*
 * Runs a one-shot train hazard that this script never moves after spawning. Start picks one random
 * train index and plays its sound at once. Then the same string-named Waiting, SpawnTrain and
 * WaitToDestroy states count down warningTime, move this object to that index's position and spawn
 * the train prefab as its child. When timeBeforeDestroy runs out, they destroy both the train and
 * this object.
 */
using UnityEngine;

public class script_trainSpawner_customAnimation : MonoBehaviour
{
    [SerializeField] private Vector3[] spawnPosition;
    [SerializeField] private GameObject[] trainObject;
    [SerializeField] private AudioClip[] trainSound;
    private int selectedTrainID;

    [SerializeField] float warningTime;
    [SerializeField] float timeBeforeDestroy;

    private GameObject spawnedTrain;
    private string state = "Waiting";

    private void Start()
    {
        transform.position = Vector3.zero;

        // One index selects the position, the prefab and the sound, so spawnPosition and
        // trainSound must line up with trainObject and be at least as long.
        selectedTrainID = Random.Range(0, trainObject.Length);
        AudioClip thisClip = trainSound[selectedTrainID];
        State.AudioController.PlayTrain(thisClip);
    }

    private void Update()
    {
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
        Vector3 selectedPosition = spawnPosition[selectedTrainID];

        transform.position = selectedPosition;

        // Spawning under this transform places the prefab relative to the spawn position set just
        // above.
        spawnedTrain = Instantiate(trainObject[selectedTrainID], transform);

        state = "WaitToDestroy";
    }

    void WaitToDestroy()
    {
        if (timeBeforeDestroy > 0)
        {
            timeBeforeDestroy -= Time.deltaTime;
        }
        else
        {
            Destroy(spawnedTrain);
            Destroy(gameObject);
        }
    }
}
