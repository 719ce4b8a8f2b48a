/*
 * Sets the boss bar's name text, fill colour and slider value on each call, and keeps no state of
 * its own.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_hud_bossHealthbar : MonoBehaviour
{
    [SerializeField] TextMeshProUGUI bossName;
    [SerializeField] Image fill;
    [SerializeField] Slider slider;

    public void SetBossName(string name)
    {
        bossName.text = name;
    }

    public void SetColor(Color color)
    {
        fill.color = color;
    }

    // health is the boss's share of its maximum, 0 to 1.
    public void UpdateBossHealth(float health)
    {
        slider.value = health;
    }
}
