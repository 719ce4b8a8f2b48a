/*
 * Checks that SaveManager writes gameSave.json and that the data lasts. Unlocking a map and a
 * hero, ranking the hero up and choosing the launch planet change the file on disk. R resets the
 * save to a blank one only when Debug.isDebugBuild is true. A launch planet set through one
 * SaveManager is read back by a new one after an engine restart.
 */
using System.IO;
using UnityEngine;
using Xunit;

public class SaveFileTests : GameTest
{
    [Fact]
    public void UnlocksRankUpAndLaunchPlanetChangeTheSaveOnDiskAndRResetsItInADebugBuild()
    {
        JoinHub();
        SaveManager saves = Global.saveManager;
        HeroType bipod = Global.lib_heroes[1];
        MapType station = Resources.Load<MapType>("Maps/1. map_station");
        saves.UnlockMap(1);
        saves.UnlockHero(bipod);
        saves.RankUpHero(bipod);
        saves.SetLaunchSequencePlanet(station);

        GameSave onDisk = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.persistentDataPath + "/gameSave.json"));
        Assert.Equal(new[] { true, true }, onDisk.mapsUnlocked[..2]);
        Assert.Equal(new[] { true, true }, onDisk.heroList[..2]);
        // Hero 0 stays at rank 1, and Bipod has gone up to rank 2.
        Assert.Equal(new[] { 1, 2 }, onDisk.heroRank[..2]);
        // Unlocking Bipod unlocks its first costume but not its second.
        Assert.True(onDisk.costumeList[bipod.costumes[0].costumeID]);
        Assert.False(onDisk.costumeList[bipod.costumes[1].costumeID]);
        Assert.Equal(station.mapID, saves.CurrentSave().launchSequence_mapID);

        // With isDebugBuild false, R leaves the hero unlock in place.
        Debug.isDebugBuild = false;
        Press(KeyCode.R);
        Debug.isDebugBuild = true;
        Assert.True(saves.CurrentSave().heroList[1]);
        // With isDebugBuild true, R rewrites the file as exactly the JSON of a blank save and
        // clears the hero unlock in memory.
        Press(KeyCode.R);
        Assert.Equal(JsonUtility.ToJson(State.BlankSave), File.ReadAllText(Application.persistentDataPath + "/gameSave.json"));
        Assert.False(saves.CurrentSave().heroList[1]);
    }

    [Fact]
    public void TheLaunchPlanetOutlastsARestart()
    {
        Run(0.1f);
        // The planet is set through one new SaveManager and read by another after Engine.Reset and
        // Scenes.Start, so only the file carries it across the restart.
        new SaveManager().SetLaunchSequencePlanet(Resources.Load<MapType>("Maps/1. map_station"));
        Engine.Reset();
        Scenes.Start();
        Run(0.1f);
        Assert.Equal(1, new SaveManager().CurrentSave().launchSequence_mapID);
    }
}
