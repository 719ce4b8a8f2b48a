/*
 * Mine that explodes when a collider tagged Enemy enters its trigger. Explode can also be called
 * directly; it spawns the explosion object, passes it the mine's damage and destroys the mine.
 */
using UnityEngine;

public class script_mine : MonoBehaviour
{
    public float damage;
    [SerializeField] GameObject explosionObject;
    bool exploded;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            Explode();
        }
    }

    public void Explode()
    {
        // Destroy only takes effect at the end of the frame, so this flag makes a second trigger
        // or call in that frame do nothing.
        if (exploded) return;
        exploded = true;
        GameObject explosion = Instantiate(explosionObject, transform.position, transform.rotation);
        // Passes the mine's damage to the spawned explosion's script.
        explosion.GetComponent<script_explosion>().damage = damage;
        Destroy(gameObject);
    }
}
