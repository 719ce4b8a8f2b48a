using UnityEngine;

public class script_deathObject : MonoBehaviour
{
    [HideInInspector] public float force;
    [HideInInspector] public Vector3 explosionPosition;
    [HideInInspector] public float explosionRadius;
    [HideInInspector] public bool exploded;
    [SerializeField] float upwardsModifier = 1f;

    void Start()
    {
        // Flings the pieces away from where the enemy was hit, upward too when it was blown up.
        foreach (Rigidbody piece in GetComponentsInChildren<Rigidbody>())
        {
            piece.AddExplosionForce(force, explosionPosition, explosionRadius, exploded ? upwardsModifier : 0f);
        }
    }
}
