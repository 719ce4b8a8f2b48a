// Starts the game on the engine stand-in and plays one fixed pad sequence: pad 1 joins in the hub,
// walks to Map Select, opens it and picks the first map; in the level it readies up, shoots the
// first wave's enemies and picks up their cash, buys at the store and leaves the level. Prints what
// happens, then exits.
using System;
using System.Linq;
using System.Threading;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Start();
UnityEngine.Random.InitState(1);
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("== scene loaded: " + scene.name);

Scenes.Run(8);
Scenes.Press("A 1");
Scenes.Hold("Horizontal 1", 1, 1);
Scenes.Press("A 1");
Scenes.Press("A 1");
Scenes.Run(3);

Scenes.Press("Back 1");
bool inWave = false;
for (float time = 0; time < 120; time += Scenes.FrameTime)
{
    // Sweeps the aim back and forth across the side the enemies come from, firing.
    float angle = Mathf.Sin(time * 0.8f) * 45 * Mathf.Deg2Rad;
    Input.SetAxis("RHorizontal 1", (float)Math.Cos(angle));
    Input.SetAxis("RVertical 1", -Mathf.Sin(angle));
    Input.SetAxis("Right Trigger 1", inWave ? 1 : 0);
    Engine.Step(Scenes.FrameTime);

    if (inWave == State.Global.intermission)
    {
        inWave = !inWave;
        Console.WriteLine(inWave ? "== wave started: " + State.Global.hud_waveCounter.text : "== wave ended");
        if (!inWave) break;
    }
}
Input.SetAxis("Right Trigger 1", 0);
Scenes.Run(5);

for (int i = 0; i < State.Global.playerCount; i++)
    Console.WriteLine($"player {i + 1}: health {State.Global.playerInfo[i].health}, cash {State.Global.playerInfo[i].cash}");
Console.WriteLine("experience pool: " + State.Global.leveling_experiencePool);

// In the intermission pad 1 walks to the store, buys the Peashooter into the empty slot and once
// more over it, then leaves the level through the pause menu's Exit, which reports the purchases.
Scenes.Hold("Vertical 1", -1, 0.8f);
Scenes.Hold("Horizontal 1", 1, 0.45f);
Scenes.Press("A 1");
for (int purchase = 0; purchase < 2; purchase++)
{
    Scenes.Press("A 1", 1.2f);
    if (purchase == 0) Scenes.Hold("Dpad Horizontal 1", 1, 0.1f);
    else Scenes.Press("A 1");
    Scenes.Press("A 1");
    Scenes.Run(0.6f);
    Console.WriteLine("== bought: " + string.Join(", ", State.Global.playerInfo[0].weapons.Select(w => w.name)) + ", cash " + State.Global.playerInfo[0].cash);
}
Scenes.Press("B 1");
Scenes.Press("Start 1");
Scenes.Run(1);
Scenes.Hold("Dpad Vertical 1", -1, 0.1f);
Scenes.Press("A 1");

// Steps on in real time while the reports travel.
for (int i = 0; i < 200; i++)
{
    Thread.Sleep(10);
    Engine.Step(Scenes.FrameTime);
}
