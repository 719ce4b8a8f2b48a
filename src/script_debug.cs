/*
 * A debug text overlay that persists across scenes and registers itself as State.Debugger. It
 * starts hidden, LeftControl toggles it, Text replaces its contents and AddText appends a line.
 */
using UnityEngine;
using TMPro;

public class script_debug : MonoBehaviour
{
    [SerializeField] private TextMeshProUGUI debugText;

    private bool active = false;

    private void Awake()
    {
        State.Debugger = this;
        // The overlay object is kept when new scenes load.
        DontDestroyOnLoad(gameObject);
        debugText.enabled = false;
    }
    private void Update()
    {
        if (Input.GetKeyDown(KeyCode.LeftControl))
        {
            active = !active;
            debugText.enabled = active;
        }
    }

    public void Text(string text)
    {
        debugText.text = text;
    }

    public void AddText(string text)
    {
        // The text still changes while the overlay is hidden, so turning it on shows everything
        // written in the meantime.
        debugText.text += "\n" + text;
    }
}
