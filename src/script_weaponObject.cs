/*
 * A weapon pickup that holds a WeaponType and an ammo count, and shows the weapon's sprite
 * material.
 */
using UnityEngine;

public class script_weaponObject : MonoBehaviour
{
    public WeaponType weapon;
    private SpriteRenderer sprite;
    public int ammoInClip;
    private void Awake()
    {
        // Found in Awake so Start can apply weapon.spriteMat; the same object needs a
        // SpriteRenderer.
        sprite = gameObject.GetComponent<SpriteRenderer>();
    }

    // Start is called before the first frame update
    void Start()
    {
        sprite.material = weapon.spriteMat;
    }
}
