/*
 * Cycles the game between intermissions and enemy waves, using a string state checked each frame.
 * INTERMISSION counts down on the wave counter, and Return, or every player being ready, skips it.
 * PREWAVE clears Globals.intermission, closes the stores, shows the wave number, starts the round
 * music and fills the chunk arrays from that wave's definition (the last one repeats). WAVE ticks a
 * timer per chunk slot and spawns that slot's enemies at random Spawner-tagged points until every
 * slot's count is used up. Once all chunks have spawned and no Enemy-tagged objects remain,
 * resetValues shows the flawless banner if nobody was hurt, plays the end music, empties the chunk
 * arrays, destroys Ramrods, respawns dead players and returns to intermission. Wave 14 is the boss
 * wave where a boss is set: its intro spawns the boss, and it ends only when the boss is killed, with
 * the kill animation, whose end fades the won level back to the hub.
 */
using UnityEngine;
using UnityEngine.UI;

public class script_spawnAI : MonoBehaviour
{
    public Text debug;
    
    private string state = "INTERMISSION";
    private Globals global;
    private script_musicControl musicControl;
    private GameObject[] spawnPoints;
    public int currentWave;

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
    [SerializeField] WaveDefinition[] waves;
    #endregion

    #region Boss Settings
    private int bossWave = 14;
    [SerializeField] GameObject boss;
    [SerializeField] Vector3 bossPosition;
    [SerializeField] GameObject bossIntro;
    [SerializeField] GameObject bossKillAnimation;
    [HideInInspector] public GameObject bossObject;
    private bool bossSpawned;
    #endregion

    private void Awake()
    {
        // Needs a GameObject named Globals that carries a Globals component.
        global = GameObject.Find("Globals").GetComponent<Globals>();
        // Spawner-tagged objects are gathered only here, so spawners that appear later are never
        // used.
        spawnPoints = GameObject.FindGameObjectsWithTag("Spawner");
        musicControl = FindObjectOfType<script_musicControl>();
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
        if (global.player_readyForWave.Length > 0 && System.Array.TrueForAll(global.player_readyForWave, ready => ready))
        {
            intermissionTime = 0f;
        }
        global.hud_displayIntermissionTime(Mathf.RoundToInt(intermissionTime));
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
        global.resetPlayerReady();
        global.CloseAllStores();
        global.flawlessRound = true;
        global.hud_displayWaveCount(currentWave + 1);

        WaveDefinition wave = waves[Mathf.Min(currentWave, waves.Length - 1)];
        enemyObject = wave.enemyObject;
        chunkCount = (int[])wave.chunkCount.Clone();
        chunkSize = wave.chunkSize;
        chunkTimerMin = wave.chunkTimerMin;
        chunkTimerMax = wave.chunkTimerMax;
        chunkTimer = new float[chunkCount.Length];

        if (currentWave + 1 == bossWave && boss != null)
        {
            // The intro spawns the boss when its animation ends and plays the round music then.
            global.boss_inBossFight = true;
            script_bossIntro intro = Instantiate(bossIntro).GetComponent<script_bossIntro>();
            intro.bossObject = boss;
            intro.bossPosition = bossPosition;
            intro.spawnAIReference = this;
        }
        else
        {
            musicControl.PlayRoundMusic();
        }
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
        int slotsUsedUp = 0;
        for (int i = 0; i < chunkCount.Length; i++)
        {
            if (chunkCount[i] <= 0)
            {
                slotsUsedUp++;
            }
        }

        if (slotsUsedUp >= chunkCount.Length)
        {
            spawnedAll = true;
        }

        if (global.boss_inBossFight)
        {
            // The boss wave ends only when the boss that its intro spawned is gone.
            if (bossObject != null) bossSpawned = true;
            else if (bossSpawned) bossKilled();
        }
        else if (spawnedAll)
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
        if (global.flawlessRound)
        {
            global.flawlessVictory();
        }
        musicControl.PlayRoundEndMusic();

        // PREWAVE fills these again from the next wave's definition.
        enemyObject = new GameObject[0];
        chunkSize = new int[0];
        chunkTimerMin = new float[0];
        chunkTimerMax = new float[0];
        chunkTimer = new float[0];
        chunkCount = new int[0];

        spawnedAll = false;

        destroyRamrods();

        // Later intermissions reset to the 60-second max instead of the first 180.
        currentWave += 1;
        intermissionTime = intermissionTimeMax;
        global.intermission = true;

        global.SpawnDeadPlayers();

        state = "INTERMISSION";
    }

    void spawnChunk(int slot)
    {
        externalSpawnEnemy(enemyObject[slot], chunkSize[slot]);
        chunkCount[slot]-= 1;
        // The next delay is a random float between min and max inclusive; min 2 and max 5 waits 2
        // to 5 seconds.
        chunkTimer[slot] = Random.Range(chunkTimerMin[slot], chunkTimerMax[slot]);
    }

    public void externalSpawnEnemy(GameObject enemy, int count)
    {
        // Spawns count enemies, each at its own random spawner, so several may share a point.
        for (int i = count; i > 0; i--)
        {
            int spawnPointIndex = Random.Range(0, spawnPoints.Length);
            Vector3 spawnPosition = spawnPoints[spawnPointIndex].transform.position;
            Quaternion spawnRotation = Quaternion.identity;

            Instantiate(enemy, spawnPosition, spawnRotation);
            Debug.Log("Created " + enemy.name);
        }
    }

    void bossKilled()
    {
        state = "BOSS KILLED";
        Instantiate(bossKillAnimation).GetComponent<script_bossIntro>().spawnAIReference = this;
    }

    public void BossKilledAnimationEnd()
    {
        // The level is won.
        global.FadeToBlack();
    }

    /// <summary>
    /// All players died in the boss fight: clears the enemies and the boss, revives the players and
    /// starts the given wave again. Removing the boss here is not a kill.
    /// </summary>
    public void WaveRestart(int wave)
    {
        foreach (GameObject enemy in GameObject.FindGameObjectsWithTag("Enemy"))
        {
            Destroy(enemy);
        }
        if (bossObject != null) Destroy(bossObject);
        bossSpawned = false;
        spawnedAll = false;
        destroyRamrods();
        global.SpawnDeadPlayers();
        currentWave = wave - 1;
        state = "PREWAVE";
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

[System.Serializable]
public class WaveDefinition
{
    public GameObject[] enemyObject;
    public int[] chunkCount;
    public int[] chunkSize;
    public float[] chunkTimerMin;
    public float[] chunkTimerMax;
}
