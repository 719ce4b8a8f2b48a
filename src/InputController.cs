/*
 * Polls up to four gamepads once per frame through Unity's Input Manager and publishes the results
 * as public per-pad arrays that other scripts read, with slot i holding pad i. Update fills slots
 * 1 to 4 through Controller, then UniversalControls folds every slot into single any-pad flags, so
 * those flags always reflect the same frame's readings. Buttons take their held, down and up
 * states straight from Unity. D-pad, stick and trigger axes become on/off states through a 0.5
 * threshold and are compared with private last-frame copies to derive pressed and released edges.
 * The instance registers itself in State and survives scene loads.
 */
using UnityEngine;

public class InputController : MonoBehaviour
{
    /// <summary>
    /// Every array has five slots so pad numbers 1 to 4 index them directly; slot 0 is read by
    /// UniversalControls but never written by Controller.
    /// </summary>
    [HideInInspector] public bool[] a = new bool[5];
    [HideInInspector] public bool[] b = new bool[5];
    [HideInInspector] public bool[] x = new bool[5];
    [HideInInspector] public bool[] y = new bool[5];

    /// <summary>
    /// True only on the frame the button goes down, as reported by GetButtonDown; a button that
    /// stays held reads false here on every later frame.
    /// </summary>
    [HideInInspector] public bool[] a_pressed = new bool[5];
    [HideInInspector] public bool[] b_pressed = new bool[5];
    [HideInInspector] public bool[] x_pressed = new bool[5];
    [HideInInspector] public bool[] y_pressed = new bool[5];

    /// <summary>
    /// True only on the frame the button comes back up.
    /// </summary>
    [HideInInspector] public bool[] a_released = new bool[5];
    [HideInInspector] public bool[] b_released = new bool[5];
    [HideInInspector] public bool[] x_released = new bool[5];
    [HideInInspector] public bool[] y_released = new bool[5];

    /// <summary>
    /// D-pad states come from axis readings, not buttons, so each is on only while its axis is at
    /// least half deflected.
    /// </summary>
    [HideInInspector] public bool[] dpad_u = new bool[5];
    [HideInInspector] public bool[] dpad_d = new bool[5];
    [HideInInspector] public bool[] dpad_l = new bool[5];
    [HideInInspector] public bool[] dpad_r = new bool[5];

    [HideInInspector] public bool[] dpad_u_pressed = new bool[5];
    [HideInInspector] public bool[] dpad_d_pressed = new bool[5];
    [HideInInspector] public bool[] dpad_l_pressed = new bool[5];
    [HideInInspector] public bool[] dpad_r_pressed = new bool[5];

    [HideInInspector] public bool[] dpad_u_released = new bool[5];
    [HideInInspector] public bool[] dpad_d_released = new bool[5];
    [HideInInspector] public bool[] dpad_l_released = new bool[5];
    [HideInInspector] public bool[] dpad_r_released = new bool[5];

    [HideInInspector] public float[] left_stick_h = new float[5];
    [HideInInspector] public float[] left_stick_v = new float[5];
    [HideInInspector] public bool[] left_stick_pressed = new bool[5];

    [HideInInspector] public float[] right_stick_h = new float[5];
    [HideInInspector] public float[] right_stick_v = new float[5];
    [HideInInspector] public bool[] right_stick_pressed = new bool[5];

    [HideInInspector] public bool[] left_stick_u = new bool[5];
    [HideInInspector] public bool[] left_stick_d = new bool[5];
    [HideInInspector] public bool[] left_stick_l = new bool[5];
    [HideInInspector] public bool[] left_stick_r = new bool[5];

    [HideInInspector] public bool[] left_stick_u_pressed = new bool[5];
    [HideInInspector] public bool[] left_stick_d_pressed = new bool[5];
    [HideInInspector] public bool[] left_stick_l_pressed = new bool[5];
    [HideInInspector] public bool[] left_stick_r_pressed = new bool[5];

    [HideInInspector] public bool[] left_stick_u_released = new bool[5];
    [HideInInspector] public bool[] left_stick_d_released = new bool[5];
    [HideInInspector] public bool[] left_stick_l_released = new bool[5];
    [HideInInspector] public bool[] left_stick_r_released = new bool[5];

    [HideInInspector] public bool[] right_stick_u = new bool[5];
    [HideInInspector] public bool[] right_stick_d = new bool[5];
    [HideInInspector] public bool[] right_stick_l = new bool[5];
    [HideInInspector] public bool[] right_stick_r = new bool[5];

    [HideInInspector] public bool[] right_stick_u_pressed = new bool[5];
    [HideInInspector] public bool[] right_stick_d_pressed = new bool[5];
    [HideInInspector] public bool[] right_stick_l_pressed = new bool[5];
    [HideInInspector] public bool[] right_stick_r_pressed = new bool[5];

    [HideInInspector] public bool[] right_stick_u_released = new bool[5];
    [HideInInspector] public bool[] right_stick_d_released = new bool[5];
    [HideInInspector] public bool[] right_stick_l_released = new bool[5];
    [HideInInspector] public bool[] right_stick_r_released = new bool[5];

    [HideInInspector] public bool[] right_trigger = new bool[5];
    [HideInInspector] public bool[] left_trigger = new bool[5];
    [HideInInspector] public bool[] right_trigger_pressed = new bool[5];
    [HideInInspector] public bool[] left_trigger_pressed = new bool[5];
    [HideInInspector] public bool[] right_trigger_released = new bool[5];
    [HideInInspector] public bool[] left_trigger_released = new bool[5];

    [HideInInspector] public bool[] right_bumper = new bool[5];
    [HideInInspector] public bool[] left_bumper = new bool[5];
    [HideInInspector] public bool[] right_bumper_pressed = new bool[5];
    [HideInInspector] public bool[] left_bumper_pressed = new bool[5];
    [HideInInspector] public bool[] right_bumper_released = new bool[5];
    [HideInInspector] public bool[] left_bumper_released = new bool[5];

    [HideInInspector] public bool[] start = new bool[5];
    [HideInInspector] public bool[] select = new bool[5];

    /// <summary>
    /// A direction merges the D-pad with the left stick, so either source can hold it.
    /// </summary>
    [HideInInspector] public bool[] direction_u = new bool[5];
    [HideInInspector] public bool[] direction_d = new bool[5];
    [HideInInspector] public bool[] direction_l = new bool[5];
    [HideInInspector] public bool[] direction_r = new bool[5];

    [HideInInspector] public bool[] direction_u_pressed = new bool[5];
    [HideInInspector] public bool[] direction_d_pressed = new bool[5];
    [HideInInspector] public bool[] direction_l_pressed = new bool[5];
    [HideInInspector] public bool[] direction_r_pressed = new bool[5];

    [HideInInspector] public bool[] direction_u_released = new bool[5];
    [HideInInspector] public bool[] direction_d_released = new bool[5];
    [HideInInspector] public bool[] direction_l_released = new bool[5];
    [HideInInspector] public bool[] direction_r_released = new bool[5];

    /// <summary>
    /// Recomputed at the end of every Update; each is true when any slot's matching pressed flag is
    /// true on this frame.
    /// </summary>
    [HideInInspector] public bool universal_a_pressed = false;
    [HideInInspector] public bool universal_b_pressed = false;
    [HideInInspector] public bool universal_x_pressed = false;
    [HideInInspector] public bool universal_y_pressed = false;

    [HideInInspector] public bool universal_direction_u_pressed = false;
    [HideInInspector] public bool universal_direction_d_pressed = false;
    [HideInInspector] public bool universal_direction_l_pressed = false;
    [HideInInspector] public bool universal_direction_r_pressed = false;

    /// <summary>
    /// Previous-frame states that the pressed and released edges are computed against. They start
    /// false, so a direction already held on the first polled frame reads as pressed on that frame.
    /// </summary>
    private bool[] dpad_u_last = new bool[5];
    private bool[] dpad_d_last = new bool[5];
    private bool[] dpad_l_last = new bool[5];
    private bool[] dpad_r_last = new bool[5];

    private bool[] left_stick_u_last = new bool[5];
    private bool[] left_stick_d_last = new bool[5];
    private bool[] left_stick_l_last = new bool[5];
    private bool[] left_stick_r_last = new bool[5];

    private bool[] right_stick_u_last = new bool[5];
    private bool[] right_stick_d_last = new bool[5];
    private bool[] right_stick_l_last = new bool[5];
    private bool[] right_stick_r_last = new bool[5];

    private bool[] direction_u_last = new bool[5];
    private bool[] direction_d_last = new bool[5];
    private bool[] direction_l_last = new bool[5];
    private bool[] direction_r_last = new bool[5];

    private bool[] right_trigger_last = new bool[5];
    private bool[] left_trigger_last = new bool[5];

    /// <summary>
    /// Publishes this instance through the static State reference and keeps its game object alive
    /// across scene loads, so the per-pad arrays and last-frame history carry over between scenes.
    /// Any later instance's Awake would overwrite that reference.
    /// </summary>
    private void Awake()
    {
        State.InputController = this;
        DontDestroyOnLoad(gameObject);
    }

    /// <summary>
    /// Order matters: the pads must be polled before UniversalControls, which only ORs together the
    /// pressed flags already written this frame; swapping the calls would make the any-pad flags
    /// lag one frame behind.
    /// </summary>
    private void Update()
    {
        Keyboard();
        Controller(1);
        Controller(2);
        Controller(3);
        Controller(4);
        UniversalControls();
    }

    /// <summary>
    /// Reads pad i using names built from the control name, a space and the pad number, for example
    /// "A 2". Each such name has to exist in the Input Manager, or Unity throws when it is looked
    /// up. i is expected to be 1 to 4, and any value outside 0 to 4 overruns the arrays.
    /// </summary>
    private void Controller(int i)
    {
        a[i] = Input.GetButton("A " + i);
        b[i] = Input.GetButton("B " + i);
        x[i] = Input.GetButton("X " + i);
        y[i] = Input.GetButton("Y " + i);

        a_pressed[i] = Input.GetButtonDown("A " + i);
        b_pressed[i] = Input.GetButtonDown("B " + i);
        x_pressed[i] = Input.GetButtonDown("X " + i);
        y_pressed[i] = Input.GetButtonDown("Y " + i);

        a_released[i] = Input.GetButtonUp("A " + i);
        b_released[i] = Input.GetButtonUp("B " + i);
        x_released[i] = Input.GetButtonUp("X " + i);
        y_released[i] = Input.GetButtonUp("Y " + i);

        // GetAxisRaw skips smoothing, so the D-pad flips exactly at ±0.5 of the raw reading; a
        // positive vertical value counts as up.
        dpad_u[i] = Input.GetAxisRaw("Dpad Vertical " + i) >= 0.5f;
        dpad_d[i] = Input.GetAxisRaw("Dpad Vertical " + i) <= -0.5f;
        dpad_l[i] = Input.GetAxisRaw("Dpad Horizontal " + i) <= -0.5f;
        dpad_r[i] = Input.GetAxisRaw("Dpad Horizontal " + i) >= 0.5f;

        // Edge detection: pressed means on now and off last frame, and released means off now and
        // on last frame. For example, readings of 0.7, 0.8 and 0.1 over three frames give pressed
        // true, false, false and released false, false, true.
        dpad_u_pressed[i] = dpad_u[i] && !dpad_u_last[i];
        dpad_d_pressed[i] = dpad_d[i] && !dpad_d_last[i];
        dpad_l_pressed[i] = dpad_l[i] && !dpad_l_last[i];
        dpad_r_pressed[i] = dpad_r[i] && !dpad_r_last[i];

        dpad_u_released[i] = !dpad_u[i] && dpad_u_last[i];
        dpad_d_released[i] = !dpad_d[i] && dpad_d_last[i];
        dpad_l_released[i] = !dpad_l[i] && dpad_l_last[i];
        dpad_r_released[i] = !dpad_r[i] && dpad_r_last[i];

        // Must run after both edge blocks above; updating the last states first would make pressed
        // and released always false.
        dpad_u_last[i] = dpad_u[i];
        dpad_d_last[i] = dpad_d[i];
        dpad_l_last[i] = dpad_l[i];
        dpad_r_last[i] = dpad_r[i];

        // These use GetAxis rather than GetAxisRaw, so they hold Unity's filtered values in the
        // range -1 to 1.
        left_stick_h[i] = Input.GetAxis("Horizontal " + i);
        left_stick_v[i] = Input.GetAxis("Vertical " + i);
        right_stick_h[i] = Input.GetAxis("RHorizontal " + i);
        right_stick_v[i] = Input.GetAxis("RVertical " + i);

        right_stick_pressed[i] = Input.GetButton("Right Stick " + i);
        left_stick_pressed[i] = Input.GetButton("Left Stick " + i);

        // Same 0.5 threshold as the D-pad, so a 45-degree diagonal (about 0.71 on both axes) sets
        // two directions at once, such as up and right.
        left_stick_u[i] = Input.GetAxis("Vertical " + i) >= 0.5f;
        left_stick_d[i] = Input.GetAxis("Vertical " + i) <= -0.5f;
        left_stick_l[i] = Input.GetAxis("Horizontal " + i) <= -0.5f;
        left_stick_r[i] = Input.GetAxis("Horizontal " + i) >= 0.5f;

        left_stick_u_pressed[i] = left_stick_u[i] && !left_stick_u_last[i];
        left_stick_d_pressed[i] = left_stick_d[i] && !left_stick_d_last[i];
        left_stick_l_pressed[i] = left_stick_l[i] && !left_stick_l_last[i];
        left_stick_r_pressed[i] = left_stick_r[i] && !left_stick_r_last[i];

        left_stick_u_released[i] = !left_stick_u[i] && left_stick_u_last[i];
        left_stick_d_released[i] = !left_stick_d[i] && left_stick_d_last[i];
        left_stick_l_released[i] = !left_stick_l[i] && left_stick_l_last[i];
        left_stick_r_released[i] = !left_stick_r[i] && left_stick_r_last[i];

        // The right stick's vertical axis is read with the opposite sign to the left stick: a
        // reading of -0.5 or lower counts as up, and +0.5 or higher counts as down.
        right_stick_u[i] = Input.GetAxis("RVertical " + i) <= -0.5f;
        right_stick_d[i] = Input.GetAxis("RVertical " + i) >= 0.5f;
        right_stick_l[i] = Input.GetAxis("RHorizontal " + i) <= -0.5f;
        right_stick_r[i] = Input.GetAxis("RHorizontal " + i) >= 0.5f;

        right_stick_u_pressed[i] = right_stick_u[i] && !right_stick_u_last[i];
        right_stick_d_pressed[i] = right_stick_d[i] && !right_stick_d_last[i];
        right_stick_l_pressed[i] = right_stick_l[i] && !right_stick_l_last[i];
        right_stick_r_pressed[i] = right_stick_r[i] && !right_stick_r_last[i];

        right_stick_u_released[i] = !right_stick_u[i] && right_stick_u_last[i];
        right_stick_d_released[i] = !right_stick_d[i] && right_stick_d_last[i];
        right_stick_l_released[i] = !right_stick_l[i] && right_stick_l_last[i];
        right_stick_r_released[i] = !right_stick_r[i] && right_stick_r_last[i];

        left_stick_u_last[i] = left_stick_u[i];
        left_stick_d_last[i] = left_stick_d[i];
        left_stick_l_last[i] = left_stick_l[i];
        left_stick_r_last[i] = left_stick_r[i];

        right_stick_u_last[i] = right_stick_u[i];
        right_stick_d_last[i] = right_stick_d[i];
        right_stick_l_last[i] = right_stick_l[i];
        right_stick_r_last[i] = right_stick_r[i];

        // A direction is held when either the D-pad or the left stick passes its threshold.
        // Because it keeps its own last state, pressing D-pad up while the stick is already up
        // gives no new direction_u_pressed, and releasing only one of the two gives no release.
        direction_u[i] = dpad_u[i] || left_stick_u[i];
        direction_d[i] = dpad_d[i] || left_stick_d[i];
        direction_l[i] = dpad_l[i] || left_stick_l[i];
        direction_r[i] = dpad_r[i] || left_stick_r[i];

        direction_u_pressed[i] = direction_u[i] && !direction_u_last[i];
        direction_d_pressed[i] = direction_d[i] && !direction_d_last[i];
        direction_l_pressed[i] = direction_l[i] && !direction_l_last[i];
        direction_r_pressed[i] = direction_r[i] && !direction_r_last[i];

        direction_u_released[i] = !direction_u[i] && direction_u_last[i];
        direction_d_released[i] = !direction_d[i] && direction_d_last[i];
        direction_l_released[i] = !direction_l[i] && direction_l_last[i];
        direction_r_released[i] = !direction_r[i] && direction_r_last[i];

        direction_u_last[i] = direction_u[i];
        direction_d_last[i] = direction_d[i];
        direction_l_last[i] = direction_l[i];
        direction_r_last[i] = direction_r[i];

        // Bumpers, like the face buttons, are plain Unity buttons, so their edges come from
        // GetButtonDown and GetButtonUp rather than from last-frame copies.
        right_bumper[i] = Input.GetButton("Right Bumper " + i);
        left_bumper[i] = Input.GetButton("Left Bumper " + i);

        right_bumper_pressed[i] = Input.GetButtonDown("Right Bumper " + i);
        left_bumper_pressed[i] = Input.GetButtonDown("Left Bumper " + i);

        right_bumper_released[i] = Input.GetButtonUp("Right Bumper " + i);
        left_bumper_released[i] = Input.GetButtonUp("Left Bumper " + i);

        // A trigger counts as held once its raw axis reaches 0.5; a trigger pressed only partway,
        // say to 0.3, reads as not held at all.
        left_trigger[i] = Input.GetAxisRaw("Left Trigger " + i) >= 0.5f;
        right_trigger[i] = Input.GetAxisRaw("Right Trigger " + i) >= 0.5f;

        left_trigger_pressed[i] = left_trigger[i] && !left_trigger_last[i];
        right_trigger_pressed[i] = right_trigger[i] && !right_trigger_last[i];

        left_trigger_released[i] = !left_trigger[i] && left_trigger_last[i];
        right_trigger_released[i] = !right_trigger[i] && right_trigger_last[i];

        left_trigger_last[i] = left_trigger[i];
        right_trigger_last[i] = right_trigger[i];

        // Start and select use GetButtonDown, so even without a _pressed suffix they are true only
        // on the frame the button goes down, not while it is held.
        start[i] = Input.GetButtonDown("Start " + i);
        select[i] = Input.GetButtonDown("Back " + i);
    }

    private void Keyboard()
    { }

    /// <summary>
    /// ORs slots 0 to 4 of each pressed array, so a press on any pad during this frame sets the
    /// flag, without recording which pad pressed. When no pad presses, every flag falls back to
    /// false on the next frame.
    /// </summary>
    private void UniversalControls()
    {
        universal_direction_u_pressed = direction_u_pressed[0] || direction_u_pressed[1] || direction_u_pressed[2] || direction_u_pressed[3] || direction_u_pressed[4];
        universal_direction_d_pressed = direction_d_pressed[0] || direction_d_pressed[1] || direction_d_pressed[2] || direction_d_pressed[3] || direction_d_pressed[4];
        universal_direction_l_pressed = direction_l_pressed[0] || direction_l_pressed[1] || direction_l_pressed[2] || direction_l_pressed[3] || direction_l_pressed[4];
        universal_direction_r_pressed = direction_r_pressed[0] || direction_r_pressed[1] || direction_r_pressed[2] || direction_r_pressed[3] || direction_r_pressed[4];
        universal_a_pressed = a_pressed[0] || a_pressed[1] || a_pressed[2] || a_pressed[3] || a_pressed[4];
        universal_b_pressed = b_pressed[0] || b_pressed[1] || b_pressed[2] || b_pressed[3] || b_pressed[4];
        universal_x_pressed = x_pressed[0] || x_pressed[1] || x_pressed[2] || x_pressed[3] || x_pressed[4];
        universal_y_pressed = y_pressed[0] || y_pressed[1] || y_pressed[2] || y_pressed[3] || y_pressed[4];
    }

    /// <summary>
    /// Logs one line for each any-pad flag that is set, reading the values UniversalControls has
    /// already computed.
    /// </summary>
    private void Debugging()
    {
        if (universal_direction_u_pressed)
        {
            Debug.Log("universal_direction_u Pressed");
        }
        if (universal_direction_d_pressed)
        {
            Debug.Log("universal_direction_d Pressed");
        }
        if (universal_direction_l_pressed)
        {
            Debug.Log("universal_direction_l Pressed");
        }
        if (universal_direction_r_pressed)
        {
            Debug.Log("universal_direction_r Pressed");
        }
        if (universal_a_pressed)
        {
            Debug.Log("universal_a Pressed");
        }
        if (universal_b_pressed)
        {
            Debug.Log("universal_b Pressed");
        }
        if (universal_x_pressed)
        {
            Debug.Log("universal_x Pressed");
        }
        if (universal_y_pressed)
        {
            Debug.Log("universal_y Pressed");
        }
    }
}
