/*
 * A falling hazard that starts at startHeight above the x/z of startingPosition and drops at
 * fallSpeed until it reaches y 0. When it lands, it plays a sound, swaps to the landed sprite,
 * shakes the camera, spawns a ground crack and damages living players within 0.45 units. It has
 * its own health, which explosions and bullets reduce. Once health is at or below zero, it
 * destroys itself and its crack. Spawners set startingPosition right after Instantiate, before
 * Start reads it.
 */
using UnityEngine;

public class script_ramrod : MonoBehaviour
{
    private Globals global;
    private GameObject[] players;
    public float damage;
    public GameObject groundCrack;
    private GameObject spawnedGroundCrack;

    [HideInInspector]
    public Vector3 startingPosition;
    private Vector3 endPosition;
    public float startHeight;
    public float fallSpeed;

    public Material fallingSprite;
    public Material landedSprite;
    public SpriteRenderer spriteRenderer;

    public float cameraShake;
    public float health;

    public bool hitGround;
    void Awake(){
        global = GameObject.Find("Globals").GetComponent<Globals>();
        players = GameObject.FindGameObjectsWithTag("Player");
    }
    void Start()
    {
        // Only the height is overridden, so the ramrod falls straight onto the spawner's x/z
        // point.
        Vector3 startPos = startingPosition;
        startPos.y = startHeight;

        endPosition = startPos;
        endPosition.y = 0f;

        transform.position = startPos;

        spriteRenderer.material = fallingSprite;
    }

    void Update()
    {
        if(transform.position.y > 0f){
            // The last step can go below zero; the landing branch then snaps the ramrod to
            // endPosition at y 0.
            transform.position -= new Vector3(0f, fallSpeed * Time.deltaTime, 0f);
        }else{
            // hitGround keeps the landing effects and damage to a single frame.
            if(!hitGround){
                State.AudioController.PlaySfx(State.AudioController.clip_ramrod, true);

                spriteRenderer.material = landedSprite;
                transform.position = endPosition;

                global.addCameraShake(cameraShake);
                hitGround = true;

                // deleteCollision runs 0.01 seconds after landing.
                Invoke("deleteCollision", 0.01f);

                spawnedGroundCrack = Instantiate(groundCrack, transform.position, transform.rotation);

                // Only player indices below playerCount that are alive are tested, using the 3D
                // distance to the landed ramrod.
                for(int i = 0; i < global.playerCount; i++){
                    if(global.playerInfo[i].alive){
                        if(Vector3.Distance(global.players[i].transform.position, transform.position) <= 0.45f){
                            hitPlayer(i);
                        }
                    }
                }
            }
        }

        // Checked every frame, including mid-fall, so the ramrod can be removed before it lands.
        if(health <= 0) destroySelf();
    }

    void OnTriggerEnter(Collider other){
        if(other.gameObject.tag == "Player Explosion"){
            // Expects every object tagged "Player Explosion" to carry script_explosionDamageEnemy.
            health -= other.GetComponent<script_explosionDamageEnemy>().damage;
        }
    }

    void hitPlayer(int playerID){
        State.AudioController.PlaySfx(State.AudioController.clip_player_hit, false);

        global.addCameraShake(cameraShake * 2f);

        global.playerInfo[playerID].health -= damage;

        // Sets the player's hitTime to the global maximum after the damage is applied.
        global.players[playerID].hitTime = global.player_hitTimeMax;
    }

    public void hitByBullet(float DamageDone)
    {
        audioPlayHit();

        health -= DamageDone;
    }
    
    void audioPlayHit()
    {
        State.AudioController.PlayHitSound(1);
    }

    void deleteCollision(){
        Destroy(gameObject.GetComponents<BoxCollider>()[1]); //The reason for the [1] index is that this should be the only box collider on the GameObject which is active.
    }

    public void destroySelf(){
        Destroy(spawnedGroundCrack);
        Destroy(gameObject);
    }
}
