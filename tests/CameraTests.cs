/*
 * Checks the camera rig as players move, a ramrod lands and the map select screen is used. Rig and
 * Camera find their objects by name on each use, and AssertNear allows 0.05 of distance.
 */
using UnityEngine;
using Xunit;

public class CameraTests : GameTest
{
    static Transform Rig => GameObject.Find("Camera Rig").transform;
    static Transform Camera => GameObject.Find("Camera").transform;

    static void AssertNear(Vector3 expected, Vector3 actual) => Assert.True(Vector3.Distance(expected, actual) < 0.05f, $"expected {expected}, got {actual}");

    [Fact]
    public void TheCameraFollowsTheLivingPlayersCentreAndPullsBackAsTheySpread()
    {
        JoinHub(1, 2);
        Run(1);
        // The rig's base offset, (0, 7, -7), before anyone moves.
        AssertNear(new Vector3(0, 7, -7), Rig.position);

        Input.SetAxis("Horizontal 1", 1);
        Input.SetAxis("Vertical 2", 1);
        Run(1.7f);
        Input.SetAxis("Horizontal 1", 0);
        Input.SetAxis("Vertical 2", 0);
        Run(2);
        // Players at (5.95, 0, 0) and (0, 0, 5.95): the wider side, 5.95, over 0.75, times 1.25.
        AssertNear(new Vector3(2.975f, 9.917f, 2.975f - 9.917f), Rig.position);

        Press(KeyCode.Alpha3); // a train along z = 6 runs over player 2
        Run(4);
        Assert.False(Global.playerInfo[1].alive);
        // With player 2 dead only player 1 counts, so the rig centres on x = 5.95 at the base
        // offset.
        AssertNear(new Vector3(5.95f, 7, -7), Rig.position);
    }

    [Fact]
    public void ALandingRamrodShakesTheCameraTheShakeDecaysAndPauseHoldsItStill()
    {
        JoinHub(1);
        Press(KeyCode.Alpha2);
        Run(1.45f);
        Assert.InRange(Global.camera_cameraShake, 0.3f, 0.9f);
        Vector3 shake = Camera.position - Rig.position;
        Assert.NotEqual(Vector3.zero, shake);
        Assert.InRange(shake.magnitude, 0, Global.camera_maxShake * 0.3f * 1.5f);

        Press("Start 1");
        Run(1);
        Assert.True(Global.camera_cameraShake > 0.015f);
        // While paused, the shake value holds above zero but the camera sits on the rig.
        Assert.Equal(Rig.position, Camera.position);

        Press("Start 1");
        Run(2);
        Assert.Equal(0, Global.camera_cameraShake);
        Assert.Equal(Rig.position, Camera.position);
    }

    [Fact]
    public void MapSelectTurnsTheCameraToTheChosenPlanet()
    {
        JoinHub(1);
        Global.saveManager.UnlockMap(1);
        Hold("Horizontal 1", 1, 1);
        Press("A 1");
        Run(2);
        // Unlocking map 1 lets moving right and pressing A pick its planet. The rig moves to x =
        // 100, pitched 17 degrees, and the d-pad steps 10 along x to the next planet.
        AssertNear(new Vector3(100, 0.1f, -0.3f), Rig.position);
        Assert.Equal(17, Rig.eulerAngles.x, 1);

        Hold("Dpad Horizontal 1", 1, 0.1f);
        Run(2);
        AssertNear(new Vector3(110, 0.1f, -0.3f), Rig.position);

        Press("B 1");
        Run(3);
        // Backing out returns the rig to player 1 at x = 3.5 with the 60 degree pitch again.
        AssertNear(new Vector3(3.5f, 7, -7), Rig.position);
        Assert.Equal(60, Rig.eulerAngles.x, 0);
    }
}
