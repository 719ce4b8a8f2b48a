/*
 * Each frame, counts the players flagged close enough to the map selector and plays a sound when
 * that count rises or falls compared with the last frame. It then picks a material that shows
 * readiness progress. The previous count is kept in a field, and the renderer's material is
 * changed only when the choice differs.
 */
using UnityEngine;

public class script_playerReadyLights : MonoBehaviour
{
    [SerializeField] private Material[] materials;
    [SerializeField] private AudioClip[] sounds;
    private Globals global;
    
    private MeshRenderer meshRenderer;
    private Material setMaterial;

    private int previousFramePlayersReady;

    void Awake()
    {
        meshRenderer = gameObject.GetComponent<MeshRenderer>();
    }
    void Start()
    {
        global = State.Global;
    }

    void Update()
    {
        int p_count = global.playerCount;

        int p_ready = 0;
        for(int p = 0; p < p_count; p++){
            if(global.hub_closeEnoughToMapSelect[p]) p_ready++;
        }

        if(p_ready > previousFramePlayersReady){
            // sounds[1] plays when the last player becomes ready, sounds[0] for any other rise,
            // and sounds[2] when the count drops.
            State.AudioController.PlaySfx(sounds[p_ready == p_count ? 1 : 0], false);
        }else if(p_ready < previousFramePlayersReady){
            State.AudioController.PlaySfx(sounds[2], false);
        }


        previousFramePlayersReady = p_ready;


        Material newMat = materials[0];

        // While the map select is open, the lights show materials[0].
        if(global.hub_mapSelect_open){
            newMat = materials[0];
        }else{
            if(p_count == 0){
                newMat = materials[0];
            }else if(p_count == 1){
                newMat = materials[p_ready * 4];
            }else if(p_count == 2){
                newMat = materials[p_ready * 2];
            }else if(p_count == 3){
                newMat = materials[Mathf.FloorToInt(p_ready * 1.4f)];
            }else if(p_count == 4){
                newMat = materials[p_ready];
            }
        }

        // The renderer is only written when the chosen material changes, not every frame.
        if(setMaterial != newMat) UpdateMaterial(newMat);
    }



    private void UpdateMaterial(Material material){
        setMaterial = material;

        meshRenderer.material = material;
    }
}
