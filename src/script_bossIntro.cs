using UnityEngine;

public class script_bossIntro : MonoBehaviour
{
    [HideInInspector]
    public GameObject bossObject;
    [HideInInspector]
    public Vector3 bossPosition;
    //needed to tell spawnAI the boss object exists
    [HideInInspector]
    public script_spawnAI spawnAIReference;
    [SerializeField]
    private AudioClip cutsceneSound;

    private Camera animationCamera;
    private Canvas animationCanvas;
    private GameObject globalVolumeObject;

    public void Awake()
    {
        transform.position = Vector3.zero;
        transform.rotation = Quaternion.identity;

        State.AudioController.PlayCutscene(cutsceneSound);

        //need to hide all other cameras while this is happening
        Camera[] cameras = FindObjectsOfType<Camera>();
        Canvas[] canvas = FindObjectsOfType<Canvas>();
        foreach (Camera camera in cameras)
        {
            camera.enabled = false;
        }
        foreach (Canvas c in canvas)
        {
            c.enabled = false;
        }
        //Turn off post processing while camera is showing boss outside of arena
        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(false);
        //enables boss intro to have the background
        FindObjectOfType<Globals>().hidePlayer = true;

        //enable this cameras elements
        animationCamera = this.gameObject.GetComponentInChildren<Camera>();
        animationCanvas = this.gameObject.GetComponentInChildren<Canvas>();
        animationCanvas.enabled = true;
        animationCamera.enabled = true;
    }

    public void AnimationEnd()
    {
        GameObject boss = Instantiate(bossObject, bossPosition, transform.rotation);
        spawnAIReference.bossObject = boss;
        FindObjectOfType<script_musicControl>().PlayRoundMusic();

        //Destroy camera and canvas
        Destroy(animationCamera);
        Destroy(animationCanvas);
        //enable cameras
        Camera[] cameras = FindObjectsOfType<Camera>();
        Canvas[] canvas = FindObjectsOfType<Canvas>();
        foreach (Camera camera in cameras)
        {
            camera.enabled = true;
        }
        foreach (Canvas c in canvas)
        {
            c.enabled = true;
        }
        //turn post processing back on
        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(true);
        //disables background and now shows player again
        FindObjectOfType<Globals>().hidePlayer = false;

        Destroy(this.gameObject);
    }

    public void KillAnimationEnd() 
    {
        spawnAIReference.BossKilledAnimationEnd();

        //Destroy camera and canvas
        Destroy(animationCamera);
        Destroy(animationCanvas);
        //enable cameras
        Camera[] cameras = FindObjectsOfType<Camera>();
        Canvas[] canvas = FindObjectsOfType<Canvas>();
        foreach (Camera camera in cameras)
        {
            camera.enabled = true;
        }
        foreach (Canvas c in canvas)
        {
            c.enabled = true;
        }
        //turn post processing back on
        GameObject.Find("Globals").GetComponent<Globals>().ActivatePostProcessing(true);
        //disables background and now shows player again
        FindObjectOfType<Globals>().hidePlayer = false;
        Destroy(this.gameObject);
    }
}
