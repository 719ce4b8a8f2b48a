/*
 * Fades a bolt's child sprites out, then destroys it; the spawner sets timeAlive and timeAliveMax,
 * and each frame the alpha is the share of that time still left.
 */
using UnityEngine;

public class script_electricBoltConnector : MonoBehaviour
{
    [HideInInspector] public float timeAlive;
    [HideInInspector] public float timeAliveMax;
    private SpriteRenderer[] bolts;

    void Awake()
    {
        bolts = GetComponentsInChildren<SpriteRenderer>();
    }

    // Points the bolt from its position at the target, as script_bullet points its own.
    public void SetRotation(Vector3 target)
    {
        Quaternion rotation = Quaternion.LookRotation(target - transform.position);
        rotation *= Quaternion.Euler(new Vector3(0f, -90f, 0f));
        transform.rotation = rotation;
    }

    void Update()
    {
        // Time runs down at double speed: with timeAlive 1 and timeAliveMax 1, alpha is 0.5 after
        // a quarter second and the bolt is gone after half a second.
        timeAlive -= Time.deltaTime * 2f;
        foreach (SpriteRenderer bolt in bolts)
        {
            Color color = bolt.material.color;
            color.a = timeAlive / timeAliveMax;
            bolt.material.color = color;
        }

        if (timeAlive <= 0f) Destroy(gameObject);
    }
}
