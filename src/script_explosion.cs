using UnityEngine;

public class script_explosion : MonoBehaviour
{
    // Read by the script_explosionDamageEnemy triggers under this object.
    [HideInInspector] public float damage;
    [HideInInspector] public int idOfPlayerWhoShot;
    [SerializeField] float timeAlive = 0.5f;

    void Awake()
    {
        Invoke("destroySelf", timeAlive);
    }

    void destroySelf()
    {
        Destroy(gameObject);
    }
}
