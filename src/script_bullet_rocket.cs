/*
 * Drops a rocket straight down: Awake lifts it to startY, Update waits out waitToGoTime, then
 * lowers it by rocketSpeed per second until y reaches 0, where it spawns explosionObject carrying
 * this damage and destroys self.
 */
using UnityEngine;

#nullable disable
public class script_bullet_rocket : MonoBehaviour
{
    public GameObject self;
    public float damage;
    public float startY;
    public float rocketSpeed;
    public GameObject explosionObject;
    public float waitToGoTime;

    /// <summary>
    /// Awake runs inside Instantiate, before a spawner sets waitToGoTime, so only the height is
    /// changed here.
    /// </summary>
    private void Awake()
    {
        Vector3 position = this.transform.position;
        position.y = this.startY;
        this.transform.position = position;
    }

    private void Update()
    {
        if (this.waitToGoTime <= 0f)
        {
            if (this.transform.position.y > 0f)
            {
                this.transform.position += new Vector3(0.0f, -this.rocketSpeed * Time.deltaTime, 0.0f);
            }
            else
            {
                Instantiate(this.explosionObject, this.transform.position, this.transform.rotation)
                    .GetComponent<script_explosion>().damage = this.damage;
                Destroy(this.self);

            }
        }
        else
            this.waitToGoTime -= Time.deltaTime;
    }
}
