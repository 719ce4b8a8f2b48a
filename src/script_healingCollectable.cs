using UnityEngine;

public class script_healingCollectable : MonoBehaviour
{
    public float amountHealed;
    private void OnTriggerEnter(Collider other)
    {
        if (other.gameObject.CompareTag("Player Rigidbody"))
        {
            int player = other.gameObject.GetComponentInParent<script_playerController>().playerID;
            Globals globals = GameObject.Find("Globals").GetComponent<Globals>();
            globals.playerInfo[player].health += amountHealed;
            globals.playerInfo[player].health = Mathf.Clamp(globals.playerInfo[player].health, 0, State.StartingHealth);
            Destroy(gameObject);
        }
    }
}
