// Starts the game on the engine stand-in and plays one fixed pad sequence: pad 1 joins in the hub,
// walks to Map Select, opens it and picks the first map; in the level it readies up, shoots the
// first wave's enemies and picks up their cash. Prints what happens, then exits.
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

Scenes.Start();
UnityEngine.Random.InitState(1);
SceneManager.sceneLoaded += (scene, mode) => Console.WriteLine("== scene loaded: " + scene.name);

Scenes.Run(8);
Scenes.Press("A 1");
Input.SetAxis("Horizontal 1", 1);
Scenes.Run(1);
Input.SetAxis("Horizontal 1", 0);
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
