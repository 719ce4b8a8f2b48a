/*
 * Sends JSON reports to a remote host as coroutines that the public methods start and then return
 * from at once. Weapon purchases and session end go through PostGeneric, which only logs the
 * outcome. Game start goes through PostGameSession, which also stores the id the server replies
 * with in a file under the persistent data path.
 */
using UnityEngine;
using UnityEngine.Networking;
using System.Collections;
using System.IO;
using System.Text;

public class script_apiHandler : MonoBehaviour
{
    [SerializeField] string host = "https://game-reporting.example";

    void Awake()
    {
    }

    public void post_weaponPurchases(string payload)
    {
        StartCoroutine(PostGeneric(host + "/submit_purchases", payload, "Posted weapon purchases", "Failed to post weapon purchases"));
    }

    public void post_gameStart(string payload)
    {
        StartCoroutine(PostGameSession(host + "/open_game_session", payload));
    }

    public void post_gameEnd(string payload)
    {
        StartCoroutine(PostGeneric(host + "/close_game_session", payload, "Successfully ended game session", "Failed to end game session"));
    }

    IEnumerator PostGeneric(string url, string payload, string successMessage, string errorMessage)
    {
        var encoding = new UTF8Encoding();
        byte[] body = encoding.GetBytes(payload);
        // The string argument becomes a form body, which the raw upload handler on the next line
        // replaces with the UTF-8 JSON bytes; the header then marks it as JSON.
        using var www = UnityWebRequest.Post(url, "POST");
        www.uploadHandler = new UploadHandlerRaw(body);
        www.SetRequestHeader("Content-Type", "application/json");
        // Suspends the coroutine until the request completes or fails.
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(errorMessage + ":::::" + www.error);
        }
        else
        {
            Debug.Log(successMessage);
            yield return www.result;
        }
    }

    IEnumerator PostGameSession(string url, string payload)
    {
        var encoding = new UTF8Encoding();
        byte[] body = encoding.GetBytes(payload);
        using var www = UnityWebRequest.Post(url, "POST");
        www.uploadHandler = new UploadHandlerRaw(body);
        www.SetRequestHeader("Content-Type", "application/json");
        yield return www.SendWebRequest();

        if (www.result != UnityWebRequest.Result.Success)
        {
            Debug.Log(www.error);
        }
        else
        {
            GameSession gameSession = new GameSession();
            // The response body must be a plain integer such as "42"; any other text makes
            // Convert.ToInt32 throw inside the coroutine, and then no file is written.
            gameSession.id = System.Convert.ToInt32(www.downloadHandler.text);
            // Stored as JSON like {"id":42}, overwriting any earlier session id.
            File.WriteAllText(Application.persistentDataPath + "/session_id.txt", JsonUtility.ToJson(gameSession));
        }
    }

    /// <summary>
    /// Wraps the id in an object because JsonUtility serializes objects, not bare integers.
    /// </summary>
    class GameSession
    {
        public int id;
    }
}
