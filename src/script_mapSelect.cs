/*
 * Runs the hub's map menu. Open keeps only the Maps resources unlocked in the current save, sets
 * the hub flag and shows the panel. Next and previous move through that list without wrapping.
 * SelectMap records the map for the launch sequence and fades to that map's scene.
 */
using System.Linq;
using UnityEngine;
using TMPro;

public class script_mapSelect : MonoBehaviour
{
    [SerializeField] GameObject ui;
    [SerializeField] TextMeshProUGUI ui_map;
    [SerializeField] TextMeshProUGUI ui_description;
    [SerializeField] GameObject[] planetObjects;

    private MapType[] lib_maps;
    private int selectedMap;

    /// <summary>
    /// Finds the planet for the selected map by using its planetID as an index into planetObjects;
    /// this only works after Open has filled lib_maps.
    /// </summary>
    public Vector3 selectedPlanetPosition => planetObjects[lib_maps[selectedMap].planetID].transform.position;

    void Awake()
    {
        ui.SetActive(false);
    }

    // Opens on the maps unlocked in the save.
    public void Open()
    {
        GameSave save = State.Global.saveManager.CurrentSave();
        // A mapID of -1 keeps a map out of the list; any other mapID indexes mapsUnlocked. Every
        // Open starts again at the first map.
        lib_maps = Resources.LoadAll<MapType>("Maps").Where(m => m.mapID != -1 && save.mapsUnlocked[m.mapID]).ToArray();
        selectedMap = 0;

        State.Global.hub_mapSelect_open = true;
        ui.SetActive(true);
        UpdateTexts();
    }

    public void Close()
    {
        State.Global.hub_mapSelect_open = false;
        ui.SetActive(false);
    }

    public void NextMap()
    {
        if (selectedMap < lib_maps.Length - 1) selectedMap++;
        UpdateTexts();
    }

    public void PreviousMap()
    {
        if (selectedMap > 0) selectedMap--;
        UpdateTexts();
    }

    public void SelectMap()
    {
        State.Global.saveManager.SetLaunchSequencePlanet(lib_maps[selectedMap]);
        State.Global.fadeToBlack_whereTo = lib_maps[selectedMap].mapSceneName;
        State.Global.FadeToBlack();
    }

    void UpdateTexts()
    {
        ui_map.text = lib_maps[selectedMap].mapName;
        ui_description.text = lib_maps[selectedMap].mapDescription;
    }
}
