/*
 * Asset defining one weapon. It starts with its classification, store listing, animation frames
 * and bullet type. Then come firing stats, bullet motion, rotation, ricochet, electrical and
 * elemental settings, and sound and camera shake. Header attributes group these fields in the
 * inspector.
 */
using UnityEngine;


[CreateAssetMenu(menuName ="Weapon")]
public class WeaponType : ScriptableObject
{
    #region Weapon Catagories
    /// <summary>
    /// Unity saves enum fields as their underlying numbers, so reordering these members would
    /// change what existing assets hold.
    /// </summary>
    public enum weaponPrimaryCatagory {HeavyHitter, GeneralPurpose, BulletSprayer, Trap, Healing};
	public enum weaponSecondaryCatagory {none, Explosive, Fire, Ice, Acid, Electric, InstantShot, Bouncy};
    #endregion


    /// <summary>
    /// The new keyword hides the inherited object name.
    /// </summary>
    public new string name;
    public bool hide;
    public Material spriteMat;

    [Tooltip("0. Pistol\n1. Shotgun\n2. Machine Gun\n3.Hitech")] 
	public int category;
    public weaponPrimaryCatagory primaryCatagory; 
    public weaponSecondaryCatagory secondaryCatagory;



    [Header("Store")]
	public int price;
    public Sprite storeSprite;
    [TextArea(3, 5)]
    public string storeDescription;

    [Header("Animation")]
    public bool animationStopsWhenReleased;
    public Material[] matFrames;

    [Header("Ammo")]
    public BulletType bulletType;

    #region Effects
    [Header("Effects")]
    public bool explosive;
    public bool tinyExplosion;
    /// <summary>
    /// Per the tooltip, leaving this empty gives the normal explosion.
    /// </summary>
    [Tooltip("Leave Blank For Normal")]public GameObject[] explosionObject;
    public float explosiveDamage;

    #region Weapon Stats
    [Header("Important Stats")]
    public float damage;
    public int clipSize;
	public int bulletsPerShot;
	public float timeBetweenShots;
	public float reloadTime;
    public int enemyHitCount;

    [Header("To Player")]
    public bool automatic;
    [Tooltip("SINGLE SHOT\nLow: 1\nHigh: 7\n\nAUTOMATIC\nLow: .75\nHigh: 1.5")]
    public float knockbackAmount;
    public bool damageInDPS;

    [Header("To Bullet")]
    [Tooltip("How many bullets are consumed from clip each shot")]
    public int ammoCostPerShot;
    public float bulletTimeAlive;
	public float bulletSpeed;
	/// <summary>
	/// The Range attribute keeps this between 0 and 1 in the inspector.
	/// </summary>
	[Range(0, 1)] public float bulletSpeedVarient;
    [Tooltip("Multiplier for raising (-) or falling (+)")]
    public float fallSpeed;
    public bool spawnsObjectWhenHitsGround;
    public GameObject objectToSpawnWhenHitsGround;
	public bool fade;
	public float accuracyOffset;
	public float bulletKnockback;
	public bool canReHitEnemy;
    #endregion


    [Header("Rotation")]
    [Tooltip("How many degrees of range can the bullet rotate while moving?")]
    public float bulletRotationRange;
    [Tooltip("Does the bullet randomly change rotation direction?")]
    public bool randomRotationChange;
    [Tooltip("Percent chance bullet changes direction. 1-100")]
    public float randomRotationChangeChance;

    [Header("Ricochet")]
    public bool ricochet;
    public int ricochetTimesBeforeDestroy;

    [Header("Electrical")]
    public AudioClip electricalSound;
    public bool electricShock;
	public int electricShockEnemyCount;
	public float electricShockRefreshRate, 
        electricShockReach;
    public GameObject electrickShockObject;

    [Header("Elemental")]
    public bool isFire;
    public bool isIce, isAcid;

    [Header("Elemental Time")]
    public float time_onFire;
    public float time_onIce,
        time_onAcid;

    [Header("Elemental Effects")]
    public float damage_onFire;
    /// <summary>
    /// The Range attribute limits the slow fraction to between 0 and 1 in the inspector.
    /// </summary>
    [Range(0, 1)] public float percentSlowed_onIce;
    /// <summary>
    /// By the tooltip's scale, 0.5 gives a 50% bonus, that is 1.5 times damage.
    /// </summary>
    [Tooltip("1 = 100% bonus meaning double damage")] public float percentWeakened_onAcid;

    [Header ("Drops GameObject?")]
    public bool dropsObject;

    [Header("Audio And Visual")]
    public AudioClip sound_shoot;
    public float cameraShake;

    #endregion


    [Header("Random Stuff")]
    public bool holyDamage;
    /// <summary>
    /// Three separate flags declared on one line.
    /// </summary>
    public bool makeover, haircut, boomerang;
}
