using UnityEngine;

public class script_mine : MonoBehaviour
{
    public float damage;
    [SerializeField] GameObject explosionObject;

    private void OnTriggerEnter(Collider other)
    {
        if (other.CompareTag("Enemy"))
        {
            Explode();
        }
    }

    public void Explode()
    {
        GameObject explosion = Instantiate(explosionObject, transform.position, transform.rotation);
        explosion.GetComponent<script_explosion>().damage = damage;
        Destroy(gameObject);
    }
}
