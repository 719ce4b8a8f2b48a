/*
 * Drives the depth-of-field focal length in a URP volume profile from the time scale while paused
 * and for a while after unpausing.
 */
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.Rendering.Universal;

public class script_pauseBlur : MonoBehaviour
{
    Globals global;

    [SerializeField] VolumeProfile volumeProfile;

    DepthOfField depthOfFieldValue;

    private void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    private void Start()
    {
        // The profile needs a DepthOfField override, and the override flags make it apply the
        // values set here.
        if (volumeProfile.TryGet(out DepthOfField depthOfField))
        {
            depthOfFieldValue = depthOfField;
        }
        

        depthOfFieldValue.active = true;
        depthOfFieldValue.mode.overrideState = true;

        //Override
        depthOfFieldValue.focalLength.overrideState = true;
    }

    float focalLengthNormal = 5;

    float unpauseBlurDelayMax = 5;
    float unpauseBlurDelay = 5;

    private void Update()
    {
        if(global.world_gamePaused == true)
        {
            // Time scale 0 gives a focal length of 300, 0.5 gives 150, and 1 gives 0.
            depthOfFieldValue.focalLength.value = (1 - Time.timeScale) * 300;
            unpauseBlurDelay = unpauseBlurDelayMax;
        }
        else
        {
            if(unpauseBlurDelay > 0)
            {
                // Time.deltaTime is scaled by timeScale, so this countdown of 5 runs slower while
                // time is still slowed.
                unpauseBlurDelay -= Time.deltaTime;
                depthOfFieldValue.focalLength.value = (1 - Time.timeScale) * 300;
            }
            else
            {
                depthOfFieldValue.focalLength.value = 1f;
            }
        }
    }
}
