using System.IO;
using UnityEngine;
using Xunit;

public class SaveFileTests : GameTest
{
    [Fact]
    public void UnlocksRankUpAndLaunchPlanetChangeTheSaveOnDiskAndRResetsIt()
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
        Assert.Equal(new[] { 1, 2 }, onDisk.heroRank[..2]);
        Assert.True(onDisk.costumeList[bipod.costumes[0].costumeID]);
        Assert.False(onDisk.costumeList[bipod.costumes[1].costumeID]);
        Assert.Same(station, saves.CurrentSave().launchSequence_planet);

        Press(KeyCode.R);
        Assert.Equal(JsonUtility.ToJson(State.BlankSave), File.ReadAllText(Application.persistentDataPath + "/gameSave.json"));
        Assert.False(saves.CurrentSave().heroList[1]);
    }
}
