/*
 * Shows the studio title for seven seconds, then loads the scene at build index 1.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class script_studioTitle : MonoBehaviour
{
    private void Awake()
    {
        // Invoke finds the method by its name string, so renaming LoadIntoGame would stop the
        // scene load.
        Invoke("LoadIntoGame", 7);
    }

    // Start is called before the first frame update
    void Start()
    {
        
    }

    void LoadIntoGame()
    {
        Debug.Log("Loading Into Game Now");
        SceneManager.LoadScene(1);
    }
}
