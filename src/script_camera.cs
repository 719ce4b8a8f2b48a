using System;
using System.Linq;
using UnityEngine;

#nullable disable
public class script_camera : MonoBehaviour
{
    private Globals global;
    [HideInInspector]
    public GameObject[] players;
    public GameObject cameraParent;
    public Transform storePosition;
    public float storeRotation;
    public float gameRotation;
    private Quaternion rotationGoal;
    public float rotationSpeed;
    public float smooth = 0.3f;
    private Vector3 velocity = Vector3.zero;
    public float setDistanceFromPlayer = 7f;
    [HideInInspector]
    public float distanceFromPlayer = 7f;
    private float currentRotation;
    private script_mapSelect mapSelectController;
    private Vector3 mapSelect_planetOffset = new Vector3(0.0f, -0.1f, 0.3f);

    private void Awake()
    {
        this.global = GameObject.Find("Globals").GetComponent<Globals>();
        this.mapSelectController = FindObjectOfType<script_mapSelect>();
    }

    private void Start() => this.players = GameObject.FindGameObjectsWithTag("Player");

    private void Update()
    {
        if (this.global.hub_mapSelect_open)
            this.MapSelect();
        else
            this.FollowPlayers();
    }

    private void MapSelect()
    {
        Vector3 position = this.mapSelectController.selectedPlanetPosition;
        position.y -= mapSelect_planetOffset.y;
        position.z -= mapSelect_planetOffset.z;

        this.cameraParent.transform.position = Vector3.Lerp(this.cameraParent.transform.position, position, 5f * Time.deltaTime);
        this.cameraParent.transform.rotation = Quaternion.Lerp(this.cameraParent.transform.rotation, Quaternion.Euler(17f, 0.0f, 0.0f), 5f * Time.deltaTime);
    }

    private void FollowPlayers()
    {
        if ((double)this.currentRotation > 0.0)
            this.currentRotation -= this.rotationSpeed * Time.deltaTime;
        else
            this.currentRotation = 0.0f;
        this.rotationGoal = Quaternion.Euler(this.gameRotation, 0f, 0.0f);
        float max = this.global.camera_cameraShake;
        if (this.global.world_gamePaused)
            max = 0.0f;
        if ((double)max > (double)this.global.camera_maxShake)
            max = this.global.camera_maxShake;
        float magnitude = 0.3f;
        float num1 = UnityEngine.Random.Range(-max, max);
        float num2 = UnityEngine.Random.Range(-max, max);
        float num3 = UnityEngine.Random.Range(-max, max);
        Vector3 shake = new Vector3(num1 * magnitude, 0.0f, num3 * magnitude);
        if (!this.global.camera_enableScreenShake)
            shake = Vector3.zero;
        float num4 = this.global.camera_cameraShake * this.global.camera_cameraShakeDecay * Time.deltaTime;
        this.global.camera_cameraShake -= num4;
        if ((double)this.global.camera_cameraShake < 0.014999999664723873)
            this.global.camera_cameraShake = 0.0f;
        int num5 = 0;
        int index = -1;
        for (int index1 = 0; index1 < this.global.playerCount; ++index1)
        {
            if (this.global.playerInfo[index1].alive)
            {
                ++num5;
                if (index == -1)
                    index = index1;
            }
        }
        if (num5 > 0)
        {
            Vector3 vector3_1 = Vector3.zero;
            for (int index2 = 0; index2 < this.global.playerCount; ++index2)
            {
                if (this.global.playerInfo[index2].alive)
                    vector3_1 += this.global.players[index2].transform.position;
            }
            Vector3 vector3_2 = vector3_1 / (float)num5;
            vector3_2.y = this.global.players[index].transform.position.y;

            if (num5 > 1)
            {
                float num6 = this.global.players[index].transform.position.x;
                float num7 = this.global.players[index].transform.position.x;
                float num8 = this.global.players[index].transform.position.z;
                float num9 = this.global.players[index].transform.position.z;
                for (int index3 = index + 1; index3 < this.global.playerCount; ++index3)
                {
                    if (this.global.playerInfo[index3].alive)
                    {
                        float x = this.global.players[index3].transform.position.x;
                        float z = this.global.players[index3].transform.position.z;
                        if ((double)x < (double)num6)
                            num6 = x;
                        if ((double)x > (double)num7)
                            num7 = x;
                        if ((double)z < (double)num8)
                            num8 = z;
                        if ((double)z > (double)num9)
                            num9 = z;
                    }
                }
                double num10 = (double)num7 - (double)num6;

                float num11 = num9 - num8;
                float num12 = Mathf.Max((float)num10, num11);
                double num13 = (double)num12;
                float num14 = 0.75f;
                if ((double)num12 == (double)num11)
                    num14 = 0.75f;
                double num15 = num13 / (double)num14;
                double num16 = 1.25;
                this.distanceFromPlayer = (double)(float) num15 > (double)this.setDistanceFromPlayer
                    ? (float) (num15 * num16)
                    : this.setDistanceFromPlayer;
            }
            else
                this.distanceFromPlayer = this.setDistanceFromPlayer;

            Vector3 vector3_3 = new Vector3
            {
                x = vector3_2.x,
                z = vector3_2.z - this.distanceFromPlayer,
                y = vector3_2.y + this.distanceFromPlayer
            };

            this.cameraParent.transform.position = Vector3.SmoothDamp(this.cameraParent.transform.position, vector3_3, ref this.velocity, this.smooth);
            this.transform.position = this.cameraParent.transform.position + shake;
        }
        this.cameraParent.transform.rotation = Quaternion.Lerp(this.cameraParent.transform.rotation, this.rotationGoal, this.rotationSpeed * Time.deltaTime);
    }

    public void Reset() => this.players = GameObject.FindGameObjectsWithTag("Player");
}
