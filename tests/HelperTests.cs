/*
 * Exercises small scene helpers in the hub and the first map: logging an object's instance id to
 * the console, player shadows, the ready light and its sounds, a hologram's texture animation,
 * camera cycling, a toggled blocker, enemy stun stars, see-through walls, weapon and store labels,
 * and pause menu colours. Most checks look up scene objects by name with GameObject.Find, so
 * renaming those objects would break the tests.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.Rendering;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class HelperTests : GameTest
{
    /// <summary>
    /// Flattens each source's one-shots in source order, so Last gives the final entry of the last
    /// source that has any, not necessarily the newest clip overall.
    /// </summary>
    static string[] Played => State.AudioController.GetComponents<AudioSource>().SelectMany(s => s.oneShots).Select(c => c.name).ToArray();
    /// <summary>
    /// .material returns the renderer's own material instance, and its name is compared with the
    /// expected light.
    /// </summary>
    static string ReadyLight => GameObject.Find("Ready Lights").GetComponent<MeshRenderer>().material.name;

    [Fact]
    public void TheHubLogsItsInstanceShadowsThePlayerAnimatesTheHologramAndLightsUpForTheReadyPlayer()
    {
        var log = new StringWriter();
        TextWriter console = Console.Out;
        // Console output is captured while joining and restored in finally, so a join that throws
        // does not leave the console redirected.
        Console.SetOut(log);
        try { JoinHub(1); }
        finally { Console.SetOut(console); }
        // The Instance Log object's id must appear as a line of its own once whitespace is
        // trimmed.
        Assert.Contains(GameObject.Find("Instance Log").GetInstanceID().ToString(), log.ToString().Split('\n').Select(l => l.Trim()));
        Assert.Equal(ShadowCastingMode.On, Global.players[0].playerSprite.GetComponent<SpriteRenderer>().shadowCastingMode);
        Assert.Equal("materials 0", ReadyLight);

        Hold("Horizontal 1", 1, 1);
        // Walking right for 1 s switches the light and plays one sound; walking back reverts both.
        Assert.Equal("materials 4", ReadyLight);
        Assert.Equal("sounds 1", Played.Last());
        var hologram = Object.FindObjectOfType<script_animatedTexture>();
        Material material = hologram.GetComponent<MeshRenderer>().material;
        var frames = new List<int>();
        for (int i = 0; i < 75; i++)
        {
            Engine.Step(Scenes.FrameTime);
            // Maps the current base texture back to its index in textureSprites; an index of −1
            // would make the next line throw.
            int frame = Array.IndexOf(hologram.textureSprites, material.GetTexture("_BaseMap"));
            Assert.Same(hologram.emmisionSprites[frame], material.GetTexture("_EmissionMap"));
            // Records a frame only when it changes, giving the distinct frames seen over 75 frames
            // (1.25 s).
            if (frames.Count == 0 || frames[^1] != frame) frames.Add(frame);
        }
        Assert.True(frames.Count >= 5);
        // Each change advances by one and wraps, e.g. 3 then 0; five or more entries prove at
        // least one wrap.
        for (int i = 1; i < frames.Count; i++) Assert.Equal((frames[i - 1] + 1) % 4, frames[i]);

        Hold("Horizontal 1", -1, 1);
        Assert.Equal("materials 0", ReadyLight);
        Assert.Equal("sounds 2", Played.Last());
    }

    [Fact]
    public void BackslashCyclesTheCamerasAndSpaceTogglesTheShootingRangeBlocker()
    {
        JoinHub(1);
        Camera main = GameObject.Find("Camera").GetComponent<Camera>(), overview = GameObject.Find("Overview Camera").GetComponent<Camera>();
        Press(KeyCode.Backslash);
        Assert.False(main.enabled);
        Assert.True(overview.enabled);
        Press(KeyCode.Backslash); // past the last camera: back to the first
        Assert.True(main.enabled);
        Assert.False(overview.enabled);

        Press(KeyCode.Space);
        // Find ignores inactive objects, so this passes whether Space hides the blocker or
        // destroys it.
        Assert.Null(GameObject.Find("Blocker"));
        Press(KeyCode.Space);
        Assert.NotNull(GameObject.Find("Blocker"));
    }

    [Fact]
    public void TheLevelHelpersShowStarsWallsColoursWeaponSpriteAndStoreEntry()
    {
        EnterLevel();
        Assert.Equal("weapon_peashooter", GameObject.Find("Weapon Display").GetComponent<SpriteRenderer>().material.name);
        var option = Object.FindObjectOfType<script_storeScreen_weaponOption>();
        // The option's label shows the name of its weapon.
        Assert.Equal(option.thisWeapon.name, option.GetComponentInChildren<TextMeshProUGUI>().text);
        Assert.False(option.GetComponentsInChildren<Transform>(true).Single(t => t.name == "selected_object").gameObject.activeSelf);

        GameObject enemy = Object.Instantiate(Scenes.prefabs["Melee Enemy"], new Vector3(-3, 0, -6), Quaternion.identity);
        var stars = enemy.GetComponentInChildren<script_stunnedObject>(true);
        Assert.False(stars.gameObject.activeSelf); // shown only while a charger is stunned
        stars.gameObject.SetActive(true);
        Run(0.5f);
        // Once activated by hand, the stars follow the enemy one unit above it with a yaw of 90
        // and turns of 45 and 300 degrees on the first two stars.
        Assert.Equal(enemy.transform.position + Vector3.up, stars.transform.position);
        Assert.Equal(90, stars.transform.eulerAngles.y, 0);
        Assert.Equal(45, stars.stars[0].transform.localRotation.eulerAngles.y, 0);
        Assert.Equal(300, stars.stars[1].transform.localRotation.eulerAngles.y, 0);

        MeshRenderer wall = GameObject.FindGameObjectsWithTag("Wall")[0].GetComponent<MeshRenderer>();
        // Keeps the first material instance so that Assert.Same can later show the same one was
        // restored.
        Material solid = wall.material;
        Input.SetAxis("Vertical 1", 1);
        Hold("Horizontal 1", -1, 1.3f);
        Hold("Vertical 1", 1, 0.9f);
        Assert.Equal("wall see-through", wall.material.name);
        // Near the wall it switches to a see-through material with an alpha of 0.1.
        Assert.Equal(0.1f, wall.material.color.a, 3);
        Hold("Horizontal 1", 1, 1.3f);
        Assert.Same(solid, wall.material);

        Press("Start 1");
        Image background = Global.hudPauseMenu.GetComponentsInChildren<Image>().Single(i => i.name == "background");
        Assert.Equal(State.UiPrimary.background, background.color);
        TextMeshProUGUI header = Global.hudPauseMenu.GetComponentsInChildren<TextMeshProUGUI>().Single(t => t.name == "header_text");
        Assert.Equal(State.UiPrimary.header_text, header.color);
        // SetState(true) switches both colours to their disabled pair.
        Global.hudPauseMenu.GetComponentInChildren<script_set_ui_color>().SetState(true);
        Assert.Equal(State.UiPrimary.background_disabled, background.color);
        Assert.Equal(State.UiPrimary.text_disabled, header.color);
    }
}
