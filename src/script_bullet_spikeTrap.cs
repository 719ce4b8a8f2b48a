/*
 * A floor trap run as a small state machine whose current state is a method name invoked each
 * frame. While waiting, an enemy in the trigger after recharge sets triggered, and the next update
 * opens the spikes for timeOpenMax seconds, during which each enemy in the trigger is damaged
 * once. On closing it recharges for rechargeTimeMax, and after maxUses openings it destroys itself
 * instead.
 */
using System.Collections.Generic;
using UnityEngine;

#nullable disable
public class script_bullet_spikeTrap : MonoBehaviour
{
    private int maxUses = 4;
    private float rechargeTimeMax = 2f;
    private float timeOpenMax = 0.5f;
    private string state = "state_waitingToUse";
    private List<int> enemiesHitID = new List<int>();
    private int uses;
    private float rechargeTime;
    private float timeOpen;
    private bool triggered;
    private bool readyToDestroy;
    [SerializeField]
    private GameObject spikeObject;
    [SerializeField]
    private float damage;

    private void Awake()
    {
        Vector3 position = this.transform.position;
        // Lays the trap flat just above the floor, at y 0.002 with an x rotation of 90°.
        position.y = 0.002f;
        this.transform.position = position;
        Vector3 eulerAngles = this.transform.rotation.eulerAngles;
        eulerAngles.x = 90f;
        this.transform.rotation = Quaternion.Euler(eulerAngles);
    }

    private void Start()
    {
        this.timeOpen = this.timeOpenMax;
        this.spikeObject.SetActive(false);
    }

    /// <summary>
    /// Invoke with zero delay calls the method named by state, so state must always hold the name
    /// of one of the two state methods.
    /// </summary>
    private void Update() => this.Invoke(this.state, 0.0f);

    private void state_waitingToUse()
    {
        if (this.rechargeTime > 0f)
        {
            this.rechargeTime -= Time.deltaTime;
            // Cleared while recharging, so enemies touching the trap during recharge do not queue
            // an opening.
            this.triggered = false;
        }
        else
        {
            if (!this.triggered)
                return;
            this.timeOpen = this.timeOpenMax;
            this.state = "state_open";
            this.spikeObject.SetActive(true);
            // With maxUses at 4, the fourth opening marks the trap to be destroyed when it closes.
            ++this.uses;
            if (this.uses < this.maxUses)
                return;
            this.readyToDestroy = true;
        }
    }

    private void state_open()
    {
        if (this.timeOpen > 0f)
        {
            this.timeOpen -= Time.deltaTime;
        }
        else if (this.readyToDestroy)
        {
            Destroy(this.gameObject);
        }
        else
        {
            this.rechargeTime = this.rechargeTimeMax;
            this.state = "state_waitingToUse";
            this.spikeObject.SetActive(false);
            // Clearing the hit list lets the same enemies be damaged again on the next opening.
            this.enemiesHitID.Clear();
        }
    }

    private void OnTriggerStay(Collider other)
    {
        if (other.CompareTag("Enemy") && this.state == "state_waitingToUse" && this.rechargeTime <= 0f)
            this.triggered = true;
        if (!other.CompareTag("Enemy") || this.state != "state_open")

            return;
        int instanceId = other.GetInstanceID();
        int index = 0;

        while (index < this.enemiesHitID.Count)
        {
            if (this.enemiesHitID[index] == instanceId)
            {
                return;
            }
            ++index;
        }
        this.enemiesHitID.Add(instanceId);
        other.GetComponent<script_enemy>().hitByBullet(this.damage);
    }
}
