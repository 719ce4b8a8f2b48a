/*
 * Exercises one player's movement and aiming inside a level. It covers walking with the left stick
 * until a wall stops it, facing the walk direction unless the right stick aims, and the laser
 * sight and marker toggles. It also covers the dash with its decaying knockback and the dance that
 * walking cancels. Player is always the first entry in Global.players.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class MoveAimTests : GameTest
{
    static script_playerController Player => Global.players[0];
    /// <summary>
    /// Facing compares the player object's forward vector with a unit direction and allows a
    /// distance of up to 0.02.
    /// </summary>
    static bool Facing(Vector3 direction) => Vector3.Distance(Player.playerObject.transform.forward, direction) < 0.02f;

    [Fact]
    public void LeftStickWalksUntilAWallAndAimsUnlessTheRightStickAims()
    {
        EnterLevel();
        // Walking back for 3.5 seconds stops between z -9.5 and -9.2 with x unchanged, so a wall
        // halts the player there. With no right-stick input the player faces the walk direction.
        Hold("Vertical 1", -1, 3.5f);
        Assert.InRange(Player.transform.position.z, -9.5f, -9.2f);
        Assert.Equal(0, Player.transform.position.x, 3);
        Assert.True(Facing(Vector3.back));

        // With the stick held forward, the right stick takes over facing, and Aim(0, 0) hands
        // facing back to the walk direction. Meanwhile the player has moved forward to z -7.5 to
        // -7.
        Input.SetAxis("Vertical 1", 1);
        Aim(1, 0);
        Assert.True(Facing(Vector3.right));
        Aim(0, 0);
        Assert.True(Facing(Vector3.forward));
        Assert.InRange(Player.transform.position.z, -7.5f, -7f);
    }

    [Fact]
    public void LeftTriggerShowsTheLaserOnlyWithAGunAndTheRightStickPressShowsTheMarker()
    {
        EnterLevel();
        // The search includes inactive children because the laser sight object can be inactive.
        GameObject laser = Player.GetComponentsInChildren<MeshRenderer>(true).First(r => r.name == "Laser Sight").gameObject;
        Input.SetAxis("Left Trigger 1", 1);
        Input.SetButton("Right Stick 1", true);
        Run(0.1f);
        Assert.True(laser.activeSelf);
        Assert.True(Player.playerMarkerObject.activeSelf);
        Input.SetButton("Right Stick 1", false);
        // Y moves to the empty slot, and the laser goes off although Left Trigger is still held.
        // The marker goes off because the stick press was released.
        Press("Y 1");
        Assert.False(laser.activeSelf);
        Assert.False(Player.playerMarkerObject.activeSelf);
    }

    [Fact]
    public void LeftStickPressDashesOncePerCooldownAndTheKnockbackDecays()
    {
        EnterLevel();
        PlayerInfo info = Global.playerInfo[0];
        Run(0.3f);
        Input.SetAxis("Horizontal 1", 1);
        Press("Left Stick 1");
        // The first press sets a knockback between 1 and 8. A second press right after it must not
        // raise the value, which is already decaying.
        float afterDash = info.knockback;
        Assert.InRange(afterDash, 1, 8);
        Press("Left Stick 1");
        Assert.True(info.knockback < afterDash);
        Input.SetAxis("Horizontal 1", 0);
        Run(1);
        // A second after the stick is released, the dash has carried the player to x 2.8 to 3.6,
        // and both knockback and its direction are back to zero.
        Assert.InRange(Player.transform.position.x, 2.8f, 3.6f);
        Assert.Equal(0, info.knockback);
        Assert.Equal(Vector3.zero, info.knockback_direction);
    }

    [Fact]
    public void DpadDownDancesUntilThePlayerWalks()
    {
        EnterLevel();
        HeroType hero = Global.playerInfo[0].hero;
        // Sprite reads the material on the sprite renderer at the moment of the call, so calls
        // made at different times can see different frames.
        Material Sprite() => Player.playerSprite.GetComponent<SpriteRenderer>().material;
        Hold("Dpad Vertical 1", -1, 0.1f);
        Material first = Sprite();
        Run(0.2f);
        Assert.Contains(first, hero.danceFrames);
        Assert.NotEqual(first, Sprite());
        Assert.Contains(Sprite(), hero.danceFrames);
        // Walking for a tenth of a second replaces the dance frames.
        Hold("Horizontal 1", 1, 0.1f);
        Assert.DoesNotContain(Sprite(), hero.danceFrames);
    }
}
