using System;
using System.IO;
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

    protected static void Press(string button)
    {
        Input.SetButton(button, true);
        Run(0.1f);
        Input.SetButton(button, false);
        Run(0.1f);
    }

    protected static void Press(KeyCode key)
    {
        Input.SetKey(key, true);
        Run(0.1f);
        Input.SetKey(key, false);
        Run(0.1f);
    }

    // Holds an axis (a stick, trigger or D-pad) for a while, then lets go.
    protected static void Hold(string axis, float value, float seconds)
    {
        Input.SetAxis(axis, value);
        Run(seconds);
        Input.SetAxis(axis, 0);
        Run(0.1f);
    }

    // Boots into the hub and joins the given pads there.
    protected static void JoinHub(params int[] pads)
    {
        Run(7.2f);
        foreach (int pad in pads) Press("A " + pad);
    }

    // Joins pad 1 in the hub, walks to Map Select and picks the first map.
    protected static void EnterLevel()
    {
        JoinHub(1);
        Hold("Horizontal 1", 1, 1);
        Press("A 1");
        Press("A 1");
        Run(2);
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
