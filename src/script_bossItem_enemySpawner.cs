/*
 * One-shot object that, in Awake, asks the scene's spawner to add a random number of each
 * configured enemy type, then destroys itself in Start.
 */
using UnityEngine;

public class script_bossItem_enemySpawner : MonoBehaviour
{
    [SerializeField]
    private GameObject[] enemyTypes;
    [SerializeField]
    private int[] minCount;
    [SerializeField]
    private int[] maxCount;

    [SerializeField]
    private int maxEnemyCount;

    void Awake() {
        //don't have grenade spawn enemys if there is already a max number of them
        if(GameObject.FindGameObjectsWithTag("Enemy").Length > maxEnemyCount) {
            return;
        }

        for(int i = 0; i < enemyTypes.Length; i++) {
            // The integer Random.Range excludes its upper bound, hence the +1; min 2 and max 4
            // gives 2 to 4. minCount and maxCount are indexed in step with enemyTypes.
            int amountToSpawn = Random.Range(minCount[i], maxCount[i] + 1);
            FindObjectOfType<script_spawnAI>().externalSpawnEnemy(enemyTypes[i], amountToSpawn);
        }
    }

    void Start() {
        Destroy(this.gameObject);
    }
}
