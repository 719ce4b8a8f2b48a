/*
 * Logs this GameObject's instance ID once, when the component starts.
 */
using UnityEngine;

public class script_throwawayCode : MonoBehaviour
{
    private void Start()
    {
        Debug.Log(gameObject.GetInstanceID());
    }
}
