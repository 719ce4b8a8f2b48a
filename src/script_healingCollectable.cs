/*
 * Pickup that fires when a collider tagged as a player rigidbody enters its trigger. It adds its
 * heal amount to that player's shared health, caps the result at the starting health, then
 * destroys itself.
 */
using UnityEngine;

public class script_healingCollectable : MonoBehaviour
{
    public float amountHealed;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player Rigidbody"))
        {
            // Takes the controller from the collider or one of its parents to find which player
            // info entry to change.
            int playerID = other.gameObject.GetComponentInParent<script_playerController>().playerID;
            Globals globals = GameObject.Find("Globals").GetComponent<Globals>();
            globals.playerInfo[playerID].health += amountHealed;
            // Clamps health to between 0 and State.StartingHealth; if that were 100, health 90
            // plus 25 would end at 100.
            globals.playerInfo[playerID].health = Mathf.Clamp(globals.playerInfo[playerID].health, 0, State.StartingHealth);
            Destroy(gameObject);
        }
    }
}
