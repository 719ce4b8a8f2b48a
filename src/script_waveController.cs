/*
 * Cycles the game between intermissions and enemy waves, using a string state checked each frame.
 * INTERMISSION counts down, and Return skips it. PREWAVE clears Globals.intermission. WAVE ticks a
 * timer per chunk slot and spawns that slot's enemies at random Spawner-tagged points until every
 * slot's count is used up. Once all chunks have spawned and no Enemy-tagged objects remain,
 * resetValues empties the chunk arrays, destroys Ramrods, respawns dead players and returns to
 * intermission.
 */
using UnityEngine;
using UnityEngine.UI;

public class script_waveController : MonoBehaviour
{
    public Text debug;
    
    private string state = "INTERMISSION";
    private Globals global;
    private GameObject[] spawnPoints;
    private int waveCount;

    private float intermissionTimeMax = 60;
    /// <summary>
    /// The first intermission lasts 180 seconds; resetValues sets later ones to
    /// intermissionTimeMax, 60.
    /// </summary>
    private float intermissionTime = 180;

    #region Chunk Settings
    //Define Chunk Variables
    private GameObject[] enemyObject;
    /// <summary>
    /// These arrays run in parallel, indexed by chunk slot; spawnChunk reads every array at the
    /// same slot, so their lengths must match.
    /// </summary>
    private int[] chunkCount;
    private int[] chunkSize;
    private float[] chunkTimerMin;
    private float[] chunkTimerMax;
    private float[] chunkTimer;
    private bool spawnedAll = false;
    #endregion

    private void Awake()
    {
        // Needs a GameObject named Globals that carries a Globals component.
        global = GameObject.Find("Globals").GetComponent<Globals>();
        // Spawner-tagged objects are gathered only here, so spawners that appear later are never
        // used.
        spawnPoints = GameObject.FindGameObjectsWithTag("Spawner");
    }
    // Start is called before the first frame update
    void Start()
    {
        global.intermission = true;
    }

    // Update is called once per frame
    void Update()
    {
        // Each return limits a frame to one state, so PREWAVE runs the frame after the
        // intermission ends.
        if (state == "INTERMISSION") { state_intermission(); return; }
        if (state == "PREWAVE") { state_prewave(); return; }
        if (state == "WAVE") { state_wave(); }
    }

    #region Wave State
    void state_intermission()
    {
        if (Input.GetKeyDown(KeyCode.Return))
        {
            // Setting the timer to zero lets the else branch below switch to PREWAVE in this same
            // frame.
            intermissionTime = 0f;
        }
        if (intermissionTime > 0)
        {
            intermissionTime -= Time.deltaTime;
        }
        else
        {
            state = "PREWAVE";
        }
    }
    void state_prewave()
    {
        global.intermission = false;
        state = "WAVE";
    }
    void state_wave()
    {
        string tempSpawnedAll = "false";
        // This count feeds only the debug text; the wave-end check below searches for enemies
        // again.
        int tempEnemyCount = GameObject.FindGameObjectsWithTag("Enemy").Length;

        if (spawnedAll)
        {
            tempSpawnedAll = "true";
        }

        // Shows spawnedAll and the live enemy count, for example "false : 12".
        debug.text = string.Format("{0} : {1}", tempSpawnedAll, tempEnemyCount);

        #region Spawn Enemy Chunks
        if (!spawnedAll)
        {
            for (int i = 0; i < chunkTimer.Length; i++)
            {
                chunkTimer[i] -= Time.deltaTime;

                // A slot spawns only when its timer has reached zero and it still has chunks left;
                // timers of empty slots keep falling below zero.
                if (chunkTimer[i] <= 0 && chunkCount[i] > 0)
                {
                    spawnChunk(i);
                }
            }
        }
        #endregion

        #region Change Wave State
        // Counts slots that are used up; when that equals the slot count, spawning is done. With
        // empty arrays, 0 >= 0 holds, so spawnedAll is set on the first frame.
        int chunksRemaining = 0;
        for (int i = 0; i < chunkCount.Length; i++)
        {
            if (chunkCount[i] <= 0)
            {
                chunksRemaining++;
            }
        }

        if (chunksRemaining >= chunkCount.Length)
        {
            spawnedAll = true;
        }

        if (spawnedAll)
        {
            // The wave ends only when all chunks have spawned and no Enemy-tagged object remains.
            if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
            {
                resetValues();
            }
        }
        #endregion
    }
    #endregion

    void resetValues()
    {
        // With these empty arrays, the next WAVE state sets spawnedAll on its first frame and ends
        // as soon as no enemies remain.
        enemyObject = new GameObject[0];
        chunkSize = new int[0];
        chunkTimerMin = new float[0];
        chunkTimerMax = new float[0];
        chunkTimer = new float[0];
        chunkCount = new int[0];

        spawnedAll = false;

        destroyRamrods();

        // Later intermissions reset to the 60-second max instead of the first 180.
        waveCount += 1;
        intermissionTime = intermissionTimeMax;
        global.intermission = true;

        global.SpawnDeadPlayers();

        state = "INTERMISSION";
    }

    void spawnChunk(int slot)
    {
        // Spawns chunkSize[slot] enemies, each at its own random spawner, so several may share a
        // point.
        for (int i = chunkSize[slot]; i > 0; i--)
        {
            int randomNumber = Random.Range(0, spawnPoints.Length);
            Vector3 spawnPosition = spawnPoints[randomNumber].transform.position;
            Quaternion spawnRotation = Quaternion.Euler(0f, 0, 0f);

            Instantiate(enemyObject[slot], spawnPosition, spawnRotation);
            Debug.Log("Created " + enemyObject[slot].name);
        }
        chunkCount[slot]-= 1;
        // The next delay is a random float between min and max inclusive; min 2 and max 5 waits 2
        // to 5 seconds.
        chunkTimer[slot] = Random.Range(chunkTimerMin[slot], chunkTimerMax[slot]);
    }

    void destroyRamrods()
    {
        GameObject[] ramrods = GameObject.FindGameObjectsWithTag("Ramrod");

        foreach (var item in ramrods)
        {
            // Assumes every Ramrod-tagged object carries script_ramrod.
            item.GetComponent<script_ramrod>().destroySelf();
        }
    }
}
