/*
 * Checks when losing a player ends the game: with one player during a running wave it slows time,
 * plays the game-over clip once and returns to the hub with the experience saved. A living second
 * player, or the intermission, prevents all of that.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class GameOverTests : GameTest
{
    /// <summary>
    /// Counts one-shots of the game-over clip across every source on the audio controller.
    /// </summary>
    static int GameOverSounds => State.AudioController.GetComponents<AudioSource>().Sum(s => s.oneShots.Count(c => c == State.AudioController.clip_game_over));

    [Fact]
    public void AllPlayersDeadInAWaveEndsTheGameSlowlyAndSavesTheExperienceToTheHub()
    {
        EnterLevel();
        Press(KeyCode.E);
        Hold("Vertical 1", 1, 1.7f);
        Press("Back 1");
        Assert.False(Global.intermission);
        Press(KeyCode.Alpha3);
        Run(2.5f);
        Assert.False(Global.playerInfo[0].alive);
        Assert.True(Global.gameOverText.activeSelf);
        // Time runs at a quarter of normal speed while the game-over text shows.
        Assert.Equal(0.25f, Time.timeScale);
        Assert.Equal(1, GameOverSounds);
        int experience = Global.leveling_experiencePool;
        Assert.True(experience >= 100);

        Run(4);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        Assert.Equal(1, Time.timeScale);
        // The pool's value is what ends up in hero slot 0 of the save.
        Assert.Equal(experience, Global.saveManager.CurrentSave().heroExperience[0]);
    }

    [Fact]
    public void NoGameOverWhileAPlayerLivesOrDuringTheIntermission()
    {
        EnterLevel(2);
        Run(1);
        Hold("Vertical 1", 1, 1.7f);

        Press(KeyCode.Alpha3);
        Run(2.5f);
        // Still in the intermission, the player survives and is found back at the origin even
        // though they walked away.
        Assert.True(Global.intermission);
        Assert.True(Global.playerInfo[0].alive);
        Assert.Equal(Vector3.zero, Global.players[0].transform.position);

        Hold("Vertical 1", 1, 1.7f);
        // Both pads press Back before the intermission is expected to end.
        Press("Back 1");
        Press("Back 2");
        Assert.False(Global.intermission);
        Press(KeyCode.Alpha3);
        Run(2.5f);
        Assert.False(Global.playerInfo[0].alive);
        Assert.True(Global.playerInfo[1].alive);
        Assert.False(Global.gameOverText.activeSelf);
        Assert.Equal(1, Time.timeScale);
    }
}
