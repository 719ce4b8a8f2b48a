/*
 * Kills whatever a train passes through and shakes the camera while it runs. For the first
 * shakeScreenTime seconds, Update sends shakeAmount to the shared Globals each frame. On trigger
 * entry, a Player gets its health zeroed through Globals.playerInfo and a Ramrod gets its health
 * zeroed. An Enemy gets a blood splatter, a hit position and health -20. Players and enemies also
 * trigger a random splatter sound.
 */
using UnityEngine;

public class script_train : MonoBehaviour
{
    private Globals global;

    [SerializeField] private float shakeScreenTime = 2f;
    [SerializeField] private float shakeAmount = -3f;
    /// <summary>
    /// Set by the spawner to -1 or 1 and added to the train's x when the enemy's lastShotPosition
    /// is recorded.
    /// </summary>
    public float Direction;

    private void Start()
    {
        // OnTriggerEnter also reads this cached Globals, not only Update.
        global = State.Global;
    }

    private void Update()
    {
        if (shakeScreenTime > 0)
        {
            shakeScreenTime -= Time.deltaTime;
            global.setCameraShake(shakeAmount);
        }
    }

    private void OnTriggerEnter(Collider other)
    {
        var audioController = State.AudioController;
        #region Kill Player
        if (other.gameObject.tag == "Player")
        {
            // Assumes every Player-tagged collider has script_playerController, and that its
            // playerID is a valid index into Globals.playerInfo.
            int playerID = other.gameObject.GetComponent<script_playerController>().playerID;
            global.playerInfo[playerID].health = 0;

            audioController.PlaySfx(audioController.clip_splatter[Random.Range(0, audioController.clip_splatter.Length)], true);
        }
        #endregion
        #region Destroy Finish Line
        if (other.gameObject.tag == "Ramrod")
        {
            other.gameObject.GetComponent<script_ramrod>().health = 0;
        }
        #endregion

        #region Destroy Enemy
        if (other.gameObject.tag == "Enemy")
        {
            other.gameObject.GetComponent<script_enemy>().lastShotExplosive = false;
            other.gameObject.GetComponent<script_enemy>().dropBloodSplatter();
            // Shifted by Direction on x: a train at x=5 with Direction -1 records x=4.
            other.gameObject.GetComponent<script_enemy>().lastShotPosition = new Vector3(transform.position.x + Direction, transform.position.y, transform.position.z);
            other.gameObject.GetComponent<script_enemy>().health = -20;

            audioController.PlaySfx(audioController.clip_splatter[Random.Range(0, audioController.clip_splatter.Length)], true);
        }
        #endregion
    }
}
