/*
 * Places explosives and boss items and checks whom they hurt: a player's proximity mine, an
 * airstrike beacon, a spike plate, a bare explosion, a boss grenade and the boss's enemy spawner.
 * Weapons are armed by writing straight into player 1's info and switching slots, then fired west
 * with a short trigger hold. The enemy healths these tests expect fit 3 × (1 + healthBonus): 6, 12
 * and 33 for bonuses of 1, 3 and 10.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class ExplosivesTests : GameTest
{
    // Puts a weapon, full, in player 1's other slot and switches to it with Y.
    static void Arm(string weapon)
    {
        var info = Global.playerInfo[0];
        // Picks the slot that is not selected, 0 giving 1 and 1 giving 0, so that Y switches onto
        // the weapon just filled.
        int slot = 1 - info.weapon_slot_selected;
        info.weapons[slot] = Resources.Load<WeaponType>("Weapons/" + weapon);
        // The clip is filled to clipSize so the shot below has ammunition whatever that slot held
        // before.
        info.clip[slot] = info.weapons[slot].clipSize;
        Press("Y 1");
    }

    static void FireLeft()
    {
        Aim(-1, 0);
        Hold("Right Trigger 1", 1, 0.1f);
        // Only the horizontal stick needs resetting after the shot, because Aim(-1, 0) left the
        // vertical one at 0.
        Input.SetAxis("RHorizontal 1", 0);
    }

    [Fact]
    public void APlayersMineGoesOffUnderAnEnemyOnlyAndAnAirstrikeDropsRocketsThatHurtIt()
    {
        EnterLevel();
        Arm("14_prox_mine");
        FireLeft();
        Run(0.5f);
        var mine = Object.FindObjectOfType<script_mine>();
        Assert.NotNull(mine); // the player stands on it

        var enemy = Enemy("Melee Enemy", new Vector3(-5, 0, 0), 3);
        var beside = Enemy("Melee Enemy", new Vector3(-5, 0, 2), 3);
        // Both are moved after Enemy has already pinned them at their spawn points, so they reach
        // the mine's position on the same frame.
        enemy.transform.position = beside.transform.position = mine.transform.position; // both step on it at once
        Run(0.5f);
        Assert.True(mine == null);
        // Each takes 6, half of its 12.
        Assert.Equal(12 - 6, enemy.health);
        Assert.Equal(12 - 6, beside.health);

        Arm("19_airstrike_beacon");
        FireLeft();
        // The beacon creates four rockets at once, counted before any time passes.
        Assert.Equal(4, Object.FindObjectsOfType<script_bullet_rocket>().Length);
        Run(2);
        Assert.Empty(Object.FindObjectsOfType<script_bullet_rocket>());
        // Either outcome passes, since the rockets may kill the already halved enemy.
        Assert.True(enemy == null || enemy.health < 6);
    }

    [Fact]
    public void ASpikeTrapStaysShutWithoutEnemiesThenOpensOnThemFourTimes()
    {
        EnterLevel();
        Hold("Horizontal 1", 1, 3); // against the east wall, so hits can't push the player off the trap
        Arm("15_spike_plate");
        FireLeft();
        var trap = Object.FindObjectOfType<script_bullet_spikeTrap>();
        // The search includes inactive children because the spikes start hidden.
        GameObject spikes = trap.GetComponentsInChildren<Transform>(true).First(t => t.name == "Spikes").gameObject;
        Run(1);
        Assert.False(spikes.activeSelf);

        var enemy = Enemy("Melee Enemy", new Vector3(6, 0, 0), 10);
        Run(1.6f);
        Assert.True(spikes.activeSelf);
        // One spike hit of 3 within 1.6 s of the enemy arriving.
        Assert.Equal(33 - 3, enemy.health);
        Run(8.5f);
        Assert.True(trap == null);
        // Four hits of 3 in all before the trap is gone: 33 − 12 = 21.
        Assert.Equal(33 - 4 * 3, enemy.health);
    }

    [Fact]
    public void AnExplosionHurtsTheEnemiesAndRamrodsItTouchesOnce()
    {
        EnterLevel();
        var near = Enemy("Melee Enemy", new Vector3(-4, 0, 0), 10);
        var far = Enemy("Melee Enemy", new Vector3(-4, 0, 6), 10);
        var ramrod = Spawn("Ramrod", Vector3.zero).GetComponent<script_ramrod>();
        ramrod.startingPosition = new Vector3(-4, 0, 0.6f);
        Run(0.6f);

        // The blast sits between near (z 0) and the ramrod (z 0.6); far, at z 6, is out of its
        // reach.
        var explosion = Spawn("Explosion", new Vector3(-4, 0.25f, 0.3f)).GetComponent<script_explosion>();
        explosion.damage = 2;
        Run(0.4f);
        // Despite 0.4 s of overlap, near loses 2 only once and far keeps its full 33.
        Assert.Equal(new[] { 31f, 33f, 3f }, new[] { near.health, far.health, ramrod.health });
        Run(0.2f);
        Assert.True(explosion == null);
    }

    [Theory]
    [InlineData(0, 19)]
    [InlineData(2.5f, 20)]
    public void ABossGrenadeArcsAndHurtsOnlyPlayersNearWhereItLands(float offset, float health)
    {
        EnterLevel();
        UnityEngine.Random.InitState(7); // this throw lands about (2.35, 0, -6.5) from where it starts
        var grenade = Spawn("Boss Grenade", new Vector3(offset - 2.35f, 0.25f, 6.5f));
        float top = 0;
        // At most 90 frames of 1/60 s (1.5 s), stopping as soon as the grenade is destroyed, while
        // top records its peak height.
        for (int i = 0; i < 90 && grenade != null; i++)
        {
            top = Mathf.Max(top, grenade.transform.position.y);
            Run(1 / 60f);
        }
        Assert.True(grenade == null && top > 1);
        // With offset 0 it lands on the player at the origin for 1 damage; 2.5 units away leaves
        // health at 20.
        Assert.Equal(health, Global.playerInfo[0].health);
    }

    [Theory]
    [InlineData(0, 1)]
    [InlineData(11, 0)]
    public void TheBossEnemySpawnerAddsEnemiesUnlessThereAreTooMany(int present, int least)
    {
        EnterLevel();
        for (int i = 0; i < present; i++) Spawn("Melee Enemy", new Vector3(-5, 0, 0));
        Run(0.1f);
        Spawn("Boss Enemy Spawner", Vector3.zero);
        Run(0.1f);
        int added = GameObject.FindGameObjectsWithTag("Enemy").Length - present;
        // With least at 0 the range collapses to exactly zero added; with no enemies present, one
        // to three must appear.
        Assert.InRange(added, least, 3 * least);
        // The spawner object itself is expected to be gone within 0.1 s.
        Assert.Null(Object.FindObjectOfType<script_bossItem_enemySpawner>());
    }
}
