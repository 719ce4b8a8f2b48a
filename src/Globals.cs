/*
 * Runs one scene's game session: Awake registers this object as State.Global, loads the hero and
 * weapon libraries from Resources, ranks up heroes from saved experience, fades in from black and
 * spawns one player controller per entry in State.ActivePlayers. Start finds HUD objects; outside
 * the hub it also posts a game-start record and begins the repeating cash spawner. Each Update
 * runs the debug keys, the pause easing and the pause menu toggle, then either the hub logic
 * (controllers joining, hero select, map hologram) or the level logic (game over, store icon,
 * respawning during intermission). The players and playerInfo lists share one player-ID index. A
 * fade to black ends the session by awarding experience, posting purchases and loading
 * fadeToBlack_whereTo.
 */
using UnityEngine;
using UnityEngine.UI;
using System.Collections.Generic;
using System;
using UnityEngine.SceneManagement;
using TMPro;
using System.Linq;

/// <summary>
/// Awake stores this instance in State.Global, so its public members can be reached through that
/// field from the moment Awake runs.
/// </summary>
public class Globals : MonoBehaviour
{
    [Header("DEBUGGING")]
    Text debugTextObject;
    /// <summary>
    /// Spawned by number keys 1 to 5 in Debugging, which read indexes 0 to 4, so the array needs
    /// five entries before those keys are used.
    /// </summary>
    public GameObject[] debugSpawnObject;
    [HideInInspector] public string debugText;

    [Header("Level Specific")]
    [SerializeField] MapType[] maps_unlocked;
    [SerializeField] HeroType hero_unlocked;

    /// <summary>
    /// Writes each configured map ID to the save and queues one notice per map; an empty array
    /// unlocks nothing and shows nothing.
    /// </summary>
    public void UnlockMaps()
    {
        foreach (MapType map in maps_unlocked)
        {
            saveManager.UnlockMap(map.mapID);
            NotificationController.AddNotice("Unlocked <color=green>" + map.mapName + "</color>", "New map!");
        }
    }

    public void UnlockHero()
    {
        // When no hero is set for this level, return before touching the save or the notices.
        if (hero_unlocked == null) return;
        saveManager.UnlockHero(hero_unlocked);
        NotificationController.AddNotice("Unlocked <color=green>" + hero_unlocked.name + "</color>", "New hero!");
    }
    [Header("Quick Mod")]
    public float quickMod_pistolDamage;
    public float quickMod_shotgunDamage;
    public float quickMod_machineGunDamage;
    public float quickMod_hitechDamage;



    [Header("World Stats")]
    [SerializeField] public GameObject cashObject;
    [HideInInspector] public bool freezePlayers;
    public float world_knockbackDecay;
    [HideInInspector] public int playerCount;
    public GameObject playerObject;
    private GameObject playerSpawn;
    public bool world_gamePaused;
    /// <summary>
    /// Multiplied by Time.deltaTime each frame to move Time.timeScale toward 0 while paused or
    /// toward 1 while unpaused; at 2 with a deltaTime of 0.02, timeScale changes by 0.04 per frame.
    /// </summary>
    public float world_gamePauseTransitionSpeed;
    /// <summary>
    /// Floor for the pause ease-down: once timeScale drops below it, it snaps to 0. Unpausing
    /// restarts from this value.
    /// </summary>
    public float world_gamePauseMinGameSpeed;
    /// <summary>
    /// Pending toggle set by pauseGameSwitch and consumed by the next pauseGameUpdate, so any
    /// number of requests in one frame produce a single toggle.
    /// </summary>
    private bool world_gamePausedT;

    [Header("Player Stats")]
    public WeaponType default_weapon;

    [Header("Audio")]
    bool audio_gameOverPlayed;

    [HideInInspector]
    public List<script_playerController> players = new List<script_playerController>();
    [HideInInspector]
    public List<PlayerInfo> playerInfo = new List<PlayerInfo>();
    public float player_hitTimeMax = 0.1f;

    [Header("Player Weapon Upgrades")]
    public int weaponUpgrades_maxPoints = 5;
    public float weaponUpgrades_startingCost = 100;
    public float weaponUpgrades_costIncrease = 250;
    [HideInInspector] public string[] weaponUpgrade_orderedString = new string[] { "Damage", "Reload Speed", "Fire Rate ", "Bullet Speed", "Ricochet Count" };
    [HideInInspector] public float weaponUpgradePercent_damage = 0.5f;
    [HideInInspector] public float weaponUpgradePercent_reloadSpeed = 0.15f;
    [HideInInspector] public float weaponUpgradePercent_timeBetweenShots = 0.1f;
    [HideInInspector] public float weaponUpgradePercent_bulletSpeed = 0.2f;

    [Header("HUD")]
    [HideInInspector] private GameObject store_hud;
    [HideInInspector] public GameObject hudCanvas;
    [HideInInspector] public GameObject hudGameRunning;
    [HideInInspector] public GameObject hudPauseMenu;
    /// <summary>
    /// Filled in hud_start by finding "Player 1" to "Player 4"; OpenStore hides a player's panel
    /// and CloseStore shows it again.
    /// </summary>
    [HideInInspector] public GameObject[] hud_gameRunning = new GameObject[4];
    public Text[] hud_player = new Text[4];
    public Text[] hud_hp = new Text[4];
    public Text[] hud_cash = new Text[4];
    [Header("Weapon Upgrades")]
    GameObject[] weaponUpgradeUI_object = new GameObject[4];
    [HideInInspector] public GameObject gameOverText;
    [HideInInspector] public GameObject hud_flawlessVictoryOverlay;
    [HideInInspector] public TextMeshProUGUI hud_waveCounter;
    GameObject hud_waveCounterObject;
    GameObject hud_trackedStats;
    [HideInInspector] public GameObject hud_store_buttonDisplay;
    GameObject hud_purchaseAmmoDuringWave;
    public int[] store_ammoPurchase_quantities = new int[] { 0, 30, 100, 30 };
    public int[] store_ammoPurchase_maxAmmo = new int[] { 1000, 800, 2000, 1000 };
    [HideInInspector] public int store_ammoPurchase_cost = 20;
    /// <summary>
    /// One flag per player slot; OpenStore and CloseStore count the true entries, so store music
    /// starts with the first open store and stops when the last one closes.
    /// </summary>
    [HideInInspector] public bool[] store_open = new bool[4];
    /// <summary>
    /// Sized to the player count in SpawnAllPlayers and cleared by resetPlayerReady.
    /// </summary>
    public bool[] player_readyForWave;
    public Text waveCounter;
    public Text intermissionCounter;

    [Header("Camera")]
    public float camera_cameraShake;
    public float camera_cameraShakeDecay;
    public float camera_maxShake;
    public bool camera_enableScreenShake;
    public bool camera_enableScreenShakeFromGuns;

    [Header("Particle Effects")]
    public GameObject explosionObject;
    public GameObject tinyExplosionObject;

    [Header("Level")]
    public bool intermission;
    
    [HideInInspector] public GameObject bombObject;
    [HideInInspector] public bool bombExists;
    [HideInInspector] public Vector3 bombLocation;
    [HideInInspector] public GameObject playerHoldingBomb;
    [HideInInspector] public bool bombHeld;

    [HideInInspector] public bool manualSlowMotion;
    [HideInInspector] public float track_totalMoneyEarned;

    //Levels
    [HideInInspector] private int loaded_currentWave;

    //Options Menu
    bool tryingToLoadCharacterSelect;


    // References
    private script_spawnAI spawnAI;

    [HideInInspector] public bool[] player_holdingBomb = new bool[4];

    /// <summary>
    /// Count of cash pickups still to spawn; addMoneyToQueue adds to it and spawnCash removes one
    /// per tick.
    /// </summary>
    int cashQueueBalance;
    public bool flawlessRound = true;

    [SerializeField] GameObject launchSequence;
    public bool launchSequence_playing;


    [HideInInspector] public float[] track_damageDealt = new float[4];
    [HideInInspector] public float[] track_damageDealt_weaponSpecific = new float[4];

    [HideInInspector] public bool hidePlayer;

    Image fadeToBlack;
    /// <summary>
    /// Alpha starts at 1, so each scene opens fully black; FadeFromBlack lowers it to 0 and
    /// FadeToBlack raises it back to 1.
    /// </summary>
    Color fadeToBlack_color = new Color(0, 0, 0, 1);
    float fadeToBlack_value = 1;
    /// <summary>
    /// Alpha change per second of deltaTime; at 0.75 with a deltaTime of 1/60 s, each step moves
    /// alpha by 0.0125.
    /// </summary>
    float fadeToBlack_speed = 0.75f;
    /// <summary>
    /// Left at its default of 0 by this class, so the first FadeFromBlack call starts fading at
    /// once.
    /// </summary>
    float fadeToBlack_startDelay;
    /// <summary>
    /// Scene loaded by FadeToBlackComplete once alpha reaches 1.
    /// </summary>
    [HideInInspector] public string fadeToBlack_whereTo = "map_hub";

    GameObject globalVolume;


    // Save
    public SaveManager saveManager;

    private AudioController audioController;

    public bool hub_inHub;
    private CostumeType emptyCostume;
    [Header("Libraries")]
    public HeroType[] lib_heroes;
    GameObject hub_mapSelect_hologram;
    [HideInInspector] public bool hub_mapSelect_open;
    /// <summary>
    /// Indexed by controller ID with five slots; SpawnAllPlayers marks the IDs already taken, and
    /// update_hub checks IDs 1 to 4 for new joiners.
    /// </summary>
    private bool[] hub_controllerActive = new bool[5];
    public bool[] hub_heroSelectOpen = new bool[4];
    /// <summary>
    /// All four entries must be true for the map-select hologram to show; the true defaults let
    /// empty slots count as ready, and AddPlayer sets a joiner's slot to false.
    /// </summary>
    public bool[] hub_closeEnoughToMapSelect = new bool[] { true, true, true, true };
    public script_hub_heroSelect[] hub_heroSelectMenu = new script_hub_heroSelect[4];

    [HideInInspector] public WeaponType[] lib_weapons;
    int debug_playerLibraryWeaponSelected;

    [Header("Animation")]
    public Sprite[] animationLib_reloading;

    /// <summary>
    /// Set by the Shift+Enter cash key and sent with every later weapon purchase record.
    /// </summary>
    private bool cheated;
    script_apiHandler apiHandler;

    /// <summary>
    /// Added once per distinct hero when the session ends; the E key adds 100 in Debugging.
    /// </summary>
    public int leveling_experiencePool;

    private class SaveInfo
    {
        public float[] player_health;
        public float[] player_cash;
        public WeaponType[] player_weaponSelected;
        public int[] player_weaponInventorySelected;
        public WeaponType[] player_weaponInventory;
        public int[] player_ammoInClip;
        public int[] player_ammo;
        public int currentWave;
        public CostumeType[] player_costume;
        public int[] weaponUpgrades_damage;
        public int[] weaponUpgrades_reloadSpeed;
        public int[] weaponUpgrades_timeBetweenShots;
        public int[] weaponUpgrades_bulletSpeed;
        public int[] weaponUpgrades_ricochet;
        public int[] weaponUpgrades_slotCount;
    }

    script_hud_bossHealthbar boss_healthBarScript;
    [SerializeField] GameObject[] boss_uiTriesRemainingOverlay;
    [HideInInspector] public bool boss_inBossFight;
    /// <summary>
    /// Each full wipe in a boss fight spends one attempt and shows the overlay at the new count's
    /// index, so starting from 2 shows index 1, then index 0, and the third wipe goes to game over.
    /// </summary>
    [HideInInspector] public int boss_remainingAttempts = 2;

    [HideInInspector] public GameObject reference_store;

    private void Awake()
    {
        // LoadScene takes effect on a later frame, so the rest of Awake still runs in this scene.
        if (State.StoreUI == null)
        {
            SceneManager.LoadScene(0);
        }

        // Registered first so that everything created below can reach State.Global.
        State.Global = this;

        if (State.AudioController == null)
        {
            // AddComponent runs the new component's Awake before returning, ahead of the read of
            // State.AudioController on the next line.
            new GameObject("Audio Controller").AddComponent<AudioController>();
        }

        audioController = State.AudioController;

        // Must exist before UpdateHeroLevelInfo, which reads and writes the current save.
        saveManager = new SaveManager();

        globalVolume = GameObject.Find("Global Volume");

        // GetHeroTypeFromID and AddPlayer index this array by position, so its order is the
        // Resources load order.
        lib_heroes = Resources.LoadAll<HeroType>("Heroes");
        UpdateHeroLevelInfo();

        // Set here because everything below branches on hub_inHub.
        if (SceneManager.GetActiveScene().name == "map_hub")
        {
            hub_inHub = true;
        }
        

        // The image is set to full black, then FadeFromBlack reschedules itself through Invoke
        // until alpha reaches 0.
        fadeToBlack = GameObject.Find("Fade To Black").GetComponent<Image>();
        fadeToBlack.color = fadeToBlack_color;
        FadeFromBlack();

        if (!hub_inHub)
        {
            // Level scenes only; the hub skips the launch sequence.
            Instantiate(launchSequence, new Vector3(-100, 0, 0), Quaternion.identity);
            launchSequence_playing = true;
        }

        // Must load before SpawnAllPlayers, which indexes into it.
        lib_weapons = Resources.LoadAll<WeaponType>("Weapons");


        // Looked up in every scene; awake_hub destroys this component when in the hub.
        spawnAI = GameObject.Find("Spawn AI").GetComponent<script_spawnAI>();
        // Costume given to players who join in the hub through AddPlayer.
        emptyCostume = Resources.Load<CostumeType>("Costumes/0. costume_empty");


    //Spawn Player
        playerSpawn = GameObject.Find("Player Spawn");


        // hud_start fills hud_gameRunning, which awake_hub and the store methods use.
        hud_start();

        // reference_store is still null during Awake, so spawned players get no store reference
        // here; Start sets it for all of them after finding the store.
        SpawnAllPlayers();

        if (hub_inHub)
        {
            awake_hub();
        }
        else
        {
            for(int index = 0; index < 4; index++)
            {
                // GameObject.Find returns only active objects, so all four menus must be active in
                // the scene for this to find them.
                GameObject.Find("Hero Select Player " + (index + 1).ToString()).SetActive(false);
            }



            track_damageDealt = new float[4];

            // Optional object: hidden only when the scene contains it.
            GameObject forBaking = GameObject.Find("For Baking");
            //Baking Stuff
            if (forBaking != null) forBaking.SetActive(false);
        }
    }

    void Start()
    {
        // Instantiated in every scene from the prefab kept in State.
        store_hud = Instantiate(State.StoreUI, Vector3.zero, Quaternion.identity);
        // These lookups return only active objects, so each must start active; several are hidden
        // right after.
        hudCanvas = GameObject.Find("HUD");
        hudGameRunning = GameObject.Find("Game Running");
        hudPauseMenu = GameObject.Find("Pause Menu");
        gameOverText = GameObject.Find("Game Over");
        hud_store_buttonDisplay = GameObject.Find("Store Button Mapping");
        hud_flawlessVictoryOverlay = GameObject.Find("Flawless Victory");

        // The hub returns here, so it makes no API calls, starts no cash spawner and keeps
        // reference_store null.
        if (hub_inHub)
        {
            start_hub();
            return;
        }


        reference_store = GameObject.Find("Store");
        // Pushes the store found above to the players spawned during Awake.
        SetStoreReferenceForAllPlayers();

        apiHandler = FindObjectOfType<script_apiHandler>();
        // Posts a JSON object whose only field is the active scene name; level scenes therefore
        // need a script_apiHandler present.
        apiHandler.post_gameStart(JsonUtility.ToJson(new GameSession { map = SceneManager.GetActiveScene().name }));

        hud_waveCounterObject = GameObject.Find("Wave Counter");
        hud_waveCounter = hud_waveCounterObject.GetComponent<TextMeshProUGUI>();



    //Hud make elements active
        gameOverText.SetActive(false);
        hud_flawlessVictoryOverlay.SetActive(false);
        hudPauseMenu.SetActive(false);

        //Invoked Functions
        InvokeRepeating("spawnCash", 0, 0.05f);
    }



    void Update()
    {

        Debugging();
        // Runs before the pause menu update so the menu reflects a toggle in the same frame.
        pauseGameUpdate();
        hud_updatePauseMenu();
        

        if (hub_inHub)
        {
            update_hub();
            return;
        }
        else
        {
            CheckIfAllPlayersDead();
            closeEnoughToStore();
        }



        // Respawning only happens during intermission.
        if (!intermission) return;

        //Respawn Dead Players
        for (int i = 0; i < playerCount; i++)
        {
            if (playerInfo[i].alive == false)
            {
                // SpawnDeadPlayers revives every dead player at once, so later iterations of this
                // loop find everyone alive.
                SpawnDeadPlayers();
            }
        }

    }

    void Debugging()
    {
        // Shows which controller IDs are marked active, refreshed every frame.
        string debug = String.Format("{0} . {1} . {2} . {3} . {4}", hub_controllerActive[0], hub_controllerActive[1], hub_controllerActive[2], hub_controllerActive[3], hub_controllerActive[4]);
        State.Debugger.Text(debug);

        // Shift+Enter adds 99999 cash to each player and flags the session as cheated.
        if (Input.GetKey(KeyCode.LeftShift) && Input.GetKeyDown(KeyCode.Return))
        {
            cheated = true;
            for (int i = 0; i < playerCount; i++)
            {
                playerInfo[i].cash += 99999;
            }
        }



        int debug_spawnAmount = 1;



        //Spawn


        if (Input.GetKey(KeyCode.LeftShift))
        {
            // Holding Shift spawns 100 copies instead of 1, all at player 0's position.
            debug_spawnAmount = 100;
        }

        if (Input.GetKeyDown(KeyCode.Alpha1)) { debug_spawnObject(debugSpawnObject[0], debug_spawnAmount); }
        if (Input.GetKeyDown(KeyCode.Alpha2)) { debug_spawnObject(debugSpawnObject[1], debug_spawnAmount); }
        if (Input.GetKeyDown(KeyCode.Alpha3)) { debug_spawnObject(debugSpawnObject[2], debug_spawnAmount); }
        if (Input.GetKeyDown(KeyCode.Alpha4)) { debug_spawnObject(debugSpawnObject[3], debug_spawnAmount); }
        if (Input.GetKeyDown(KeyCode.Alpha5)) { debug_spawnObject(debugSpawnObject[4], debug_spawnAmount); }

        // Only the save reset is limited to debug builds.
        if (Debug.isDebugBuild && Input.GetKeyDown(KeyCode.R)) { ResetGameSave(); }

        if (Input.GetKeyDown(KeyCode.E))
        {
            leveling_experiencePool += 100;
        }
    }

    void LoadCurrentWave()
    {
        // Copies the stored wave number into the spawner.
        spawnAI.currentWave = loaded_currentWave;
    }

    public void addCameraShake(float amount)
    {
        camera_cameraShake = camera_cameraShake + amount;
    }

    /// <summary>
    /// Negative sentinels select a fraction of camera_maxShake: -1 is full, -2 is half, -3 is a
    /// third; with a maximum of 3, -2 gives 1.5. Any other value is used as given.
    /// </summary>
    public void setCameraShake(float amount)
    {
        if (amount == -1)
        {
            amount = camera_maxShake;
        }
        if (amount == -2)
        {
            amount = camera_maxShake / 2;
        }
        if (amount == -3)
        {
            amount = camera_maxShake / 3;
        }

        camera_cameraShake = amount;
    }

    void debug_spawnObject(GameObject prefab, int count)
    {
        for(int i = 0; i < count; i ++)
        {
            // Needs at least one spawned player.
            Vector3 position = players[0].transform.position;
            Instantiate(prefab, position, Quaternion.identity);
        }

    }

    

    /// <summary>
    /// Replaces the weapon in a slot, subtracts its price, zeroes that slot's upgrade counters and
    /// appends a purchase record.
    /// </summary>
    public void PurchaseWeapon(int playerID, WeaponType weaponType, int slot)
    {
        playerInfo[playerID].weapons[slot] = weaponType;
        playerInfo[playerID].cash -= weaponType.price;
        playerInfo[playerID].upgrades_count[slot] = 0;
        playerInfo[playerID].upgrades_damage[slot] = 0;
        playerInfo[playerID].upgrades_reload_speed[slot] = 0;
        playerInfo[playerID].upgrades_time_between_shots[slot] = 0;
        playerInfo[playerID].upgrades_bullet_speed[slot] = 0;
        playerInfo[playerID].upgrades_ricochet[slot] = 0;

        // The record's wave is currentWave + 1, so 5 when the spawner reports 4. Each record ends
        // with a comma, which FadeToBlackComplete trims before closing the array.
        network_weaponPurchases_json += JsonUtility.ToJson(new NetworkWeaponPurchase { name = weaponType.name, wave_purchased = spawnAI.currentWave + 1, cheated = cheated }) + ",";

        // The equipped weapon changes too when the bought slot is the one in use.
        if (playerInfo[playerID].weapon_slot_selected == slot)
        {
            playerInfo[playerID].weapon = weaponType;
        }
    }


    void closeEnoughToStore()
    {
        bool store_enabled = false;
        bool store_icon_show = false;

        foreach(script_playerController i in players)
        {
            if (i.store_closeEnough) { store_enabled = true; }
        }

        // The ammo icon shows only mid-wave and only when at least one player is close enough to
        // the store.
        if (!intermission && store_enabled) { store_icon_show = true; }

        hud_purchaseAmmoDuringWave.SetActive(store_icon_show);
    }

    public void OpenStore(int playerID)
    {
        // Checked before this player's flag is set, so music starts only when no store was already
        // open.
        if (store_open.Count(c => c == true) == 0)
        {
            State.AudioController.PlayStoreMusic();
        }

        store_open[playerID] = true;
        hud_gameRunning[playerID].SetActive(false);

        // Activated before Open is called on it.
        State.IndividualStoreUI[playerID].gameObject.SetActive(true);
        State.IndividualStoreUI[playerID].Open();
    }

    public void CloseStore(int playerID)
    {
        store_open[playerID] = false;
        // The panel may be missing, so it is only re-shown when present.
        if (hud_gameRunning[playerID] != null) hud_gameRunning[playerID].SetActive(true);
        State.IndividualStoreUI[playerID].Close();

        // Checked after this player's flag is cleared, so music stops only when the last store
        // closes.
        if (store_open.Count(c => c == true) == 0)
        {
            State.AudioController.StopStoreMusic();
        }
    }

    public void CloseAllStores()
    {
        // Closes all four slots, including unused ones, so State.IndividualStoreUI needs four
        // entries; music is stopped again below regardless.
        for (int i = 0; i < 4; i++)
        {
            CloseStore(i);
        }

        State.AudioController.StopStoreMusic();
    }




    public void activateSlowMotion()
    {
        Time.timeScale = 0.05f;
        // The flag stops pauseGameUpdate from easing timeScale back toward 1 while slow motion is
        // on.
        manualSlowMotion = true;
    }

    public void deactivateSlowMotion()
    {
        Time.timeScale = 1;
        manualSlowMotion = false;
    }

    public void hud_displayWaveCount(int count)
    {
        hud_waveCounter.text = "Wave: " + count.ToString();
    }

    public void hud_displayIntermissionTime(int timeLeft)
    {
        // The next wave shown is currentWave + 1; with currentWave 5 and 10 seconds left the text
        // reads "Intermission: 10", then "Up Next: 6" on the next line.
        hud_waveCounter.text = "Intermission: " + timeLeft.ToString() + "\nUp Next: " + (spawnAI.currentWave + 1);
    }

    public void hud_removeWaveCount()
    {
        // Clears the waveCounter Text assigned in the inspector, not the TextMeshPro
        // hud_waveCounter used above.
        waveCounter.text = "";
    }




    public void hud_displayIntermissionCounter(int time)
    {
        intermissionCounter.text = "Intermission: " + time;
    }

    public void hud_removeIntermissionCounter()
    {
        intermissionCounter.text = "";
    }

    


    //Start
    void hud_start()
    {

        // Found while still active, then hidden until closeEnoughToStore shows it.
        hud_purchaseAmmoDuringWave = GameObject.Find("Purchase Ammo During Wave");
        hud_purchaseAmmoDuringWave.SetActive(false);

        for (int i = 0; i < 4; i ++)
        {
            hud_gameRunning[i] = GameObject.Find("Player " + (i + 1));
            hud_gameRunning[i].SetActive(true);
        }

        // The cached script keeps the bar reachable after it is hidden, since Find cannot locate
        // inactive objects.
        boss_healthBarScript = GameObject.Find("Boss Healthbar").GetComponent<script_hud_bossHealthbar>();
        boss_healthBarScript.gameObject.SetActive(false);
    }

    public void hud_displayTrackedStats(string information)
    {

    }

    public void hud_resetTrackedStats()
    {

    }
    

    //Update
    void hud_updatePauseMenu()
    {

        // Forces both panels every frame, so other code setting them is overridden on the next
        // Update.
        if (world_gamePaused)
        {
            hudGameRunning.SetActive(false);
            hudPauseMenu.SetActive(true);
        } else
        {
            hudGameRunning.SetActive(true);
            hudPauseMenu.SetActive(false);
        }

    }

    public void flawlessVictory()
    {
        // Hides the overlay after 5 s of scaled time.
        Invoke("closeFlawlessVictory", 5f);
        hud_flawlessVictoryOverlay.SetActive(true);
    }

    void closeFlawlessVictory()
    {
        hud_flawlessVictoryOverlay.SetActive(false);
    }

    public void hud_displayBossHealthbar(string bossName)
    {
        boss_healthBarScript.gameObject.SetActive(true);
        boss_healthBarScript.SetBossName(bossName);
        // The boss bar takes the wave counter's place; hud_closeBossHealthbar swaps them back.
        hud_waveCounterObject.SetActive(false);
    }

    public void hud_updateBossHealthbarColor(Color color)
    {
        boss_healthBarScript.SetColor(color);
    }

    public void hud_updateBossHealthbar(float health)
    {
        boss_healthBarScript.UpdateBossHealth(health);
    }

    public void hud_closeBossHealthbar()
    {
        boss_healthBarScript.gameObject.SetActive(false);
        hud_waveCounterObject.SetActive(true);
    }

    /// <summary>
    /// Builds a JSON array as text; with no purchases, FadeToBlackComplete sends {"weapons":[]}.
    /// </summary>
    private string network_weaponPurchases_json = "{\"weapons\":[";




    public class NetworkWeaponFormat
    {
        public string name;
        public int category;

    }

    /// <summary>
    /// Serialized with JsonUtility, so its public field names become the JSON keys.
    /// </summary>
    public class NetworkWeaponPurchase
    {
        public string name;
        public int wave_purchased;
        public bool cheated;

    }

    public class GameSession
    {
        public string map;
    }

    public void resetPlayerReady()
    {
        for (int i = 0; i < playerCount; i ++)
        {
            player_readyForWave[i] = false;
        }
    }

    void SpawnAllPlayers()
    {
        // Player IDs follow the order of State.ActivePlayers.
        playerCount = State.ActivePlayers.Count();
        player_readyForWave = new bool[playerCount];

        for (int i = 0; i < playerCount; i++)
        {
            PlayerInfo playerInfo_temp = new PlayerInfo();
            playerInfo_temp.alive = true;
            playerInfo_temp.health = State.StartingHealth;
            playerInfo_temp.speed = State.StartingSpeed;
            playerInfo_temp.cash = State.StartingCash;
            // Slot 0 gets a fixed library entry and slot 1 the inspector default; only slot 0
            // starts with a full clip and slot 1 starts at 0.
            playerInfo_temp.weapons = new WeaponType[] { lib_weapons[21], default_weapon };
            playerInfo_temp.weapon = playerInfo_temp.weapons[0];
            playerInfo_temp.clip = new int[] { playerInfo_temp.weapon.clipSize, 0 };
            playerInfo_temp.hero = State.ActivePlayers[i].hero;
            playerInfo_temp.costume = State.ActivePlayers[i].costume;
            playerInfo.Add(playerInfo_temp);

            script_playerController player_temp = Instantiate(playerObject, playerSpawn.transform.position, Quaternion.identity).GetComponent<script_playerController>();
            player_temp.playerID = i;
            player_temp.usingController = State.ActivePlayers[i].using_controller;
            player_temp.controllerID = State.ActivePlayers[i].controller_id;
            players.Add(player_temp);

            if(reference_store != null)
            {
                players[i].storeReference = reference_store;
            }

            // Marks this controller as taken so update_hub does not add a second player for it.
            hub_controllerActive[player_temp.controllerID] = true;
        }
    }

    /// <summary>
    /// Revives dead players at the spawn point with starting health; the existing PlayerInfo entry
    /// is kept, so cash and weapons carry over.
    /// </summary>
    public void SpawnDeadPlayers()
    {
        for (int i = 0; i < State.ActivePlayers.Count(); i++)
        {
            if (playerInfo[i].alive == false)
            {
                playerInfo[i].alive = true;
                playerInfo[i].health = State.StartingHealth;
                // Replaces the list entry in place so players[i] still matches playerInfo[i].
                players[i] = Instantiate(playerObject, playerSpawn.transform.position, Quaternion.identity).GetComponent<script_playerController>();
                players[i].usingController = State.ActivePlayers[i].using_controller;
                players[i].controllerID = State.ActivePlayers[i].controller_id;
                players[i].playerID = i;

                if(reference_store != null)
                {
                    players[i].storeReference = reference_store;
                }
            }
        }
    }

    private void AddPlayer(int controller_id)
    {
        // The new player's ID is the count before adding, so IDs stay contiguous.
        int playerID_temp = State.ActivePlayers.Count;

        ActivePlayer activePlayer_temp = new ActivePlayer();
        activePlayer_temp.controller_id = controller_id;
        activePlayer_temp.using_controller = true;
        activePlayer_temp.hero = lib_heroes[0];
        activePlayer_temp.costume = emptyCostume;
        State.ActivePlayers.Add(activePlayer_temp);

        PlayerInfo playerInfo_temp = new PlayerInfo();
        playerInfo_temp.alive = true;
        playerInfo_temp.health = State.StartingHealth;
        playerInfo_temp.speed = State.StartingSpeed;
        playerInfo_temp.cash = State.StartingCash;
        playerInfo_temp.weapons = new WeaponType[] { lib_weapons[21], default_weapon };
        playerInfo_temp.weapon = playerInfo_temp.weapons[0];
        playerInfo_temp.clip = new int[] { playerInfo_temp.weapon.clipSize, 0 };
        playerInfo_temp.hero = activePlayer_temp.hero;
        playerInfo_temp.costume = activePlayer_temp.costume;
        playerInfo.Add(playerInfo_temp);

        script_playerController player_temp = Instantiate(playerObject, playerSpawn.transform.position, Quaternion.identity).GetComponent<script_playerController>();
        player_temp.playerID = playerID_temp;
        player_temp.usingController = State.ActivePlayers[playerID_temp].using_controller;
        player_temp.controllerID = State.ActivePlayers[playerID_temp].controller_id;
        players.Add(player_temp);

        if (reference_store != null)
        {
            players[playerID_temp].storeReference = reference_store;
        }

        //Restart Camera
        GameObject.Find("Camera").GetComponent<script_camera>().Reset();

        // Hides the map hologram until the joiner reaches it, and playerCount is updated last.
        hub_closeEnoughToMapSelect[playerID_temp] = false;
        playerCount = players.Count();
    }

    void CheckIfAllPlayersDead()
    {
        int deadPlayers = 0;

        for (int i = 0; i < playerCount; i ++)
        {
            if (!playerInfo[i].alive)
            {
                deadPlayers ++;
            }
        }

        //Kick them to main menu
        if (deadPlayers == playerCount && !intermission)
        {
            if (boss_inBossFight)
            {
                if (boss_remainingAttempts > 0)
                {
                    boss_remainingAttempts -= 1;

                    // Restarts the wave and shows the overlay for the attempts left, then returns
                    // before any game-over handling.
                    spawnAI.WaveRestart(14);
                    Instantiate(boss_uiTriesRemainingOverlay[boss_remainingAttempts], Vector3.zero, this.transform.rotation);
                    return;
                }
            }

            // The flag keeps the game-over sound from replaying on later frames.
            if (audio_gameOverPlayed == false)
            {
                audioController.PlaySfx(audioController.clip_game_over);
                audio_gameOverPlayed = true;
            }

            // Reapplied every frame this branch runs, overriding the ease toward 1 that
            // pauseGameUpdate applied earlier in the same Update.
            Time.timeScale = 0.25f;
            gameOverText.SetActive(true);

            // The fade starts only once, so the speed is raised just once, from 0.75 to 1.125.
            if (!tryingToLoadCharacterSelect)
            {
                fadeToBlack_speed = fadeToBlack_speed * 1.5f;
                FadeToBlack();
            }

            tryingToLoadCharacterSelect = true;
        }
    }


    public void pauseGameSwitch()
    {
        // Only requests a toggle; pauseGameUpdate applies it on the next Update.
        world_gamePausedT = true;
    }
    

    void pauseGameUpdate()
    {
        if (world_gamePausedT)
        {
            world_gamePaused = !world_gamePaused;
            world_gamePausedT = false;
            


            if (world_gamePaused == false)
            {
                // Unpausing restarts time at the minimum speed, then the branch below eases it up
                // to 1.
                Time.timeScale = world_gamePauseMinGameSpeed;

                audioController.Play();
            }



            if (world_gamePaused == true)
            {
                audioController.Pause();
            }
        }

        float gameSpeed = Time.timeScale;

        //Slow Time to 0
        if (world_gamePaused == true && gameSpeed > 0)
        {
            // With a minimum of 0.1, a speed of 1 and a deltaTime of 0.03, a timeScale of 0.12
            // becomes 0.09 and then snaps to 0.
            Time.timeScale = Time.timeScale - (world_gamePauseTransitionSpeed * Time.deltaTime);
            if (Time.timeScale < world_gamePauseMinGameSpeed)
            {
                Time.timeScale = 0;
            }
        }
        else if (world_gamePaused == false && gameSpeed < 1 && manualSlowMotion == false)
        {
            Time.timeScale = Time.timeScale + (world_gamePauseTransitionSpeed * Time.deltaTime);
            if (Time.timeScale > 1)
            {
                Time.timeScale = 1;
            }
        }
    }

    


    /// <summary>
    /// Each tick takes one pickup from the queue and drops it at a random living player.
    /// </summary>
    void spawnCash()
    {
        if (cashQueueBalance <= 0) { return; }

        cashQueueBalance -= 1;

        List<Vector3> chosenPlayersPositions = new List<Vector3>();

        for (int i = 0; i < playerCount; i++)
        {
            if (playerInfo[i].alive == true)
            {
                chosenPlayersPositions.Add(players[i].gameObject.transform.position);
            }
        }

        // With no one alive, the pickup is returned to the queue and retried on the next tick.
        if (chosenPlayersPositions.Count() == 0) { cashQueueBalance += 1; return; }
        // The integer Range excludes its upper bound, so every index is valid.
        int randomPlayer = UnityEngine.Random.Range(0, chosenPlayersPositions.Count());

        Instantiate(cashObject, chosenPlayersPositions[randomPlayer], Quaternion.identity);
    }

    public void addMoneyToQueue(int count)
    {
        // A negative count lowers the queue; spawnCash does nothing while the balance is 0 or
        // below.
        cashQueueBalance = cashQueueBalance + count;
    }

    public void giveMoneyToAll(float Amount)
    {
        for (int i = 0; i < playerCount; i++)
        {
            playerInfo[i].cash = playerInfo[i].cash + Amount;
        }
        // Each player receives the full Amount, but the total is tracked once: with 3 players and
        // 50, each gains 50 and the total rises by 50.
        track_totalMoneyEarned = track_totalMoneyEarned + Amount;
    }

    public void giveMoneyToPlayer(float Amount, int playerID)
    {
        // Unlike giveMoneyToAll, this does not add to track_totalMoneyEarned.
        playerInfo[playerID].cash = playerInfo[playerID].cash + Amount;
    }

    public void healAllPlayers()
    {
        for (int i = 0; i < playerCount; i++)
        {
            // Applies to every entry whether alive or not.
            playerInfo[i].health = State.StartingHealth;
        }
    }
    

    public void sceneManage_exitAndSave()
    {
        // FadeToBlack steps with Time.deltaTime and Invoke, which both stall at a timeScale of 0,
        // so time is restored first.
        Time.timeScale = 1f;
        FadeToBlack();
    }

    public void ActivatePostProcessing(bool on)
    {
        globalVolume.SetActive(on);
    }

    public void SetStoreReferenceForAllPlayers()
    {
        foreach (script_playerController i in players)
        {
            i.storeReference = reference_store;
        }
    }

    void awake_hub()
    {
        
        // Destroys only the spawner component; the hub has no waves.
        Destroy(spawnAI);

        for (int i = 0; i < playerInfo.Count(); i ++)
        {
            // Only players present at Awake get the first library weapon in slot 0 and hub cash.
            playerInfo[i].weapons[0] = lib_weapons[0];
            playerInfo[i].cash = 999999;
            hud_gameRunning[i].SetActive(false);
        }

        for(int i = 0; i < 4; i ++)
        {
           // Cached here while the menus are still active; update_hub toggles them each frame.
           hub_heroSelectMenu[i] = GameObject.Find("Hero Select Player " + (i +1).ToString()).GetComponent<script_hub_heroSelect>();
        }

        hub_mapSelect_hologram = GameObject.Find("Hologram");
    }

    void start_hub()
    {
        // Hides the wave counter background in the hub.
        GameObject.Find("Wave Counter Background").SetActive(false);
        hud_flawlessVictoryOverlay.SetActive(false);
        gameOverText.SetActive(false);
    }

    void update_hub()
    {
        // Add players if there is room
        for (int i = 1; i <= 4; i++)
        {
            if (hub_controllerActive[i] == false && State.InputController.a_pressed[i] == true)
            {
                hub_controllerActive[i] = true;
                AddPlayer(i);
            }
        }

        // Open close hero selects if toggled
        for (int i = 0; i < 4; i ++)
        {
            // Menu visibility follows the flags every frame.
            hub_heroSelectMenu[i].gameObject.SetActive(hub_heroSelectOpen[i]);
        }

        // Check if all players are close enough to the map select
        for(int i = 0; i < 4; i ++)
        {
            // Any slot not close enough hides the hologram and ends the update early.
            if (hub_closeEnoughToMapSelect[i] == false)
            {
                hub_mapSelect_hologram.SetActive(false);
                return;
            }
        }
        // If so, show the map select
        hub_mapSelect_hologram.SetActive(true);
    }

    // Misc
    public void FadeToBlack()
    {
        // Cancelling both pending calls keeps a single fade chain running, so a fade in progress
        // stops and the fade out continues from the current alpha.
        CancelInvoke("FadeFromBlack");
        CancelInvoke("FadeToBlack");
        fadeToBlack_value += Time.deltaTime * fadeToBlack_speed;

        if (fadeToBlack_value < 1)
        {
            // Reschedules after one frame's deltaTime; from alpha 0 at 0.75 with a deltaTime of
            // 0.02, each step adds 0.015, so about 67 steps are needed.
            Invoke("FadeToBlack", Time.deltaTime);
        } else
        {
            fadeToBlack_value = 1;
            FadeToBlackComplete();
        }

        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
        // Clears the pause so the pause easing cannot drive timeScale to 0 and stall this Invoke
        // chain.
        world_gamePaused = false;
    }

    void FadeToBlackComplete()
    {
        Time.timeScale = 1;
        // Experience is awarded and saved before audio stops and the scene changes.
        EndOfRoundExperience();
        State.AudioController.StopAll();
        // apiHandler is only found in level scenes, so the hub skips both posts.
        if (!hub_inHub)
        {
            apiHandler.post_weaponPurchases(network_weaponPurchases_json.TrimEnd(',') + "]}");
            apiHandler.post_gameEnd(JsonUtility.ToJson(new GameSession { map = SceneManager.GetActiveScene().name }));
        }
        SceneManager.LoadScene(fadeToBlack_whereTo);
    }

    void FadeFromBlack()
    {
        // Waits out the start delay frame by frame before fading.
        fadeToBlack_startDelay -= Time.deltaTime;
        if (fadeToBlack_startDelay > 0)
        {
            Invoke("FadeFromBlack", Time.deltaTime);
            
            return;
        } else
        {
            // Lowers alpha each frame until it reaches 0, then clamps it at 0.
            fadeToBlack_value -= Time.deltaTime * fadeToBlack_speed;
            if (fadeToBlack_value > 0)
            {
                Invoke("FadeFromBlack", Time.deltaTime);
            }
            else
            {
                fadeToBlack_value = 0;
            }
        }

        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }

    private void UpdateHeroLevelInfo()
    {
        GameSave saveFile = saveManager.CurrentSave();

        HeroType[] heroTypes_all = Resources.LoadAll<HeroType>("Heroes");

        foreach (HeroType hero in heroTypes_all)
        {
            int heroID = hero.heroID;

            int heroRank = saveFile.heroRank[heroID];
            bool hasRankedUp = false;

            // Each threshold from the stored rank up to index 4 is checked on its own; a hero at
            // rank 1 whose experience meets the requirements at indexes 1 and 2 ranks up twice but
            // gets one notice.
            for (int x = heroRank; x < 5; x ++)
            {
                if (saveFile.heroExperience[heroID] >= State.LevelUpRequirements[x])
                {
                    //Rank up
                    saveManager.RankUpHero(hero);
                    //Notification to UI on how many ranked ups they had
                    hasRankedUp = true;
                }
            }

            if (hasRankedUp)
            {
                NotificationController.AddNotice("<color=green>" + hero.name + "</color> ranked up!", "New costume unlocked!");
            }
        }
    }

    void EndOfRoundExperience()
    {
        GameSave saveFile = saveManager.CurrentSave();
        List<int> experienceAllocated = new List<int>();

        for (int i = 0; i < playerCount; i++)
        {
            int heroID = State.ActivePlayers[i].hero.heroID;

            // Each hero gets the pool once, even when several players picked it; with two players
            // on the same hero, it gains the pool once.
            if (experienceAllocated.Contains(heroID) == false)
            {
                experienceAllocated.Add(heroID);
                saveFile.heroExperience[heroID] += leveling_experiencePool;
            }
        }

        // The pool is added to the save and the file is written once after the loop.
        saveManager.SaveGame(saveFile);
    }

    void ResetGameSave()
    {
        // Overwrites the save with State.BlankSave.
        saveManager.SaveGame(State.BlankSave);
    }

    public HeroType GetHeroTypeFromID(int id)
    {
        // Looks the hero up by array position in lib_heroes, not by comparing heroID.
        return lib_heroes[id];
    }
}
