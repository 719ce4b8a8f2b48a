/*
 * Drives the hub's map-select console. It opens only once every joined player stands at it, and
 * the hologram and ready-light material follow how many players are there. The D-pad moves through
 * the maps and B closes the menu. A on a map launches it and stores its ID in the save as the
 * launch map.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class MapSelectTests : GameTest
{
    static string Lights => GameObject.Find("Ready Lights").GetComponent<MeshRenderer>().material.name;

    [Fact]
    public void WithEveryPlayerAtMapSelectAOpensItAndTheChosenUnlockedMapLaunches()
    {
        Run(0.1f);
        EditSave(save => save.mapsUnlocked[1] = true);
        JoinHub(1, 2);
        // With only player 1 at the console there is no hologram and the lights are not in their
        // full state. A leaves the menu closed.
        Hold("Horizontal 1", 1, 1);
        Assert.False(GameObject.Find("Hologram"));
        Assert.Equal("materials 2", Lights);
        Press("A 1");
        Assert.False(Global.hub_mapSelect_open);

        Hold("Horizontal 2", 1, 1);
        Assert.True(GameObject.Find("Hologram"));
        Assert.Equal("materials 4", Lights);
        Press("A 2");
        Assert.True(Global.hub_mapSelect_open);
        Assert.Equal("Canyon", Text("ui_map").text);
        // Two taps right bring the shown map from Canyon to Station, which the save edit above
        // unlocked.
        Hold("Dpad Horizontal 1", 1, 0.1f);
        Hold("Dpad Horizontal 1", 1, 0.1f);
        Assert.Equal("Station", Text("ui_map").text);
        // After a second the camera rig's x lies in the range expected for the Station entry.
        Run(1);
        Assert.InRange(GameObject.Find("Camera Rig").transform.position.x, 105, 111);
        Press("B 1");
        Assert.False(Global.hub_mapSelect_open);
        Assert.False(GameObject.Find("ui"));

        // After reopening, one tap right and A launch Station, and its mapID of 1 is written to
        // the save.
        Press("A 1");
        Hold("Dpad Horizontal 1", 1, 0.1f);
        Press("A 1");
        Run(1.5f);
        Assert.Equal("map_station", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Global.saveManager.CurrentSave().launchSequence_mapID);
    }

    [Fact]
    public void ChoosingTheMapTwiceLeavesTheHubOnce()
    {
        // With a single player, three A presses at the console still end on map_canyon, and hero
        // 0's experience is exactly 100.
        JoinHub(1);
        Press(KeyCode.E);
        Hold("Horizontal 1", 1, 1);
        Press("A 1");
        Press("A 1");
        Press("A 1");
        Run(1.5f);
        Assert.Equal("map_canyon", SceneManager.GetActiveScene().name);
        Assert.Equal(100, Global.saveManager.CurrentSave().heroExperience[0]);
    }
}
