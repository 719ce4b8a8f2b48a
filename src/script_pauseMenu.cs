/*
 * Moves a highlight through the pause menu buttons using the shared input controller's up and down
 * presses. A runs the highlighted button's command, and B unpauses.
 */
using UnityEngine;
using UnityEngine.UI;
using TMPro;

public class script_pauseMenu : MonoBehaviour
{
    Globals global;

    int selectedSpot = 0;

    [SerializeField] Image[] buttons;
    [SerializeField] TextMeshProUGUI[] buttonText;

    [SerializeField] Sprite buttonUnselected;
    [SerializeField] Sprite buttonSelected;

    [SerializeField] Color color_black;
    [SerializeField] Color color_white;

    string[] command;

    void Awake()
    {
        // Entries are method names called through Invoke, so they must match methods on this
        // class. Each index lines up with buttons, so buttons may hold no more entries than
        // command.
        command = new string[2];
        command[0] = "command_unpause";
        command[1] = "command_exit";
    }

    void Start()
    {
        global = State.Global;
        input = State.InputController;
    }

    void Update()
    {
        applyInput();

        if(somethingChanged == true)
        {
            updateSprites();
        }
    }

    void OnEnable()
    {
        // Each time the menu is shown, the highlight returns to the first button.
        selectedSpot = 0;
        updateSprites();
    }

    InputController input;

    int onPause;

    bool somethingChanged = false;

    void applyInput()
    {
        if(input.universal_direction_u_pressed == true)
        {
            if(selectedSpot > 0)
            {
                selectedSpot--;
                somethingChanged = true;
            }
        }

        if(input.universal_direction_d_pressed == true)
        {
            if(selectedSpot < buttons.Length - 1)
            {
                selectedSpot += 1;
                somethingChanged = true;
            }
        }

        if (input.universal_a_pressed == true)
        {
            Invoke(command[selectedSpot], 0f);
        }

        if(input.universal_b_pressed == true)
        {
            command_unpause();
        }
    }

    void updateSprites()
    {
        // buttons and buttonText are parallel arrays; all are reset to unselected before the one
        // at selectedSpot is highlighted.
        for (int i = 0; i < buttons.Length; i++)
        {
            buttons[i].sprite = buttonUnselected;
            buttonText[i].color = color_white;
        }
        buttons[selectedSpot].sprite = buttonSelected;
        buttonText[selectedSpot].color = color_black;
    }

    void command_unpause()
    {
        global.pauseGameSwitch();
    }

    void command_exit()
    {
        global.sceneManage_exitAndSave();
    }
}
