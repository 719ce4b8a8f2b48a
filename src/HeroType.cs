/*
 * Asset for a playable hero: a numeric id, a name, sprites, facing and hit materials, a color, the
 * costumes it can wear and its dance frames.
 */
using UnityEngine;

[CreateAssetMenu(menuName ="Hero Type")]
public class HeroType : ScriptableObject
{
    [Tooltip("0:Bandoleer\n1:Bipod\n2:Match Grade\n3:Slamfire\n4:Swage\n5:Gwab\n6:X-Ring\n7:DJ Cracky\n8:Bill\n9:Sewer Rat\n10:Santiago\n11:Doglock\n12:Mr. Soviet\n13:Packin Penguin")] public int heroID;
    /// <summary>
    /// The new keyword hides the inherited object name, as it does in the other type assets.
    /// </summary>
    public new string name;
    public Sprite heroSprite;
    public Material facingFront, facingBack, hit;
    public Sprite headshot;
    public Color color;
    public CostumeType[] costumes;
    [Header("Dancing")]
    public Material[] danceFrames;
    
}
