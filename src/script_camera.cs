/*
 * Moves the camera rig every frame in one of two modes chosen by Globals.hub_mapSelect_open:
 * easing toward the planet selected in script_mapSelect, or following living players. When
 * following, the target is the mean position of living players, pulled back and raised by
 * distanceFromPlayer, which grows as players spread out. SmoothDamp moves the parent, and the
 * camera itself is offset by random shake. Shake strength is read from and decayed on Globals, so
 * other code adds shake and this component fades it.
 */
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
    /// <summary>
    /// SmoothDamp's velocity, carried between frames.
    /// </summary>
    private Vector3 velocity = Vector3.zero;
    public float setDistanceFromPlayer = 7f;
    [HideInInspector]
    public float distanceFromPlayer = 7f;
    private float currentRotation;
    private script_mapSelect mapSelectController;
    /// <summary>
    /// Subtracted from the planet position, raising the target by 0.1 and moving it 0.3 toward -z.
    /// </summary>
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

        // A lerp factor of 5 * deltaTime closes a share of the remaining gap each frame, easing in
        // rather than moving at constant speed; the rig also tilts to a pitch of 17°.
        this.cameraParent.transform.position = Vector3.Lerp(this.cameraParent.transform.position, position, 5f * Time.deltaTime);
        this.cameraParent.transform.rotation = Quaternion.Lerp(this.cameraParent.transform.rotation, Quaternion.Euler(17f, 0.0f, 0.0f), 5f * Time.deltaTime);
    }

    private void FollowPlayers()
    {
        if (this.currentRotation > 0f)
            this.currentRotation -= this.rotationSpeed * Time.deltaTime;
        else
            this.currentRotation = 0.0f;
        this.rotationGoal = Quaternion.Euler(this.gameRotation, 0f, 0.0f);
        // Shake amplitude is the global shake value, zero while paused and capped at
        // camera_maxShake; the offset is scaled by 0.3 and applied on x and z.
        float max = this.global.camera_cameraShake;
        if (this.global.world_gamePaused)
            max = 0.0f;
        if (max > this.global.camera_maxShake)
            max = this.global.camera_maxShake;
        float magnitude = 0.3f;
        float shakeX = Random.Range(-max, max);
        float shakeY = Random.Range(-max, max);
        float shakeZ = Random.Range(-max, max);
        Vector3 shake = new Vector3(shakeX * magnitude, 0.0f, shakeZ * magnitude);
        if (!this.global.camera_enableScreenShake)
            shake = Vector3.zero;
        // Exponential decay: shake 1 with decay 5 at 60 fps falls to about 0.92 in one frame, and
        // values below 0.015 snap to 0.
        this.global.camera_cameraShake -= this.global.camera_cameraShake * this.global.camera_cameraShakeDecay * Time.deltaTime;
        if (this.global.camera_cameraShake < 0.015f)
            this.global.camera_cameraShake = 0.0f;
        // Counts living players and remembers the lowest living index, which seeds the bounds and
        // supplies the height.
        int aliveCount = 0;
        int firstAlive = -1;
        for (int playerIndex = 0; playerIndex < this.global.playerCount; ++playerIndex)
        {
            if (this.global.playerInfo[playerIndex].alive)
            {
                ++aliveCount;
                if (firstAlive == -1)
                    firstAlive = playerIndex;
            }
        }
        if (aliveCount > 0)
        {
            Vector3 positionSum = Vector3.zero;
            for (int playerIndex = 0; playerIndex < this.global.playerCount; ++playerIndex)
            {
                if (this.global.playerInfo[playerIndex].alive)
                    positionSum += this.global.players[playerIndex].transform.position;
            }
            // The center's x and z are the mean of living players; its y comes from the first
            // living player.
            Vector3 center = positionSum / aliveCount;
            center.y = this.global.players[firstAlive].transform.position.y;

            if (aliveCount > 1)
            {
                float minX = this.global.players[firstAlive].transform.position.x;
                float maxX = this.global.players[firstAlive].transform.position.x;
                float minZ = this.global.players[firstAlive].transform.position.z;
                float maxZ = this.global.players[firstAlive].transform.position.z;
                for (int playerIndex = firstAlive + 1; playerIndex < this.global.playerCount; ++playerIndex)
                {
                    if (this.global.playerInfo[playerIndex].alive)
                    {
                        float x = this.global.players[playerIndex].transform.position.x;
                        float z = this.global.players[playerIndex].transform.position.z;
                        if (x < minX)
                            minX = x;
                        if (x > maxX)
                            maxX = x;
                        if (z < minZ)
                            minZ = z;
                        if (z > maxZ)
                            maxZ = z;
                    }
                }
                // The larger spread decides the distance: spread s needs s / 0.75, and above
                // setDistanceFromPlayer the rig backs off to 1.25 times that. Players 9 apart need
                // 12, which exceeds 7, so the distance becomes 15.
                float spreadX = maxX - minX;

                float spreadZ = maxZ - minZ;
                float spread = Mathf.Max(spreadX, spreadZ);
                float spreadScale = 0.75f;
                if (spread == spreadZ)
                    spreadScale = 0.75f;
                float neededDistance = spread / spreadScale;
                this.distanceFromPlayer = neededDistance > this.setDistanceFromPlayer
                    ? neededDistance * 1.25f
                    : this.setDistanceFromPlayer;
            }
            else
                this.distanceFromPlayer = this.setDistanceFromPlayer;

            // The target sits distanceFromPlayer behind the center on -z and the same amount above
            // it, on a 45° line.
            Vector3 target = new Vector3
            {
                x = center.x,
                z = center.z - this.distanceFromPlayer,
                y = center.y + this.distanceFromPlayer
            };

            this.cameraParent.transform.position = Vector3.SmoothDamp(this.cameraParent.transform.position, target, ref this.velocity, this.smooth);
            // Shake is added to the camera only, so it does not feed into the rig's SmoothDamp.
            this.transform.position = this.cameraParent.transform.position + shake;
        }
        // Pitch eases toward gameRotation even when no player is alive, while the position update
        // above does not run then.
        this.cameraParent.transform.rotation = Quaternion.Lerp(this.cameraParent.transform.rotation, this.rotationGoal, this.rotationSpeed * Time.deltaTime);
    }

    /// <summary>
    /// Refreshes the Player-tagged array cached in Start; follow mode reads Globals.players rather
    /// than this array.
    /// </summary>
    public void Reset() => this.players = GameObject.FindGameObjectsWithTag("Player");
}
