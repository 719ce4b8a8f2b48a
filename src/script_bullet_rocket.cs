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

    private void Awake()
    {
        Vector3 position = this.transform.position;
        position.y = this.startY;
        this.transform.position = position;
    }

    private void Update()
    {
        if ((double) this.waitToGoTime <= 0.0)
        {
            if ((double) this.transform.position.y > 0.0)
            {
                Vector3 vector3 = new Vector3(0.0f, -this.rocketSpeed * Time.deltaTime, 0.0f);
                this.transform.position = this.transform.position + vector3;
            }
            else
            {
                UnityEngine.Object.Instantiate<GameObject>(this.explosionObject, this.transform.position, this.transform.rotation)
                    .GetComponent<script_explosion>().damage = this.damage;
                UnityEngine.Object.Destroy((UnityEngine.Object) this.self);
            }
        }
        else
            this.waitToGoTime -= Time.deltaTime;
    }
}
