/*
 * A cash pickup first flies out in a random direction, then homes in on the nearest living player
 * and pays out on contact. The throw lasts throwTime seconds at a speed proportional to the time
 * left, so it slows to a stop. It then drifts toward the nearest player within 2 units, or from
 * any distance during intermission for non-traded cash, and calls pickup within 0.1 units. Traded
 * cash pays only the collecting player; other cash pays all players through Globals.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

#nullable disable
public class script_cashMoney : MonoBehaviour
{
    private float throwTime = 0.3f;
    private float throwSpeed = 25f;
    [SerializeField]
    public float value;
    [SerializeField]
    private Material megaMat;
    [SerializeField]
    private SpriteRenderer render;
    [SerializeField]
    private Material playerDroppedMat;
    private Globals global;
    private script_playerController target;
    private bool hasBeenThrown;
    private Vector3 throwDirection;
    public bool playerTraded;
    private int closestPlayerID;
    private bool pickedUp;

    private void Awake()
    {
        this.throwTime = Random.Range(0.2f, 0.45f);
        this.throwSpeed = Random.Range(20f, 30f);
        // Each component lies between -1 and 1 and is not normalised, so diagonal throws travel
        // farther.
        this.throwDirection.x = Random.Range(-1f, 1f);
        this.throwDirection.z = Random.Range(-1f, 1f);
    }

    private void Start()
    {
        this.global = State.Global;
        if (!this.playerTraded)
        {
            // Non-traded cash is worth 5 to 10, since the int overload excludes 11.
            this.value = Random.Range(5, 11);
        }
        else
        {
            this.GetComponent<SpriteRenderer>().material = this.playerDroppedMat;
        }
    }

    private void Update()
    {
        if (this.pickedUp)
            return;
        this.render.enabled = !this.global.hidePlayer;

        if (!this.hasBeenThrown)
        {
            if (this.throwTime > 0f)
                this.throwTime -= Time.deltaTime;
            else
                this.hasBeenThrown = true;
            // Speed falls linearly with the throw time left: 0.3 s at speed 25 starts at 7.5 units
            // per second, scaled by each direction component.
            float speed = this.throwTime * this.throwSpeed;
            Vector3 position = this.transform.position;
            position.x += this.throwDirection.x * speed * Time.deltaTime;
            position.z += this.throwDirection.z * speed * Time.deltaTime;
            this.transform.position = position;
        }

        else
        {
            this.target = this.nearestPlayer();
            if (this.target == null)
                return;

            Vector3 position = this.target.gameObject.transform.position;
            float distance = Vector3.Distance(this.transform.position, position);
            // The default pull is 2 - distance, faster when closer and reaching 2 at contact.
            float speed = 2f - distance;
            float range = 2f;

            // During intermission non-traded cash is pulled from any distance at 1.5 times the
            // distance, never slower than 2.
            if (this.global.intermission && !this.playerTraded)
            {
                range = 999f;
                speed = distance * 1.5f;

                if (speed < 2f)
                    speed = 2f;
            }

            if (distance <= range)
                this.transform.position = Vector3.MoveTowards(this.transform.position, position, speed * Time.deltaTime);
            if (distance > 0.1f)
                return;

            this.pickup();
        }
    }

    private void pickup()
    {
        State.AudioController.PlaySfx(State.AudioController.clip_cash_pickup, true);

        if (this.playerTraded)
            this.global.giveMoneyToPlayer(this.value, this.target.playerID);
        else
            this.global.giveMoneyToAll(this.value);

        // Stops Update from running on this object again before the deferred Destroy completes.
        this.pickedUp = true;
        Destroy(this.gameObject);
    }

    private script_playerController nearestPlayer()
    {
        List<script_playerController> livingPlayers = new List<script_playerController>();

        for (int index = 0; index < this.global.playerCount; ++index)
        {
            if (this.global.playerInfo[index].alive)
                livingPlayers.Add(this.global.players[index]);
        }

        // Sorts living players by distance and returns the closest, or null when none is alive.
        return livingPlayers.OrderBy
            (n => Vector3.Distance(
                this.transform.position,
                n.gameObject.transform.position)
            ).FirstOrDefault();

    }
}
