/*
 * Keeps the player's progress in a JSON file under the persistent data path. Awake loads a blank
 * template from streaming assets into State.BlankSave and writes it out as the save only when no
 * save exists yet. Each unlock or rank change re-reads the whole file, edits one field and writes
 * it all back through SaveGame, so no save is held in memory between calls.
 */
using System.IO;
using UnityEngine;

public class SaveManager : MonoBehaviour
{
    void Awake()
    {
        // Save files, if not present award current user with a brand new save

        State.BlankSave = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.streamingAssetsPath + "/gameSave.json"));

        // An existing save is left untouched; only a missing file gets the blank template.
        if (!File.Exists(Application.persistentDataPath + FileLocations.GameSave))
        {
            Debug.Log("Creating Game Save File");
            string temporaryString = JsonUtility.ToJson(State.BlankSave);
            File.WriteAllText(Application.persistentDataPath + FileLocations.GameSave, temporaryString);
        }
    }

    public GameSave CurrentSave()
    {
        return JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.persistentDataPath + FileLocations.GameSave));
    }

    public void UnlockMap(int mapID)
    {
        GameSave save = CurrentSave();
        // mapID indexes the stored array directly, so it must be below that array's length.
        save.mapsUnlocked[mapID] = true;

        Debug.Log("From Save Manager. Unlocked map: " + mapID);
        SaveGame(save);
    }

    public void UnlockHero(HeroType hero)
    {
        GameSave save = CurrentSave();
        save.heroList[hero.heroID] = true;

        Debug.Log("From Save Manager. Unlocked Hero: " + hero.name);
        SaveGame(save);
    }

    public void RankUpHero(HeroType hero)
    {
        GameSave save = CurrentSave();

        // The new rank r unlocks hero.costumes[r - 2]; e.g. a stored rank of 2 becomes 3 and
        // unlocks costumes[1], so the stored rank must already be at least 1.
        int newRank = save.heroRank[hero.heroID] + 1;
        save.heroRank[hero.heroID] = newRank;

        save.costumeList[hero.costumes[newRank - 2].costumeID] = true;

        SaveGame(save);
    }

    public void SetLaunchSequencePlanet(MapType planet)
    {
        GameSave save = CurrentSave();
        save.launchSequence_mapID = planet.mapID;
        SaveGame(save);
    }

    public void SaveGame(GameSave gameSave)
    {
        File.WriteAllText(Application.persistentDataPath + FileLocations.GameSave, JsonUtility.ToJson(gameSave));
    }
}

public static class FileLocations
{
    /// <summary>
    /// Appended to Application.persistentDataPath, hence the leading slash.
    /// </summary>
    public static string GameSave = "/gameSave.json";
}

/// <summary>
/// JsonUtility maps these fields by name, so they must match the keys in the JSON files.
/// </summary>
public class GameSave
{
    public bool[] mapsUnlocked;
    public bool[] introCutscenePlayed;
    public bool[] exitCutscenePlayed;
    // heroes
    public int[] heroExperience;
    public int[] heroRank;
    public bool[] heroList;
    public bool[] costumeList;
    // launch sequence
    public int launchSequence_mapID;
}
