/*
 * Tests the wave cycle by driving the game with simulated input and elapsed time, then reading
 * global state, HUD text and the audio controller. Each test enters a level, starts a wave from
 * the intermission, clears it, and checks what the following intermission shows.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class WaveTests : GameTest
{
    /// <summary>
    /// True when any AudioSource on the audio controller is playing a clip with this name; a source
    /// with no clip never matches.
    /// </summary>
    static bool Playing(string clip) => State.AudioController.GetComponents<AudioSource>().Any(s => s.isPlaying && s.clip?.name == clip);
    static GameObject[] Enemies => GameObject.FindGameObjectsWithTag("Enemy");

    [Fact]
    public void IntermissionCountsDownReturnStartsTheWaveAndClearingItGivesTheFlawlessBannerAndTheNextIntermission()
    {
        EnterLevel();
        // The pattern accepts any countdown from 170 to 179, so the exact remaining seconds need
        // not match.
        Assert.Matches(@"^Intermission: 17\d\nUp Next: 1$", Global.hud_waveCounter.text);
        // Holding down and left and then pressing A should open player 1's store, which the next
        // assertion checks.
        Input.SetAxis("Vertical 1", -1);
        Hold("Horizontal 1", -1, 0.85f);
        Input.SetAxis("Vertical 1", 0);
        Press("A 1");
        Assert.True(Global.store_open[0]);

        Press(KeyCode.Return);
        Assert.False(Global.intermission);
        Assert.False(Global.store_open[0]);
        Assert.Equal("Wave: 1", Global.hud_waveCounter.text);
        Assert.True(Playing("music"));
        Assert.Equal(3, Enemies.Length);
        // Each enemy must lie within 2.5 of x = 8 and within 2.5 of |z| = 3, so spawns sit on
        // either side of the z axis.
        Assert.All(Enemies, e => Assert.True(Mathf.Abs(e.transform.position.x - 8) <= 2.5f && Mathf.Abs(Mathf.Abs(e.transform.position.z) - 3) <= 2.5f));
        // A second Return during the wave must not spawn more enemies.
        Press(KeyCode.Return);
        Assert.Equal(3, Enemies.Length);

        ClearWave(8);
        Assert.True(Global.intermission);
        Assert.True(Global.hud_flawlessVictoryOverlay.activeSelf);
        Assert.True(Playing("music_end"));
        // One frame is needed before the HUD shows the next intermission.
        Engine.Step(Scenes.FrameTime);
        Assert.Equal("Intermission: 60\nUp Next: 2", Global.hud_waveCounter.text);
    }

    [Fact]
    public void EveryPlayerMustBeReadyAndAWaveWithAHurtPlayerIsNotFlawlessButBringsTheDeadBack()
    {
        EnterLevel(2);
        Press("Back 1");
        Assert.True(Global.players[0].playerReadyObject.activeSelf);
        // The second Back withdraws player 1's ready state, so player 2 being ready alone keeps
        // the intermission running.
        Press("Back 1");
        Press("Back 2");
        Assert.True(Global.intermission);
        Press("Back 1");
        Assert.False(Global.intermission);
        Assert.DoesNotContain(true, Global.player_readyForWave);

        Hold("Horizontal 2", 1, 1);
        Run(2.5f);
        Assert.True(Global.playerInfo[1].health < 20);
        // Zeroing health forces the death; after 0.1 seconds the player object is expected to be
        // gone.
        Global.playerInfo[1].health = 0;
        Run(0.1f);
        Assert.True(Global.players[1] == null);
        ClearWave(10);
        Assert.True(Global.intermission);
        Assert.False(Global.hud_flawlessVictoryOverlay.activeSelf);
        Assert.True(Global.playerInfo[1].alive);
        Assert.Equal(20, Global.playerInfo[1].health);
        Assert.True(Global.players[1] != null);
    }

    [Fact]
    public void EachChunkOfTheNextWaveSpawnsOnItsOwnTimer()
    {
        EnterLevel();
        Press(KeyCode.Return);
        ClearWave(8);
        Press(KeyCode.Return);
        Assert.Equal("Wave: 2", Global.hud_waveCounter.text);
        // Names are matched by prefix, so a spawned object counts as long as its name starts with
        // the enemy type.
        int Count(string enemy) => Enemies.Count(e => e.name.StartsWith(enemy));
        Assert.Equal((2, 2), (Count("Melee"), Count("Dumdum")));
        // After 4 seconds a later melee chunk has spawned, bringing the count from 2 to 4, while
        // the wave is still running.
        Run(4);
        Assert.Equal(4, Count("Melee"));
        Assert.False(Global.intermission);
    }
}
