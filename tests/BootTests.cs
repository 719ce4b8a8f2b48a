/*
 * Runs the boot scene and checks what it sets up. It registers the shared controllers and writes
 * the blank save to the persistent path when none is there, but keeps one that is. It then moves
 * from the studio title to the hub.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class BootTests : GameTest
{
    [Fact]
    public void BootRegistersTheControllersCopiesTheBlankSaveAndLoadsTheHubAfterSevenSeconds()
    {
        Run(1);
        Assert.NotNull(State.InputController);
        Assert.NotNull(State.AudioController);
        Assert.NotNull(State.Debugger);
        Assert.NotNull(State.StoreUI);
        Assert.Equal(5, State.StoreColorSets.Length);
        Assert.NotNull(State.UiPrimary);
        string save = File.ReadAllText(Application.persistentDataPath + "/gameSave.json");
        Assert.Equal(JsonUtility.ToJson(State.BlankSave), save);
        Assert.Equal("studio_title", SceneManager.GetActiveScene().name);

        // With the first second, 7.2 s have run by now.
        Run(6.2f);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        Assert.NotNull(State.InputController);
    }

    [Fact]
    public void BootKeepsAnExistingSave()
    {
        var save = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.streamingAssetsPath + "/gameSave.json"));
        save.heroRank[0] = 3;
        // Written before the first frame, so boot finds a save already present.
        File.WriteAllText(Application.persistentDataPath + "/gameSave.json", JsonUtility.ToJson(save));
        Run(0.1f);
        Assert.Equal(3, new SaveManager().CurrentSave().heroRank[0]);
    }
}
