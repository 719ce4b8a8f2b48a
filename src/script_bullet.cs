using System;
using System.Collections.Generic;
using UnityEngine;

#nullable disable
public class script_bullet : MonoBehaviour
{
    private int[] enemiesHitIDList = new int[1];
    private UnityEngine.Material[] electric_material = new UnityEngine.Material[2];
    private Globals global;
    [HideInInspector]
    public WeaponType weaponType;
    [HideInInspector]
    public BulletType bulletType;
    [HideInInspector]
    public float timeAlive;
    [HideInInspector]
    public float bulletSpeed;
    [HideInInspector]
    public float accuracyOffset;
    [HideInInspector]
    public float knockbackAmount;
    [HideInInspector]
    public Vector3 knockbackDirection;
    [HideInInspector]
    public Vector3 positionOfPlayerWhoShotMe;
    [HideInInspector]
    public int idOfPlayerWhoShotMe;
    [HideInInspector]
    public float fire_damage;
    [HideInInspector]
    public float explosive_damage;
    private float fallSpeed;
    private float timeAliveMax;
    private bool fadeSprite;
    private bool fade;
    private int enemyHitCount;
    private int ricochetTimes;
    [HideInInspector]
    public int weaponUpgrades_ricochet;
    private float rotationSpeed;
    [HideInInspector]
    public float damage;
    private float boomerang_timeBeforeTurn;

    private void Awake()
    {
        if (!(GameObject.Find("Globals") != (UnityEngine.Object) null))
          return;
        this.global = GameObject.Find("Globals").GetComponent<Globals>().GetComponent<Globals>();
    }

    private void Start()
    {
        this.fallSpeed = this.weaponType.fallSpeed;
        this.timeAliveMax = this.timeAlive;
        this.fadeSprite = this.bulletType.fadeSprite;
        this.fade = this.weaponType.fade;
        this.enemyHitCount = this.weaponType.enemyHitCount;
        this.ricochetTimes = this.weaponType.ricochetTimesBeforeDestroy + this.weaponUpgrades_ricochet;
        this.boomerang_timeBeforeTurn = this.timeAliveMax / 2f;
        float bulletSpeedVarient = this.weaponType.bulletSpeedVarient;
        float num1 = UnityEngine.Random.Range(1f - bulletSpeedVarient, 1f);
        float num2 = this.bulletSpeed * num1;
        this.timeAlive *= num1;
        this.timeAliveMax = this.timeAlive;
        this.bulletSpeed = num2;
        if (this.bulletType.multipleMaterials)
            this.GetComponentInChildren<Renderer>().material = this.bulletType.materialOptions[UnityEngine.Random.Range(0, this.bulletType.materialOptions.Length)];
        if (this.bulletType.multipleSprites)
            this.GetComponentInChildren<SpriteRenderer>().material = this.bulletType.spriteOptions[UnityEngine.Random.Range(0, this.bulletType.spriteOptions.Length)];
        if (this.weaponType.electricShock)
        {
            this.timeAlive = this.weaponType.electricShockRefreshRate;
            this.Electric();
        }
        if (this.weaponType.dropsObject)
            UnityEngine.Object.Destroy((UnityEngine.Object) this);
        this.rotationSpeed = UnityEngine.Random.Range(-this.weaponType.bulletRotationRange, this.weaponType.bulletRotationRange);
        this.Invoke("destroySelf", this.timeAlive);
    }

    private void Update()
    {
        if (this.weaponType.electricShock)
        {
            this.ElectricUpdate();
        }
        else
        {
            if (this.weaponType.dropsObject)
                return;
            this.Projectile();
        }
    }

    private void Projectile()
    {
        this.timeAlive -= Time.deltaTime;

        Vector3 vector = this.transform.position;
        vector.y = 0.25f;

        RaycastHit raycastHit;
        bool flag = Physics.Raycast(new Ray(vector, this.transform.TransformDirection(Vector3.forward)), out raycastHit);

        bool flag2 = false;
        if ((UnityEngine.Object)raycastHit.collider != (UnityEngine.Object)null)
        {
            if (raycastHit.collider.CompareTag("Enemy") && !this.weaponType.canReHitEnemy)
            {
                int instanceID = raycastHit.collider.GetInstanceID();
                for (int index = 0; index < this.enemiesHitIDList.Length; ++index)
                {
                    if (this.enemiesHitIDList[index] == instanceID)
                        flag2 = true;
                }
            }
            if (flag && (double)raycastHit.distance <= (double)this.bulletSpeed * (double)Time.deltaTime && raycastHit.collider.tag == "Player Rigidbody" && this.idOfPlayerWhoShotMe == 5)
            {
                this.hitPlayerID(raycastHit.collider.transform.parent.gameObject.GetComponent<script_playerController>().playerID);
                this.destroySelf();
            }
            else if (flag && (double)raycastHit.distance <= (double)this.bulletSpeed * (double)Time.deltaTime && raycastHit.collider.tag == "Enemy" && !flag2)
            {
                float damage = this.damage;
                float health = raycastHit.collider.GetComponent<script_enemy>().health;

                if (damage > health)
                    damage = health;
                if (damage < 0.0)
                    damage = 0.0f;

                if (this.idOfPlayerWhoShotMe != 5)
                    this.global.track_damageDealt[this.idOfPlayerWhoShotMe] += damage;

                this.global.track_damageDealt_weaponSpecific[this.weaponType.category] += damage;

                script_enemy component = raycastHit.collider.GetComponent<script_enemy>();
                this.randomChecksWhenHittingEnemy(component);
                component.hitByBullet(this.damage);
                component.lastShotPosition = this.positionOfPlayerWhoShotMe;
                component.lastShotExplosive = this.weaponType.explosive;
                component.addKnockback(this.knockbackDirection, this.knockbackAmount);
                if (this.weaponType.isFire)
                {
                    component.onFire = true;
                    if ((double)component.time_onFire < (double)this.weaponType.time_onFire)
                        component.time_onFire = this.weaponType.time_onFire;
                    if ((double)component.damage_onFire < (double)this.weaponType.damage_onFire)
                        component.damage_onFire = this.fire_damage;
                }

                if (this.weaponType.isIce)
                {
                    component.onIce = true;

                    if ((double)component.time_onIce < (double)this.weaponType.time_onIce)
                        component.time_onIce = this.weaponType.time_onIce;

                    if ((double)component.percentSlowed_onIce < (double)this.weaponType.percentSlowed_onIce)
                        component.percentSlowed_onIce = this.weaponType.percentSlowed_onIce;
                }

                if (this.weaponType.isAcid)
                {
                    component.onAcid = true;
                    if ((double)component.time_onAcid < (double)this.weaponType.time_onAcid)
                        component.time_onAcid = this.weaponType.time_onAcid;
                    if ((double)component.percentWeakened_onAcid < (double)this.weaponType.percentWeakened_onAcid)
                        component.percentWeakened_onAcid = this.weaponType.percentWeakened_onAcid;
                }

                --this.enemyHitCount;
                if (this.enemyHitCount <= 0)
                {
                    this.destroySelf();
                }
                else
                {
                    int[] numArray = this.enemiesHitIDList;
                    this.enemiesHitIDList = new int[numArray.Length + 1];
                    for (int index = 0; index < numArray.Length; ++index)
                        this.enemiesHitIDList[index] = numArray[index];
                    this.enemiesHitIDList[this.enemiesHitIDList.Length - 1] = raycastHit.collider.GetInstanceID();
                }
            }
            else if (flag && (double)raycastHit.distance <= (double)this.bulletSpeed * (double)Time.deltaTime && raycastHit.collider.tag == "Ramrod")
            {
                raycastHit.collider.GetComponent<script_ramrod>().hitByBullet(this.damage);
                this.destroySelf();
            }
            else if (flag && (double)raycastHit.distance <= (double)this.bulletSpeed * (double)Time.deltaTime && raycastHit.collider.tag == "Wall")
            {
                if (this.ricochetTimes <= 0)
                {
                    this.destroySelf();
                }
                else
                {
                    --this.ricochetTimes;
                    float y1 = this.transform.rotation.eulerAngles.y;
                    float y2 = ((Component)raycastHit.collider).gameObject.transform.rotation.eulerAngles.y;
                    float num = 0.0f;
                    if ((double)y2 != 0.0)
                        num = (double)y1 > 180.0 ? 180f : -180f;
                    float y3 = (float)(180.0 - (double)y1 + (double)num);
                    Vector3 eulerAngles = this.transform.rotation.eulerAngles;
                    eulerAngles.y = y3;
                    this.transform.rotation = Quaternion.Euler(eulerAngles);
                }
            }
        }

        this.transform.Translate(Vector3.forward * Time.deltaTime * this.bulletSpeed);

        if (this.weaponType.randomRotationChange && (double)UnityEngine.Random.Range(0, 100) <= (double)this.weaponType.randomRotationChangeChance)
            this.rotationSpeed = UnityEngine.Random.Range(-this.weaponType.bulletRotationRange, this.weaponType.bulletRotationRange);
        this.transform.rotation *= Quaternion.Euler(new Vector3(0.0f, this.rotationSpeed, 0.0f));

        if (this.weaponType.boomerang)
        {
            if ((double)this.boomerang_timeBeforeTurn > 0.0)
            {
                this.boomerang_timeBeforeTurn -= Time.deltaTime;
            }
            else if ((double)this.boomerang_timeBeforeTurn <= 0.0 && (double)this.boomerang_timeBeforeTurn > -999.0)
            {
                this.transform.rotation *= Quaternion.Euler(new Vector3(0.0f, 180f, 0.0f));
                this.boomerang_timeBeforeTurn = -1000f;
            }
        }
        float fraction = (this.timeAliveMax - this.timeAlive) / this.timeAliveMax;

        float num1 = this.fallSpeed * fraction * Time.deltaTime;
        this.transform.position += new Vector3(0.0f, num1, 0.0f);
        if ((double)this.transform.position.y <= -0.5)
            this.destroySelf();
        if (this.fadeSprite)
        {
            float num2 = this.timeAlive / this.timeAliveMax;
            this.GetComponentInChildren<SpriteRenderer>().color = new Color(1f, 1f, 1f, num2);
        }
    }

    private void Electric()
    {
        if (GameObject.FindGameObjectsWithTag("Enemy").Length == 0)
        {
            this.destroySelf();
        }
        else
        {
            List<int> intList = new List<int> { };
            Vector3 vector3_1 = Vector3.zero;
            Vector3 zero = Vector3.zero;
            RaycastHit hitInfo;
            Physics.Raycast(new Ray(this.transform.position, this.transform.forward), out hitInfo);
            {
                if ((hitInfo.collider) != null && (double)Vector3.Distance(this.transform.position, (hitInfo.collider).gameObject.transform.position) <= (double)this.weaponType.electricShockReach && (hitInfo.collider).gameObject.CompareTag("Enemy"))
                {
                    zero = (hitInfo.collider).gameObject.transform.position;
                    zero.y = 0.25f;
                    intList.Add((hitInfo.collider).gameObject.GetInstanceID());
                    vector3_1 = (hitInfo.collider).gameObject.transform.position;
                    vector3_1.y = 0.25f;
                    (hitInfo.collider).GetComponent<script_enemy>().hitByBullet(this.damage);
                    (hitInfo.collider).GetComponent<script_enemy>().lastShotPosition = this.positionOfPlayerWhoShotMe;
                    State.AudioController.PlayGunshot(this.weaponType.electricalSound);
                }
                else
                {
                    this.destroySelf();
                    if (this.idOfPlayerWhoShotMe != 5)
                        this.global.playerInfo[this.idOfPlayerWhoShotMe].clip[this.global.playerInfo[this.idOfPlayerWhoShotMe].weapon_slot_selected]++;
                    return;
                }
            }

            SpriteRenderer[] componentsInChildren = this.gameObject.GetComponentsInChildren<SpriteRenderer>();
            this.electric_material[0] = componentsInChildren[0].material;
            this.electric_material[1] = componentsInChildren[1].material;
            Transform transform = this.transform;
            Vector3 position1 = transform.position;
            Vector3 worldPosition = zero;

            Quaternion quaternion = Quaternion.LookRotation(worldPosition - position1);
            quaternion *= Quaternion.Euler(new Vector3(0.0f, -90f, 0.0f));

            transform.rotation = quaternion;
            Vector3 localScale = this.transform.localScale;
            localScale.x = Vector3.Distance(position1, worldPosition);
            this.transform.localScale = localScale;

            for (int index1 = 1; index1 < this.weaponType.electricShockEnemyCount; ++index1)
            {
                GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag("Enemy");
                int index2 = UnityEngine.Random.Range(0, gameObjectsWithTag.Length);
                bool flag = false;
                int index3 = index2;

                while (index3 < 100)
                {
                    if (index3 >= gameObjectsWithTag.Length)
                        index3 = 0;

                    if (flag && index3 == index2)
                    {
                        index3 = 100;
                    }
                    else
                    {
                        flag = true;

                        if ((double)Vector3.Distance(gameObjectsWithTag[index3].transform.position, vector3_1) <= (double)this.weaponType.electricShockReach)
                        {
                            bool check3 = false;
                            for (int index4 = 0; index4 < intList.Count; ++index4)
                            {
                                if (gameObjectsWithTag[index3].GetInstanceID() == intList[index4])
                                    check3 = true;
                            }

                            if (!check3)
                            {
                                Vector3 vector3_2 = gameObjectsWithTag[index3].transform.position;
                                vector3_2.y = 0.25f;
                                Vector3 vector3_3 = vector3_2 - vector3_1;

                                Ray ray = new Ray(vector3_1, vector3_3);
                                if (!Physics.Raycast(ray, out RaycastHit canHitHit) || !(canHitHit.collider).gameObject.CompareTag("Wall"))
                                {
                                    intList.Add(gameObjectsWithTag[index3].GetInstanceID());
                                    script_enemy component = gameObjectsWithTag[index3].GetComponent<script_enemy>();
                                    component.hitByBullet(this.damage);
                                    component.lastShotPosition = this.positionOfPlayerWhoShotMe;
                                    Vector3 localScale1 = this.transform.localScale;
                                    localScale1.x = Vector3.Distance(vector3_1, vector3_2);

                                    GameObject gameObject = UnityEngine.Object.Instantiate<GameObject>(this.weaponType.electrickShockObject);
                                    script_electricBoltConnector component1 = gameObject.GetComponent<script_electricBoltConnector>();

                                    gameObject.transform.position = vector3_1;
                                    gameObject.transform.localScale = localScale1;
                                    component1.SetRotation(vector3_2);
                                    component1.timeAlive = this.timeAlive;
                                    component1.timeAliveMax = this.timeAliveMax;

                                    vector3_1 = vector3_2;
                                    vector3_1.y = 0.25f;
                                    index3 = 100;
                                }
                            }
                        }
                    }

                    ++index3;
                }
            }
        }
    }

    private void ElectricUpdate()
    {
        this.timeAlive -= Time.deltaTime * 2f;
        float num = this.timeAlive / this.timeAliveMax;
        Color color = this.electric_material[0].color;
        color.a = num;
        this.electric_material[0].color = color;
        this.electric_material[1].color = color;
    }

    private Vector3 GetNextAvailableEnemy(Vector3 position)
    {
        GameObject[] gameObjectsWithTag = GameObject.FindGameObjectsWithTag("Enemy");
        for (int index = 0; index < gameObjectsWithTag.Length; ++index)
        {
            float num = Vector3.Distance(position, gameObjectsWithTag[index].transform.position);
            double electricShockReach = (double)this.weaponType.electricShockReach;
        }
        return Vector3.zero;
    }

    private void randomChecksWhenHittingEnemy(script_enemy enemyScript)
    {
        if (!enemyScript.holy && this.weaponType.holyDamage)
        {
            if ((double)enemyScript.damage_onFire < 1.0)
                enemyScript.damage_onFire = 1f;
            enemyScript.time_onFire = 999f;
            enemyScript.onFire = true;
        }
        if (this.weaponType.makeover)
            enemyScript.getMakeover();
        if (!this.weaponType.haircut)
            return;
        enemyScript.getHaircut();
    }

    private void destroySelf()
    {
        this.enabled = false;
        if (this.weaponType.spawnsObjectWhenHitsGround)
            this.spawnDroppedObject();
        if (this.weaponType.explosive)
        {
            GameObject gameObject1;
            if (this.weaponType.explosionObject.Length != 0)
            {
                GameObject[] explosionObject = this.weaponType.explosionObject;
                int index = UnityEngine.Random.Range(0, explosionObject.Length);
                gameObject1 = UnityEngine.Object.Instantiate<GameObject>(explosionObject[index], this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            else if (this.weaponType.tinyExplosion)
            {
                gameObject1 = UnityEngine.Object.Instantiate<GameObject>(this.global.tinyExplosionObject, this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            else
            {
                gameObject1 = UnityEngine.Object.Instantiate<GameObject>(this.global.explosionObject, this.gameObject.transform.position, this.gameObject.transform.rotation);
            }
            gameObject1.GetComponent<script_explosion>().damage = this.explosive_damage;
            gameObject1.GetComponent<script_explosion>().idOfPlayerWhoShot = this.idOfPlayerWhoShotMe;
        }
        UnityEngine.Object.Destroy(this.gameObject);
    }

    private void spawnDroppedObject()
    {
        Vector3 position = this.transform.position;
        position.y = 0.0f;
        UnityEngine.Object.Instantiate<GameObject>(this.weaponType.objectToSpawnWhenHitsGround, position, Quaternion.Euler(0.0f, 0.0f, 0.0f));
    }

    private void hitPlayerID(int playerID)
    {
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit, false);
        this.global.addCameraShake(1f);
        this.global.players[playerID].hitTime = this.global.player_hitTimeMax;
        this.global.playerInfo[playerID].health -= this.damage;
        this.global.flawlessRound = false;
    }
}
