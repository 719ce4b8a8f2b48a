using UnityEngine;

public class script_explosionDamageEnemy : MonoBehaviour
{
    // A trigger under a script_explosion; enemies and ramrods that touch it read what it hands on.
    private script_explosion explosion;

    public float damage => explosion.damage;
    public int idOfPlayerWhoShotMe => explosion.idOfPlayerWhoShot;

    void Awake()
    {
        explosion = GetComponentInParent<script_explosion>();
    }
}
