/*
 * Turns on shadow casting for this object's SpriteRenderer once, when the component starts.
 */
using UnityEngine;

public class script_unhideShadow : MonoBehaviour
{
    private void Start()
    {
        gameObject.GetComponent<SpriteRenderer>().shadowCastingMode = UnityEngine.Rendering.ShadowCastingMode.On;
    }
}
