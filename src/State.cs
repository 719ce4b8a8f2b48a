/*
 * Holds game-wide static references and tuning values that scene components fill in and read, such
 * as the save template from SaveManager, the store UI from HudReferences and the UI color sets
 * from UiController. Fields assigned by components stay null or default until that component's
 * Awake or Start has run, so readers depend on that order.
 */
using System.Collections.Generic;
using UnityEngine;

public static class State
{
    // File IO
    public static GameSave BlankSave;

    // MAIN
    public static Globals Global;
    public static AudioController AudioController;
    public static InputController InputController;
	[HideInInspector] public static int PlanetID;
    [HideInInspector] public static Vector3 PlanetRotation;
	public static int DebugQueuedScene;
    public static script_debug Debugger;

    // UI
    [Header("UI")]
    public static GameObject StoreUI = null;

    // - Colors
    [Header("UI Colors")]
    public static UiColorSet UiPrimary;
    public static UiColorSet UiSecondary;
    public static UiColorSet UiWarning;
    public static StoreColorSet[] StoreColorSets;
    public static Color[] ElementalColors;

    // HEROES
    // hero level up counts
    public static int[] LevelUpRequirements = new int[] { 0, 350, 1000, 2500, 5000 };

    // hero rank colors
    public static string[] RankColorsHex = new string[]
    {
        "#00ff6e", "#00fffa", "#ff0074", "#ffc800", "#ffffff"
    };
    /// <summary>
    /// The same five colors as RankColorsHex, in the same order; e.g. "#00ff6e" is (0, 255, 110).
    /// Keep both arrays in step when editing.
    /// </summary>
    public static Color[] RankColors = new Color[]
    {
        new Color32(0, 255, 110, 255), new Color32(0, 255, 250, 255), new Color32(255, 0, 116, 255), new Color32(255, 200, 0, 255), new Color32(255, 255, 255, 255)
    };

    // PLAYER
    public static List<ActivePlayer> ActivePlayers = new List<ActivePlayer>();
    public static float StartingHealth = 20f;    // default: 20
    public static float StartingSpeed = 3.5f;    // default: 3.5
    public static float StartingCash = 150f;     // default: 150
    /// <summary>
    /// Fixed at four entries; indexes 0 to 3 are the only valid slots.
    /// </summary>
    public static script_storeDisplay[] IndividualStoreUI = new script_storeDisplay[4];
}
