/*
 * Builds a list of unlocked maps from the save file and lets any of four gamepads step through it
 * with the d-pad. Each frame it eases a camera and a set of planet models toward the selected map.
 * Confirming or backing out starts a fade to black that steps once per frame through Invoke. When
 * the fade reaches full opacity, the selected planet's ID and rotation are written as JSON and the
 * target scene loads.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using System.IO;
using UnityEngine.SceneManagement;

public class script_mapSelect_old : MonoBehaviour
{
    /// <summary>
    /// Per-pad input state, indexed by pad 0 to 3: held flags, latch flags (T) that stay true while
    /// a direction is held, and pressed flags that are true only on the frame a press begins.
    /// </summary>
    bool[] control_dUp = new bool[4];
    bool[] control_dDown = new bool[4];
    bool[] control_dLeft = new bool[4];
    bool[] control_dRight = new bool[4];

    bool[] control_dpad_upT = new bool[4];
    bool[] control_dpad_downT = new bool[4];
    bool[] control_dpad_leftT = new bool[4];
    bool[] control_dpad_rightT = new bool[4];

    bool[] control_dpad_up_pressed = new bool[4];
    bool[] control_dpad_down_pressed = new bool[4];
    bool[] control_dpad_left_pressed = new bool[4];
    bool[] control_dpad_right_pressed = new bool[4];

    private MapType[] lib_maps;
    private int selectedMap;
    [SerializeField] TextMeshProUGUI ui_map;
    [SerializeField] TextMeshProUGUI ui_description;
    [SerializeField] Image ui_thumbnail;

    [SerializeField] GameObject cameraObject;

    float globeOffset = 10f;
    [SerializeField] GameObject[] planetObjects;

    Image fadeToBlack;
    Color fadeToBlack_color = new Color(0f, 0f, 0f, 1f);
    float fadeToBlack_value = 1f;
    float fadeToBlack_speed = .75f;
    string fadeToBlack_whereTo = "";
    float fadeToBlack_startDelay;

    void Awake()
    {
        lib_maps = Resources.LoadAll<MapType>("Maps");

        GameSave _gameSave = JsonUtility.FromJson<GameSave>(File.ReadAllText(Application.persistentDataPath + FileLocations.GameSave));
        bool[] _mapsUnlocked = _gameSave.mapsUnlocked;

        // Maps with mapID -1 are dropped, and the rest are kept only if the save marks their mapID
        // unlocked. selectedMap indexes this filtered array, not the save's array, and each kept
        // mapID must fall inside mapsUnlocked.
        List<MapType> _mapList = new List<MapType>(); 
        for(int i = 0; i < lib_maps.Length; i++)
        {
            if(lib_maps[i].mapID != -1)
            {
                if(_mapsUnlocked[lib_maps[i].mapID] == true)
                {
                    _mapList.Add(lib_maps[i]);
                }
            }
        }

        lib_maps = _mapList.ToArray();

        //Fade To Black
        fadeToBlack = GameObject.Find("Fade To Black").GetComponent<Image>() ;
        fadeToBlack.color = fadeToBlack_color;
        FadeFromBlack();
    }

    void Update()
    {
        for(int p = 0; p < 4; p++)
        {
            playerInput(p);
        }
        
        updateGlobe();
        // selectedMap stays within 0..lib_maps.Length-1 because playerInput clamps each step; the
        // labels are rewritten every frame, not only on change.
        ui_map.text = lib_maps[selectedMap].mapName;
        ui_description.text = lib_maps[selectedMap].mapDescription;
        ui_thumbnail.sprite = lib_maps[selectedMap].thumbnail;
    }

    void loadScene(string sceneName)
    {
        PlanetInfo _info = new PlanetInfo();
        _info.planetID = lib_maps[selectedMap].planetID;
        _info.planetRotation = lib_maps[selectedMap].planetRotation;
        string json = JsonUtility.ToJson(_info);
        // JsonUtility writes the public fields of PlanetInfo, and the file is overwritten on each
        // launch.
        File.WriteAllText(Application.persistentDataPath + "/launchSequence_planetInfo", json);

        SceneManager.LoadScene(sceneName);
    }

    class PlanetInfo
    {
        public int planetID;
        public Quaternion planetRotation;
    }

    void playerInput(int id)
    {
        int padNumber = id + 1;

        //DPAD UP
        if (Input.GetAxisRaw("Dpad Vertical " + padNumber) == 1)
        {
            control_dUp[id] = true;
            if (control_dpad_upT[id] != true)
            {
                control_dpad_up_pressed[id] = true;
                control_dpad_upT[id] = true;
            }
            else if (control_dpad_upT[id] == true)
            {
                control_dpad_up_pressed[id] = false;
            }
        }
        else
        {
            control_dUp[id] = false;
            control_dpad_upT[id] = false;
        }
        //DPAD DOWN
        if (Input.GetAxisRaw("Dpad Vertical " + padNumber) == -1)
        {
            control_dDown[id] = true;
            if (control_dpad_downT[id] != true)
            {
                control_dpad_down_pressed[id] = true;
                control_dpad_downT[id] = true;
            }
            else if (control_dpad_downT[id] == true)
            {
                control_dpad_down_pressed[id] = false;
            }
        }
        else
        {
            control_dDown[id] = false;
            control_dpad_downT[id] = false;
        }
        //DPAD LEFT
        if (Input.GetAxisRaw("Dpad Horizontal " + padNumber) == -1)
        {
            control_dLeft[id] = true;
            if (control_dpad_leftT[id] != true)
            {
                control_dpad_left_pressed[id] = true;
                control_dpad_leftT[id] = true;
            }
            else if (control_dpad_leftT[id] == true)
            {
                control_dpad_left_pressed[id] = false;
            }
        }
        else
        {
            control_dLeft[id] = false;
            control_dpad_leftT[id] = false;
        }
        //DPAD RIGHT
        if (Input.GetAxisRaw("Dpad Horizontal " + padNumber) == 1)
        {
            control_dRight[id] = true;
            if (control_dpad_rightT[id] != true)
            {
                control_dpad_right_pressed[id] = true;
                control_dpad_rightT[id] = true;
            }
            else if (control_dpad_rightT[id] == true)
            {
                control_dpad_right_pressed[id] = false;
            }
        }
        else
        {
            control_dRight[id] = false;
            control_dpad_rightT[id] = false;
        }

        // Up moves forward and down moves back, each clamped at the list ends. Every pad acts on
        // the same selectedMap, so two pads pressing up in one frame advance it twice.
        if(control_dpad_up_pressed[id] == true)
        {
            if(selectedMap < lib_maps.Length - 1)
                selectedMap++;
        }

        if(control_dpad_down_pressed[id] == true)
        {
            if(selectedMap > 0)
                selectedMap--;
        }

        // The destination is stored first because FadeToBlack only reaches loadScene several
        // frames later.
        if(Input.GetButtonDown("A " + padNumber))
        {
            fadeToBlack_whereTo = lib_maps[selectedMap].mapSceneName;
            FadeToBlack();
        }

        if(Input.GetButtonDown("B " + padNumber))
        {
            fadeToBlack_whereTo = "map_hub";
            FadeToBlack();
        }
    }

    void updateGlobe()
    {
        Vector3 _startPos = cameraObject.transform.position;
        Vector3 _endPos = new Vector3(globeOffset * lib_maps[selectedMap].planetID, 0, 0);
        // With t = deltaTime*7, each frame covers a fixed share of the remaining distance, about
        // 12% at 60 fps. The camera therefore eases in and slows near x = 10 * planetID; planetID
        // 2 gives x = 20.
        cameraObject.transform.position = Vector3.Lerp(_startPos, _endPos, Time.deltaTime * 7f);

        for(int i = 0; i < planetObjects.Length; i++)
        {
            // Every planet object turns toward the selected map's rotation, not just the selected
            // planet.
            planetObjects[i].transform.rotation = Quaternion.Lerp(planetObjects[i].transform.rotation, lib_maps[selectedMap].planetRotation, Time.deltaTime * 7f);
        }
    }

    void FadeToBlack()
    {
        // CancelInvoke stops every pending Invoke on this behaviour, including a fade-in still
        // running, so the two fades never step at once.
        CancelInvoke();
        fadeToBlack_value += Time.deltaTime * fadeToBlack_speed;
        if (fadeToBlack_value < 1)
        {
            // Rescheduling after one frame's delta makes this a per-frame loop; at speed 0.75,
            // going from 0 to 1 takes about 1.33 seconds.
            Invoke("FadeToBlack", Time.deltaTime);
        }
        else
        {
            fadeToBlack_value = 1f;
            FadeToBlackComplete();
        }


        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }

    void FadeToBlackComplete()
    {
        loadScene(fadeToBlack_whereTo);
    }

    void FadeFromBlack()
    {
        // With fadeToBlack_startDelay left at its default of 0, the first call goes straight to
        // fading.
        fadeToBlack_startDelay -= Time.deltaTime;
        if(fadeToBlack_startDelay > 0)
        {
            Invoke("FadeFromBlack", Time.deltaTime);
            return;
        }

        fadeToBlack_value -= Time.deltaTime * fadeToBlack_speed;
        if (fadeToBlack_value > 0)
        {
            Invoke("FadeFromBlack", Time.deltaTime);
        }
        else
        {
            fadeToBlack_value = 0f;
        }


        fadeToBlack_color.a = fadeToBlack_value;
        fadeToBlack.color = fadeToBlack_color;
    }
}
