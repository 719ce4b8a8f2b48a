/*
 * Joins two players in the hub and works the debug keys. Left Control shows the overlay, Shift
 * with Return adds 99999 cash, and T clears upgrade counts. Number keys spawn hazards, and E adds
 * experience.
 */
using UnityEngine;
using Xunit;

public class DebugTests : GameTest
{
    [Fact]
    public void DebugOverlayShowsThePadFlagsAndTheKeysGiveCashObjectsExperienceAndClearUpgrades()
    {
        JoinHub(2);
        var overlay = Text("debugText");
        Assert.False(overlay.enabled);
        Press(KeyCode.LeftControl);
        Assert.True(overlay.enabled);
        // The overlay text is five pad flags joined by " . ".
        Assert.Equal("False . False . True . False . False", overlay.text);

        Input.SetKey(KeyCode.LeftShift, true);
        Press(KeyCode.Return);
        Input.SetKey(KeyCode.LeftShift, false);
        Assert.Equal(State.StartingCash + 99999, Global.playerInfo[0].cash);

        Global.playerInfo[0].upgrades_count = new[] { 3, 2 };
        Press(KeyCode.T);
        Assert.Equal(new[] { 0, 0 }, Global.playerInfo[0].upgrades_count);

        Hold("Horizontal 2", 1, 0.5f);
        Vector3 player = Global.players[0].transform.position;
        Press(KeyCode.Alpha1);
        Assert.Single(Object.FindObjectsOfType<script_ramrodSpawner>());
        Press(KeyCode.Alpha3);
        Assert.Single(Object.FindObjectsOfType<script_trainSpawner>());
        Press(KeyCode.Alpha4);
        Assert.Single(Object.FindObjectsOfType<script_trainSpawner_customAnimation>());
        Press(KeyCode.Alpha5);
        Assert.Single(Object.FindObjectsOfType<script_bomb>());
        Press(KeyCode.Alpha2);
        var warning = Assert.Single(Object.FindObjectsOfType<script_ramrodWarning>());
        // Alpha2 puts one warning under player 1, 0.006 above the ground.
        Assert.Equal(new Vector3(player.x, 0.006f, player.z), warning.transform.position);
        Input.SetKey(KeyCode.LeftShift, true);
        Press(KeyCode.Alpha2);
        Input.SetKey(KeyCode.LeftShift, false);
        // With Shift held it adds 100 more, making 101.
        Assert.Equal(101, Object.FindObjectsOfType<script_ramrodWarning>().Length);

        Press(KeyCode.E);
        Assert.Equal(100, Global.leveling_experiencePool);
    }
}
