/*
 * Cycles through a list of cameras on each Backslash press and enables only the newly selected
 * one.
 */
using UnityEngine;

public class script_switchBetweenCameras : MonoBehaviour
{
    [SerializeField] private Camera[] cameras;
    /// <summary>
    /// Starts at 0, and no camera changes until the first press, which selects index 1.
    /// </summary>
    private int selectedCamera;

    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.Backslash))
        {
            selectedCamera++;

            // Wraps back to 0 after the last camera: with 3 cameras, presses select 1, 2, 0, 1 and
            // so on.
            if (selectedCamera >= cameras.Length)
            {
                selectedCamera = 0;
            }

            for (int i = 0; i < cameras.Length; i++)
            {
                if (i != selectedCamera)
                {
                    cameras[i].enabled = false;
                }
                else
                {
                    cameras[i].enabled = true;
                }
            }
        }
    }
}
