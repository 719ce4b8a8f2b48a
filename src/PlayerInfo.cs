/*
 * Mutable per-player state: hero and costume, cash, alive flag, health, ammo, weapons with the
 * selected slot and clips, firing timings, knockback, and upgrade counters.
 */
using UnityEngine;

public class PlayerInfo{
	public HeroType hero;
	public CostumeType costume;
	public float cash;
	public bool alive;
	/// <summary>
	/// Fixed at four counters, so any index above 3 throws.
	/// </summary>
	public int[] ammo = new int[4];

	
	public WeaponType[] weapons;
	public WeaponType weapon;
	public int weapon_slot_selected;
	public int[] clip;
	public float time_between_shots,
		reload_time;
	public float health;
	
	// Keeping Track of the knockback status
	public float speed;
	/// <summary>
	/// Starts at zero, so no knockback direction applies until one is set.
	/// </summary>
	public Vector3 knockback_direction = Vector3.zero;
	public float knockback;


	/// <summary>
	/// Each upgrade array starts with two entries set to zero.
	/// </summary>
	public int[] upgrades_count = new int[2]; 
	public int[] upgrades_damage = new int[2];
	public int[] upgrades_reload_speed = new int[2];
	public int[] upgrades_time_between_shots = new int[2];
	public int[] upgrades_bullet_speed = new int[2];
	public int[] upgrades_ricochet = new int[2];

}
