/*
 * Covers the older map-selection screen built by Scenes.BuildOldMapSelect. D-pad up or down on
 * pads 1 to 3 moves through the unlocked maps and updates the name, description, thumbnail and
 * camera. A loads the chosen map and writes the planet info file, a locked map is skipped, and B
 * on pad 4 returns to the hub.
 */
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

public class OldMapScreenTests : GameTest
{
    [Fact]
    public void DpadMovesThroughUnlockedMapsAndAWritesThePlanetInfoAndLoadsTheMap()
    {
        // The planet info file is deleted first, so the read at the end shows that this run wrote
        // it.
        string planetInfo = Application.persistentDataPath + "/launchSequence_planetInfo";
        File.Delete(planetInfo);
        Run(0.1f);
        EditSave(save => save.mapsUnlocked[1] = true);
        Scenes.BuildOldMapSelect();
        Run(1.4f);
        Assert.Equal("Canyon", Text("ui_map").text);
        // One up step from pad 1 and one from pad 2 land on Station.
        Hold("Dpad Vertical 1", 1, 0.1f);
        Hold("Dpad Vertical 2", 1, 0.1f);
        Assert.Equal("Station", Text("ui_map").text);
        Assert.StartsWith("An orbital station", Text("ui_description").text);
        Assert.Equal("thumb_station", GameObject.Find("ui_thumbnail").GetComponent<Image>().sprite.name);
        Run(1);
        Assert.InRange(GameObject.Find("cameraObject").transform.position.x, 9.9f, 10.1f);
        // Pad 3 steps back down to Canyon, and pad 1 steps up to Station again before A.
        Hold("Dpad Vertical 3", -1, 0.1f);
        Assert.Equal("Canyon", Text("ui_map").text);
        Hold("Dpad Vertical 1", 1, 0.1f);

        Press("A 1");
        Run(1.4f);
        Assert.Equal("map_station", SceneManager.GetActiveScene().name);
        // The written file holds JSON with a planetID of 1 for Station.
        Assert.Contains("\"planetID\":1", File.ReadAllText(planetInfo));
    }

    [Fact]
    public void APressWhileTheScreenFadesInStillLoadsTheMap()
    {
        Run(0.1f);
        Scenes.BuildOldMapSelect();
        // A is pressed only 0.3 seconds after the screen is built, while it is still fading in.
        Run(0.3f);
        Press("A 1");
        Run(1.4f);
        Assert.Equal("map_canyon", SceneManager.GetActiveScene().name);
    }

    [Fact]
    public void ALockedMapIsLeftOutAndBGoesBackToTheHub()
    {
        Run(0.1f);
        Scenes.BuildOldMapSelect();
        Run(1.4f);
        Hold("Dpad Vertical 1", 1, 0.1f);
        Assert.Equal("Canyon", Text("ui_map").text);
        // With map 1 locked, an up step stays on Canyon, and Canyon is still shown seven seconds
        // later.
        Run(7);
        Assert.Equal("Canyon", Text("ui_map").text);
        Press("B 4");
        Run(1.4f);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
    }
}
