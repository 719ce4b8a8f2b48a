/*
 * Drives a stun effect that hovers above a parent object. Each frame it spins the whole effect
 * about the Y axis, spins each star at its own rate, and puts the effect at the parent's position
 * raised by parentYOffset.
 */
using UnityEngine;

public class script_stunnedObject : MonoBehaviour
{
    public GameObject parent;
    public float parentYOffset;
    public float spinSpeed;

    public GameObject ring;
    public GameObject[] stars;
    /// <summary>
    /// Paired with stars by index, so it must hold at least as many entries as stars or Update
    /// throws.
    /// </summary>
    public float[] starSpeed;

    private void Update()
    {
        var tempRotation = transform.eulerAngles + new Vector3(0, spinSpeed * Time.deltaTime, 0);
        transform.eulerAngles = tempRotation;

        for (int i = 0; i < stars.Length; i++)
        {
            var tempStarRotation = stars[i].transform.eulerAngles + new Vector3(0, starSpeed[i] * Time.deltaTime, 0);
            stars[i].transform.eulerAngles = tempStarRotation;
        }

        // The position is copied from the parent every frame, so the effect follows it without
        // being its child.
        var temPosition = parent.transform.position;
        temPosition.y += parentYOffset;
        transform.position = temPosition;
    }
}
