/*
 * Asset for one costume: an active flag, the index of the hero it belongs to, an id, a name, a
 * menu sprite and front and back materials.
 */
using UnityEngine;

[CreateAssetMenu(menuName = "Costume")]
public class CostumeType : ScriptableObject
{

    public bool active;
    /// <summary>
    /// Uses the same hero numbering as HeroType.heroID, as the matching tooltip shows.
    /// </summary>
    [Tooltip("0:Bandoleer\n1:Bipod\n2:Match Grade\n3:Slamfire\n4:Swage\n5:Gwab\n6:X-Ring\n7:DJ Cracky\n8:Bill\n9:Sewer Rat\n10:Santiago\n11:Doglock\n12:Mr. Soviet\n13:Packin Penguin")] public int forHero;
    public int costumeID;
    public string costumeName;
    public Sprite sprite;

    public Material front, back;
    
}
