/*
 * Plays the boss map's boss wave end to end. StartBossWave keeps the map's spawner in a static
 * field that BossAfterIntro reads, so it must run first. BossAfterIntro then waits out the intro
 * before taking the spawned boss. The tests cover the intro's camera swap, phases set by health
 * lost, each phase's knockback and bar colour, the firing pattern per phase, and what follows when
 * every player dies.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;
using Object = UnityEngine.Object;

public class BossTests : GameTest
{
    static script_spawnAI spawnAI;

    // Enters the boss map and skips to wave 14 with Return.
    static void StartBossWave()
    {
        EnterLevel();
        spawnAI = Object.FindObjectOfType<script_spawnAI>();
        spawnAI.currentWave = 13;
        Press(KeyCode.Return);
    }

    static script_enemy BossAfterIntro()
    {
        // Four seconds covers the intro; during it bossObject is still null.
        Run(4);
        return spawnAI.bossObject.GetComponent<script_enemy>();
    }

    /// <summary>
    /// Throws a NullReferenceException once the healthbar is gone, since FindObjectOfType then
    /// gives null.
    /// </summary>
    static T Bar<T>() where T : Component => Object.FindObjectOfType<script_hud_bossHealthbar>().GetComponentInChildren<T>();

    [Fact]
    public void TheBossWavePlaysTheIntroThenTheBossFightsAndItsDeathUnlocksAndEndsTheLevel()
    {
        StartBossWave();
        Camera camera = GameObject.Find("Camera").GetComponent<Camera>();
        Canvas hud = GameObject.Find("HUD").GetComponent<Canvas>();
        Assert.True(Global.boss_inBossFight);
        // During the intro the cutscene camera replaces the main camera and HUD, and the Global
        // Volume object is removed.
        Assert.False(camera.enabled || hud.enabled);
        Assert.Null(GameObject.Find("Global Volume"));
        Assert.True(GameObject.Find("Cutscene Camera").GetComponent<Camera>().enabled);
        Assert.True(spawnAI.bossObject == null);

        var boss = BossAfterIntro();
        Assert.True(camera.enabled && hud.enabled);
        Assert.NotNull(GameObject.Find("Global Volume"));
        Assert.True(Vector3.Distance(new Vector3(-5, 0.25f, 5), boss.transform.position) < 1);
        Assert.Equal("Overseer", Bar<TextMeshProUGUI>().text);
        Assert.Equal(1, Bar<Slider>().value);

        boss.hitByBullet(25); // into the second phase, which starts with a pause
        Run(0.1f);
        boss.hitByBullet(100); // a downed boss takes no damage
        Run(0.1f);
        // 35 left means only the first 25 counted, from a start of 60.
        Assert.Equal(35, boss.health);
        Run(3);
        boss.hitByBullet(35);
        Run(0.2f);
        // Compared with == so that a destroyed Unity object counts as null; Assert.Null would
        // check only the reference.
        Assert.True(boss == null);
        Assert.Null(Object.FindObjectOfType<script_hud_bossHealthbar>());
        Assert.Equal(new[] { "Unlocked <color=green>Station</color>", "Unlocked <color=green>Bipod</color>" }, NotificationController.noticeQueue.Select(n => n.title));
        Assert.False(camera.enabled);
        Run(5);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        GameSave save = Global.saveManager.CurrentSave();
        Assert.True(save.mapsUnlocked[1] && save.heroList[1]);
    }

    /// <summary>
    /// At 60 health a phase is 20: losing 19 reaches none and the bar stays white, 20 reaches phase
    /// 1, and 41 reaches phase 2.
    /// </summary>
    [Theory]
    [InlineData(60, 19, -1)]
    [InlineData(60, 20, 1)]
    [InlineData(60, 41, 2)]
    [InlineData(61, 60, 2)] // 20 a phase, so the last phase's share runs past the third
    public void APhaseFollowsFromTheHealthLostAndStartsWithAKnockback(float health, float damage, int phase)
    {
        StartBossWave();
        // Set on the intro's boss before it spawns, so the boss starts with this health.
        Object.FindObjectOfType<script_bossIntro>().bossObject.GetComponent<script_enemy>().enemyType.health = health;
        var boss = BossAfterIntro();
        Input.SetAxis("Horizontal 1", -1);
        Input.SetAxis("Vertical 1", 1);
        Run(0.65f); // up to the boss
        Input.SetAxis("Horizontal 1", 0);
        Input.SetAxis("Vertical 1", 0);
        boss.hitByBullet(damage);
        Run(0.1f);
        // A knockback above 2 shows the phase began by pushing the nearby player back.
        Assert.Equal(phase > 0, Global.playerInfo[0].knockback > 2);
        Run(3);
        Color expected = phase > 0 ? boss.enemyType.bossPhases[phase].healthbar_color : Color.white;
        Assert.Equal(expected, Bar<Image>().color);
    }

    [Fact]
    public void ItFiresSingleShotsThenSweepingVolleysWithSideItems()
    {
        StartBossWave();
        var boss = BossAfterIntro();
        Global.playerInfo[0].health = 1000; // so the wave's other enemies can't end the fight
        int most = 0;
        // Over two seconds of the first phase, no more than one bullet is ever in flight.
        for (int i = 0; i < 40; i++) { Run(0.05f); most = System.Math.Max(most, Object.FindObjectsOfType<script_bullet>().Length); }
        Assert.Equal(1, most);

        boss.hitByBullet(41);
        // 41 damage enters phase 2, whose 3 s pause must pass first.
        Run(3.1f);
        script_bullet[] volley = { };
        bool grenade = false;
        for (int i = 0; i < 120; i++)
        {
            Run(0.05f);
            var bullets = Object.FindObjectsOfType<script_bullet>();
            // Keeps the largest set of bullets seen at once as the volley.
            if (bullets.Length > volley.Length) volley = bullets;
            grenade |= Object.FindObjectOfType<script_bossItem_grenade>() != null;
        }
        // a sweep turns each shot's six pellets together, so they share few directions
        int directions = volley.Select(b => b.transform.eulerAngles.y).Distinct().Count();
        Assert.InRange(directions, 3, volley.Length / 3);
        Assert.True(grenade);
    }

    [Fact]
    public void WhenAllPlayersDieTheBossWaveRestartsTwiceWithTheOverlayThenTheGameIsOver()
    {
        StartBossWave();
        // Two tries. Each death removes the boss and revives the player. It lowers the attempts
        // left to tries and shows the overlay numbered tries + 1, so 2 then 1, while the wave
        // stays 14.
        for (int tries = 1; tries >= 0; tries--)
        {
            var boss = BossAfterIntro();
            Assert.True(GameObject.FindGameObjectsWithTag("Enemy").Length > 1); // the wave's chunks, each try
            Global.playerInfo[0].health = 0;
            Run(0.1f);
            Assert.True(boss == null);
            Assert.True(Global.playerInfo[0].alive);
            Assert.Equal(tries, Global.boss_remainingAttempts);
            Assert.NotNull(GameObject.Find("Tries Remaining " + (tries + 1) + "(Clone)"));
            Assert.Equal("Wave: 14", Global.hud_waveCounter.text);
        }
        var last = BossAfterIntro();
        Global.playerInfo[0].health = 0;
        Run(0.1f);
        Assert.True(Global.gameOverText.activeSelf);
        // After the third death the game is over and the boss is left in place.
        Assert.True(last != null);
        Run(5);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
    }
}
