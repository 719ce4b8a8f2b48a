/*
 * Fades the listed objects toward transparency while a player or enemy is in this trigger, and
 * back to opaque once they leave. Start caches each renderer and its current material. Each frame,
 * currentAlpha moves toward minAlpha or 1 at alphaChangeSpeed. Renderers use their transparent
 * material whenever alpha is below 1 and their original material at 1. The object starts faded and
 * clears that state after 0.4 seconds, unless a trigger stay keeps it set.
 */
using UnityEngine;

public class script_seeThroughTrigger : MonoBehaviour
{
    public GameObject[] objectsToChange;

    [SerializeField]
    private Material[] transparentMat;
    private Material[] originalMaterial;
    private MeshRenderer[] objectRenderers;
    private float minAlpha = 0.1f;
    private float currentAlpha = 1f;
    private float alphaChangeSpeed = 4f;
    private bool invisible;



    void Start()
    {
        int objects_length = objectsToChange.Length;

        originalMaterial = new Material[objects_length];
        objectRenderers = new MeshRenderer[objects_length];

        for (int i = 0; i < objectsToChange.Length; i++)
        {
            objectRenderers[i] = objectsToChange[i].GetComponent<MeshRenderer>();
            originalMaterial[i] = objectRenderers[i].material;
        }



        invisible = true;
        // OnTriggerStay sets invisible again each physics step, so an occupant at startup keeps
        // the objects faded past the 0.4 seconds.
        Invoke(nameof(SetInvisibleBack), 0.4f);
    }

    void Update()
    {
        if (invisible)
        {
            if(currentAlpha > minAlpha){
                // At 4 per second, fading from 1 to 0.1 takes about 0.225 seconds. One frame can
                // dip below minAlpha, for example 0.12 minus 0.08 gives 0.04, before the next
                // frame clamps it.
                currentAlpha -= Time.deltaTime * alphaChangeSpeed;
            }else{
                currentAlpha = minAlpha;
            }
        }
        else
        {
            if(currentAlpha < 1f){
                currentAlpha += Time.deltaTime * alphaChangeSpeed;
            }else{
                currentAlpha = 1f;
            }
        }
        
        if(currentAlpha >= 1f){
            for(int i = 0; i < objectsToChange.Length; i++){
                objectRenderers[i].material = originalMaterial[i];
            }
        }else{
            for(int i = 0; i < objectsToChange.Length; i++){
                // transparentMat must match objectsToChange in length and order.
                objectRenderers[i].material = transparentMat[i];
            }
        }
        
        if(currentAlpha < 1f){
            for(int i = 0; i < objectsToChange.Length; i++){
                // The alpha is written into the transparentMat asset itself, which is the material
                // just given to that renderer.
                Color color = transparentMat[i].color;
                color.a = currentAlpha;
                transparentMat[i].color = color;
            }
        }

    }

    void OnTriggerStay(Collider other)
    {
        if (other.tag == "Player Rigidbody" || other.tag == "Enemy")
        {
            invisible = true;
        }
    }
    void OnTriggerExit(Collider other)
    {
        if (other.tag == "Player Rigidbody" || other.tag == "Enemy")
        {
            invisible = false;
        }
    }

    void SetInvisibleBack(){
        invisible = false;
        return;
    }

}
