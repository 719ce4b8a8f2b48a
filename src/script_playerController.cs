/*
 * Runs one player character each frame. It hides the character when the game hides players, then
 * runs timers and reads this player's controller slot. It then moves, aims, shoots and reloads,
 * and picks the sprites to show. All per-player data lives in the shared Globals entry indexed by
 * playerID, and input arrays are indexed by controllerID. Update fixes the order: countdowns runs
 * before input, so a reload whose timer reached zero is committed before the trigger is read.
 * Outside the hub it also handles the between-wave ready flag and store and bomb proximity; inside
 * the hub it drives the hero and map select menus instead.
 */
using UnityEngine;

public class script_playerController : MonoBehaviour {
    private Globals global;
    private InputController input;

    private float controllerBreakTime = 10f;
    private float gameBreakTime = 15f;
    private bool breakSoundSwitch = false;
    [SerializeField] AudioClip breakSound = null;

    [HideInInspector] public Camera camera;
    /// <summary>
    /// Index into the Globals per-player arrays; it can differ from controllerID, which indexes the
    /// input arrays.
    /// </summary>
    [HideInInspector] public int playerID;
    [HideInInspector] public int controllerID;
    public GameObject playerObject;
    public GameObject playerSprite;
    public Animator playerAnimator;
    public GameObject playerWeapon;
    private SpriteRenderer playerWeaponRenderer;
    public SpriteRenderer playerReloadingSprite;
    public GameObject playerReadyObject;
    public GameObject playerMarkerObject;
    private SpriteRenderer playerSpriteRenderer;
    [SerializeField] SpriteRenderer playerCostumeSpriteRenderer;
    Material playerMarkerMaterial;

    InputController inputController;

    /// <summary>
    /// Chooses stick aiming over mouse aiming, and gates the hub menus, which only respond to
    /// controller players.
    /// </summary>
    [HideInInspector]
    public bool usingController;

    /// <summary>
    /// Set when the right stick is centred and the left stick is used for aim; addKnockback reads
    /// it so recoil follows the same stick.
    /// </summary>
    bool aiming_with_left_stick = false;
    /// <summary>
    /// Holds the y component of the target aim quaternion, not an angle;
    /// updatePlayerFacingDirection compares it against ±0.6.
    /// </summary>
    public float directionLooking;
    Vector3 aimingDirection;
    /// <summary>
    /// The last movement input after wall blocking; dash uses it as its push direction.
    /// </summary>
    Vector3 walkingDirection;

    float store_dpadTimerMax = 0.33f;
    float store_dpadTimer = 0f;
    float store_dpadTimeHeld = 0f;

    bool reloading = false;
    int reload_bulletCount = 0;

    /// <summary>
    /// State of the weapon firing animation, started by Shoot and advanced by updateWeaponSprite
    /// every 0.03 seconds.
    /// </summary>
    bool animation_shooting = false;
    int animation_shooting_frame = 0;
    float animation_shooting_speedMax = 0.03f;
    float animation_shooting_time = 0f;

    public GameObject bulletSpawnPoint;
    public float waitTime;
    /// <summary>
    /// Counts down in countdowns; while above zero the hero shows its hit material and dancing is
    /// cancelled.
    /// </summary>
    public float hitTime;

    /// <summary>
    /// Must be assigned by other code before storeInteraction runs, because that method measures
    /// the distance to it.
    /// </summary>
    [HideInInspector] public GameObject storeReference;
    GameObject lastMinuteAmmo;
    GameObject healthyU;
    /// <summary>
    /// Set by storeInteraction when within 1 unit of the store; updatePlayerInput reads it to allow
    /// ammo purchases and store music.
    /// </summary>
    [HideInInspector] public bool store_closeEnough = false;

    public GameObject bloodSplatter;

    [SerializeField] GameObject laserSightObject = null;
    bool aimBlocked = false;

    /// <summary>
    /// Dashing adds dash_knockback to the shared knockback value, then waits dash_timeBetweenDash
    /// seconds before the next dash.
    /// </summary>
    [Header("Dashing")]
    public float dash_knockback;
    public float dash_timeBetweenDash;
    float dash_cooldownTime;

    /// <summary>
    /// Dance animation state; a dpad-down press starts it, and any stick input or a hit ends it.
    /// </summary>
    private bool dancing;
    private int danceFrame;
    private float danceFrameTimeMax = 0.1f;
    private float danceFrameTime;

    [Header("Debug")]
    public GameObject debug_spawnObject;

    // HUB
    private GameObject hub_characterSelect;
    private GameObject hub_mapSelect;
    private script_mapSelect mapSelectController;

    /// <summary>
    /// Caches the camera, renderers and shared state, then syncs the equipped weapon from the
    /// selected slot. playerID must already be set, because it indexes playerInfo here.
    /// </summary>
    void Start() {
        this.camera = GameObject.Find("Camera").GetComponent<Camera>();
        this.playerSpriteRenderer = playerSprite.GetComponent<SpriteRenderer>();
        this.global = State.Global;
        this.input = State.InputController;
        this.playerWeaponRenderer = playerWeapon.GetComponent<SpriteRenderer>();
        
        input = State.InputController;

        inputController = State.InputController;

        updatePlayerWeapon();

        // Multiplying the hero colour by 80 pushes the emission far past 1 so the laser glows; a
        // channel of 0.5 becomes 40.
        Color color = global.playerInfo[playerID].hero.color;
        color *= 80;

        // Renderer.material returns this renderer's own material instance, so the colour set here
        // only changes this player's laser.
        Material material = laserSightObject.GetComponent<Renderer>().material;
        material.SetColor("_EmissionColor", color);
        laserSightObject.GetComponent<Renderer>().material = material;

        // Starting the cooldown full means the first dash becomes possible only after
        // dash_timeBetweenDash seconds of unpaused play.
        dash_cooldownTime = dash_timeBetweenDash;

        playerReadyObject.SetActive(false);

        if (global.hub_inHub) hub_start();

    }

    void Update() {
        // When players are hidden, every visual is switched off and the rest of Update is skipped,
        // so timers, input and the death check also stop.
        bool playerVisible = !global.hidePlayer;
        playerSpriteRenderer.enabled = playerVisible;
        playerCostumeSpriteRenderer.enabled = playerVisible;
        playerWeapon.SetActive(playerVisible);
        playerReloadingSprite.enabled = playerVisible;
        playerMarkerObject.SetActive(playerVisible);
        laserSightObject.SetActive(playerVisible);

        if (!playerVisible) return;

        debug();
        countdowns();
        updatePlayerInput();
        decayKnockback();
        // Facing and dance sprites freeze while paused, including the dance frame timer.
        if (!global.world_gamePaused) updatePlayerFacingDirection();
        updateVisualSprites();
        
        // Unity defers Destroy to the end of the frame, so the remaining steps below still run
        // once after death.
        deathCheck();

        if (!global.hub_inHub) {

            if (global.intermission) playerReady();
            else playerReadyObject.SetActive(false);


            if (global.intermission) {
                skipIntermission();
            }

            // This runs after updatePlayerInput, so the ammo purchase in that method reads the
            // store_closeEnough value from the previous frame.
            if (global.reference_store != null) {
                storeInteraction();
            }
            
        }
        else hub_interaction();


        // The firing animation only advances while animation_shooting is set; otherwise the first
        // frame is shown, and the no-gun entry never animates.
        if (global.playerInfo[playerID].weapon != global.lib_weapons[0] && animation_shooting) updateWeaponSprite();
        else playerWeaponRenderer.material = global.playerInfo[playerID].weapon.matFrames[0];
    }
    #region HUB
    /// <summary>
    /// Finds the hub menus by scene object name. hub_interaction uses these references, so it
    /// depends on hub_inHub having been true when Start ran.
    /// </summary>
    private void hub_start() {
        // Remove ready object
        playerReadyObject.SetActive(false);

        // Get reference to Character Select
        hub_characterSelect = GameObject.Find("Character Select");
        hub_mapSelect = GameObject.Find("Map Select");
        mapSelectController = FindObjectOfType<script_mapSelect>();

    }
    private void hub_interaction() {
        // Opening hero select returns at once, so the same A press is not also read by the map
        // check or passed to Select below.
        if (input.a_pressed[controllerID] && Vector3.Distance(transform.position, hub_characterSelect.transform.position) < 1f && !global.hub_heroSelectOpen[playerID]) {
            global.hub_heroSelectOpen[playerID] = true;
            global.hub_heroSelectMenu[playerID].UpdateSelection();
            return;
        }

        // Map Select
        if (Vector3.Distance(transform.position, hub_mapSelect.transform.position) <= 3.5f) global.hub_closeEnoughToMapSelect[playerID] = true;
        else global.hub_closeEnoughToMapSelect[playerID] = false;
        int closeEnoughCount = 0;
        for (int i = 0; i < 4; i++) {
            if (global.hub_closeEnoughToMapSelect[i]) closeEnoughCount++;
        }
        if (closeEnoughCount == 4 && input.a_pressed[controllerID]) {
            if (!global.hub_mapSelect_open) {
                // Returning here stops the A press that opened the map select from reaching
                // SelectMap below in the same frame.
                mapSelectController.Open();
                return;
            }
        }

        // Hero Select
        if (global.hub_heroSelectOpen[playerID] && usingController) {
            if (input.direction_r_pressed[controllerID]) {
                global.hub_heroSelectMenu[playerID].NextCostume();
                State.AudioController.PlaySfx(State.AudioController.clip_next_weapon, false);
            }
            if (input.direction_l_pressed[controllerID]) {
                global.hub_heroSelectMenu[playerID].PreviousCostume();
                State.AudioController.PlaySfx(State.AudioController.clip_next_weapon, false);
            }
            if (input.direction_u_pressed[controllerID]) {
                global.hub_heroSelectMenu[playerID].NextHero();
                State.AudioController.PlaySfx(State.AudioController.clip_next_category, false);
            }
            if (input.direction_d_pressed[controllerID]) {
                global.hub_heroSelectMenu[playerID].PreviousHero();
                State.AudioController.PlaySfx(State.AudioController.clip_next_category, false);
            }
            if (input.b_pressed[controllerID]) {
                global.hub_heroSelectOpen[playerID] = false;
            }
            if (input.a_pressed[controllerID]) {
                global.hub_heroSelectMenu[playerID].Select();
            }
        }

        // Map Select
        if (global.hub_mapSelect_open && usingController) {
            if (input.direction_r_pressed[controllerID]) {
                mapSelectController.NextMap();
            }
            if (input.direction_l_pressed[controllerID]) {
                mapSelectController.PreviousMap();
            }
            if (input.a_pressed[controllerID]) {
                mapSelectController.SelectMap();
            }
            if (input.b_pressed[controllerID]) {
                mapSelectController.Close();
            }
        }
    }
    #endregion
    /// <summary>
    /// Every player instance runs this, so a single T key press zeroes the first two upgrade counts
    /// of all players at once.
    /// </summary>
    private void debug() {
        if (Input.GetKeyDown(KeyCode.T)) {
            global.playerInfo[playerID].upgrades_count[0] = 0;
            global.playerInfo[playerID].upgrades_count[1] = 0;
        }
    }
    /// <summary>
    /// Applies this controller's buttons in a fixed order: pause, aim, weapon switch, movement,
    /// shooting, dancing, reload, ammo purchase, store music, cash drop and dash. Early returns in
    /// the reload and purchase branches end the method, so the steps after them are skipped that
    /// frame.
    /// </summary>
    private void updatePlayerInput() {
        // The first weapon library entry stands for having no gun, which disables shooting and the
        // laser.
        bool playerHasGun = global.playerInfo[playerID].weapon != global.lib_weapons[0];

        // Controls
        WeaponType weaponInfo = global.playerInfo[playerID].weapon;
        int weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        int clip = global.playerInfo[playerID].clip[weapon_slot];
        int category = weaponInfo.category;
        int ammo = global.playerInfo[playerID].ammo[category];
        bool infiniteAmmo = global.playerInfo[playerID].weapon.category == 0;

        // Pause Menu
        if (input.start[controllerID]) global.pauseGameSwitch();

        // Pause Movement
        if (global.world_gamePaused || global.freezePlayers || global.store_open[playerID]) {
            laserSightObject.SetActive(false);
            playerMarkerObject.SetActive(false);
            return;
        }
        

        // Player Aiming
        updatePlayerMarker();
        if (!usingController) updatePlayerAimMouse();
        else updatePlayerAimController();

        // The laser sight shows only while the left trigger is held and a gun is equipped.
        laserSightObject.SetActive(input.left_trigger[controllerID] && playerHasGun);

        // Switching Weapons
        if (input.y_pressed[controllerID]) {
            // Slot 0 switches to 1 and any other slot switches to 0, so the two slots alternate.
            global.playerInfo[playerID].weapon_slot_selected = global.playerInfo[playerID].weapon_slot_selected != 0 ? 0 : 1;

            // Cache values
            weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
            global.playerInfo[playerID].weapon = global.playerInfo[playerID].weapons[weapon_slot];
            weaponInfo = global.playerInfo[playerID].weapon;
            category = weaponInfo.category;
            clip = global.playerInfo[playerID].clip[weapon_slot];
            ammo = global.playerInfo[playerID].ammo[category];
            infiniteAmmo = global.playerInfo[playerID].weapon.category == 0;
            State.AudioController.PlaySfx(State.AudioController.clip_switch_weapons, false);
            updatePlayerWeapon();
        }

        // Movement
        if (!global.hub_heroSelectOpen[playerID]) updatePlayerMovement();

        if (playerHasGun && !global.world_gamePaused) ShootAttempt();

        // Dancing
        if (input.dpad_d_pressed[controllerID]) dancing = true;

        // Reloading
        if (input.x_pressed[controllerID] && !reloading && clip < global.playerInfo[playerID].weapon.clipSize) {
            int clipSpaceAvailable = weaponInfo.clipSize;

            // With no reserve ammo the method returns, which also skips the purchase, cash drop
            // and dash for this frame.
            if (!infiniteAmmo && ammo <= 0) return;

            if (infiniteAmmo) ReloadTriggered(clipSpaceAvailable);
            else {
                if (ammo + clip < clipSpaceAvailable) clipSpaceAvailable = ammo + clip;
                ReloadTriggered(clipSpaceAvailable);
            }
            
        }

        // Reserve ammo costs double outside intermission, so a base cost of 50 becomes 100
        // mid-wave. The amount added depends on the current weapon's category, and infinite-ammo
        // weapons cannot buy. Too little cash returns from the method.
        if (store_closeEnough && input.right_bumper_pressed[controllerID] && !infiniteAmmo) {
            int costCof = 1;
            if (!global.intermission) costCof = 2;
            int cost = global.store_ammoPurchase_cost * costCof;
            if (global.playerInfo[playerID].cash < cost) return;
            global.playerInfo[playerID].ammo[category] += global.store_ammoPurchase_quantities[category]; 
            global.playerInfo[playerID].cash -= cost;
            State.AudioController.PlaySfx(State.AudioController.clip_purchase_ammo, false);
        }
    
        // Releasing A or X near the store during intermission restarts the store music.
        if (store_closeEnough && global.intermission && input.a_released[controllerID]) {
            State.AudioController.PlayStoreMusic();
        }

        if (store_closeEnough && global.intermission && input.x_released[controllerID]) {
            State.AudioController.PlayStoreMusic();
        }

        // Dropping Cash
        if (input.dpad_u_pressed[controllerID] && !global.world_gamePaused && global.playerInfo[playerID].cash > 0f && !State.Global.hub_inHub) {
            float cashToDrop = global.playerInfo[playerID].cash < 10f ? global.playerInfo[playerID].cash : 10f;
            global.playerInfo[playerID].cash -= cashToDrop;

            GameObject cash = Instantiate(global.cashObject, gameObject.transform.position, gameObject.transform.rotation);
            script_cashMoney cashController = cash.GetComponent<script_cashMoney>();
            cashController.value = cashToDrop;
            cashController.playerTraded = true;
            State.AudioController.PlaySfx(State.AudioController.clip_cash_drop, true);
        }

        // Runs last and only when nothing above returned, so the dash cooldown only counts down on
        // those frames.
        dashUpdate();

    }
    /// <summary>
    /// The marker shows only while the right stick is held. Its material instance is fetched and
    /// recoloured each such frame, like the laser.
    /// </summary>
    private void updatePlayerMarker() {
        playerMarkerObject.SetActive(input.right_stick_pressed[controllerID] );
        if (input.right_stick_pressed[controllerID]) {
            Color color = global.playerInfo[playerID].hero.color;
            color *= 80;

            playerMarkerMaterial = playerMarkerObject.GetComponent<Renderer>().material;
            playerMarkerMaterial.SetColor("_EmissionColor", color);
        }
    }
    /// <summary>
    /// The return while the timer is still positive means a dash can trigger on the first call
    /// after the timer reaches zero or below.
    /// </summary>
    void dashUpdate() {

        // Wait till timer has expired before dashing again
        if (dash_cooldownTime > 0f) {
            dash_cooldownTime -= Time.deltaTime;
            return;
        }

        if (input.left_stick_pressed[controllerID]) dash();
    }
    /// <summary>
    /// Reuses the knockback system: the push direction becomes the last walking input and
    /// dash_knockback is added to the magnitude, which updatePlayerMovement applies and
    /// decayKnockback shrinks. Standing still gives a zero direction, so the added magnitude moves
    /// nothing. The direction replaces any recoil direction while the magnitudes add.
    /// </summary>
    void dash() {
        global.playerInfo[playerID].knockback_direction = walkingDirection;
        global.playerInfo[playerID].knockback += dash_knockback;
        dash_cooldownTime = dash_timeBetweenDash;
    }
    private void deathCheck() {
        // Zero or negative health marks the player dead, leaves a blood splatter and destroys this
        // object.
        if (global.playerInfo[playerID].health <= 0f) {
            global.playerInfo[playerID].alive = false;
            Instantiate(bloodSplatter, transform.position, transform.rotation);
            Destroy(gameObject);
        }
    }
    private void playerReady() {
        bool display = false;
        // The ready marker shows only when this player has flagged ready and there is more than
        // one player.
        if (global.player_readyForWave[playerID] && global.playerCount > 1) display = true;
        playerReadyObject.SetActive(display);
    }
    private void storeInteraction() {
        // The store and the bomb are checked independently, so one A press can both open the store
        // and pick up the bomb if both are within 1 unit.
        float distToStore = Vector3.Distance(transform.position, storeReference.transform.position);
        store_closeEnough = distToStore < 1f;
        if (input.a_pressed[controllerID] && store_closeEnough && !global.store_open[playerID]) {
            global.OpenStore(playerID);
        }
        // A bomb can only be taken when one exists and nobody holds it; the first player processed
        // that frame within 1 unit takes it.
        if (input.a_pressed[controllerID] && global.bombExists && !global.bombHeld && Vector3.Distance(transform.position, global.bombLocation) < 1f) {
            global.bombHeld = true;
            global.playerHoldingBomb = gameObject;
        }
    }
    /// <summary>
    /// Casts the cursor ray onto a horizontal plane at the player's height and turns toward the hit
    /// point. Zeroing x and z keeps only the yaw, and the slerp factor of 7 × deltaTime eases the
    /// turn. If the ray is parallel to the plane, the raycast fails and the rotation is left
    /// unchanged.
    /// </summary>
    private void updatePlayerAimMouse() {
        Plane playerPlane = new Plane(Vector3.up, transform.position);
        Ray ray = camera.ScreenPointToRay(Input.mousePosition);
        float distance = 0f;

        if (playerPlane.Raycast(ray, out distance)) {
            Quaternion targetRotation = Quaternion.LookRotation(ray.GetPoint(distance) - transform.position);
            targetRotation.x = 0f;
            targetRotation.z = 0f;
            directionLooking = targetRotation.y;
            playerObject.transform.rotation = Quaternion.Slerp(playerObject.transform.rotation, targetRotation, 7f * Time.deltaTime);
        }
    }
    private void updatePlayerAimController() {
        // The right stick aims; when it reads exactly zero, the left stick is used instead. The
        // two sticks use different axis signs here. With both sticks centred, the current facing
        // is kept, and turning uses a faster slerp factor of 20.
        aimingDirection = new Vector3(-input.right_stick_h[controllerID], 0, input.right_stick_v[controllerID]);
        aiming_with_left_stick = aimingDirection == Vector3.zero;
        if (aiming_with_left_stick) {
            aimingDirection = new Vector3(-input.left_stick_h[controllerID], 0, -input.left_stick_v[controllerID]);
        }
        if (aimingDirection != Vector3.zero) {
            Quaternion targetRotation = Quaternion.LookRotation(-aimingDirection - Vector3.zero);
            targetRotation.x = 0f;
            targetRotation.z = 0f;
            directionLooking = targetRotation.y;
            playerObject.transform.rotation = Quaternion.Slerp(playerObject.transform.rotation, targetRotation, 20f * Time.deltaTime);
        }
    }
    /// <summary>
    /// Priority order: the hit flash first (which also ends dancing), then the dance, then the
    /// front or back sprite.
    /// </summary>
    private void updatePlayerFacingDirection() {
        if (hitTime > 0f) {
            playerSpriteRenderer.material = global.playerInfo[playerID].hero.hit;
            dancing = false;
            playerCostumeSpriteRenderer.enabled = false;
        } else if (dancing) {
            playerCostumeSpriteRenderer.enabled = false;

            // Dance frames advance every 0.1 seconds. The counter is incremented before use, so
            // from a fresh start the first frame shown is index 1 (or 0 for a one-frame dance),
            // wrapping to 0 after the last.
            if (danceFrameTime > 0f) {
                danceFrameTime -= Time.deltaTime;
                return;
            }
            danceFrame++;
            danceFrameTime = danceFrameTimeMax;

            if (danceFrame >= global.playerInfo[playerID].hero.danceFrames.Length) danceFrame = 0;

            playerSpriteRenderer.material = global.playerInfo[playerID].hero.danceFrames[danceFrame];
        } else {
            playerCostumeSpriteRenderer.enabled = true;
            // For a pure yaw rotation the quaternion's y is sin(yaw/2), so |y| < 0.6 holds for
            // yaws within about 74 degrees of world forward, which shows the back sprites.
            if (directionLooking >= -0.6 && directionLooking < 0.6) {
                playerSpriteRenderer.material = global.playerInfo[playerID].hero.facingBack;
                playerCostumeSpriteRenderer.material = global.playerInfo[playerID].costume.back;
            } else {
                playerSpriteRenderer.material = global.playerInfo[playerID].hero.facingFront;
                playerCostumeSpriteRenderer.material = global.playerInfo[playerID].costume.front;
            }
        }
    }
    /// <summary>
    /// Four rays are cast along the player's local axes with no range limit, and only hits within
    /// 0.2 units tagged Wall or Rail block movement. Raycast reports the nearest collider, so any
    /// other collider closer in that direction hides a wall behind it.
    /// </summary>
    private void updatePlayerMovement() {
        bool moving = false;
        float walkSpeed = global.playerInfo[playerID].speed;

        float rayDist = 0.2f;
        Ray rayL = new Ray(transform.position, transform.TransformDirection(Vector3.left));
        Ray rayR = new Ray(transform.position, transform.TransformDirection(Vector3.right));
        Ray rayF = new Ray(transform.position, transform.TransformDirection(Vector3.forward));
        Ray rayB = new Ray(transform.position, transform.TransformDirection(Vector3.back));

        RaycastHit hitL;
        bool isWallL = Physics.Raycast(rayL, out hitL);

        RaycastHit hitR;
        bool isWallR = Physics.Raycast(rayR, out hitR);

        RaycastHit hitF;
        bool isWallF = Physics.Raycast(rayF, out hitF);

        RaycastHit hitB;
        bool isWallB = Physics.Raycast(rayB, out hitB);

        bool hitWallL = isWallL && hitL.distance <= rayDist && (hitL.collider.tag == "Wall" || hitL.collider.tag == "Rail");
        bool hitWallR = isWallR && hitR.distance <= rayDist && (hitR.collider.tag == "Wall" || hitR.collider.tag == "Rail");
        bool hitWallF = isWallF && hitF.distance <= rayDist && (hitF.collider.tag == "Wall" || hitF.collider.tag == "Rail");
        bool hitWallB = isWallB && hitB.distance <= rayDist && (hitB.collider.tag == "Wall" || hitB.collider.tag == "Rail");

        float xAxis = input.left_stick_h[controllerID];
        float zAxis = input.left_stick_v[controllerID];

        // Any stick input ends a dance, even if the wall check below then zeroes that input.
        if (xAxis != 0f || zAxis != 0f) dancing = false;

        // Each axis is cleared only when moving toward the wall: input (-0.8, 0.5) against a left
        // wall keeps z at 0.5, so the player slides along it.
        if (hitWallL && xAxis < 0f) xAxis = 0f;
        if (hitWallR && xAxis > 0f) xAxis = 0f;
        if (hitWallF && zAxis > 0f) zAxis = 0f;
        if (hitWallB && zAxis < 0f) zAxis = 0f;

        moving = xAxis != 0 || zAxis != 0;
        // Translate works in local space by default, matching the local-axis rays, so blocking and
        // motion use the same axes.
        transform.Translate(Vector3.right * walkSpeed * xAxis * Time.deltaTime);
        transform.Translate(Vector3.forward * walkSpeed * zAxis * Time.deltaTime);

        walkingDirection = new Vector3(xAxis, 0, zAxis);

        // Wall collision knockback
        float knockbackX = global.playerInfo[playerID].knockback_direction.x;
        float knockbackZ = global.playerInfo[playerID].knockback_direction.z;
        if (hitWallL && knockbackX < 0f) knockbackX = 0f;
        if (hitWallR && knockbackX > 0f) knockbackX = 0f;
        if (hitWallF && knockbackZ > 0f) knockbackZ = 0f;
        if (hitWallB && knockbackZ < 0f) knockbackZ = 0f;
        transform.Translate(Vector3.right * global.playerInfo[playerID].knockback * knockbackX * Time.deltaTime);
        transform.Translate(Vector3.forward * global.playerInfo[playerID].knockback * knockbackZ * Time.deltaTime);

        // Animation
        playerAnimator.SetBool("Walking", moving);
    }
    /// <summary>
    /// Cancels any reload and resyncs the weapon from the selected slot. A clip above the new
    /// weapon's size is clamped, so 30 rounds in a 12-round weapon become 12. The sprite is hidden
    /// for the no-gun entry, and the fire cooldown is reset so the new weapon can fire at once.
    /// </summary>
    private void updatePlayerWeapon() {
        ReloadCanceled();
        int equipped_weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        global.playerInfo[playerID].weapon = global.playerInfo[playerID].weapons[equipped_weapon_slot];
        WeaponType weapon = global.playerInfo[playerID].weapon;

        if (global.playerInfo[playerID].clip[equipped_weapon_slot] > weapon.clipSize) {
            global.playerInfo[playerID].clip[equipped_weapon_slot] = weapon.clipSize;
        }
        playerWeaponRenderer.material = weapon.matFrames[0];
        playerWeaponRenderer.enabled = weapon != global.lib_weapons[0];

        global.playerInfo[playerID].time_between_shots = 0f;
    }
    /// <summary>
    /// Weapons whose animation does not stop on release play their frames once from Shoot's reset,
    /// one every 0.03 seconds; 4 frames last about 0.12 seconds before animation_shooting clears.
    /// The others loop while the trigger is held and the clip is above zero, and reset to frame 0
    /// otherwise.
    /// </summary>
    private void updateWeaponSprite() {
        WeaponType weapon = global.playerInfo[playerID].weapon;
        int len = weapon.matFrames.Length;

        // Fire mode
        if (!weapon.animationStopsWhenReleased) {
            if (animation_shooting_time > 0f) animation_shooting_time -= Time.deltaTime;
            else {
                animation_shooting_frame++;
                animation_shooting_time = animation_shooting_speedMax;
            }
            if (animation_shooting_frame >= len) {
                animation_shooting = false;
                return;
            }
            playerWeaponRenderer.material = weapon.matFrames[animation_shooting_frame];
            return;
        }

        if (input.right_trigger[controllerID] && global.playerInfo[playerID].clip[global.playerInfo[playerID].weapon_slot_selected] > 0) {
            if (animation_shooting_time > 0f) animation_shooting_time -= Time.deltaTime;
            else {
                animation_shooting_frame++;
                animation_shooting_time = animation_shooting_speedMax;
            }
            if (animation_shooting_frame >= len) animation_shooting_frame = 0;
            playerWeaponRenderer.material = weapon.matFrames[animation_shooting_frame];
            return;
        }

        // Shooting stopped by releasing
        animation_shooting = false;
        animation_shooting_frame = 0;
        animation_shooting_time = 0f;
        playerWeaponRenderer.material = weapon.matFrames[animation_shooting_frame];
    }

    /// <summary>
    /// Replaces only the weapon in the selected slot and fills its clip to full size, leaving
    /// reserve ammo untouched.
    /// </summary>
    public void receiveWeapon(WeaponType weapon) {
        int weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        global.playerInfo[playerID].weapons[weapon_slot] = weapon;
        global.playerInfo[playerID].clip[weapon_slot] = weapon.clipSize;
        updatePlayerWeapon();

        ReloadCanceled();
    }
    /// <summary>
    /// The fire cooldown and hit timer count down and clamp at zero. A positive reload timer keeps
    /// reloading set. Once the timer reaches zero with reloading still set, Reload commits the ammo
    /// change; this is the only place a timed reload completes. ReloadCanceled clears both, so
    /// nothing gets committed.
    /// </summary>
    private void countdowns() {
        // time_between_shots
        if (global.playerInfo[playerID].time_between_shots > 0f) global.playerInfo[playerID].time_between_shots -= Time.deltaTime;
        else global.playerInfo[playerID].time_between_shots = 0f;

        // hit
        if (hitTime > 0f) hitTime -= Time.deltaTime;
        else hitTime = 0f;

        // Reload
        if (global.playerInfo[playerID].reload_time > 0f) {
            global.playerInfo[playerID].reload_time -= Time.deltaTime;
            reloading = true;
        } else {
            global.playerInfo[playerID].reload_time = 0f;
            if (reloading) Reload();
        }
    }
    /// <summary>
    /// Stores the target clip amount and starts a timer shortened by upgrades: reloadTime 2,
    /// upgrade level 1 and percent 0.2 give 2 − 0.4 = 1.6 seconds. The reload sound is muted during
    /// the launch sequence.
    /// </summary>
    private void ReloadTriggered(int amountToPutInClip) {
        reloading = true;
        reload_bulletCount = amountToPutInClip;
        WeaponType gun = global.playerInfo[playerID].weapon;
        int weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        float reloadUpgrade = global.playerInfo[playerID].upgrades_reload_speed[weapon_slot];
        float reload_deduction = gun.reloadTime * (reloadUpgrade * global.weaponUpgradePercent_reloadSpeed);
        global.playerInfo[playerID].reload_time = gun.reloadTime - reload_deduction;
        
        // Reload Sound
        if (!global.launchSequence_playing) State.AudioController.PlaySfx(State.AudioController.clip_reload_weapons, false);
            
        
    }
    private void ReloadCanceled() {
        reloading = false;
        reload_bulletCount = 0;
        global.playerInfo[playerID].reload_time = 0f;
    }
    /// <summary>
    /// Category 0 weapons simply fill the clip. For the others, the current clip goes back to
    /// reserve and the target is taken out: clip 3, reserve 20 and target 10 leave reserve 13 and
    /// clip 10.
    /// </summary>
    private void Reload() {
        WeaponType weapon = global.playerInfo[playerID].weapon;
        int weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        // The category is clamped into 0–4 before indexing the ammo array.
        int index = Mathf.Clamp(weapon.category, 0, 4);

        // Infinite Ammo
        if (weapon.category == 0) {
            global.playerInfo[playerID].clip[weapon_slot] = weapon.clipSize;
            reloading = false;
            reload_bulletCount = 0;
            return;
        }

        global.playerInfo[playerID].ammo[index] += global.playerInfo[playerID].clip[weapon_slot];
        global.playerInfo[playerID].ammo[index] -= reload_bulletCount;
        global.playerInfo[playerID].clip[weapon_slot] = reload_bulletCount;

        reloading = false;
        reload_bulletCount = 0;
    }
    /// <summary>
    /// The sounds react only to a trigger press this frame, while reloading and firing react to the
    /// held trigger. Reloading needs outOfAmmoClip and firing needs its opposite, so the two never
    /// both happen in one call.
    /// </summary>
    private void ShootAttempt() {
        WeaponType gun = global.playerInfo[playerID].weapon;
        bool outOfAmmoClip = global.playerInfo[playerID].clip[global.playerInfo[playerID].weapon_slot_selected] <= 0;

        int category = global.playerInfo[playerID].weapon.category;
        bool outOfAmmo = global.playerInfo[playerID].ammo[category] <= 0;

        bool infiniteAmmo = gun.category == 0;

        // Play sfx for being out of ammo
        if (input.right_trigger_pressed[controllerID] && !infiniteAmmo && (outOfAmmoClip && outOfAmmo)) State.AudioController.PlaySfx(State.AudioController.clip_out_of_ammo, false);
        // Play sfx for dryfire
        if (input.right_trigger_pressed[controllerID] && reloading) State.AudioController.PlaySfx(State.AudioController.clip_dry_fire, false);


        bool readyToShoot = global.playerInfo[playerID].time_between_shots <= 0f;
        if (input.right_trigger[controllerID] && outOfAmmoClip && !reloading) {
            if (infiniteAmmo || !outOfAmmo) {
                int clipSpaceAvailable = gun.clipSize;
                int ammoForReload = global.playerInfo[playerID].ammo[category];
                // The target is capped by reserve alone: 6 reserve rounds for a 10-round clip give
                // a target of 6.
                if (!infiniteAmmo && ammoForReload < gun.clipSize) clipSpaceAvailable = ammoForReload;
                ReloadTriggered(clipSpaceAvailable);
            }
        }
        if (readyToShoot && input.right_trigger[controllerID] && !outOfAmmoClip && !reloading) Shoot();
    }
    /// <summary>
    /// For one-shot animations the frame restarts at 0. The clip loses ammoCostPerShot per trigger
    /// pull, not per pellet.
    /// </summary>
    private void Shoot() {
        WeaponType gun = global.playerInfo[playerID].weapon;
        int weapon_slot = global.playerInfo[playerID].weapon_slot_selected;
        animation_shooting = true;
        if (!gun.animationStopsWhenReleased) {
            animation_shooting_frame = 0;
            animation_shooting_time = animation_shooting_speedMax;
        }

        global.playerInfo[playerID].clip[weapon_slot] -= gun.ammoCostPerShot;

        GameObject bullet = gun.bulletType.bulletObject;

        // Bullet Time Alive
        float timeMulMin = 0.7f;
        float timeMulMax = 1.4f;
        // The lifetime multiplier of 0.7–1.4 is drawn once per shot, so all pellets share it,
        // while each pellet gets its own yaw offset within ±accuracyOffset degrees.
        float timeMul = Random.Range(timeMulMin, timeMulMax);
        float timeAlive = gun.bulletTimeAlive * timeMul;

        float bulletSpeedUpgrade = global.playerInfo[playerID].upgrades_bullet_speed[weapon_slot];
        float damageUpgrade = global.playerInfo[playerID].upgrades_damage[weapon_slot];
        int ricochetUpgrade = global.playerInfo[playerID].upgrades_ricochet[weapon_slot];
        float damage = gun.damage;
        float accuracyOffset = Random.Range(-gun.accuracyOffset, gun.accuracyOffset);

        for (int i = gun.bulletsPerShot ; i > 0 ; i--) {
            accuracyOffset = Random.Range(-gun.accuracyOffset, gun.accuracyOffset);
            Quaternion bulletRotation = bulletSpawnPoint.transform.rotation * Quaternion.Euler(new Vector3(0, accuracyOffset, 0));
            GameObject spawnedBullet = Instantiate(bullet, bulletSpawnPoint.transform.position, bulletRotation);
            damage = gun.damage;
            // Damage is scaled by 1 + level × percent: 20 damage at level 2 with percent 0.1
            // becomes 24.
            damage *= 1f + damageUpgrade * global.weaponUpgradePercent_damage;
            // This is only the upgrade bonus, added to the base speed below: base 10, percent 0.1
            // and level 2 give a bonus of 2 and a final speed of 12.
            float bulletSpeed = gun.bulletSpeed * (global.weaponUpgradePercent_bulletSpeed * bulletSpeedUpgrade);

            // Damage for these weapons is per second, so it is divided by shots per second: 24 at
            // 0.1 seconds between shots means 10 shots per second, or 2.4 per bullet.
            if (gun.damageInDPS) {
                float amountOfShotsPerSecond = 1f / gun.timeBetweenShots;
                damage /= amountOfShotsPerSecond; 
            }

            script_bullet bulletController = spawnedBullet.GetComponent<script_bullet>();
            bulletController.damage = damage;
            bulletController.timeAlive = timeAlive;
            bulletController.bulletSpeed = gun.bulletSpeed + bulletSpeed;
            bulletController.knockbackAmount = gun.bulletKnockback;
            bulletController.knockbackDirection = bulletSpawnPoint.transform.forward;
            bulletController.weaponType = gun;
            bulletController.bulletType = gun.bulletType;
            bulletController.positionOfPlayerWhoShotMe = this.gameObject.transform.position;
            bulletController.idOfPlayerWhoShotMe = this.playerID;
            bulletController.weaponUpgrades_ricochet = ricochetUpgrade;
            // Fire and explosive damage get the same upgrade multiplier but not the per-second
            // division.
            bulletController.fire_damage = gun.damage_onFire * (1f + damageUpgrade * global.weaponUpgradePercent_damage);
            bulletController.explosive_damage = gun.explosiveDamage * (1f + damageUpgrade * global.weaponUpgradePercent_damage);
        }

        float fireRateUpgrade = global.playerInfo[playerID].upgrades_time_between_shots[weapon_slot];
        // Upgrades shorten the fire cooldown: 0.5 seconds, percent 0.1 and level 3 give 0.5 − 0.15
        // = 0.35 seconds.
        float amountToSubtract = gun.timeBetweenShots * (global.weaponUpgradePercent_timeBetweenShots * fireRateUpgrade);
        global.playerInfo[playerID].time_between_shots = gun.timeBetweenShots - amountToSubtract;
        addKnockback(gun.knockbackAmount);

        State.AudioController.PlayGunshot(gun.sound_shoot);
    }
    /// <summary>
    /// Uses the same stick vector the aim used, without the negation that aiming applies, so recoil
    /// pushes opposite the aim. The magnitude accumulates while the direction is replaced.
    /// </summary>
    private void addKnockback(float amount) {
        Vector3 direction;

        if (aiming_with_left_stick) direction = new Vector3(-input.left_stick_h[controllerID], 0, -input.left_stick_v[controllerID]);
        else direction = new Vector3(-input.right_stick_h[controllerID], 0, input.right_stick_v[controllerID]);

        global.playerInfo[playerID].knockback += amount;
        global.playerInfo[playerID].knockback_direction = direction;
    }
    /// <summary>
    /// Knockback shrinks in proportion to itself: a decay of 5 at deltaTime 0.02 removes 10% per
    /// frame. Below 0.075 it snaps to zero and the direction is cleared, so the push ends instead
    /// of fading forever.
    /// </summary>
    private void decayKnockback() {
        global.playerInfo[playerID].knockback -= (global.playerInfo[playerID].knockback * global.world_knockbackDecay) * Time.deltaTime;
        if (global.playerInfo[playerID].knockback <= 0.075f) {
            global.playerInfo[playerID].knockback = 0f;
            global.playerInfo[playerID].knockback_direction = Vector3.zero;
        }
    }
    /// <summary>
    /// The reload icon frame follows the remaining fraction of reloadTime. With 5 sprites,
    /// totalSprites is 4, and 1.2 of 2 seconds left gives floor(0.6 × 4) = 2, falling to 0 as the
    /// reload ends. Upgraded reloads start below full and skip the later frames. An index outside
    /// the range leaves the sprite unchanged.
    /// </summary>
    private void updateVisualSprites() {
        playerReloadingSprite.enabled = reloading;

        if (global.playerInfo[playerID].weapon == global.lib_weapons[0]) return;

        int totalSprites = global.animationLib_reloading.Length - 1;
        int spriteIndex = Mathf.FloorToInt(global.playerInfo[playerID].reload_time / global.playerInfo[playerID].weapon.reloadTime * totalSprites);
        if (spriteIndex >= 0 && spriteIndex <= totalSprites) playerReloadingSprite.sprite = global.animationLib_reloading[spriteIndex];
    }
    private void skipIntermission() {
        // Each Select press toggles the ready flag, so pressing again withdraws readiness.
        if (input.select[controllerID]) global.player_readyForWave[playerID] = !global.player_readyForWave[playerID];
    }
}
