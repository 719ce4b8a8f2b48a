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
        this.throwDirection.x = Random.Range(-1f, 1f);
        this.throwDirection.z = Random.Range(-1f, 1f);
    }

    private void Start()
    {
        this.global = State.Global;
        if (!this.playerTraded)
        {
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
            if ((double) this.throwTime > 0.0)
                this.throwTime -= Time.deltaTime;
            else
                this.hasBeenThrown = true;
            float num = this.throwTime * this.throwSpeed;
            Vector3 position = this.transform.position;
            position.x += this.throwDirection.x * num * Time.deltaTime;
            position.z += this.throwDirection.z * num * Time.deltaTime;
            this.transform.position = position;
        }

        else
        {
            this.target = this.nearestPlayer();
            if (this.target == null)
                return;

            Vector3 position = this.target.gameObject.transform.position;
            float num1 = Vector3.Distance(this.transform.position, position);
            float num2 = 2f - num1;
            float range = 2f;

            if (this.global.intermission && !this.playerTraded)
            {
                range = 999f;
                num2 = num1 * 1.5f;

                if ((double) num2 < 2.0)
                    num2 = 2f;
            }

            if ((double) num1 <= (double) range)
                this.transform.position = Vector3.MoveTowards(this.transform.position, position, num2 * Time.deltaTime);
            if ((double) num1 > 0.10000000149011612)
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

        this.pickedUp = true;
        Object.Destroy((Object) this.gameObject);
    }

    private script_playerController nearestPlayer()
    {
        List<script_playerController> source = new List<script_playerController>();

        for (int index = 0; index < this.global.playerCount; ++index)
        {
            if (this.global.playerInfo[index].alive)
                source.Add(this.global.players[index]);
        }

        return source.OrderBy<script_playerController, float>
            (n => Vector3.Distance(
                this.transform.position,
                n.gameObject.transform.position)
            ).FirstOrDefault<script_playerController>();
    }
}
