/*
 * Copies inspector-assigned color sets into State in Start, so other UI scripts can read them
 * without a reference to this component. Readers index State.StoreColorSets by position: pistol 0,
 * shotgun 1, smg 2, diy 3, upgrades 4.
 */
using UnityEngine;

public class UiController : MonoBehaviour
{
    [SerializeField] UiColorSet primary_color_set;
    [SerializeField] UiColorSet secondary_color_set;
    [SerializeField] UiColorSet warning_color_set;

    [Header("Store")]
    [SerializeField] StoreColorSet store_color_pistol;
    [SerializeField] StoreColorSet store_color_shotgun;
    [SerializeField] StoreColorSet store_color_smg;
    [SerializeField] StoreColorSet store_color_diy;
    [SerializeField] StoreColorSet store_color_upgrades;

    void Start() {
        State.UiPrimary = primary_color_set;
        State.UiSecondary = secondary_color_set;
        State.UiWarning = warning_color_set;
        // Each Start builds a new array, replacing whatever State held before.
        State.StoreColorSets = new StoreColorSet[] {
            store_color_pistol, store_color_shotgun, store_color_smg, store_color_diy, store_color_upgrades
        };
    }
}

/// <summary>
/// As a class, State holds references to the same instances this component serializes, so runtime
/// edits to them are seen by every reader.
/// </summary>
[System.Serializable]
public class UiColorSet {
    public Color background;
    public Color header_text;
    public Color text;
    public Color background_disabled;
    public Color text_disabled;
}

/// <summary>
/// As a struct, each set placed into StoreColorSets is copied by value.
/// </summary>
[System.Serializable]
public struct StoreColorSet {
    public Color text;
    public Color text_secondary;
    public Color text_disabled;
    public Color background;

    /// <summary>
    /// Two sets are equal only when all four colors match.
    /// </summary>
    public static bool operator ==( StoreColorSet one, StoreColorSet two) {
        bool sameText = one.text == two.text;
        bool sameSecondary = one.text_secondary == two.text_secondary;
        bool sameDisabled = one.text_disabled == two.text_disabled;
        bool sameBackground = one.background == two.background;
        return (sameText && sameSecondary && sameDisabled && sameBackground);
    }

    /// <summary>
    /// The negation of ==: true as soon as any one of the four colors differs.
    /// </summary>
    public static bool operator !=(StoreColorSet one, StoreColorSet two) {
        bool textDiffers = one.text != two.text;
        bool secondaryDiffers = one.text_secondary != two.text_secondary;
        bool disabledDiffers = one.text_disabled != two.text_disabled;
        bool backgroundDiffers = one.background != two.background;
        return (textDiffers || secondaryDiffers || disabledDiffers || backgroundDiffers);
    }
}
