using UnityEngine;

public class script_bombDropoff : MonoBehaviour
{
    //globals
    Globals global;

    //dropofflocation
    public GameObject dropOffMesh;

    //changing walls
    public MeshRenderer[] wallToChange;
    public Material[] wallBrokenMaterial;

    //for destroying boxes to open back up the playable area
    public GameObject collisionBoxToDestroy;

    //getting if this specific dropoff has been exploded or not
    public bool exploded;

    void Awake()
    {
        global = GameObject.Find("Globals").GetComponent<Globals>();
    }

    //needed it to not update super fast and cause issues when destroying
    void Start()
    {
        InvokeRepeating("UpdateMesh", 1f, 0.1f);
    }

    public void UpdateMaterial()
    {
        for (int i = 0; i < wallToChange.Length; i++)
        {
            //set the mesh render to the broken mesh
            wallToChange[i].material = wallBrokenMaterial[i];

            //hide the dropoff
            dropOffMesh.SetActive(false);

            //stop boxes from disappering as it causes issues
            CancelInvoke("UpdateMesh");

            //destroy the collision blocker
            Destroy(collisionBoxToDestroy);
        }
    }

    void UpdateMesh()
    {
        //only show the dropoff while a bomb exists
        dropOffMesh.SetActive(global.bombExists);
    }
}
