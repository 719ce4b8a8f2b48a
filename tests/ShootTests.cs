/*
 * Tests firing in a level. It covers the sidearm's rate, spread and clip, the automatic reload of
 * an empty clip with its count-down sprite, and manual reload with X. It also covers how upgrades
 * change damage, bullet speed and fire interval, and how reserve ammo and the out-of-ammo and
 * dry-fire sounds work for other weapons. Played counts one-shot clips by name across every audio
 * source on the audio controller.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using Xunit;

public class ShootTests : GameTest
{
    static PlayerInfo Info => Global.playerInfo[0];
    static int Played(string clip) => State.AudioController.GetComponents<AudioSource>().Sum(s => s.oneShots.Count(c => c.name == clip));

    [Fact]
    public void TriggerFiresTheSidearmWithSpreadAtItsRateAndAnEmptyClipReloadsItself()
    {
        EnterLevel();
        Aim(1, 0);
        Input.SetAxis("Right Trigger 1", 1);
        var headings = new HashSet<float>();
        // Over 66 single frames with the trigger held, every live bullet's heading is gathered
        // into a set so the distinct spread angles can be counted.
        for (int i = 0; i < 66; i++)
        {
            Engine.Step(Scenes.FrameTime);
            headings.UnionWith(Object.FindObjectsOfType<script_bullet>().Select(b => b.transform.eulerAngles.y));
        }
        // Five shots leave 3 of the 8 rounds. Every heading lies within 3 degrees of 90, the aim
        // to the right, and there are 3 to 5 distinct headings.
        Assert.Equal(5, Played("sidearm_shoot"));
        Assert.Equal(3, Info.clip[0]);
        Assert.All(headings, y => Assert.InRange(y, 87, 93));
        Assert.InRange(headings.Count, 3, 5);

        SpriteRenderer reloading = Global.players[0].playerReloadingSprite;
        var shown = new List<int>();
        // With the trigger still held, the empty clip reloads on its own. Each newly shown
        // reloading frame is recorded, and the frames must appear counting down from 4 to 0 before
        // the sprite hides.
        for (int i = 0; i < 120; i++)
        {
            Engine.Step(Scenes.FrameTime);
            int sprite = System.Array.IndexOf(Global.animationLib_reloading, reloading.sprite);
            if (reloading.enabled && !shown.Contains(sprite)) shown.Add(sprite);
        }
        Input.SetAxis("Right Trigger 1", 0);
        Assert.Equal(new[] { 4, 3, 2, 1, 0 }, shown);
        Assert.False(reloading.enabled);
        // The trigger stayed held after the reload, so one or two more rounds were fired, leaving
        // 6 or 7.
        Assert.InRange(Info.clip[0], 6, 7);

        int reloadSounds = Played("clip_reload_weapons");
        // X on a part-empty clip refills it to 8 within 1.1 seconds and plays one reload sound. A
        // second X on the full clip shows no reloading sprite.
        Press("X 1");
        Run(1.1f);
        Assert.Equal(8, Info.clip[0]);
        Assert.Equal(reloadSounds + 1, Played("clip_reload_weapons")); // the launch sequence has ended
        Press("X 1");
        Assert.False(reloading.enabled);
        int fired = Played("sidearm_shoot");
        // After Y moves to the empty slot, holding the trigger fires nothing.
        Press("Y 1");
        Hold("Right Trigger 1", 1, 0.5f);
        Assert.Equal(fired, Played("sidearm_shoot"));
    }

    [Theory]
    [InlineData("21_sidearm", 2, 1, 2, 2f, 21.6f, 0.2f)]
    [InlineData("12_torch", 1, 0, 0, 0.27f, 7f, 0.03f)]
    public void UpgradesRaiseDamageSpeedAndFireRateAndTorchDamageIsPerSecond(string weapon, int damage, int speed, int rate, float bulletDamage, float bulletSpeed, float timeBetweenShots)
    {
        EnterLevel();
        Give(weapon);
        Info.upgrades_damage[0] = damage;
        Info.upgrades_bullet_speed[0] = speed;
        Info.upgrades_time_between_shots[0] = rate;
        Aim(1, 0);
        Input.SetAxis("Right Trigger 1", 1);
        // A single frame with the trigger held fires the bullet being checked, and values are
        // compared to four decimal places.
        Engine.Step(Scenes.FrameTime);
        script_bullet bullet = Object.FindObjectOfType<script_bullet>();
        Assert.Equal(bulletDamage, bullet.damage, 4);
        Assert.Equal(bulletSpeed, bullet.bulletSpeed, 4);
        Assert.Equal(timeBetweenShots, Info.time_between_shots, 4);
    }

    [Fact]
    public void OtherCategoriesReloadFromTheirAmmoAndSoundWhenOutOfAmmoOrReloading()
    {
        EnterLevel();
        Give("06_scattergun");
        Aim(1, 0);
        // Holding for 3.6 seconds empties the scattergun's clip. With no reserve, X starts no
        // reload, and the trigger plays the out-of-ammo sound once.
        Hold("Right Trigger 1", 1, 3.6f);
        Assert.Equal(0, Info.clip[0]);
        Press("X 1");
        Hold("Right Trigger 1", 1, 0.1f);
        Assert.Equal(0, Info.reload_time);
        Assert.Equal(1, Played("clip_out_of_ammo"));
        Assert.Equal("Scattergun : 0 / 0", Object.FindObjectOfType<script_playerHud>().weaponText.text);

        Info.ammo[1] = 10;
        // With 10 in reserve, X starts a reload, and firing during it plays the dry-fire sound.
        // After 1.6 seconds the clip holds 6 and the reserve 4.
        Press("X 1");
        Hold("Right Trigger 1", 1, 0.1f);
        Assert.Equal(1, Played("clip_dry_fire"));
        Run(1.6f);
        Assert.Equal((6, 4), (Info.clip[0], Info.ammo[1]));

        Info.clip[0] = 2; // a reload tops the clip up from the reserve
        Press("X 1");
        Run(1.6f);
        // From 2 in the clip, the remaining 4 in reserve fill it to 6.
        Assert.Equal((6, 0), (Info.clip[0], Info.ammo[1]));
    }
}
