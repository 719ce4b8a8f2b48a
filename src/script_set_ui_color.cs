/*
 * Colors a UI panel's background, text and optional header from one of the shared color sets in
 * State, switching between normal and disabled shades. Start picks the set by color_set_id and
 * paints once, while SetState and SwitchState change the disabled flag and repaint. It reads State
 * in Start, so UiController must have filled those fields first, or color_set is null and painting
 * throws.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_set_ui_color : MonoBehaviour
{
    [SerializeField, Tooltip("0: Primary\n1: Secondary\n2: Warning")] int color_set_id;
    public bool disabled = false;

    [SerializeField] Image header;
    [SerializeField] TextMeshProUGUI header_text;

    [SerializeField] Image background;
    [SerializeField] TextMeshProUGUI text;

    UiColorSet color_set;

    void Start() {
        // This default stays in place when color_set_id is outside 0 to 2.
        color_set = State.UiPrimary;

        switch(color_set_id) {
            case 0:
                color_set = State.UiPrimary;
                break;
            case 1:
                color_set = State.UiSecondary;
                break;
            case 2:
                color_set = State.UiWarning;
                break;
        }

        UpdateColors();
    }

    public void SetState(bool _disabled) {
        disabled = _disabled;
        UpdateColors();
    }

    public void SwitchState() {
        disabled = !disabled;
        UpdateColors();
    }

    void UpdateColors() {
        if(disabled) {
            background.color = color_set.background_disabled;
            text.color = color_set.text_disabled;
            // Only header is null-checked, so header_text must be assigned whenever header is.
            if(header != null) {
                header.color = color_set.background_disabled;
                header_text.color = color_set.text_disabled;
            }
        } else {
            background.color = color_set.background;
            text.color = color_set.text;
            if(header != null) {
                header.color = color_set.background;
                // Normal header text takes its own header_text color, while the disabled branch
                // reuses text_disabled.
                header_text.color = color_set.header_text;
            }
        }
    }
}
