/*
 * Asset describing one kind of enemy. Shared stats come first: spawn weight, experience, health,
 * damage, speed, attack range and cash drops. Groups labelled for blasters, chargers, gunners and
 * bosses follow, then visuals, death objects, hit sound type and camera shake. A numeric behavior
 * field chooses among the behaviors named in its tooltip.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Enemy")]
public class EnemyType : ScriptableObject
{
    [Header("Basics")]
    public new string name;
    public float spawnWeight;
    public int experience;
    public float health;     
    public float damage;
    public float knockback;      
    public float speed;      
    public float aiUpdateSpeed;      
    public float distanceBeforeAttack;
    public float attackSpeed;
    /// <summary>
    /// Stored as a float, although the tooltip describes an integer from 1 to 100.
    /// </summary>
    [Tooltip("Int 1-100")] public float cashChance;
    public int cashNumberToSpawn;
    [Tooltip("0: Melee Chase\n1: Blaster\n2: Dumdum\n3: Charger\n4: Gunner\n10:Boss")]  
    public int behavior;
    [Tooltip("Is this a miniboss? This will prevent massive amounts from spawning")]
    public bool bossEnemy;

    [Header("For Blasters")]
    public float blaster_timeBeforeExplode;
    public float blaster_hitRange;
    public GameObject blaster_explosionObject;

    [Header("For Chargers")]
    public float charger_chargeSpeed;
    public float charger_chargeCooldownTime;
    public float charger_stunTime;
    public float charger_maxChargeTime;

    [Header("For Gunners")]
    public float gunner_timeBetweenShots;
    public float gunner_bulletSpeed;
    public float gunner_range;
    public WeaponType gunner_weaponEquipped;

    [Header("Visual")]
    public Material[] spriteMat;
    public Material hitSpriteMat;

    [Header("Death Objects")]
    public GameObject[] deathObject;

    [Header("Audio")]
    [Tooltip("0: Flesh\n1: Rock\n2: Wood")]
    public int hitSoundType;

    [Header("Misc")]
    public float cameraShakeWhenHit;

    [Header("Boss")]
    public BossPhase[] bossPhases;
    public AudioClip bossNewPhaseSound;
}
