/*
 * Checks who becomes a player in the hub. Pads 1 and 3 are brought in, and then A is pressed on
 * pad 1 and B on pad 2. Only pads 1 and 3 end up active. Both have the first hero and no costume,
 * and they get playerIDs 0 and 1 in that order. Both stand at the player spawn, and both are in
 * the camera's player list.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class JoinTests : GameTest
{
    [Fact]
    public void AOnAFreePadAddsAPlayerWithTheFirstHeroAtPlayerSpawnAndTheCameraTakesThemIn()
    {
        JoinHub(1, 3);
        Press("A 1");
        Press("B 2");
        Assert.Equal(new[] { 1, 3 }, State.ActivePlayers.Select(p => p.controller_id));
        Assert.All(State.ActivePlayers, p => Assert.Same(Global.lib_heroes[0], p.hero));
        Assert.All(State.ActivePlayers, p => Assert.Equal("None", p.costume.costumeName));
        Assert.Equal(2, Global.playerCount);
        Assert.Equal(new[] { 0, 1 }, Global.players.Select(p => p.playerID));
        Assert.Equal(new[] { 1, 3 }, Global.players.Select(p => p.controllerID));
        Assert.All(Global.players, p => Assert.Equal(GameObject.Find("Player Spawn").transform.position, p.transform.position));
        var camera = GameObject.Find("Camera").GetComponent<script_camera>();
        // Both sides are sorted by instance ID, so the check does not depend on the order in which
        // the camera stores its players.
        Assert.Equal(Global.players.Select(p => p.gameObject).OrderBy(g => g.GetInstanceID()), camera.players.OrderBy(g => g.GetInstanceID()));
    }
}
