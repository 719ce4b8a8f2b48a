/*
 * Asset describing a bullet: its prefab, an optional set of sprite choices and an optional set of
 * material choices, each behind its own flag.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Bullet Type")]
public class BulletType : ScriptableObject
{
    public GameObject bulletObject;
    [Header("Multiple Sprites")]
    public bool multipleSprites;
    public Material[] spriteOptions;
    [Header("Multiple Materials")]
    public bool multipleMaterials;
    public Material[] materialOptions;
    [Header("Behavior")]
    public bool fadeSprite;


}
