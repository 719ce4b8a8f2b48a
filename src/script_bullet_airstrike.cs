/*
 * Spawns rocketCount rockets at start, each offset up to positionRange on x and z and given a
 * random delay between 0 and rocketWaitTimeRange before falling, then removes itself after
 * timeAlive seconds while the rockets carry on.
 */
using UnityEngine;

#nullable disable
public class script_bullet_airstrike : MonoBehaviour
{
    public GameObject rocketObject;
    public int rocketCount;
    public float positionRange;
    public float rocketWaitTimeRange;
    public float timeAlive;

    private void Start()
    {
        for (int index = 0; index < this.rocketCount; ++index)
        {
            Vector3 position = this.transform.position;
            position.x += Random.Range(-this.positionRange, this.positionRange);
            position.z += Random.Range(-this.positionRange, this.positionRange);
            Instantiate(this.rocketObject, position, this.transform.rotation)
                .GetComponent<script_bullet_rocket>().waitToGoTime = Random.Range(0.0f, this.rocketWaitTimeRange);
        }
        this.Invoke("destroySelf", this.timeAlive);
    }

    private void destroySelf() => Destroy(this.gameObject);

}
