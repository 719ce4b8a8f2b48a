using UnityEngine;

public class script_launchSequence : MonoBehaviour
{
    // Reached by the event at the end of the launch animation.
    public void AnimationEnd()
    {
        State.Global.launchSequence_playing = false;
        Destroy(gameObject);
    }
}
