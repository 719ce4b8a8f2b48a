/*
 * Asset holding one boss phase's settings: the attack action, spawned item and weapon, shot count
 * and timing, sweep rate, and side items with their delays. It also holds that phase's textures,
 * shoot sound, healthbar color and the knockback applied when the phase starts.
 */
using UnityEngine;


[CreateAssetMenu(fileName ="BossPhase")]
public class BossPhase : ScriptableObject
{
    /// <summary>
    /// Free-form action name; the tooltip lists the values it is expected to hold.
    /// </summary>
    [Tooltip("BossSingleShot\nBossRapidFire")] public string action;
    public GameObject item;
    public WeaponType weapon;
    public float attackDelay, attackDistance;
    public int shotCount;
    public float shootDelay;
    public bool sweeping;
    public float sweepingRate;
    public GameObject[] sideItems;
    public float[] sideItemDelays;
    [Header("Animation")]
    public Texture animation_down;
    public Texture animation_front;
    public Texture animation_back;
    public Texture[] animation_windUp;
    public Texture[] animation_attack_front;
    public Texture[] animation_attack_side;
    public Texture[] animation_attack_back;
    [Header("Audio")]
    public AudioClip shootSound;
    [Header("Healthbar")]
    public Color healthbar_color;
    [Header("Knockback On Start")]
    public float knockbackOnStart = 0;
}
