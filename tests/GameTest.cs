using System;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

// Each test starts the game fresh through the example's scenes, with its own save folder, and
// plays pad input as a player would.
public abstract class GameTest : IDisposable
{
    readonly string saveFolder = Directory.CreateTempSubdirectory("game-test").FullName;

    protected GameTest()
    {
        Application.persistentDataPath = saveFolder;
        Scenes.Start();
        UnityEngine.Random.InitState(1);
    }

    public void Dispose()
    {
        Engine.Reset();
        Directory.Delete(saveFolder, true);
    }

    protected static Globals Global => State.Global;
    protected static void Run(float seconds) => Scenes.Run(seconds);

    protected static void Press(string button, float seconds = 0.1f) => Scenes.Press(button, seconds);

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Run(0.1f);
        Input.SetKey(key, false);
        Run(0.1f);
    }

    protected static void Hold(string axis, float value, float seconds) => Scenes.Hold(axis, value, seconds);

    // Enters the level and walks pad 1 up to the store.
    protected static void WalkToStore()
    {
        EnterLevel();
        Hold("Horizontal 1", -1, 0.85f);
        Hold("Vertical 1", -1, 0.85f);
    }

    // Opens the store and buys the first weapon, the Peashooter, into the empty second slot.
    protected static void BuyPeashooter()
    {
        WalkToStore();
        Press("A 1");
        Press("A 1", 1.2f);
        Hold("Dpad Horizontal 1", 1, 0.1f);
        Press("A 1");
        Run(0.6f);
    }

    // Changes the save on disk (it exists from the boot scene's first frame on).
    protected static void EditSave(Action<GameSave> edit)
    {
        var saves = new SaveManager();
        GameSave save = saves.CurrentSave();
        edit(save);
        saves.SaveGame(save);
    }

    // How many times the audio controller's sources played the clip as a one-shot.
    protected static int Played(AudioClip clip) => State.AudioController.GetComponents<AudioSource>().Sum(s => s.oneShots.Count(c => c == clip));

    protected static TextMeshProUGUI Text(string name) => GameObject.Find(name).GetComponent<TextMeshProUGUI>();

    // Boots into the hub and joins the given pads there.
    protected static void JoinHub(params int[] pads)
    {
        Run(7.2f);
        foreach (int pad in pads) Press("A " + pad);
    }

    // Joins pads 1 to count in the hub, walks them to Map Select and pad 1 picks the first map.
    protected static void EnterLevel(int count = 1)
    {
        JoinHub(Enumerable.Range(1, count).ToArray());
        for (int pad = 2; pad <= count; pad++) Input.SetAxis("Horizontal " + pad, 1);
        Hold("Horizontal 1", 1, 1);
        for (int pad = 2; pad <= count; pad++) Input.SetAxis("Horizontal " + pad, 0);
        Press("A 1");
        Press("A 1");
        Run(2);
    }

    // Puts an enemy from the example's prefabs at (x, z) once its Start has run (Start moves it at random).
    protected static script_enemy Enemy(float x, float z = 0, string prefab = "Melee Enemy") => Enemy(prefab, new Vector3(x, 0.25f, z));

    // Hands pad 1's player a weapon in its selected slot, with a full clip.
    protected static void Give(string weapon) => Global.players[0].receiveWeapon(Resources.Load<WeaponType>("Weapons/" + weapon));

    // Turns pad 1's aim with the right stick toward (x, z) on the ground.
    protected static void Aim(float x, float z)
    {
        Input.SetAxis("RHorizontal 1", x);
        Input.SetAxis("RVertical 1", -z);
        Run(0.3f);
    }

    // Pad 1 aims at the nearest enemy and fires until the intermission is back or the time is up.
    protected static void ClearWave(float seconds)
    {
        Input.SetAxis("Right Trigger 1", 1);
        for (int i = 0; i < seconds * 60 && !Global.intermission; i++)
        {
            Vector3 p = Global.players[0].transform.position;
            GameObject enemy = GameObject.FindGameObjectsWithTag("Enemy").OrderBy(e => Vector3.Distance(e.transform.position, p)).FirstOrDefault();
            if (enemy != null)
            {
                Vector3 aim = (enemy.transform.position - p).normalized;
                Input.SetAxis("RHorizontal 1", aim.x);
                Input.SetAxis("RVertical 1", -aim.z);
            }
            Engine.Step(Scenes.FrameTime);
        }
        Input.SetAxis("Right Trigger 1", 0);
    }

    // Places a clone of one of the example's prefabs, as the game's Instantiate calls do.
    protected static GameObject Spawn(string prefab, Vector3 at) => UnityEngine.Object.Instantiate(Scenes.prefabs[prefab], at, Quaternion.identity);

    // Places an enemy exactly there (undoing the random offset it takes when it starts), healthBonus times tougher.
    protected static script_enemy Enemy(string prefab, Vector3 at, float healthBonus = 0)
    {
        var enemy = Spawn(prefab, at).GetComponent<script_enemy>();
        enemy.healthBonus = healthBonus;
        Run(0.02f);
        enemy.transform.position = at;
        return enemy;
    }
}
