/*
 * Copies its public fields onto a store list entry's UI every frame: whether the selection marker
 * shows, the weapon's name as text and the background tint.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_storeScreen_weaponOption : MonoBehaviour
{
    public WeaponType thisWeapon;
    public bool selected;
    public Color color;

    [SerializeField] TextMeshProUGUI weaponName_text;
    [SerializeField] GameObject selected_object;
    [SerializeField] Image backgroundSprite;

    void Update()
    {
        manualUpdate();
    }

    /// <summary>
    /// Can also be called directly, so field changes show at once instead of on the next frame's
    /// Update.
    /// </summary>
    public void manualUpdate()
    {
        selected_object.SetActive(selected);
        weaponName_text.text = thisWeapon.name;
        backgroundSprite.color = color;
    }
}
