/*
 * Drives a fired projectile from spawn to destruction in one of two modes chosen by its weapon
 * type. Start copies tuning values from weaponType and bulletType, randomises speed and lifetime,
 * and schedules destroySelf. Update then either moves the bullet with a forward raycast each frame
 * (Projectile) or fades a lightning bolt that Electric built once at spawn. Hits on objects tagged
 * Enemy, Player Rigidbody, Ramrod and Wall apply damage, status effects, knockback or ricochet.
 * destroySelf ends a bullet object: it disables the component, spawns any dropped object or
 * explosion, then destroys the GameObject, while damage statistics and player health live on the
 * shared Globals object found in Awake.
 */
using System.Collections.Generic;
using UnityEngine;

#nullable disable
public class script_bullet : MonoBehaviour
{
    /// <summary>
    /// Instance IDs of enemy colliders already damaged, grown by one slot per pass-through hit so a
    /// piercing bullet does not damage the same enemy twice; it starts with a single zero entry.
    /// </summary>
    private int[] enemiesHitIDList = new int[1];
    /// <summary>
    /// Materials of the first two child SpriteRenderers, captured in Electric and faded every frame
    /// by ElectricUpdate.
    /// </summary>
    private Material[] electric_material = new Material[2];
    /// <summary>
    /// Shared game state; stays null when no object named Globals exists at Awake.
    /// </summary>
    private Globals global;
    [HideInInspector]
    public WeaponType weaponType;
    [HideInInspector]
    public BulletType bulletType;
    [HideInInspector]
    public float timeAlive;
    [HideInInspector]
    public float bulletSpeed;
    [HideInInspector]
    public float accuracyOffset;
    [HideInInspector]
    public float knockbackAmount;
    [HideInInspector]
    public Vector3 knockbackDirection;
    [HideInInspector]
    public Vector3 positionOfPlayerWhoShotMe;
    /// <summary>
    /// Index into the per-player arrays on Globals; the value 5 skips per-player damage tracking
    /// and the ammo refund, and only bullets with this value damage players.
    /// </summary>
    [HideInInspector]
    public int idOfPlayerWhoShotMe;
    /// <summary>
    /// Written to enemy.damage_onFire when a fire weapon hits.
    /// </summary>
    [HideInInspector]
    public float fire_damage;
    /// <summary>
    /// Handed to the explosion spawned by destroySelf.
    /// </summary>
    [HideInInspector]
    public float explosive_damage;
    private float fallSpeed;
    /// <summary>
    /// Lifetime after the random speed factor; it is the denominator of the fall, fade and bolt
    /// alpha fractions.
    /// </summary>
    private float timeAliveMax;
    private bool fadeSprite;
    private bool fade;
    private int enemyHitCount;
    /// <summary>
    /// Remaining wall bounces: the weapon's base count plus weaponUpgrades_ricochet.
    /// </summary>
    private int ricochetTimes;
    [HideInInspector]
    public int weaponUpgrades_ricochet;
    /// <summary>
    /// Degrees of yaw added each frame, rolled within plus or minus bulletRotationRange.
    /// </summary>
    private float rotationSpeed;
    [HideInInspector]
    public float damage;
    /// <summary>
    /// Countdown to a boomerang bullet's half-turn; it is parked at -1000 after the turn so the
    /// turn happens once.
    /// </summary>
    private float boomerang_timeBeforeTurn;

    private void Awake()
    {
        // Without a Globals object the field stays null.
        if (GameObject.Find("Globals") == null)
          return;
        this.global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    private void Start()
    {
        this.fallSpeed = this.weaponType.fallSpeed;
        this.timeAliveMax = this.timeAlive;
        this.fadeSprite = this.bulletType.fadeSprite;
        this.fade = this.weaponType.fade;
        this.enemyHitCount = this.weaponType.enemyHitCount;
        this.ricochetTimes = this.weaponType.ricochetTimesBeforeDestroy + this.weaponUpgrades_ricochet;
        // Set from the unscaled lifetime, so the turn comes later than half the actual life:
        // lifetime 2 with speed factor 0.8 lives 1.6 s but turns at 1.0 s.
        this.boomerang_timeBeforeTurn = this.timeAliveMax / 2f;
        float bulletSpeedVarient = this.weaponType.bulletSpeedVarient;
        // Speed and lifetime share one factor, so range shrinks with its square: a factor of 0.9
        // gives 90% speed for 90% of the time, about 81% of the distance.
        float speedFactor = Random.Range(1f - bulletSpeedVarient, 1f);
        this.timeAlive *= speedFactor;
        this.timeAliveMax = this.timeAlive;
        this.bulletSpeed *= speedFactor;
        // The int overload of Random.Range excludes the upper bound, so every array index can be
        // picked and none falls outside.
        if (this.bulletType.multipleMaterials)
            this.GetComponentInChildren<Renderer>().material = this.bulletType.materialOptions[Random.Range(0, this.bulletType.materialOptions.Length)];
        if (this.bulletType.multipleSprites)
            this.GetComponentInChildren<SpriteRenderer>().material = this.bulletType.spriteOptions[Random.Range(0, this.bulletType.spriteOptions.Length)];
        // Electric bullets live only for the shock refresh rate while timeAliveMax keeps the
        // scaled lifetime, so the bolt's starting alpha is the ratio of the two; Electric damages
        // the whole chain once, here.
        if (this.weaponType.electricShock)
        {
            this.timeAlive = this.weaponType.electricShockRefreshRate;
            this.Electric();
        }
        // Destroys only this component, not the GameObject; the removal is deferred, so the rest
        // of Start still runs.
        if (this.weaponType.dropsObject)
            Destroy(this);
        this.rotationSpeed = Random.Range(-this.weaponType.bulletRotationRange, this.weaponType.bulletRotationRange);
        // Normal end of life; hits, exhausted ricochets or sinking below the floor call
        // destroySelf earlier.
        this.Invoke("destroySelf", this.timeAlive);
    }

    private void Update()
    {
        // Electric bullets only fade after their one-time chain; object-dropping weapons do
        // nothing per frame.
        if (this.weaponType.electricShock)
        {
            this.ElectricUpdate();
        }
        else
        {
            if (this.weaponType.dropsObject)
                return;
            this.Projectile();
        }
    }

    /// <summary>
    /// Advances a normal bullet one frame. A forward ray is cast, and its nearest collider counts
    /// as hit only when it lies within this frame's travel, bulletSpeed * deltaTime, so contact is
    /// handled just before the bullet would pass it. At most one tag branch runs per frame; then
    /// the bullet moves, spins, may turn as a boomerang, falls and fades.
    /// </summary>
    private void Projectile()
    {
        // This countdown feeds the fall and fade fractions below; destruction itself comes from
        // the Invoke in Start or from hits.
        this.timeAlive -= Time.deltaTime;

        Vector3 rayOrigin = this.transform.position;
        // The ray is cast at a fixed height of 0.25 whatever the bullet's own y.
        rayOrigin.y = 0.25f;

        RaycastHit raycastHit;
        // The ray has no length limit and reports only the nearest collider, so anything behind it
        // is ignored this frame.
        bool isHit = Physics.Raycast(new Ray(rayOrigin, this.transform.TransformDirection(Vector3.forward)), out raycastHit);

        bool alreadyHit = false;
        // With no hit, raycastHit stays default and its collider is null.
        if (raycastHit.collider != null)
        {
            // Marks the target as already hit when its ID is in enemiesHitIDList; weapons with
            // canReHitEnemy skip the check.
            if (raycastHit.collider.CompareTag("Enemy") && !this.weaponType.canReHitEnemy)
            {
                int instanceID = raycastHit.collider.GetInstanceID();
                for (int index = 0; index < this.enemiesHitIDList.Length; ++index)
                {
                    if (this.enemiesHitIDList[index] == instanceID)
                        alreadyHit = true;
                }
            }
            // The player's ID is read from the script_playerController on the parent of the hit
            // collider.
            if (isHit && raycastHit.distance <= this.bulletSpeed * Time.deltaTime && raycastHit.collider.tag == "Player Rigidbody" && this.idOfPlayerWhoShotMe == 5)
            {
                this.hitPlayerID(raycastHit.collider.transform.parent.gameObject.GetComponent<script_playerController>().playerID);
                this.destroySelf();
            }
            else if (isHit && raycastHit.distance <= this.bulletSpeed * Time.deltaTime && raycastHit.collider.tag == "Enemy" && !alreadyHit)
            {
                // Damage is clamped to between 0 and the remaining health for statistics only: 30
                // damage against 12 health records 12, while the enemy still receives the full
                // this.damage.
                float damage = this.damage;
                float health = raycastHit.collider.GetComponent<script_enemy>().health;

                if (damage > health)
                    damage = health;
                if (damage < 0f)
                    damage = 0.0f;

                // Per-player damage is recorded for every shooter ID except 5; per-category damage
                // is recorded for all hits.
                if (this.idOfPlayerWhoShotMe != 5)
                    this.global.track_damageDealt[this.idOfPlayerWhoShotMe] += damage;

                this.global.track_damageDealt_weaponSpecific[this.weaponType.category] += damage;

                script_enemy enemy = raycastHit.collider.GetComponent<script_enemy>();
                // Holy, makeover and haircut effects are applied before the damage.
                this.randomChecksWhenHittingEnemy(enemy);
                enemy.hitByBullet(this.damage);
                enemy.lastShotPosition = this.positionOfPlayerWhoShotMe;
                enemy.lastShotExplosive = this.weaponType.explosive;
                enemy.addKnockback(this.knockbackDirection, this.knockbackAmount);
                // Sets the burning flag and only raises the enemy's burn time; the burn damage
                // becomes fire_damage when the enemy's current value is below the weapon's
                // damage_onFire.
                if (this.weaponType.isFire)
                {
                    enemy.onFire = true;
                    if (enemy.time_onFire < this.weaponType.time_onFire)
                        enemy.time_onFire = this.weaponType.time_onFire;
                    if (enemy.damage_onFire < this.weaponType.damage_onFire)
                        enemy.damage_onFire = this.fire_damage;
                }

                // Ice and acid keep whichever duration and percentage is larger, so a weaker hit
                // never shortens or softens an effect already running.
                if (this.weaponType.isIce)
                {
                    enemy.onIce = true;

                    if (enemy.time_onIce < this.weaponType.time_onIce)
                        enemy.time_onIce = this.weaponType.time_onIce;

                    if (enemy.percentSlowed_onIce < this.weaponType.percentSlowed_onIce)
                        enemy.percentSlowed_onIce = this.weaponType.percentSlowed_onIce;
                }

                if (this.weaponType.isAcid)
                {
                    enemy.onAcid = true;
                    if (enemy.time_onAcid < this.weaponType.time_onAcid)
                        enemy.time_onAcid = this.weaponType.time_onAcid;
                    if (enemy.percentWeakened_onAcid < this.weaponType.percentWeakened_onAcid)
                        enemy.percentWeakened_onAcid = this.weaponType.percentWeakened_onAcid;
                }

                // Each enemy hit uses up one pierce; while pierces remain, the collider ID is
                // appended by copying into an array one longer, so the length goes from 1 to 2
                // after the first pass-through.
                --this.enemyHitCount;
                if (this.enemyHitCount <= 0)
                {
                    this.destroySelf();
                }
                else
                {
                    int[] previousHits = this.enemiesHitIDList;
                    this.enemiesHitIDList = new int[previousHits.Length + 1];
                    for (int index = 0; index < previousHits.Length; ++index)
                        this.enemiesHitIDList[index] = previousHits[index];
                    this.enemiesHitIDList[this.enemiesHitIDList.Length - 1] = raycastHit.collider.GetInstanceID();
                }
            }
            else if (isHit && raycastHit.distance <= this.bulletSpeed * Time.deltaTime && raycastHit.collider.tag == "Ramrod")
            {
                // Ramrod targets take the full damage and always stop the bullet.
                raycastHit.collider.GetComponent<script_ramrod>().hitByBullet(this.damage);
                this.destroySelf();
            }
            else if (isHit && raycastHit.distance <= this.bulletSpeed * Time.deltaTime && raycastHit.collider.tag == "Wall")
            {
                // Walls stop the bullet once ricochets are spent; otherwise its yaw is mirrored.
                if (this.ricochetTimes <= 0)
                {
                    this.destroySelf();
                }
                else
                {
                    --this.ricochetTimes;
                    // Reflection uses yaw only: new yaw = 180 - bullet yaw, shifted by plus or
                    // minus 180 when the wall has any nonzero yaw. A bullet at 30° off an
                    // unrotated wall turns to 150°; off a rotated wall it turns to 150 - 180 =
                    // -30°.
                    float bulletAngle = this.transform.rotation.eulerAngles.y;
                    float wallAngle = raycastHit.collider.gameObject.transform.rotation.eulerAngles.y;
                    float turnedWallOffset = 0.0f;
                    if (wallAngle != 0f)
                        turnedWallOffset = bulletAngle > 180f ? 180f : -180f;
                    Vector3 eulerAngles = this.transform.rotation.eulerAngles;
                    eulerAngles.y = 180f - bulletAngle + turnedWallOffset;
                    this.transform.rotation = Quaternion.Euler(eulerAngles);
                }
            }
        }

        // The move comes after the collision check, so a ricochet's new heading applies to this
        // frame's step.
        this.transform.Translate(Vector3.forward * Time.deltaTime * this.bulletSpeed);

        // Random.Range(0, 100) yields 0 to 99, so a chance of 99 or more re-rolls the spin every
        // frame and a chance of 0 still re-rolls one frame in 100.
        if (this.weaponType.randomRotationChange && Random.Range(0, 100) <= this.weaponType.randomRotationChangeChance)
            this.rotationSpeed = Random.Range(-this.weaponType.bulletRotationRange, this.weaponType.bulletRotationRange);
        // The spin is in degrees per frame, not per second.
        this.transform.rotation *= Quaternion.Euler(new Vector3(0.0f, this.rotationSpeed, 0.0f));

        // The boomerang flips 180° once its countdown runs out; -1000 marks that the flip has
        // happened.
        if (this.weaponType.boomerang)
        {
            if (this.boomerang_timeBeforeTurn > 0f)
            {
                this.boomerang_timeBeforeTurn -= Time.deltaTime;
            }
            else if (this.boomerang_timeBeforeTurn <= 0f && this.boomerang_timeBeforeTurn > -999f)
            {
                this.transform.rotation *= Quaternion.Euler(new Vector3(0.0f, 180f, 0.0f));
                this.boomerang_timeBeforeTurn = -1000f;
            }
        }
        // Fraction of lifetime elapsed, from 0 at spawn to 1 at the end; vertical speed grows with
        // it, so with fallSpeed f the bullet moves f * 0.5 units per second halfway through its
        // life.
        float fraction = (this.timeAliveMax - this.timeAlive) / this.timeAliveMax;

        this.transform.position += new Vector3(0.0f, this.fallSpeed * fraction * Time.deltaTime, 0.0f);
        // Sinking below y = -0.5 ends the bullet through destroySelf, so any explosion or dropped
        // object still spawns.
        if (this.transform.position.y <= -0.5f)
            this.destroySelf();
        // Sprite alpha equals the remaining lifetime fraction, fading from 1 to 0.
        if (this.fadeSprite)
            this.GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, this.timeAlive / this.timeAliveMax);

    }

    /// <summary>
    /// Builds a lightning chain once at spawn. The first link must be an Enemy hit by a forward ray
    /// within electricShockReach, and this object is stretched to reach it. Each further link, up
    /// to electricShockEnemyCount in total, scans all enemies from a random index with wrap-around
    /// and takes the first unhit one within reach of the previous link's end whose ray is not first
    /// blocked by a Wall. That enemy is damaged and a connector bolt is spawned with this bolt's
    /// lifetime.
    /// </summary>
    private void Electric()
    {
        // With no enemies at all there is nothing to shock.
        if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
        {
            this.destroySelf();
        }
        else
        {
            List<int> hitEnemyIDs = new List<int> { };
            Vector3 boltStart = Vector3.zero;
            Vector3 firstEnemyPosition = Vector3.zero;
            RaycastHit hitInfo;
            // The return value is ignored; a null hitInfo.collider covers the miss.
            Physics.Raycast(new Ray(this.transform.position, this.transform.forward), out hitInfo);
            {
                // Reach is measured to the enemy's transform position, not to the ray's hit point.
                if (hitInfo.collider != null && Vector3.Distance(this.transform.position, hitInfo.collider.gameObject.transform.position) <= this.weaponType.electricShockReach && hitInfo.collider.gameObject.CompareTag("Enemy"))
                {
                    firstEnemyPosition = hitInfo.collider.gameObject.transform.position;
                    firstEnemyPosition.y = 0.25f;
                    hitEnemyIDs.Add(hitInfo.collider.gameObject.GetInstanceID());
                    boltStart = hitInfo.collider.gameObject.transform.position;
                    boltStart.y = 0.25f;
                    hitInfo.collider.GetComponent<script_enemy>().hitByBullet(this.damage);
                    hitInfo.collider.GetComponent<script_enemy>().lastShotPosition = this.positionOfPlayerWhoShotMe;
                    // The electrical sound plays only when the first link connects.
                    State.AudioController.PlayGunshot(this.weaponType.electricalSound);
                }
                else
                {
                    // A miss refunds one round to the clip of the shooter's selected weapon,
                    // except for shooter ID 5.
                    this.destroySelf();
                    if (this.idOfPlayerWhoShotMe != 5)
                        this.global.playerInfo[this.idOfPlayerWhoShotMe].clip[this.global.playerInfo[this.idOfPlayerWhoShotMe].weapon_slot_selected]++;
                    return;
                }
            }

            // Needs at least two child SpriteRenderers; their materials are the ones
            // ElectricUpdate fades.
            SpriteRenderer[] componentsInChildren = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
            this.electric_material[0] = componentsInChildren[0].material;
            this.electric_material[1] = componentsInChildren[1].material;
            Vector3 position = this.transform.position;

            // Looks at the first enemy, then yaws by -90° so the local x axis points toward it and
            // the x scale set below spans the distance.
            Quaternion quaternion = Quaternion.LookRotation(firstEnemyPosition - position);
            quaternion *= Quaternion.Euler(new Vector3(0.0f, -90f, 0.0f));

            this.transform.rotation = quaternion;
            Vector3 localScale = this.transform.localScale;
            localScale.x = Vector3.Distance(position, firstEnemyPosition);
            this.transform.localScale = localScale;

            // Starts at 1 because the first enemy already counts toward electricShockEnemyCount.
            for (int chainIndex = 1; chainIndex < this.weaponType.electricShockEnemyCount; ++chainIndex)
            {
                // The enemy list is fetched again for each link.
                GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag("Enemy");
                // A random start spreads which enemy in reach gets chained; searchStarted lets the
                // scan stop after one full wrap back to startIndex.
                int startIndex = Random.Range(0, gameObjectsWithTag.Length);
                bool searchStarted = false;
                int index = startIndex;

                // Setting index to 100 ends the loop, both after a full wrap and after a link is
                // made.
                while (index < 100)
                {
                    if (index >= gameObjectsWithTag.Length)
                        index = 0;

                    if (searchStarted && index == startIndex)
                    {
                        index = 100;
                    }
                    else
                    {
                        searchStarted = true;

                        if (Vector3.Distance(gameObjectsWithTag[index].transform.position, boltStart) <= this.weaponType.electricShockReach)
                        {
                            bool alreadyHit = false;
                            for (int hitIndex = 0; hitIndex < hitEnemyIDs.Count; ++hitIndex)
                            {
                                if (gameObjectsWithTag[index].GetInstanceID() == hitEnemyIDs[hitIndex])
                                    alreadyHit = true;
                            }

                            if (!alreadyHit)
                            {
                                Vector3 boltEnd = gameObjectsWithTag[index].transform.position;
                                boltEnd.y = 0.25f;

                                Ray ray = new Ray(boltStart, boltEnd - boltStart);
                                // A link is made when the ray from the previous end hits nothing
                                // or its first hit is not a Wall, so enemies behind walls are
                                // skipped.
                                if (!Physics.Raycast(ray, out RaycastHit wallHit) || !wallHit.collider.gameObject.CompareTag("Wall"))
                                {
                                    hitEnemyIDs.Add(gameObjectsWithTag[index].GetInstanceID());
                                    script_enemy enemy = gameObjectsWithTag[index].GetComponent<script_enemy>();
                                    enemy.hitByBullet(this.damage);
                                    enemy.lastShotPosition = this.positionOfPlayerWhoShotMe;
                                    // The connector bolt is stretched along x to the link length
                                    // and shares this bolt's remaining and maximum lifetime.
                                    Vector3 boltScale = this.transform.localScale;
                                    boltScale.x = Vector3.Distance(boltStart, boltEnd);

                                    GameObject bolt = Instantiate(this.weaponType.electrickShockObject);
                                    script_electricBoltConnector connector = bolt.GetComponent<script_electricBoltConnector>();

                                    bolt.transform.position = boltStart;
                                    bolt.transform.localScale = boltScale;
                                    connector.SetRotation(boltEnd);
                                    connector.timeAlive = this.timeAlive;
                                    connector.timeAliveMax = this.timeAliveMax;

                                    // The next link searches from this enemy's position.
                                    boltStart = boltEnd;
                                    boltStart.y = 0.25f;
                                    index = 100;
                                }
                            }
                        }
                    }

                    ++index;
                }
            }
        }
    }

    /// <summary>
    /// Fades both bolt materials at double speed using alpha = timeAlive / timeAliveMax; with
    /// refresh rate 0.5 and max 1, alpha starts at 0.5 and reaches 0 after 0.25 s, while
    /// destroySelf is invoked at 0.5 s.
    /// </summary>
    private void ElectricUpdate()
    {
        this.timeAlive -= Time.deltaTime * 2f;
        Color color = this.electric_material[0].color;
        color.a = this.timeAlive / this.timeAliveMax;
        this.electric_material[0].color = color;
        this.electric_material[1].color = color;
    }

    private Vector3 GetNextAvailableEnemy(Vector3 position)
    {
        GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag("Enemy");
        for (int index = 0; index < gameObjectsWithTag.Length; ++index)
        {
            float distance = Vector3.Distance(position, gameObjectsWithTag[index].transform.position);
            float electricShockReach = this.weaponType.electricShockReach;
        }
        return Vector3.zero;
    }

    /// <summary>
    /// Holy damage on a non-holy enemy sets a 999 s burn with damage of at least 1; makeover and
    /// haircut are passed straight to the enemy.
    /// </summary>
    private void randomChecksWhenHittingEnemy(script_enemy enemyScript)
    {
        if (!enemyScript.holy && this.weaponType.holyDamage)
        {
            if (enemyScript.damage_onFire < 1f)
                enemyScript.damage_onFire = 1f;
            enemyScript.time_onFire = 999f;
            enemyScript.onFire = true;
        }
        if (this.weaponType.makeover)
            enemyScript.getMakeover();
        if (!this.weaponType.haircut)
            return;
        enemyScript.getHaircut();
    }

    /// <summary>
    /// Disabling first keeps Update from running in later frames before the deferred Destroy
    /// completes.
    /// </summary>
    private void destroySelf()
    {
        this.enabled = false;
        if (this.weaponType.spawnsObjectWhenHitsGround)
            this.spawnDroppedObject();
        if (this.weaponType.explosive)
        {
            GameObject explosion;
            // Picks a random entry of weaponType.explosionObject when that array is non-empty,
            // otherwise the global tiny or standard explosion.
            if (this.weaponType.explosionObject.Length != 0)
            {
                GameObject[] explosionObject = this.weaponType.explosionObject;
                explosion = Instantiate(explosionObject[Random.Range(0, explosionObject.Length)], this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            else if (this.weaponType.tinyExplosion)
            {
                explosion = Instantiate(this.global.tinyExplosionObject, this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            else
            {
                explosion = Instantiate(this.global.explosionObject, this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            // The explosion carries the bullet's explosive_damage and shooter ID.
            explosion.GetComponent<script_explosion>().damage = this.explosive_damage;
            explosion.GetComponent<script_explosion>().idOfPlayerWhoShot = this.idOfPlayerWhoShotMe;
        }
        Destroy(this.gameObject);
    }

    private void spawnDroppedObject()
    {
        Vector3 position = this.transform.position;
        // Dropped objects are placed on the ground plane y = 0, unrotated.
        position.y = 0.0f;
        Instantiate(this.weaponType.objectToSpawnWhenHitsGround, position, Quaternion.identity);

    }

    /// <summary>
    /// Damages a player: plays the hit sound, requests camera shake of 1, sets the hit timer,
    /// subtracts the full damage from health and clears flawlessRound.
    /// </summary>
    private void hitPlayerID(int playerID)
    {
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit, false);
        this.global.addCameraShake(1f);
        this.global.players[playerID].hitTime = this.global.player_hitTimeMax;
        this.global.playerInfo[playerID].health -= this.damage;
        this.global.flawlessRound = false;
    }
}
