/*
 * Runs one enemy for its whole life. Each Update picks the nearest living player as target, lets
 * the enemy rise out of the ground, then pins its height and hands control to a routine chosen by
 * the behaviour code from its EnemyType. Charger, gunner and boss routines are small state
 * machines whose current state is a method name run through Invoke. Bullets, trigger hits and fire
 * ticks all lower health through recieveDamage. deathCheck turns health at or below zero into
 * cash, experience, a death object and destruction of the parent. Player lists, player health and
 * HUD calls are shared through the Globals component found in Start.
 */
using UnityEngine;
using UnityEngine.AI;
using UnityEngine.VFX;
using TMPro;

/// <summary>
/// Start needs a NavMeshAgent and Rigidbody on this GameObject, a SpriteRenderer and Animator under
/// spriteRenderer, an object tagged Player and one named Globals.
/// </summary>
public class script_enemy : MonoBehaviour
{
    private Globals global;

    /// <summary>
    /// deathCheck destroys this object rather than this component's GameObject, so every death path
    /// removes whatever it contains.
    /// </summary>
    public GameObject parent;
    /// <summary>
    /// Only the children matter here: the SpriteRenderer and Animator are fetched from them, and
    /// this object's position is rewritten every frame to follow the body.
    /// </summary>
    public GameObject spriteRenderer, bloodSplatter;
    /// <summary>
    /// Added to the body's position each frame, less whatever rise offset remains, to place the
    /// sprite.
    /// </summary>
    public float spriteYOffset;
    /// <summary>
    /// Reassigned at the start of every Update; it holds the Globals object instead of a player
    /// when no player is alive.
    /// </summary>
    private GameObject target;
    private float distanceToTarget;
    private NavMeshAgent agent;
    public EnemyType enemyType;
    private Rigidbody rigidbody;

    private SpriteRenderer spriteRendererActual;
    private Animator spriteAnimator;
    private Vector3 goalPosition;
    /// <summary>
    /// Copied from enemyType in Start and read every frame to pick a routine; 10 marks the boss
    /// path throughout the class.
    /// </summary>
    private int behavior;

    /// <summary>
    /// Update runs spriteUpdate only while this is false.
    /// </summary>
    private bool spriteOverride;
    [HideInInspector] public float health;
    private float startingHealth;
    /// <summary>
    /// Countdown to the next melee hit. It starts at a third of enemyType.attackSpeed, so the first
    /// hit comes sooner, and is refilled to the full value after each hit.
    /// </summary>
    private float attackSpeed;
    /// <summary>
    /// Indexes both enemyType.spriteMat and enemyType.deathObject, so deathObject needs at least as
    /// many entries as spriteMat.
    /// </summary>
    private int chosenVarient;
    /// <summary>
    /// Fraction added to a non-boss's health in Start; 0.5 gives 150% health.
    /// </summary>
    public float healthBonus;
    /// <summary>
    /// Fraction from 0 to 0.2 multiplied into agent speed on every repath; the boss sets it to
    /// zero.
    /// </summary>
    private float randomSpeedIncrease;

    //Behavior 1
    private float blasterExplodeTime = 0.5f;
    /// <summary>
    /// Speed and time limit of the flight that starts after an enemy explosion hits a blaster: 10
    /// units a second for at most 1.25 seconds.
    /// </summary>
    private float blasterFlySpeed = 10f;
    private float blasterFlyTime = 1.25f;
    public GameObject stunnedObject;

    /// <summary>
    /// Latches true once the blaster reaches attack range. Nothing in the class clears it, so from
    /// then on the blaster only counts down to its detonation.
    /// </summary>
    private bool blasterTriggered;
    /// <summary>
    /// Set by an Enemy Explosion trigger. It switches the blaster to flying, makes contact with a
    /// Wall or Player kill it, and swaps its explosion prefab for the global one.
    /// </summary>
    private bool blasterHitByBlaster;
    private float blasterDirection;

    //Behavior 3
    private string chargerState = "chargerWalkToPlayer";
    private Vector3 chargerChargingPosition;
    private Vector3 chargerChargingDirection;
    /// <summary>
    /// Ticks down only while walking; a charge may start once it reaches zero. Every charge frame
    /// refills it, so the cooldown counts from the end of a charge.
    /// </summary>
    private float chargerCooldownTime;
    private float chargerStunTime;
    /// <summary>
    /// One flag per player, rebuilt when a charge starts, so a player is hit at most once per
    /// charge.
    /// </summary>
    private bool[] chargerHitList;
    /// <summary>
    /// The charger is held at this spot for the whole stun.
    /// </summary>
    private Vector3 chargerStuckPosition;
    private float chargerChargeTime;

    //Behavior 4
    private string gunnerState = "gunnerWalkToPlayer";
    /// <summary>
    /// Aim countdown. It starts at half of gunnerAimTimeMax, so the first shot comes sooner than
    /// later ones.
    /// </summary>
    private float gunnerAimTime;
    private float gunnerAimTimeMax;
    private float gunnerRange;
    private GameObject gunnerBulletObject;


    /// <summary>
    /// Only grows, through addKnockback.
    /// </summary>
    public float knockbackedAmount;
    /// <summary>
    /// Start sets each of x and z to -1, 0 or 1. This direction also drives a flying blaster. A
    /// diagonal is not normalized, so it covers about 1.41 times the distance per second, and
    /// (0,0,0) leaves the blaster still until addKnockback changes it.
    /// </summary>
    public Vector3 knockbackedDirection;
    /// <summary>
    /// Set from outside; on a normal death it is the centre of the death force, and its distance
    /// sets the force radius.
    /// </summary>
    public Vector3 lastShotPosition;

    public bool lastShotExplosive;

    /// <summary>
    /// Together these limit repathing in chasePlayer to once per enemyType.aiUpdateSpeed seconds.
    /// </summary>
    private float chaseInvokeTimeMax;
    private float chaseInvokeTime;

    /// <summary>
    /// A hit shows the hit material for 0.1 seconds; spriteUpdate counts whiteFlashTime down.
    /// </summary>
    private float whiteFlashTimeMax = 0.10f;
    private float whiteFlashTime;

    private GameObject deathObject_select;

    /// <summary>
    /// Cash and experience are still granted when set. Only the death object is skipped, and for
    /// the boss the map and hero unlocks are skipped too.
    /// </summary>
    public bool skipDeathObject;

    [SerializeField] private GameObject cashObject;
    /// <summary>
    /// Rolled once in Start from 1 to 100 inclusive. A cashChance of 25 sets spawnsCash on rolls
    /// 1–25, a 25% chance.
    /// </summary>
    private int cashMoneyChance;
    private bool spawnsCash;

    //Rise from ground
    private bool risenFromGround;
    private float riseFromGround_maxYOffset = 1f;
    private float riseFromGround_speed = 1.25f;

    //Boss
    private Material boss_material;
    private float boss_maxHealth;
    private int boss_phaseCount;
    /// <summary>
    /// Derived from lost health by bossGetPhase on every boss frame, and used to index
    /// enemyType.bossPhases.
    /// </summary>
    private int boss_currentPhase;
    /// <summary>
    /// Countdowns for the current phase action, refilled from the phase's attackDelay, shootDelay
    /// and shotCount.
    /// </summary>
    private float boss_remainingAttackDelay;
    private float boss_remainingShootDelay;
    private int boss_remainingShots;
    /// <summary>
    /// Frames per second of the attack loop: with 8 frames the loop lasts about 0.67 seconds.
    /// </summary>
    private float boss_animationSpeed = 12f;
    private float boss_animationFrame;
    private string boss_animationState = "Walking";
    private string boss_animationStatePrevious = "Walking";
    /// <summary>
    /// One countdown per side item of the current phase, rebuilt whenever a phase starts.
    /// </summary>
    private float[] boss_sideItemDelays;
    /// <summary>
    /// While true the boss stands still and its health is held at boss_intermissionTimeHealth for
    /// boss_intermissionTimeMax seconds.
    /// </summary>
    private bool boss_intermission;
    private float boss_intermissionTimeHealth;
    private float boss_intermissionTimeMax = 3f;
    private float boss_intermissionTime;

    //Elemental
    public bool onFire, onIce, onAcid;
    public float time_onFire, time_onIce, time_onAcid;
    public float damage_onFire, percentSlowed_onIce, percentWeakened_onAcid;
    private float sprite_percentBurned;
    /// <summary>
    /// Awake sets this on about 60% of spawns (Random.value above 0.40).
    /// </summary>
    public bool holy;
    /// <summary>
    /// Each one multiplies incoming damage by 1.5; with both, damage is multiplied by 2.25.
    /// </summary>
    public bool hasHaircut, hasMakeover;

    [Header("Particles")]
    [SerializeField] VisualEffect particle_onFire;
    [SerializeField] VisualEffect particle_onIce;
    [SerializeField] VisualEffect particle_onAcid;
    [SerializeField] GameObject sprite_makeoverLips;
    [SerializeField] GameObject sprite_haircut;
    /// <summary>
    /// Runs before Start, so the boss branch in Start can still zero the speed bonus rolled here.
    /// </summary>
    private void Awake()
    {
        if (UnityEngine.Random.value > 0.40f) { holy = true; }
        else { holy = false; }

        randomSpeedIncrease = UnityEngine.Random.Range(0.00f, 0.20f); //Increase walking speed randomly
    }

    void Start()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
        agent = this.gameObject.GetComponent<NavMeshAgent>();
        rigidbody = this.gameObject.GetComponent<Rigidbody>();
        behavior = enemyType.behavior;
        target = GameObject.FindGameObjectWithTag("Player");

        //Skins
        chosenVarient = UnityEngine.Random.Range(0, enemyType.spriteMat.Length);

        spriteRendererActual = spriteRenderer.GetComponentInChildren<SpriteRenderer>();
        spriteRendererActual.material = enemyType.spriteMat[chosenVarient];
        spriteAnimator = spriteRenderer.GetComponentInChildren<Animator>();

        health = enemyType.health;
        chaseInvokeTimeMax = enemyType.aiUpdateSpeed;
        // Matches the distance the behaviour routines test, so the agent halts roughly where
        // attacks begin.
        agent.stoppingDistance = enemyType.distanceBeforeAttack;

        int[] axisSteps = { -1, 0, 1 };
        knockbackedDirection = new Vector3(axisSteps[UnityEngine.Random.Range(0, 3)], 0, axisSteps[UnityEngine.Random.Range(0, 3)]);
        blasterDirection = UnityEngine.Random.Range(0, 360);
        // A third of the interval, so the first melee hit lands sooner; later hits use the full
        // interval.
        attackSpeed = enemyType.attackSpeed / 3;
        blasterExplodeTime = enemyType.blaster_timeBeforeExplode;
        chargerStunTime = enemyType.charger_stunTime;
        chargerCooldownTime = enemyType.charger_chargeCooldownTime;
        gunnerAimTimeMax = enemyType.gunner_timeBetweenShots;
        gunnerAimTime = (gunnerAimTimeMax / 2);
        gunnerRange = enemyType.gunner_range;

        cashMoneyChance = UnityEngine.Random.Range(1, 101);
        if (cashMoneyChance <= enemyType.cashChance) { spawnsCash = true; }

        //Move the sprite to starter position
        Vector3 spritePosition = this.gameObject.transform.position;
        // Starts the sprite one rise offset below its final height; Update raises it as the offset
        // shrinks.
        spritePosition.y += spriteYOffset - riseFromGround_maxYOffset;
        spriteRenderer.transform.position = spritePosition;

        if (behavior == 3) //Charger
        {
            stunnedObject.SetActive(false);
        }
        if (behavior == 10) //Boss
        {
            randomSpeedIncrease = 0f;
        }

        // Non-bosses are scattered up to 2.5 units on x and z, and healthBonus applies only to
        // them.
        if (behavior != 10 ) //Not boss
        {
            float offsetAmount = 2.50f;
            float posOffsetX = UnityEngine.Random.Range(-offsetAmount, offsetAmount);
            float posOffsetZ = UnityEngine.Random.Range(-offsetAmount, offsetAmount);
            Vector3 posOffset_position = this.transform.position;
            posOffset_position.x += posOffsetX;
            posOffset_position.z += posOffsetZ;
            this.transform.position = posOffset_position; //Random offset so enemies don't all spawn on the same spot

            health *= (1 + healthBonus); //Bigger Hulks
        }
        else //Is boss
        {
            boss_phaseCount = enemyType.bossPhases.Length;
        }

        // Taken before the boss's per-player scaling, so for a boss it holds the base value.
        startingHealth = health; //Starting point
        // Everything after this point sets up the boss.
        if (behavior != 10) { return; }

        ///BOSS BEHAVIOR///
        global.hud_displayBossHealthbar(enemyType.name);
        //Scaling health is AFTER positional offset
        health += (enemyType.health * ((global.playerCount - 1) * 0.50f)); //+50% more per additional player

        //Scan for boss material
        boss_maxHealth = health;
        boss_material = enemyType.spriteMat[0];
        // The first boss attack comes after a quarter of the phase's normal delay.
        boss_remainingAttackDelay = (enemyType.bossPhases[0].attackDelay / 4f);
        boss_remainingShootDelay = enemyType.bossPhases[0].shootDelay;
        boss_remainingShots = enemyType.bossPhases[0].shotCount;

        // The array is sized from phase 0. boss_currentPhase is still 0 here, so both indexes
        // agree.
        boss_sideItemDelays = new float[enemyType.bossPhases[0].sideItemDelays.Length];
        for (int i = 0; i < enemyType.bossPhases[0].sideItemDelays.Length; i++)
        {
            boss_sideItemDelays[i] = enemyType.bossPhases[boss_currentPhase].sideItemDelays[i];
        }
        boss_intermissionTime = boss_intermissionTimeMax;
    }

    void Update()
    {
        // Chosen again every frame, so enemies switch to whichever living player is closest.
        target = nearestPlayer();
        distanceToTarget = Vector3.Distance(this.transform.position, target.transform.position);

        //Facing direction
        if (target.transform.position.x > this.transform.position.x) { spriteRendererActual.flipX = false; }
        else { spriteRendererActual.flipX = true; }

        //Ground rise
        if (risenFromGround)
        {
            Vector3 pos = this.transform.position;
            pos.y = 0.25f;
            this.transform.position = pos;
        }
        else { riseFromGround(); }
        // Runs before the behaviours, so health that a behaviour sets to zero this frame is
        // handled on the next frame, unless that behaviour calls deathCheck itself. Destroy is
        // deferred to the end of the frame, so the rest of Update still runs after a death.
        deathCheck();

        // The codes are distinct, so across both chains at most one routine runs per frame.
        if (behavior == 0 && risenFromGround) { behaviorMelee(); }
        else if (behavior == 1 && risenFromGround) { if (!blasterHitByBlaster) { behaviorBlaster(); } else { blasterGoesFlying(); } }

        if (behavior == 2 && risenFromGround) { behaviorDumdum(); }
        else if (behavior == 3 && risenFromGround) { behaviorCharger(); }
        else if (behavior == 4 && risenFromGround) { behaviorGunner(); }
        else if (behavior == 10 && risenFromGround) { behaviorBoss(); }

        if (!spriteOverride) { spriteUpdate(); }
        updateElemental();

        // After the rise the offset is zero and the sprite sits exactly spriteYOffset above the
        // body.
        Vector3 spritePosition = this.gameObject.transform.position;
        spritePosition.y += spriteYOffset - riseFromGround_maxYOffset;
        spriteRenderer.transform.position = spritePosition;
    }

    /// <summary>
    /// The 0.1 slack lets an agent that halts at its stopping distance, set to distanceBeforeAttack
    /// in Start, still count as in range.
    /// </summary>
    void behaviorMelee()
    {
        if (Vector3.Distance(this.transform.position, target.transform.position) > enemyType.distanceBeforeAttack + 0.1f)
        {
            chasePlayer();
        }
        else
        {
            meleeAttackPlayer();
        }
    }

    /// <summary>
    /// Chases until within attack range, then latches blasterTriggered and counts down to
    /// detonation every frame afterwards.
    /// </summary>
    void behaviorBlaster()
    {
        if (!blasterTriggered)
        {
            if (Vector3.Distance(this.transform.position, target.transform.position) > enemyType.distanceBeforeAttack + 0.1f)
            {
                chasePlayer();
            }
            else
            {
                blasterTriggered = true;
            }
        }
        else
        {
            blasterExplode();
        }
    }

    /// <summary>
    /// hitPlayer zeroes a dumdum's health and runs deathCheck, so the first in-range frame both
    /// hits and kills it.
    /// </summary>
    void behaviorDumdum()
    {
        if (Vector3.Distance(this.transform.position, target.transform.position) > enemyType.distanceBeforeAttack + 0.1f)
        {
            chasePlayer();
        }
        else
        {
            hitPlayer();
        }
    }

    /// <summary>
    /// Invoke finds the method by its name string, so each chargerState value must match a method
    /// name exactly; it goes through Unity's invoke scheduling rather than a direct call.
    /// </summary>
    void behaviorCharger()
    {
        Invoke(chargerState, 0);
    }

    /// <summary>
    /// Uses the same name-based dispatch as the charger, through gunnerState.
    /// </summary>
    void behaviorGunner()
    {

        Invoke(gunnerState, 0);
    }

    /// <summary>
    /// The order matters. The phase is updated first, since that may start an intermission.
    /// Touching players are pushed away even during an intermission. Side items spawn only while
    /// the attack loop plays, and the phase's action method, named by a string, runs last.
    /// </summary>
    void behaviorBoss()
    {
        global.hud_updateBossHealthbar(health / boss_maxHealth);
        bossGetPhase();
        boss_knockbackClosePlayers();

        if (boss_intermission) { bossIntermission(); return; }
        bossAnimation();
        if (boss_animationState == "Attack Loop") { BossSideItem(); }

        Invoke(enemyType.bossPhases[boss_currentPhase].action, 0);
    }

    /// <summary>
    /// Splits maximum health into equal bands, one per phase. With 1000 maximum health and 4 phases
    /// each band is 250, and 600 health means 400 damage, so 400 / 250 = 1 in integer division
    /// gives phase 1. Overkill is clamped to maximum health and the result is capped at the last
    /// phase.
    /// </summary>
    void bossGetPhase()
    {
        int lastPhase = boss_currentPhase;
        int percentPerPhase = Mathf.FloorToInt(boss_maxHealth / boss_phaseCount);
        int healthDamageDone = Mathf.FloorToInt(boss_maxHealth - health);
        if (healthDamageDone > boss_maxHealth) { healthDamageDone = Mathf.FloorToInt(boss_maxHealth); }
        boss_currentPhase = Mathf.Min(Mathf.FloorToInt(healthDamageDone / percentPerPhase), boss_phaseCount - 1);

        //Phase Upgrade
        if (lastPhase != boss_currentPhase && health > 0)
        {
            bossNewPhase();
        }
    }

    /// <summary>
    /// Turns the health bar white until the intermission ends and pushes away players within 2
    /// units. It then starts the intermission with the attack delay at zero, so the new phase
    /// attacks as soon as the intermission ends.
    /// </summary>
    void bossNewPhase() //New phase
    {
        Debug.Log("<color=purple>Boss Phase Updated</color>");

        //HUD & SOUND
        global.hud_updateBossHealthbarColor(new Color32(255, 255, 255, 255));
        // Pitch grows with the phase: 1.25 for phase 1, 2.5 for phase 2.
        float pitch = boss_currentPhase + (boss_currentPhase * 0.25f);

        State.AudioController.PlaySfxManualPitch(State.AudioController.clip_boss_new_phase, pitch);

        //KNOCKBACK
        foreach (script_playerController player in global.players)
        {
            if (player != null)
            {
                if (Vector3.Distance(player.gameObject.transform.position, this.transform.position) <= 2f)
                {
                    // If the phase's knockbackOnStart is 0, knockbackPlayer uses
                    // enemyType.knockback instead.
                    knockbackPlayer(player.playerID, enemyType.bossPhases[boss_currentPhase].knockbackOnStart);
                }
            }
        }

        //MISC.
        boss_intermissionTimeHealth = health;
        boss_intermission = true;

        boss_remainingAttackDelay = 0f;
        boss_remainingShootDelay = enemyType.bossPhases[boss_currentPhase].shootDelay;
        boss_remainingShots = enemyType.bossPhases[boss_currentPhase].shotCount;
        boss_sideItemDelays = new float[enemyType.bossPhases[boss_currentPhase].sideItemDelays.Length];
        for (int i = 0; i < enemyType.bossPhases[boss_currentPhase].sideItemDelays.Length; i++)
        {
            boss_sideItemDelays[i] = enemyType.bossPhases[boss_currentPhase].sideItemDelays[i];
        }
    }

    /// <summary>
    /// Writes the boss texture straight into boss_material. The frame counter resets when the state
    /// changes, and Winding and Attack Single leave the last texture in place.
    /// </summary>
    void bossAnimation()
    {
        if (boss_animationState != boss_animationStatePrevious)
        {
            boss_animationFrame = 0f;
        }
        if (boss_currentPhase < 0 || boss_currentPhase >= enemyType.bossPhases.Length)
        {
            boss_currentPhase = 0;
            return; //Boss has been killed
        }

        Texture textureFront = enemyType.bossPhases[boss_currentPhase].animation_front;
        Texture textureBack = enemyType.bossPhases[boss_currentPhase].animation_back;
        Texture[] textureAttackFront = enemyType.bossPhases[boss_currentPhase].animation_attack_front;
        Texture[] textureAttackSide = enemyType.bossPhases[boss_currentPhase].animation_attack_side;
        Texture[] textureAttackBack = enemyType.bossPhases[boss_currentPhase].animation_attack_back;
        if (boss_animationState == "Walking") //Walk
        {
            boss_material.mainTexture = textureFront;
        }
        else if (boss_animationState == "Winding") //Wind-up (Shoot Single)
        {

        }
        else if (boss_animationState == "Attack Single") //Attack-Single
        {

        }
        else if (boss_animationState == "Attack Loop") //Attack-Loop
        {
            int animationFrameInt = Mathf.FloorToInt(boss_animationFrame);
            // The wrap uses the front array's length, but the side and back arrays are read with
            // the same index, so they need at least as many frames.
            if (animationFrameInt >= textureAttackFront.Length)
            {
                boss_animationFrame = 0;
                animationFrameInt = 0; //Fixes index out of bounds
            }

            //Pick texture (side, front, or back)
            switch (getDirectionToTarget())
            {
                case 0: //Front
                    boss_material.mainTexture = textureAttackBack[animationFrameInt];
                    break;
                case 1: //Right
                    boss_material.mainTexture = textureAttackSide[animationFrameInt];
                    spriteRendererActual.flipX = true;
                    break;
                case 2: //Back
                    boss_material.mainTexture = textureAttackFront[animationFrameInt];
                    break;
                case 3: //Left
                    boss_material.mainTexture = textureAttackSide[animationFrameInt];
                    spriteRendererActual.flipX = false;
                    break;
            }
        }

        boss_animationFrame += Time.deltaTime * boss_animationSpeed;
        boss_animationStatePrevious = boss_animationState;
    }

    /// <summary>
    /// Holds the boss still and shows the phase's down texture for boss_intermissionTimeMax
    /// seconds. It then clears the flag and gives the health bar the phase's colour.
    /// </summary>
    void bossIntermission()
    {
        spriteAnimator.SetBool("standing", true);
        agent.speed = 0f;
        health = boss_intermissionTimeHealth;
        boss_material.mainTexture = enemyType.bossPhases[boss_currentPhase].animation_down;

        if (boss_intermissionTime > 0)
        {
            boss_intermissionTime -= Time.deltaTime;
        }
        else
        {
            boss_intermissionTime = boss_intermissionTimeMax;
            boss_intermission = false;
            global.hud_updateBossHealthbarColor(enemyType.bossPhases[boss_currentPhase].healthbar_color);
        }
    }

    /// <summary>
    /// Runs every boss frame, so a player within 0.5 units is pushed with strength 2 on each frame
    /// of contact.
    /// </summary>
    void boss_knockbackClosePlayers()
    {
        foreach (script_playerController player in global.players)
        {
            if (player != null)
            {
                if (Vector3.Distance(player.gameObject.transform.position, this.transform.position) <= 0.5f)
                {
                    knockbackPlayer(player.playerID, 2f);
                }
            }
        }
    }

    /// <summary>
    /// Repaths every frame without the chasePlayer throttle. Once the delay runs out the boss fires
    /// only with line of sight; otherwise it tries again on each later frame.
    /// </summary>
    void BossSingleShot()
    {
        boss_walkToPlayer();

        if (boss_remainingAttackDelay > 0)
        {
            boss_remainingAttackDelay -= Time.deltaTime;
        }
        else //Shoot
        {
            if (isTargetInSight()) 
            {
                boss_shootProjectile();
                boss_remainingAttackDelay = enemyType.bossPhases[boss_currentPhase].attackDelay;
            }
        }
    }

    /// <summary>
    /// Walks until the attack delay runs out, then stands and fires shotCount shots spaced
    /// shootDelay apart, before refilling all three counters. With 3 shots and 0.2 seconds spacing,
    /// the shots come about 0.2, 0.4 and 0.6 seconds after it stops.
    /// </summary>
    void BossRapidFire()
    {
        if (boss_remainingAttackDelay > 0)
        {
            boss_walkToPlayer();
            boss_remainingAttackDelay -= Time.deltaTime;
        }
        else
        {
            agent.speed = 0f;
            spriteAnimator.SetBool("standing", true);
            boss_animationState = "Attack Loop"; 

            if (boss_remainingShots > 0)
            {
                if (boss_remainingShootDelay > 0)
                {
                    boss_remainingShootDelay -= Time.deltaTime;
                }
                else 
                { 
                    boss_shootProjectile();
                    boss_remainingShootDelay = enemyType.bossPhases[boss_currentPhase].shootDelay; 
                    boss_remainingShots -= 1;
                }
            }
            else
            {
                boss_remainingAttackDelay = enemyType.bossPhases[boss_currentPhase].attackDelay;
                boss_remainingShootDelay = enemyType.bossPhases[boss_currentPhase].shootDelay;
                boss_remainingShots = enemyType.bossPhases[boss_currentPhase].shotCount;
            }
        }
    }

    /// <summary>
    /// The loop is bounded by sideItems, but sideItemDelays is indexed with the same i, so it needs
    /// at least as many entries. The timers only tick during the attack loop.
    /// </summary>
    void BossSideItem()
    {
        for (int i = 0; i < enemyType.bossPhases[boss_currentPhase].sideItems.Length; i++)
        {
            boss_sideItemDelays[i] -= Time.deltaTime;
            if (boss_sideItemDelays[i] <= 0) 
            {
                Instantiate(enemyType.bossPhases[boss_currentPhase].sideItems[i], this.transform.position, this.transform.rotation);
                boss_sideItemDelays[i] = enemyType.bossPhases[boss_currentPhase].sideItemDelays[i];
            }
        }
    }

    /// <summary>
    /// The boss stops only when it both sees its target and is within the phase's attackDistance;
    /// otherwise it keeps moving toward the target.
    /// </summary>
    void boss_getTargetInSight()
    {
        bool inSight = isTargetInSight();
        bool inDistance = Vector3.Distance(target.transform.position, this.transform.position) <= enemyType.bossPhases[boss_currentPhase].attackDistance;

        boss_animationState = "Walking";
        spriteAnimator.SetBool("standing", false);

        if (!inSight || !inDistance) { ResetGoal(); } //If can't see/is too close to the player, continue moving
        else //Can see target
        {
            agent.speed = 0;
            spriteAnimator.SetBool("standing", true);
        }
    }

    /// <summary>
    /// Sets the walking state and repaths every time it is called.
    /// </summary>
    void boss_walkToPlayer()
    {
        boss_animationState = "Walking";
        spriteAnimator.SetBool("standing", false);
        ResetGoal();
    }

    void boss_windUp()
    {
        //Animation overwrite
    }

    /// <summary>
    /// A null phase item means the phase weapon is used, with its bullet prefab, spread and bullet
    /// count. A custom item keeps spread 0 and a single bullet and gets no bullet data.
    /// </summary>
    void boss_shootProjectile()
    {
        BossPhase currentPhase = enemyType.bossPhases[boss_currentPhase];
        WeaponType currentWeapon = enemyType.bossPhases[boss_currentPhase].weapon;
        bool isWeapon = (enemyType.bossPhases[boss_currentPhase].item == null);
        GameObject finalPrefab;
        float finalOffset = 0f;
        int bulletsPerShot = 1;
        bool sweepToggle = currentPhase.sweeping;

        if (!isWeapon) //Use special custom bullet item
        {
            finalPrefab = currentPhase.item;
        }
        else //Use weapon prefab
        {
            finalPrefab = currentWeapon.bulletType.bulletObject;

            finalOffset = currentWeapon.accuracyOffset;

            bulletsPerShot = currentWeapon.bulletsPerShot;
        }

        for (int i = 0; i < bulletsPerShot; i ++)
        {
            // A random yaw within ±accuracyOffset: an offset of 10 gives each bullet its own angle
            // between -10 and 10 degrees. Sweeping replaces this with sin(time × sweepingRate) ×
            // offset, which is the same for every bullet in one volley.
            float offsetWithinVariable = UnityEngine.Random.Range(-finalOffset, finalOffset);
            if (sweepToggle)
            {
                offsetWithinVariable = Mathf.Sin(Time.timeSinceLevelLoad * currentPhase.sweepingRate) * finalOffset;
            }
            Quaternion finalRotation = Quaternion.LookRotation(target.transform.position - this.transform.position, Vector3.up) * Quaternion.Euler(new Vector3(0, offsetWithinVariable, 0));
            GameObject bulletObject = Instantiate(finalPrefab, this.transform.position, finalRotation);

            if (!isWeapon) { continue; }

            //Apply custom bullet data
            script_bullet bulletObjectScript = bulletObject.GetComponent<script_bullet>();
            bulletObjectScript.damage = currentWeapon.damage;
            bulletObjectScript.timeAlive = currentWeapon.bulletTimeAlive;
            bulletObjectScript.bulletSpeed = currentWeapon.bulletSpeed;
            bulletObjectScript.knockbackAmount = currentWeapon.knockbackAmount;
            bulletObjectScript.knockbackDirection = Vector3.zero;
            bulletObjectScript.weaponType = currentWeapon;
            bulletObjectScript.bulletType = currentWeapon.bulletType;
            bulletObjectScript.positionOfPlayerWhoShotMe = this.transform.position;
            bulletObjectScript.idOfPlayerWhoShotMe = 5;
            bulletObjectScript.weaponUpgrades_ricochet = currentWeapon.ricochetTimesBeforeDestroy;
        }

        // One sound per volley, whatever the number of bullets.
        State.AudioController.PlaySfx(currentPhase.shootSound, true);
    }

    /// <summary>
    /// Each tag is checked on its own, and a collider has one tag, so at most one of these branches
    /// applies to a given hit.
    /// </summary>
    void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.tag == "Wall" || other.gameObject.tag == "Player") //Tag where it adds 1 damage if an explosion hits it
        {
            // Only a flying blaster dies from touching a Wall or Player.
            if (blasterHitByBlaster) { health = 0; }
        }

        if (other.gameObject.tag == "Player Explosion") //Player Explosion
        {
            int playerWho = other.gameObject.GetComponent<script_explosionDamageEnemy>().idOfPlayerWhoShotMe;
            float damageAmount = other.gameObject.GetComponent<script_explosionDamageEnemy>().damage;
            // Only the stats record is clamped, to between 0 and current health, and ids above 4
            // are not recorded. recieveDamage still gets the full amount: with 30 health and a
            // 50-damage blast, 30 is recorded and health drops to -20 or lower.
            if (damageAmount > health) { damageAmount = health; }
            if (damageAmount < 0) { damageAmount = 0; }
            if (playerWho <= 4) { global.track_damageDealt[playerWho] += damageAmount; }
            recieveDamage(other.gameObject.GetComponent<script_explosionDamageEnemy>().damage);
            lastShotExplosive = true;
            // A charger caught by a player explosion mid-charge is stunned where it stands.
            if (enemyType.behavior == 3 && chargerState == "chargerCharge") //Charger stun
            {
                chargerStunTime = enemyType.charger_stunTime;
                chargerStuckPosition = this.transform.position;
                chargerState = "chargerStun";
            }
        }

        if (other.gameObject.tag == "Enemy Explosion") //Killed by explosion
        {
            // Blasters are sent flying instead of taking damage.
            if (behavior == 1) { blasterHitByBlaster = true; }
            else
            {
                recieveDamage(other.gameObject.GetComponent<script_explosionDamageEnemy>().damage);
                lastShotExplosive = true;
            }
        }

        // Only a ramrod that has not hit the ground kills, and it does so outright with a blood
        // splatter.
        if (other.gameObject.tag == "Ramrod" && other.gameObject.GetComponent<script_ramrod>().hitGround == false)
        {
            Instantiate(bloodSplatter, this.transform.position, this.transform.rotation);
            health = 0;
        }
    }

    /// <summary>
    /// Scales by acid first, then by each cosmetic: 10 damage with 0.2 acid, a haircut and a
    /// makeover gives 10 × 1.2 × 1.5 × 1.5 = 27. Flash and sound are handled by callers such as
    /// hitByBullet.
    /// </summary>
    void recieveDamage(float amount)
    {
        float finalDamageDone = amount * (1 + percentWeakened_onAcid);
        if (hasHaircut) { finalDamageDone *= 1.5f; };
        if (hasMakeover) { finalDamageDone *= 1.5f; };

        health -= finalDamageDone;
    }

    /// <summary>
    /// Repaths at most once per chaseInvokeTimeMax seconds. While the agent is disabled the timer
    /// stays at zero, so a repath is tried on every frame.
    /// </summary>
    void chasePlayer()
    {
        if (chaseInvokeTime <= 0f)
        {
            if (agent.enabled == true)
            {
                ResetGoal();
                chaseInvokeTime = chaseInvokeTimeMax;
            }
        }
        else
        {
            chaseInvokeTime -= Time.deltaTime;
        }
    }

    /// <summary>
    /// The first hit comes after a third of the interval and later hits after the full interval.
    /// </summary>
    void meleeAttackPlayer()
    {
        if (attackSpeed <= 0)
        {
            hitPlayer();
            attackSpeed = enemyType.attackSpeed;
        }
        else
        {
            attackSpeed -= Time.deltaTime;
        }
    }

    /// <summary>
    /// Hits the current target, read through its child player controller. Unlike hitPlayerID it
    /// does not set the player's hitTime.
    /// </summary>
    void hitPlayer()
    {
        int targetID = target.GetComponentInChildren<script_playerController>().playerID;

        //Player effects
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit, false);
        global.addCameraShake(enemyType.cameraShakeWhenHit);

        //Apply damage
        global.playerInfo[targetID].health -= enemyType.damage;
        global.flawlessRound = false;

        //Apply knockback
        knockbackPlayer(targetID);

        //Behavior effects
        if (behavior == 2) { health = 0; deathCheck(); } //Dumdum
    }

    /// <summary>
    /// Works by player index; the blaster blast and the charger use it. Besides damage and
    /// knockback it sets the player's hitTime to the global maximum.
    /// </summary>
    void hitPlayerID(int playerID)
    {
        //Player effects
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit, false);
        global.addCameraShake(enemyType.cameraShakeWhenHit);
        global.players[playerID].hitTime = global.player_hitTimeMax;

        //Apply damage
        global.playerInfo[playerID].health -= enemyType.damage;
        global.flawlessRound = false;

        //Apply knockback
        knockbackPlayer(playerID);

        //Behavior effects
        if (behavior == 2) { health = 0; deathCheck(); } //Dumdum
    }

    /// <summary>
    /// Speed is recalculated on every repath, so ice and the random bonus take effect at the next
    /// one: base 4, 0.3 slow and a 0.1 bonus give 4 × 0.7 × 1.1 = 3.08.
    /// </summary>
    void ResetGoal()
    {
        goalPosition = target.transform.position; //Reset goal position
        agent.SetDestination(goalPosition);
        agent.speed = enemyType.speed * (1 - percentSlowed_onIce);
        agent.speed *= (1f + randomSpeedIncrease);
    }

    void deathCheck()
    {
        // Health of exactly zero counts as death. Cash and experience are granted before any
        // branch, so they are given even when skipDeathObject is set.
        if (health <= 0)
        {
            ////SPAWN ITEMS////
            //Cash
            if (spawnsCash)
            {
                for (int i = 0; i < enemyType.cashNumberToSpawn; i++)
                {
                    Instantiate(cashObject, this.transform.position, this.transform.rotation);
                }
            }

            //Experience
            global.leveling_experiencePool += enemyType.experience;


            //BOSS/BEHAVIOR 10
            if (behavior == 10)
            {
                global.hud_closeBossHealthbar();

                // The boss skips the death object entirely, and skipDeathObject only holds back
                // the unlocks.
                Destroy(parent);
                if (skipDeathObject) { return; }
                global.UnlockMaps();
                global.UnlockHero();

                return;
            }

            //BLASTER/BEHAVIOR 1
            if (behavior == 1)
            {
                GameObject explosionObject = enemyType.blaster_explosionObject;
                // A blaster that was sent flying uses the global explosion prefab instead of its
                // own.
                if (blasterHitByBlaster) { explosionObject = global.explosionObject; }
                GameObject blasterExplosion = Instantiate(explosionObject, gameObject.transform.position, gameObject.transform.rotation);
                blasterExplosion.GetComponent<script_explosion>().damage = enemyType.damage;

                //Damage nearby players
                for (int i = 0; i < global.playerCount; i++)
                {
                    // Only players flagged alive and within blaster_hitRange are hit, and this
                    // happens before the skipDeathObject check.
                    if (global.playerInfo[i].alive == true && Vector3.Distance(this.transform.position, global.players[i].transform.position) <= enemyType.blaster_hitRange)
                    {
                        hitPlayerID(i);
                    }
                }

                //Death object
                float finalDeathForce = 300f;
                float finalDeathRadius = 100f;
                Vector3 finalDeathPosition = this.gameObject.transform.position;
                finalDeathPosition.y -= 1f;
                if (skipDeathObject) { Destroy(parent); return; }
                GameObject spawnedDeathObject = Instantiate(enemyType.deathObject[chosenVarient], this.transform.position, this.transform.rotation);
                script_deathObject deathObject_script = spawnedDeathObject.GetComponent<script_deathObject>();
                deathObject_script.force = finalDeathForce;
                deathObject_script.explosionPosition = finalDeathPosition;
                deathObject_script.explosionRadius = finalDeathRadius;
                deathObject_script.exploded = true;
            }
            else //NO BLASTER
            {
                //Death
                float finalDeathForce = ((-health) + 1) * 40;
                if (finalDeathForce >= 700) { finalDeathForce = 700; }

                // The radius is twice the distance to the last shot, so a shot from 3 units away
                // gives 6.
                float finalDeathRadius = Vector3.Distance(this.gameObject.transform.position, lastShotPosition) * 2f;

                if (skipDeathObject) { Destroy(parent); return; }
                GameObject spawnedDeathObject = Instantiate(enemyType.deathObject[chosenVarient], this.transform.position, this.transform.rotation);
                spawnedDeathObject.GetComponent<script_deathObject>().force = finalDeathForce;
                spawnedDeathObject.GetComponent<script_deathObject>().explosionPosition = lastShotPosition;
                spawnedDeathObject.GetComponent<script_deathObject>().explosionRadius = finalDeathRadius;
                if (lastShotExplosive) { spawnedDeathObject.GetComponent<script_deathObject>().exploded = true; }
            }

            Destroy(parent);
        }
    }

    /// <summary>
    /// Resets the material every frame: the hit material while the flash lasts, otherwise the
    /// chosen skin.
    /// </summary>
    void spriteUpdate()
    {
        if (whiteFlashTime > 0)
        {
            spriteRendererActual.material = enemyType.hitSpriteMat;
            whiteFlashTime -= Time.deltaTime;
        }
        else
        {
            whiteFlashTime = 0;
            spriteRendererActual.material = enemyType.spriteMat[chosenVarient];
        }
    }

    void audioPlayHit()
    {
        State.AudioController.PlayHitSound(enemyType.hitSoundType);
    }

    /// <summary>
    /// Flashes while the fuse runs. Floor(time × 10) switches parity every 0.1 seconds: 0.45 gives
    /// 4 (even, white) and 0.35 gives 3 (normal). When the fuse ends, health drops to zero and
    /// spawnsCash is cleared.
    /// </summary>
    void blasterExplode()
    {
        spriteAnimator.SetBool("blasterTriggered", true);
        spriteOverride = false;
        if (blasterExplodeTime > 0f)
        {
            blasterExplodeTime -= Time.deltaTime;

            //Flasher
            float tenthsLeft = Mathf.Floor(blasterExplodeTime * 10f);
            if (tenthsLeft % 2 == 0) { whiteFlashTime = 1f; }
            else { whiteFlashTime = 0f; }
        }
        else
        {
            health = 0; //Explode blaster
            spawnsCash = false;
        }
    }

    /// <summary>
    /// Moves along knockbackedDirection at 10 units a second, so about 12.5 units in 1.25 seconds
    /// straight. It dies early when one of four local-axis raycasts hits something other than an
    /// enemy or enemy explosion within 0.35 units.
    /// </summary>
    void blasterGoesFlying()
    {
        this.gameObject.transform.position += knockbackedDirection * blasterFlySpeed * Time.deltaTime;
        spriteAnimator.SetBool("blasterFlying", true);

        //Edge Detection//
        float edgeDetectionRange = 0.35f;

        Ray ray_left = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.left));
        Ray ray_right = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.right));
        Ray ray_forward = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.forward));
        Ray ray_back = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.back));

        bool ray_left_isHit = Physics.Raycast(ray_left, out RaycastHit ray_left_hit);
        bool ray_right_isHit = Physics.Raycast(ray_right, out RaycastHit ray_right_hit);
        bool ray_forward_isHit = Physics.Raycast(ray_forward, out RaycastHit ray_forward_hit);
        bool ray_back_isHit = Physics.Raycast(ray_back, out RaycastHit ray_back_hit);

        bool touchingEdge = false;
        string whatEdgeTouched = "";
        // If several rays are within range, the last one checked, in the order left, right,
        // forward, back, supplies the tag.
        if (ray_left_isHit) { if (ray_left_hit.distance <= edgeDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_left_hit.collider.tag; } }
        if (ray_right_isHit) { if (ray_right_hit.distance <= edgeDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_right_hit.collider.tag; } }
        if (ray_forward_isHit) { if (ray_forward_hit.distance <= edgeDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_forward_hit.collider.tag; } }
        if (ray_back_isHit) { if (ray_back_hit.distance <= edgeDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_back_hit.collider.tag; } }

        if (touchingEdge)
        {
            if (whatEdgeTouched != "Enemy" && whatEdgeTouched != "Enemy Explosion") { health = 0; }
        }
        //End Edge Detection

        blasterFlyTime -= Time.deltaTime;
        if (blasterFlyTime <= 0) { health = 0; }
    }

    /// <summary>
    /// Stun and charge times are refilled on every walking frame, so each charge starts with full
    /// values. Sight counts only when the first collider along the ray to the target is tagged
    /// Player Rigidbody.
    /// </summary>
    void chargerWalkToPlayer()
    {
        chasePlayer();
        spriteAnimator.speed = 1;

        chargerStunTime = enemyType.charger_stunTime;
        chargerChargeTime = enemyType.charger_maxChargeTime;

        bool sawPlayer = false;
        Ray ray = new Ray(this.transform.position, target.transform.position - this.transform.position);
        if (Physics.Raycast(ray, out RaycastHit hit)) 
        {
            if (hit.collider.tag == "Player Rigidbody") 
            {
                sawPlayer = true; 
            }
        }
        chargerCooldownTime -= Time.deltaTime;

        if (sawPlayer && chargerCooldownTime <= 0)
        {
            // The charge direction is fixed here, toward where the player was, and does not follow
            // them during the charge.
            chargerChargingPosition = hit.collider.transform.position;
            chargerChargingDirection = (chargerChargingPosition - this.transform.position).normalized;
            chargerHitList = new bool[global.playerCount];
            chargerState = "chargerCharge";
        }
    }

    /// <summary>
    /// Moves in a straight line, slowed by ice, until charge time runs out. Side rays stop the
    /// charge at 0.5 units and forward and back rays at 0.2 units, but only for Wall, Collision
    /// Mesh or Player Explosion tags. A stun found later in the same frame replaces the return to
    /// walking.
    /// </summary>
    void chargerCharge()
    {
        spriteAnimator.speed = 1.5f;
        chargerChargeTime -= Time.deltaTime;
        float speed = enemyType.charger_chargeSpeed * (1 - percentSlowed_onIce);
        this.transform.position += chargerChargingDirection * speed * Time.deltaTime;
         
        chargerCooldownTime = enemyType.charger_chargeCooldownTime;

        if (chargerChargeTime <= 0) { chargerState = "chargerWalkToPlayer"; }

        //Edge Detection//
        float wallDetectionRange = 0.5f;
        float enemyDetectionRange = 0.2f;

        Ray ray_left = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.left));
        Ray ray_right = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.right));
        Ray ray_forward = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.forward));
        Ray ray_back = new Ray(this.transform.position, this.transform.TransformDirection(Vector3.back));

        bool ray_left_isHit = Physics.Raycast(ray_left, out RaycastHit ray_left_hit);
        bool ray_right_isHit = Physics.Raycast(ray_right, out RaycastHit ray_right_hit);
        bool ray_forward_isHit = Physics.Raycast(ray_forward, out RaycastHit ray_forward_hit);
        bool ray_back_isHit = Physics.Raycast(ray_back, out RaycastHit ray_back_hit);

        bool touchingEdge = false;
        string whatEdgeTouched = "";
        if (ray_left_isHit) { if (ray_left_hit.distance <= wallDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_left_hit.collider.tag; } }
        if (ray_right_isHit) { if (ray_right_hit.distance <= wallDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_right_hit.collider.tag; } }
        if (ray_forward_isHit) { if (ray_forward_hit.distance <= enemyDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_forward_hit.collider.tag; } }
        if (ray_back_isHit) { if (ray_back_hit.distance <= enemyDetectionRange) { touchingEdge = true; whatEdgeTouched = ray_back_hit.collider.tag; } }

        if (touchingEdge)
        {
            if (whatEdgeTouched == "Wall" || whatEdgeTouched == "Collision Mesh" || whatEdgeTouched == "Player Explosion")
            {
                chargerStunTime = enemyType.charger_stunTime;
                chargerStuckPosition = this.transform.position;
                chargerState = "chargerStun";
            }
        }
        //End Edge Detection

        //Player hit detection
        for (int i = 0; i < global.playerCount; i++)
        {
            if (global.playerInfo[i].alive)
            {
                if (!chargerHitList[i])
                {
                    if (Vector3.Distance(this.transform.position, global.players[i].transform.position) < 0.5f)
                    {
                        chargerHitList[i] = true;
                        hitPlayerID(i);
                    }
                }
            }
        }
    }

    /// <summary>
    /// Pins the charger in place, freezes its animation and shows the stunned marker until
    /// chargerStunTime runs out.
    /// </summary>
    void chargerStun()
    {
        stunnedObject.SetActive(true);
        spriteAnimator.speed = 0f;
        this.transform.position = chargerStuckPosition;
        chargerStunTime -= Time.deltaTime;

        if (chargerStunTime <= 0) { stunnedObject.SetActive(false); chargerState = "chargerWalkToPlayer"; }
    }
    
    /// <summary>
    /// Switches to aiming once the target is in line of sight and within gunner_range, using the
    /// distance Update measured this frame.
    /// </summary>
    void gunnerWalkToPlayer()
    {
        chasePlayer();
        spriteAnimator.speed = 1;

        bool sawPlayer = false;
        Ray ray = new Ray(this.transform.position, target.transform.position - this.transform.position);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.tag == "Player Rigidbody")
            {
                sawPlayer = true;
            }
        }

        bool inRange = distanceToTarget <= enemyType.gunner_range;

        if (sawPlayer && inRange)
        {
            gunnerState = "gunnerAim";
        }
    }

    /// <summary>
    /// Stands still with its animation frozen. Losing sight or range sends it back to walking
    /// without resetting gunnerAimTime, so aiming progress is kept.
    /// </summary>
    void gunnerAim()
    {
        spriteAnimator.speed = 0f;
        agent.speed = 0f;
        bool sawPlayer = false;
        Ray ray = new Ray(this.transform.position, target.transform.position - this.transform.position);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.tag == "Player Rigidbody")
            {
                sawPlayer = true;
            }
        }

        bool inRange = distanceToTarget <= enemyType.gunner_range;

        if (!sawPlayer || !inRange)
        {
            gunnerState = "gunnerWalkToPlayer"; //Didn't see or in range but saw the player.
        }
        else
        {
            gunnerAimTime -= Time.deltaTime;
            if (gunnerAimTime <= 0)
            {
                gunnerState = "gunnerShoot";
            }
        }
    }

    /// <summary>
    /// Fires one bullet straight at the target with no spread, refills the aim timer and returns to
    /// aiming. A visible target is therefore shot every gunnerAimTimeMax seconds.
    /// </summary>
    void gunnerShoot()
    {
        agent.speed = 0f;
        gunnerAimTime = gunnerAimTimeMax;
        Quaternion rotation = Quaternion.LookRotation(target.transform.position - this.transform.position, Vector3.up);
        GameObject bulletObject = Instantiate(enemyType.gunner_weaponEquipped.bulletType.bulletObject, this.transform.position, rotation);
        script_bullet bulletObjectScript = bulletObject.GetComponent<script_bullet>();
        bulletObjectScript.damage = enemyType.damage;
        bulletObjectScript.timeAlive = 3f;
        bulletObjectScript.bulletSpeed = enemyType.gunner_bulletSpeed;
        bulletObjectScript.knockbackAmount = 0f;
        bulletObjectScript.knockbackDirection = Vector3.zero;
        bulletObjectScript.weaponType = enemyType.gunner_weaponEquipped;
        bulletObjectScript.bulletType = enemyType.gunner_weaponEquipped.bulletType;
        bulletObjectScript.positionOfPlayerWhoShotMe = this.transform.position;
        bulletObjectScript.idOfPlayerWhoShotMe = 5;
        bulletObjectScript.weaponUpgrades_ricochet = 0;

        gunnerState = "gunnerAim";
    }

    /// <summary>
    /// Replaces the direction but adds to the amount. The direction also steers a flying blaster.
    /// </summary>
    public void addKnockback(Vector3 direction, float amount)
    {
        knockbackedDirection = direction;
        knockbackedAmount += amount;
    }

    /// <summary>
    /// The first loop takes the lowest-index living player as a baseline and the second replaces it
    /// only with a strictly closer one, so ties go to the lower index. With player 0 dead, player 1
    /// at 5 units and player 2 at 3, player 2 is returned. With no living player the Globals object
    /// is returned, so callers never get null.
    /// </summary>
    GameObject nearestPlayer()
    {
        GameObject player = null;
        float distance = 0f;
        int firstAliveIndex = 0;

        for (int i = 0; i < global.playerCount; i++)
        {
            if (global.playerInfo[i].alive)
            {
                player = global.players[i].gameObject;
                distance = Vector3.Distance(this.transform.position, global.players[i].transform.position);
                firstAliveIndex = i;
                break;
            }
        }

        for (int i = firstAliveIndex + 1; i < global.playerCount; i++)
        {
            if (global.playerInfo[i].alive)
            {
                float distanceChecking = Vector3.Distance(this.transform.position, global.players[i].transform.position);
                if (distanceChecking < distance)
                {
                    distance = distanceChecking;
                    player = global.players[i].gameObject;
                }
            }
        }

        if (player != null) { return player; }
        else { return global.gameObject; }
    }

    /// <summary>
    /// A knockback of 0 means use enemyType.knockback, so a true zero cannot be asked for. The
    /// amount adds to the player's knockback, and the direction is replaced with the unit vector
    /// from this enemy to the player.
    /// </summary>
    void knockbackPlayer(int playerID, float knockback = 0f)
    {
        float finalKnockback = 0;

        //Default
        if (knockback == 0f)
        {
            finalKnockback = enemyType.knockback;
        }
        else //Custom Value
        {
            finalKnockback = knockback;
        }

        Vector3 pushDirection = (global.players[playerID].transform.position - this.transform.position).normalized;
        global.playerInfo[playerID].knockback += finalKnockback;
        global.playerInfo[playerID].knockback_direction = pushDirection;
    }

    public void dropBloodSplatter()
    {
        Instantiate(bloodSplatter, this.transform.position, this.transform.rotation);
    }

    /// <summary>
    /// Casts an unlimited ray toward the target and succeeds only when the first collider it hits
    /// is tagged Player Rigidbody.
    /// </summary>
    bool isTargetInSight()
    {
        bool sawPlayer = false;
        Ray ray = new Ray(this.transform.position, target.transform.position - this.transform.position);
        if (Physics.Raycast(ray, out RaycastHit hit))
        {
            if (hit.collider.tag == "Player Rigidbody")
            {
                sawPlayer = true;
            }
        }
        return sawPlayer;
    }

    float getAngleToTarget()
    {
        // Resets this object's rotation as a side effect, so forward is world +Z and the result is
        // the angle, from 0 to 180, between +Z and the target.
        this.transform.rotation = Quaternion.identity;

        Transform me = this.transform;
        float angle = Vector3.Angle(target.transform.position - me.position, me.forward);
        return angle;
    }

    /// <summary>
    /// Under 45 degrees gives 0, over 135 gives 2, and otherwise x decides between 1 and 3. A
    /// target straight along +Z gives 0, and one along -X is 90 degrees with a smaller x, giving 1.
    /// Equal x in the middle band leaves 0.
    /// </summary>
    int getDirectionToTarget()
    {
        float angle = getAngleToTarget();
        int direction = 0;
        if (angle < 45) { direction = 0; } //Back
        else if (angle > 135) { direction = 2; } //Front
        else if (target.transform.position.x < this.transform.position.x) { direction = 1; } //Right
        else if (target.transform.position.x > this.transform.position.x) { direction = 3; } //Left


        return direction;
    }
    
    /// <summary>
    /// Keeps each effect's visual in step with its flag first, then counts the timers down. Fire
    /// deals damage_onFire per second through recieveDamage, including on the frame it expires: 5
    /// per second for 2 seconds is about 10 before multipliers.
    /// </summary>
    void updateElemental()
    {
        if (onFire && !particle_onFire.enabled) { activate_onFire(); }
        if (!onFire && particle_onFire.enabled) { deactivate_onFire(); }

        if (onIce && !particle_onIce.enabled) { activate_onIce(); }
        if (!onIce && particle_onIce.enabled) { deactivate_onIce(); }

        if (onAcid && !particle_onAcid.enabled) { activate_onAcid(); }
        if (!onAcid && particle_onAcid.enabled) { deactivate_onAcid(); }

        //Ice//
        if (onIce)
        {
            if (time_onIce > 0)
            {
                time_onIce -= Time.deltaTime;
            }
            else
            {
                // The slow value itself is cleared next frame, when the visual is turned off in
                // deactivate_onIce.
                onIce = false;
            }
        }
        if (onAcid)
        {
            if (time_onAcid > 0)
            {
                time_onAcid -= Time.deltaTime;
            }
            else
            {
                onAcid = false;
            }
        }
        if (onFire)
        {
            if (time_onFire > 0)
            {
                time_onFire -= Time.deltaTime;
            }
            else
            {
                onFire = false;
            }
            recieveDamage(damage_onFire * Time.deltaTime);
        }
    }

    void activate_onFire()
    {
        particle_onFire.enabled = true;
    }

    void deactivate_onFire()
    {
        particle_onFire.enabled = false;
        onFire = false;
    }

    void activate_onIce()
    {
        particle_onIce.enabled = true;
    }

    /// <summary>
    /// Besides hiding the effect, clearing the slow here restores full speed at the next repath.
    /// </summary>
    void deactivate_onIce()
    {
        particle_onIce.enabled = false;
        onIce = false;
        percentSlowed_onIce = 0f;
    }

    void activate_onAcid()
    {
        particle_onAcid.enabled = true;
    }

    /// <summary>
    /// Clearing the weakening here returns recieveDamage to its base multiplier for acid.
    /// </summary>
    void deactivate_onAcid()
    {
      particle_onAcid.enabled = false;
      onAcid = false;
      percentWeakened_onAcid = 0f;
    }

    /// <summary>
    /// Permanent: nothing in the class clears hasMakeover, and each cosmetic multiplies damage by
    /// 1.5.
    /// </summary>
    public void getMakeover()
    {
        sprite_makeoverLips.SetActive(true);
        hasMakeover = true;
    }

    public void getHaircut()
    {
        sprite_haircut.SetActive(true);
        hasHaircut = true;
    }

    void applyKnockback()
    {

    }

    /// <summary>
    /// Plays the hit sound, applies damage with its multipliers, and starts a 0.1-second white
    /// flash.
    /// </summary>
    public void hitByBullet(float DamageDone) //If the object takes damage
    {
        audioPlayHit();
        recieveDamage(DamageDone);
        whiteFlashTime = whiteFlashTimeMax;
    }

    /// <summary>
    /// Shrinks the offset each frame until it reaches zero, then marks the enemy risen. This lets
    /// behaviours run and locks the body's height in Update.
    /// </summary>
    void riseFromGround()
    {
        riseFromGround_maxYOffset -= Time.deltaTime * riseFromGround_speed;
        if (riseFromGround_maxYOffset <= 0f)
        {
            riseFromGround_maxYOffset = 0f;
            risenFromGround = true;
        }
    }

    void OnDrawGizmos()
    {
        
    }
}
