/*
 * Checks the pause menu inside a level. Start eases time scale to zero, stops the train sound,
 * raises a depth-of-field blur and swaps the running HUD for the pause menu. The D-pad moves
 * between the two buttons. The lower button exits to the hub, and the upper one, like B or Start,
 * resumes with time and blur easing back.
 */
using System.Linq;
using System.Reflection;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class PauseTests : GameTest
{
    /// <summary>
    /// Exactly one audio source may have a clip whose name starts with trainSound, because Single
    /// throws if there are none or several.
    /// </summary>
    static AudioSource TrainSound => State.AudioController.GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name.StartsWith("trainSound"));
    /// <summary>
    /// A button counts as selected when its image uses the buttonSelected sprite.
    /// </summary>
    static bool Selected(int button) => Global.hudPauseMenu.GetComponentsInChildren<Image>().Single(b => b.name == "buttons " + button).sprite.name == "buttonSelected";

    static float Blur()
    {
        var blur = Object.FindObjectOfType<script_pauseBlur>();
        // Blur reads the script's private volumeProfile field by reflection. It returns the
        // depth-of-field focal length, or -1 if the profile has no such override.
        var profile = (VolumeProfile)typeof(script_pauseBlur).GetField("volumeProfile", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(blur);
        return profile.TryGet(out DepthOfField depthOfField) ? depthOfField.focalLength.value : -1;
    }

    // Levels in, waits out the fade from black, and starts a custom train for its sound.
    static void EnterLevelWithTrain()
    {
        EnterLevel();
        Run(1);
        Press(KeyCode.Alpha4);
        Assert.True(TrainSound.isPlaying);
    }

    [Fact]
    public void StartPausesTimeTrainAndBlurAndExitFadesToTheHub()
    {
        EnterLevelWithTrain();
        Press("Start 1");
        // Right after Start, time scale lies between full and zero, so pausing eases in. It
        // reaches 0 a second later.
        Assert.InRange(Time.timeScale, 0.1f, 0.9f);
        Run(1);
        Assert.Equal(0, Time.timeScale);
        Assert.False(TrainSound.isPlaying);
        // At full pause the focal length is 300, the value the resume test scales by.
        Assert.Equal(300, Blur());
        Assert.True(Global.hudPauseMenu.activeSelf);
        Assert.False(Global.hudGameRunning.activeSelf);
        Assert.True(Selected(0));

        Hold("Dpad Vertical 1", -1, 0.1f);
        Hold("Dpad Vertical 1", -1, 0.1f); // already at the bottom
        Assert.False(Selected(0));
        Assert.True(Selected(1));
        Press("A 1");
        // Exiting restores time scale 1 at once, before the 1.4-second fade to the hub.
        Assert.Equal(1, Time.timeScale);
        Run(1.4f);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
    }

    [Theory]
    [InlineData("A 1")]
    [InlineData("B 1")]
    [InlineData("Start 1")]
    public void ResumeRestartsTheTrainAndTimeWhileTheBlurFollows(string button)
    {
        EnterLevelWithTrain();
        Press("Start 1");
        Run(1);
        // Down and then up brings the selection back to the first button before the resume input.
        Hold("Dpad Vertical 1", -1, 0.1f);
        Hold("Dpad Vertical 1", 1, 0.1f);
        Assert.True(Selected(0));
        Press(button);
        Assert.False(Global.world_gamePaused);
        Assert.True(TrainSound.isPlaying);
        Assert.InRange(Time.timeScale, 0.05f, 0.9f);
        // While resuming, the blur follows the time scale. For example, at time scale 0.5 the
        // focal length is (1 - 0.5) * 300 = 150.
        Assert.Equal((1 - Time.timeScale) * 300, Blur(), 3);
        Run(1.2f);
        Assert.Equal(1, Time.timeScale);
        Assert.False(Global.hudPauseMenu.activeSelf);
        Assert.Equal("map_canyon", SceneManager.GetActiveScene().name);
    }
}
