/*
 * Shows queued notices one at a time. Each notice enables the title, description and background
 * and fades them in. Fading out starts after three seconds, and at four seconds the next queued
 * notice is shown or the elements are hidden.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_notice : MonoBehaviour
{    
    [SerializeField] TextMeshProUGUI titleText;
    [SerializeField] TextMeshProUGUI descriptionText;
    [SerializeField] Image backgroundImage;

    private void Awake()
    {
        HideNotice();
    }

    private void Start()
    {
        if(NotificationController.noticeQueue.Count > 0)
        {
            DisplayNotice(NotificationController.GetLastNotice());
        }
    }

    void DisplayNotice(Notice notice)
    {
        Debug.Log("Displaying Notice " + notice.title);
        titleText.text = notice.title;
        descriptionText.text = notice.description;

        titleText.enabled = true;
        descriptionText.enabled = true;
        backgroundImage.enabled = true;

        //AUDIO
        State.AudioController.PlayUi(State.AudioController.clip_notice);

        // The immediate FadeIn call starts from the previous alpha. Resetting fadeAlpha right
        // after makes each scheduled FadeIn step climb from 0, reaching 1 in about a quarter
        // second at a rate of 4 per second.
        FadeIn();
        fadeAlpha = 0f;
        Invoke("CheckNext", 4f);
        Invoke("FadeOut", 3f);
    }

    void CheckNext()
    {
        if (NotificationController.noticeQueue.Count > 0)
        {
            DisplayNotice(NotificationController.GetLastNotice());
        }
        else
        {
            HideNotice();
        }
    }

    Color fadeColor = new Color(1, 1, 1, 0);
    float fadeAlpha = 0f;

    void FadeIn()
    {
        fadeAlpha += Time.deltaTime * 4f;
        if (fadeAlpha < 1)
        {
            Invoke("FadeIn", Time.deltaTime);
        }
        else
        {
            fadeAlpha = 1f;
        }
        fadeColor.a = fadeAlpha;
        titleText.color = fadeColor;
        descriptionText.color = fadeColor;
        backgroundImage.color = fadeColor;
    }

    void FadeOut()
    {
        // Alpha drops at 1 per second, so a fade-out from 1 ends about one second after it starts,
        // as CheckNext runs.
        fadeAlpha -= Time.deltaTime;
        if(fadeAlpha > 0)
        {
            Invoke("FadeOut", Time.deltaTime);
        }
        else
        {
            fadeAlpha = 0f;
        }
        fadeColor.a = fadeAlpha;
        titleText.color = fadeColor;
        descriptionText.color = fadeColor;
        backgroundImage.color = fadeColor;
    }

    void HideNotice()
    {
        titleText.enabled = false;
        descriptionText.enabled = false;
        backgroundImage.enabled = false;
    }
}
