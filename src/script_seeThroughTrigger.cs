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

        for (int obj = 0; obj < objectsToChange.Length; obj++)
        {
            objectRenderers[obj] = objectsToChange[obj].GetComponent<MeshRenderer>();
            originalMaterial[obj] = objectRenderers[obj].material;
        }



        invisible = true;
        Invoke(nameof(SetInvisibleBack), 0.4f);
    }

    void Update()
    {
        if (invisible)
        {
            if(currentAlpha > minAlpha){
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
            for(int mat = 0; mat < objectsToChange.Length; mat++){
                objectRenderers[mat].material = originalMaterial[mat];
            }
        }else{
            for(int mat = 0; mat < objectsToChange.Length; mat++){
                objectRenderers[mat].material = transparentMat[mat];
            }
        }
        
        if(currentAlpha < 1f){
            for(int mat = 0; mat < objectsToChange.Length; mat++){
                Color color = transparentMat[mat].color;
                color.a = currentAlpha;
                transparentMat[mat].color = color;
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
