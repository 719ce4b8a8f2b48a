/*
 * Tests InputController's per-pad flags frame by frame. A held flag stays true while the input
 * lasts. A _pressed flag is true only in the first frame the input starts, and a _released flag
 * only in the first frame it stops. universal_ flags report a press on any pad. An axis counts as
 * held from magnitude 0.5 in the named direction, and direction_ flags merge the D-pad and left
 * stick.
 */
using UnityEngine;
using Xunit;

public class PadInputTests : GameTest
{
    static InputController Pads => State.InputController;
    /// <summary>
    /// Frame advances the engine by exactly one frame, so press, hold and release states can each
    /// be checked on their own.
    /// </summary>
    static void Frame() => Engine.Step(Scenes.FrameTime);
    /// <summary>
    /// Flag reads a public bool[] field of the controller by name through reflection and indexes it
    /// by pad number. The names used in the tests must therefore match the controller's fields
    /// exactly.
    /// </summary>
    static bool Flag(string name, int pad) => ((bool[])typeof(InputController).GetField(name).GetValue(Pads))[pad];

    [Fact]
    public void EachPadReportsHeldPressedAndReleasedAndAnyPadFlagsFollowThePresses()
    {
        Run(0.1f);
        Input.SetButton("A 2", true);
        Input.SetButton("Right Bumper 2", true);
        Input.SetButton("Start 2", true);
        Input.SetAxis("Dpad Vertical 2", 1);
        Input.SetAxis("Right Trigger 2", 1);
        Input.SetAxis("Horizontal 3", -1);
        // After one frame, pad 2 reports held and pressed for every input set on it, and D-pad up
        // also sets the merged direction_u_pressed. Pad 3's stick left sets direction_l_pressed on
        // pad 3 alone.
        Frame();
        foreach (string flag in new[] { "a", "a_pressed", "right_bumper_pressed", "start", "dpad_u_pressed", "direction_u_pressed", "right_trigger_pressed" })
            Assert.True(Flag(flag, 2), flag);
        Assert.True(Flag("direction_l_pressed", 3));
        Assert.False(Flag("a", 1));
        Assert.False(Flag("direction_l", 2));
        Assert.True(Pads.universal_a_pressed && Pads.universal_direction_u_pressed && Pads.universal_direction_l_pressed);
        Assert.False(Pads.universal_b_pressed);

        // In a second frame with the inputs unchanged, the held flags stay and every _pressed flag
        // clears. start clears as well, so start is reported only in the frame it goes down.
        Frame();
        Assert.True(Flag("a", 2) && Flag("dpad_u", 2) && Flag("right_trigger", 2));
        foreach (string flag in new[] { "a_pressed", "start", "dpad_u_pressed", "right_trigger_pressed", "right_bumper_pressed" })
            Assert.False(Flag(flag, 2), flag);
        Assert.False(Pads.universal_a_pressed || Pads.universal_direction_u_pressed);

        Input.SetButton("A 2", false);
        Input.SetButton("Right Bumper 2", false);
        Input.SetAxis("Dpad Vertical 2", 0);
        Input.SetAxis("Right Trigger 2", 0);
        // Releasing sets the _released flags for the release frame only, and the next frame clears
        // them.
        Frame();
        foreach (string flag in new[] { "a_released", "right_bumper_released", "dpad_u_released", "direction_u_released", "right_trigger_released" })
            Assert.True(Flag(flag, 2), flag);
        Frame();
        Assert.False(Flag("a_released", 2) || Flag("dpad_u_released", 2));
    }

    /// <summary>
    /// The right stick's vertical axis is inverted relative to the left: RVertical -0.5 counts as
    /// up, while Vertical -0.5 counts as the left stick down. Values of 0.49 and 0.3 fall short of
    /// held.
    /// </summary>
    [Theory]
    [InlineData("Dpad Vertical 1", 0.5f, "dpad_u", true)]
    [InlineData("Dpad Vertical 1", 0.49f, "dpad_u", false)]
    [InlineData("Dpad Horizontal 1", -0.5f, "dpad_l", true)]
    [InlineData("Vertical 1", -0.5f, "left_stick_d", true)]
    [InlineData("Horizontal 1", 0.49f, "left_stick_r", false)]
    [InlineData("RVertical 1", -0.5f, "right_stick_u", true)]
    [InlineData("RVertical 1", 0.5f, "right_stick_d", true)]
    [InlineData("RHorizontal 1", 0.5f, "right_stick_r", true)]
    [InlineData("Left Trigger 1", 0.5f, "left_trigger", true)]
    [InlineData("Left Trigger 1", 0.3f, "left_trigger", false)]
    public void AnAxisCountsAsHeldFromHalfWay(string axis, float value, string flag, bool held)
    {
        Run(0.1f);
        Input.SetAxis(axis, value);
        Frame();
        Assert.Equal(held, Flag(flag, 1));
        Assert.Equal(held, Flag(flag + "_pressed", 1));
        Input.SetAxis(axis, 0);
        Frame();
        Assert.Equal(held, Flag(flag + "_released", 1));
    }

    [Fact]
    public void ADirectionHeldByTheDpadAndTheStickPressesOnceAndReleasesWhenBothLetGo()
    {
        Run(0.1f);
        Input.SetAxis("Vertical 1", 1);
        Frame();
        Input.SetAxis("Dpad Vertical 1", 1);
        Frame();
        Assert.True(Flag("dpad_u_pressed", 1));
        Assert.False(Flag("direction_u_pressed", 1));
        Input.SetAxis("Vertical 1", 0);
        Frame();
        Assert.True(Flag("left_stick_u_released", 1));
        Assert.False(Flag("direction_u_released", 1));
        Input.SetAxis("Dpad Vertical 1", 0);
        Frame();
        Assert.True(Flag("direction_u_released", 1));
    }
}
