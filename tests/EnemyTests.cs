/*
 * Drives enemies through real play and checks what follows: a wave that rises and then chases,
 * kill rewards and flung remains, how each enemy kind hurts the player, the blaster's ranged
 * blast, status effects on a hit enemy, and a charger's pass and wall stun. Each test enters the
 * first map and then either starts a wave with Return or places enemies with the base class's
 * Enemy helper. It advances game time with Run and Hold, then asserts on enemy fields, player
 * health and cash, and the shared experience pool.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.VFX;
using Xunit;
using Object = UnityEngine.Object;

public class EnemyTests : GameTest
{
    [Fact]
    public void AWaveRisesFromTheGroundThenChasesAndEachKillPaysAndFlingsItsRemains()
    {
        EnterLevel();
        Press(KeyCode.Return);
        // Return is expected to start a wave of exactly three enemies; their positions are
        // recorded before any time passes so later checks can measure movement.
        var enemies = Object.FindObjectsOfType<script_enemy>();
        Vector3[] start = enemies.Select(e => e.transform.position).ToArray();
        // Measured to player 1's position at the moment of each call, not to a fixed point.
        float Distance(Vector3 at) => Vector3.Distance(at, Global.players[0].transform.position);
        Assert.Equal(3, enemies.Length);
        Assert.All(enemies, e => Assert.True(e.spriteRenderer.transform.position.y < 0));
        Run(0.6f);
        // The sequences are compared in order, which works because start was built from the same
        // enemies array.
        Assert.Equal(start.Select(p => p.x), enemies.Select(e => e.transform.position.x)); // no chasing while rising
        Run(0.9f);
        Assert.All(enemies, e => Assert.Equal(0.75f, e.spriteRenderer.transform.position.y, 2));
        // Assert.All passes only the element, so IndexOf finds its matching start; each enemy must
        // end at least one unit nearer the player than where it began.
        Assert.All(enemies, e => Assert.True(Distance(e.transform.position) < Distance(start[System.Array.IndexOf(enemies, e)]) - 1));

        ClearWave(5);
        // Unity overloads == so that a destroyed object compares equal to null.
        Assert.All(enemies, e => Assert.True(e == null));
        // Three kills give 30, the same 10 per kill that the blaster test expects.
        Assert.Equal(30, Global.leveling_experiencePool);
        var remains = Object.FindObjectsOfType<script_deathObject>();
        Assert.Equal(3, remains.Length);
        Assert.All(remains.SelectMany(r => r.GetComponentsInChildren<Rigidbody>()), piece => Assert.True(piece.velocity.magnitude > 0));
        Run(3); // the last kill's coins are thrown, then drawn in over the intermission
        // The 150 that cash starts at, as the blaster test shows, plus 30 gives a floor of 180.
        Assert.True(Global.playerInfo[0].cash >= 150 + 3 * 2 * 5);
    }

    [Theory]
    [InlineData("Melee Enemy", false, false)]
    [InlineData("Dumdum Enemy", true, false)]
    [InlineData("Charger Enemy", false, false)]
    [InlineData("Gunner Enemy", false, true)]
    public void EachKindHurtsThePlayerItsOwnWay(string kind, bool diesAndPays, bool shootsFromAfar)
    {
        EnterLevel();
        var enemy = Enemy(kind, new Vector3(-5, 0, 0));
        Run(3.2f);
        Assert.True(Global.playerInfo[0].health < 20);
        // Only the Dumdum row expects the enemy gone and the cash above 150 after 3.2 s.
        Assert.Equal(diesAndPays, enemy == null);
        Assert.Equal(diesAndPays, Global.playerInfo[0].cash > 150);
        // Reached only for the Gunner row, where diesAndPays is false, so the enemy still exists
        // to measure.
        if (shootsFromAfar) Assert.True(Vector3.Distance(enemy.transform.position, Global.players[0].transform.position) > 3);
    }

    [Theory]
    [InlineData(0, 18)]
    [InlineData(0.4f, 20)]
    public void ABlasterStopsThenBlowsUpHurtingOnlyPlayersInRange(float stepAway, float health)
    {
        EnterLevel();
        var blaster = Enemy("Blaster Enemy", new Vector3(-5, 0, 0));
        Run(2.2f);
        // With stepAway 0 the player stays put and drops to 18; walking right for 0.4 s keeps
        // health at 20.
        Hold("Horizontal 1", 1, stepAway);
        Run(1);
        Assert.True(blaster == null);
        Assert.Equal(health, Global.playerInfo[0].health);
        // The blaster's death pays no cash but still adds 10 experience.
        Assert.Equal(150, Global.playerInfo[0].cash);
        Assert.Equal(10, Global.leveling_experiencePool);
    }

    [Fact]
    public void FireIceAndAcidLastTheirTimeWithTheirParticlesAndNewLooksRaiseDamage()
    {
        EnterLevel();
        var enemy = Enemy("Melee Enemy", new Vector3(-6, 0, 6), 1);
        // Finds the named child effect even while its object is inactive; First throws if there is
        // no such child.
        bool Shows(string effect) => enemy.GetComponentsInChildren<VisualEffect>(true).First(v => v.name == "particle_" + effect).enabled;
        var agent = enemy.GetComponent<UnityEngine.AI.NavMeshAgent>();
        Run(1);
        // as an acid and an ice bullet hand them on
        enemy.onAcid = enemy.onIce = true;
        // Both effects last 0.5 s, so they still show after 0.3 s and are gone after 0.8 s.
        enemy.time_onAcid = enemy.time_onIce = 0.5f;
        enemy.percentWeakened_onAcid = 1;
        enemy.percentSlowed_onIce = 0.5f;
        Run(0.3f);
        Assert.True(Shows("onAcid") && Shows("onIce"));
        Assert.InRange(agent.speed, 1.25f, 1.5f);
        enemy.hitByBullet(1);
        // With percentWeakened_onAcid at 1, a 1-point hit removes 2, taking the enemy from 6 to 4.
        Assert.Equal(6 - 2, enemy.health);

        Run(0.5f);
        Assert.False(Shows("onAcid") || Shows("onIce"));
        // Speed back in 2.5 to 3 is twice the slowed range, which matches percentSlowed_onIce of
        // 0.5.
        Assert.InRange(agent.speed, 2.5f, 3);
        enemy.hitByBullet(1);
        Assert.Equal(4 - 1, enemy.health);

        enemy.getHaircut();
        enemy.getMakeover();
        enemy.onFire = true;
        enemy.time_onFire = enemy.damage_onFire = 1;
        Run(0.5f);
        Assert.True(Shows("onFire"));
        Assert.True(enemy.GetComponentsInChildren<Transform>(true).First(t => t.name == "sprite_haircut").gameObject.activeSelf);
        Run(0.6f);
        Assert.False(Shows("onFire"));
        Assert.InRange(enemy.health, 3 - 2.4f, 3 - 2.25f); // 2.25 a second for about a second
    }

    [Fact]
    public void AChargerHitsThePlayerOnceAsItChargesPastAndAWallStunsIt()
    {
        EnterLevel();
        Hold("Horizontal 1", 1, 2);
        var charger = Enemy("Charger Enemy", new Vector3(0, 0, 0));
        Run(2);
        Assert.False(charger.stunnedObject.activeSelf);
        Run(0.5f);
        Assert.True(charger.stunnedObject.activeSelf);
        // x beyond 8.5 after 2.5 s means the charger ran far east of its start at the origin.
        Assert.True(charger.transform.position.x > 8.5f);
        // A single 2-point hit, 20 down to 18, even though the charger passes right by the player.
        Assert.Equal(18, Global.playerInfo[0].health);
    }
}
