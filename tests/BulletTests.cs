/*
 * Fires weapons from player 1 in a level and checks what the bullets do. Helpers place enemies by
 * offset, aim, and step the engine by whole frames. The tests cover damage and pierce, status
 * effects, damage multipliers, ricochets, enemy fire on the HUD, explosions, lobbed shots, chained
 * electric bolts and bullet speed. Tough enemies get 20 health, so they survive several hits and
 * their losses can be read exactly.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class BulletTests : GameTest
{
    // Pulls the trigger for a frame and lets the shot fly for about a quarter of a second.
    static void Fire()
    {
        Hold("Right Trigger 1", 1, 0.02f);
        Run(0.12f);
    }

    // Holds the trigger down for exactly one frame.
    static void PullTrigger()
    {
        Input.SetAxis("Right Trigger 1", 1);
        // Released before the next step, so only one frame sees the trigger down.
        Engine.Step(Scenes.FrameTime);
        Input.SetAxis("Right Trigger 1", 0);
    }

    // A holy enemy with 20 health at (x, z) from player 1 (whose recoil moves it).
    static script_enemy Tough(float x, float z = 0)
    {
        Vector3 player = Global.players[0].transform.position;
        script_enemy enemy = Enemy(player.x + x, player.z + z);
        enemy.health = 20;
        // Holy enemies take the blessed slug's damage without burning; with the flag cleared, the
        // slug sets them alight instead, as the fire, ice and holy test shows.
        enemy.holy = true;
        return enemy;
    }

    [Fact]
    public void BulletsHurtTheFirstEnemyInTheirWayAndPierceAsManyAsTheirWeaponAllows()
    {
        EnterLevel();
        // Five enemies at x = 2 to 6 on player 1's right.
        script_enemy[] line = Enumerable.Range(2, 5).Select(x => Enemy(x)).ToArray();
        Aim(1, 0);
        Fire();
        Assert.Equal(2, line[0].health);
        Assert.Equal(1, line[0].knockbackedAmount);
        Assert.True(Vector3.Distance(Vector3.right, line[0].knockbackedDirection) < 0.1f);
        // The sidearm leaves the first enemy at 2 and stops there, so the second is still at 3.
        Assert.Equal(3, line[1].health);

        Give("09_blessed_slug");
        Fire();
        Assert.All(line.Take(4), enemy => Assert.True(enemy == null));
        Assert.Equal(3, line[4].health);
        // The slug's 11 is health actually removed: 2 from the first enemy and 3 from each of the
        // next three; with the sidearm's 1 that makes 12.
        Assert.Equal(12, Global.track_damageDealt[0]);
        Assert.Equal(new[] { 1f, 11f, 0, 0 }, Global.track_damageDealt_weaponSpecific);
    }

    [Theory]
    [InlineData("08_bile_blaster", 1.5f)]
    [InlineData("02_salon_special", 2.25f)]
    public void AcidHaircutAndMakeoverMultiplyTheUpgradedDamageOfLaterHits(string weapon, float factor)
    {
        EnterLevel();
        script_enemy enemy = Tough(3);
        Give(weapon);
        Aim(1, 0);
        Fire();
        Assert.Equal(weapon == "08_bile_blaster", enemy.onAcid);
        Assert.Equal(weapon == "02_salon_special", enemy.hasHaircut && enemy.hasMakeover);
        float health = enemy.health;
        Give("21_sidearm");
        Global.playerInfo[0].upgrades_damage[0] = 2;
        Fire();
        // Upgraded damage of 2 becomes 3 on acid, and 4.5 with both haircut and makeover (1.5
        // compounded), compared to four places.
        Assert.Equal(health - 2 * factor, enemy.health, 4);
    }

    [Fact]
    public void FireIceAndHolyRoundsLeaveTheirEffectOnTheEnemy()
    {
        EnterLevel();
        Global.playerInfo[0].upgrades_damage[0] = 1;
        Give("04_flare_pistol");
        Aim(1, 0);
        script_enemy burning = Tough(3);
        Fire();
        Assert.True(burning.onFire);
        Assert.Equal(2.25f, burning.damage_onFire);
        Assert.InRange(burning.time_onFire, 1, 3);
        Give("07_frostbite");
        Aim(0, 1);
        script_enemy frozen = Tough(0, 3);
        Fire();
        Give("09_blessed_slug");
        Aim(-1, 0);
        script_enemy unholy = Tough(-3);
        unholy.holy = false;
        Fire();
        Aim(0, -1);
        Run(0.6f);
        script_enemy holy = Tough(0, -3);
        Fire();
        Assert.True(frozen.onIce);
        Assert.Equal(0.45f, frozen.percentSlowed_onIce);
        Assert.True(unholy.onFire);
        // The unholy burn lasts far longer than a flare's 1 to 3 s.
        Assert.InRange(unholy.time_onFire, 990, 999);
        // The holy enemy loses 9 of its 20 to the slug and does not burn.
        Assert.Equal(11, holy.health);
        Assert.False(holy.onFire);
    }

    [Theory]
    [InlineData("03_bank_shot", 0, 3)]
    [InlineData("21_sidearm", 1, 1)]
    [InlineData("21_sidearm", 0, 0)]
    public void BulletsRicochetOffWallsAsOftenAsTheWeaponAndItsUpgradeAllowThenBreak(string weapon, int upgrade, int bounces)
    {
        EnterLevel();
        Give(weapon);
        Global.playerInfo[0].upgrades_ricochet[0] = upgrade;
        Aim(0, 1);
        PullTrigger();
        script_bullet bullet = Object.FindObjectOfType<script_bullet>();
        int turns = 0;
        // Steps one frame at a time until the bullet is destroyed, counting each frame where it
        // turned more than 90 degrees as one bounce.
        for (Vector3 heading = Vector3.forward; bullet != null; Engine.Step(Scenes.FrameTime))
        {
            if (Vector3.Dot(heading, bullet.transform.forward) < 0) turns++;
            heading = bullet.transform.forward;
            Assert.InRange(bullet.transform.position.z, -9.6f, 9.6f);
        }
        Assert.Equal(bounces, turns);
        Assert.True(Time.timeSinceLevelLoad < 5);
    }

    [Fact]
    public void EnemyBulletsHurtPlayersAndTheHudHealthBarFollows()
    {
        EnterLevel();
        Enemy(4, 0, "Gunner Enemy");
        // Up to 180 frames for the gunner's shot to land, then one more frame before the HUD is
        // read.
        for (int i = 0; i < 180 && Global.playerInfo[0].health == 20; i++) Engine.Step(Scenes.FrameTime);
        Engine.Step(Scenes.FrameTime);
        script_playerHud hud = Object.FindObjectOfType<script_playerHud>();
        Assert.Equal(18, Global.playerInfo[0].health);
        Assert.False(Global.flawlessRound);
        Assert.True(Global.players[0].hitTime > 0);
        // 18 of 20 health is 0.9 on the bar; the white bar starts above it and has caught up a
        // second later.
        Assert.Equal(0.9f, hud.healthBar.value, 4);
        Assert.True(hud.healthbarWhite.value > 0.9f);
        Run(1);
        Assert.Equal(0.9f, hud.healthbarWhite.value, 4);
    }

    [Fact]
    public void BulletsHitLandedRamrods()
    {
        EnterLevel();
        var ramrod = Object.Instantiate(Scenes.prefabs["Ramrod"]).GetComponent<script_ramrod>();
        ramrod.startingPosition = new Vector3(3, 0, 0);
        Run(1);
        Aim(1, 0);
        Fire();
        // The landed ramrod takes the hit, and the bullet is destroyed on it.
        Assert.Equal(4, ramrod.health);
        Assert.Null(Object.FindObjectOfType<script_bullet>());
    }

    [Fact]
    public void APiercingBulletComingBackOffAWallSparesWhatItHitButABoomerangHitsAgain()
    {
        EnterLevel();
        script_enemy[] pair = { Tough(3), Tough(5) };
        Give("09_blessed_slug");
        Global.playerInfo[0].upgrades_ricochet[0] = 1;
        Aim(1, 0);
        Fire();
        Run(1);
        // Each of the pair loses 6 once; the slug's trip back off the wall does not hit them
        // again.
        Assert.All(pair, enemy => Assert.Equal(14, enemy.health));

        script_enemy target = Tough(-3);
        Give("11_saw_repeater");
        Aim(-1, 0);
        Fire();
        // The saw takes 1.5 on the way out and 1.5 more on its way back: 20 to 18.5 to 17.
        Assert.Equal(18.5f, target.health);
        Run(1.2f);
        Assert.Equal(17, target.health);
        Assert.Null(Object.FindObjectOfType<script_bullet>());
    }

    [Theory]
    [InlineData("17_boom_tube", "Explosion(Clone)", 8)]
    [InlineData("05_hand_cannon", "Tiny Explosion(Clone)", 3)]
    [InlineData("20_cluster_cannon", "Cluster Explosion(Clone)", 6)]
    public void ExplosiveBulletsLeaveTheirExplosionWithTheShootersDamage(string weapon, string explosion, float damage)
    {
        EnterLevel();
        Give(weapon);
        Aim(1, 0);
        Fire();
        for (int i = 0; i < 60 && Object.FindObjectOfType<script_explosion>() == null; i++) Engine.Step(Scenes.FrameTime);
        script_explosion left = Object.FindObjectOfType<script_explosion>();
        Assert.Equal(explosion, left.name);
        Assert.Equal((damage, 0), (left.damage, left.idOfPlayerWhoShot));
        Assert.InRange(left.transform.position.x, 8.5f, 9.6f);
    }

    [Fact]
    public void ABulletFliesAtItsWeaponsSpeed()
    {
        EnterLevel();
        Aim(1, 0);
        PullTrigger();
        Engine.Step(Scenes.FrameTime);
        Transform bullet = Object.FindObjectOfType<script_bullet>().transform;
        Vector3 from = bullet.position;
        Run(0.25f);
        // The extra step lets the bullet exist before its start is read. At 18 units per second it
        // covers 4.5 in 0.25 s, checked to one decimal place.
        Assert.Equal(18 * 0.25f, Vector3.Distance(from, bullet.position), 1);
    }

    [Fact]
    public void ElectricBoltsChainToNearEnemiesWithConnectorsAndAMissIsRefunded()
    {
        EnterLevel();
        Give("18_tesla_coil");
        var console = System.Console.Error;
        var errors = new System.IO.StringWriter();
        // Standard error is captured around the empty shot, and nothing may be written to it.
        System.Console.SetError(errors);
        Fire(); // with no enemies about
        System.Console.SetError(console);
        Assert.Equal("", errors.ToString());

        script_enemy[] near = { Enemy(3), Enemy(3, 3), Enemy(6, 4) };
        script_enemy far = Enemy(3, -6);
        Give("18_tesla_coil");
        Aim(-1, 0);
        Fire();
        // The shot aimed away misses and is refunded, so the clip reads 15.
        Assert.Equal(15, Global.playerInfo[0].clip[0]);
        Assert.All(near, enemy => Assert.Equal(3, enemy.health));

        Aim(1, 0);
        PullTrigger();
        Engine.Step(Scenes.FrameTime);
        Assert.All(near, enemy => Assert.Equal(1, enemy.health));
        Assert.Equal(3, far.health);
        // One bolt takes 2 from each of the three near enemies, chained by two connectors, and
        // leaves the one at (3, -6) alone.
        Assert.Equal(2, Object.FindObjectsOfType<script_electricBoltConnector>().Length);
        Run(0.5f);
        Assert.Empty(Object.FindObjectsOfType<script_electricBoltConnector>());
    }

    [Fact]
    public void LobbedBulletsFallAndLeaveTheirGroundObjectAndFlamesFade()
    {
        EnterLevel();
        Give("16_goo_lobber");
        Aim(-1, 0);
        Fire();
        script_bullet lobbed = Object.FindObjectOfType<script_bullet>();
        // The lobbed shot is below y 0.25 soon after firing; the puddle it leaves lies on the
        // ground west of the player.
        Assert.True(lobbed.transform.position.y < 0.25f);
        Run(1.5f);
        Transform puddle = Object.FindObjectsOfType<Transform>().Single(t => t.name == "Goo Puddle(Clone)");
        Assert.Equal(0, puddle.position.y);
        Assert.InRange(puddle.position.x, -19.5f, -2);

        Give("12_torch");
        Fire();
        SpriteRenderer flame = Object.FindObjectOfType<script_bullet>().GetComponentInChildren<SpriteRenderer>();
        Assert.InRange(flame.color.a, 0.01f, 0.99f);
    }
}
