/*
 * Checks hero experience and ranks: experience from a level is saved for each hero on leaving, and
 * the hub's next load ranks heroes up from the saved experience, unlocking costumes and showing a
 * title. The first test plays a three-player level; the theory edits the save directly before the
 * hub loads.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class HeroRankTests : GameTest
{
    [Fact]
    public void ExperienceEarnedInALevelGoesToEachPresentHeroAndRanksThemUpOnTheNextLoad()
    {
        JoinHub(1, 2, 3);
        // Pad 2 gets the second hero, and afterwards the save holds 410 for each of the first two
        // heroes.
        State.ActivePlayers[1].hero = Global.lib_heroes[1];
        Input.SetAxis("Horizontal 2", 1);
        Input.SetAxis("Horizontal 3", 1);
        Hold("Horizontal 1", 1, 1);
        Input.SetAxis("Horizontal 2", 0);
        Input.SetAxis("Horizontal 3", 0);
        Press("A 1");
        Press("A 1");
        Run(2);
        Assert.Equal("map_canyon", SceneManager.GetActiveScene().name);

        for (int i = 0; i < 4; i++) Press(KeyCode.E);
        var enemy = Object.Instantiate(Scenes.prefabs["Melee Enemy"], new Vector3(5, 0.25f, 0), Quaternion.identity).GetComponent<script_enemy>();
        Run(0.1f);
        enemy.health = 0;
        Run(0.1f);
        // Four E presses and one kill make 410: 100 per press plus the 10 a kill pays.
        Assert.Equal(410, Global.leveling_experiencePool);

        Press("Start 1");
        // Pause, one step down and confirm is the route back to the hub.
        Hold("Dpad Vertical 1", -1, 0.1f);
        Press("A 1");
        Run(2);
        Assert.Equal("map_hub", SceneManager.GetActiveScene().name);
        GameSave save = Global.saveManager.CurrentSave();
        Assert.Equal(new[] { 410, 410 }, save.heroExperience[..2]);
        Assert.Equal(new[] { 2, 2 }, save.heroRank[..2]);
        Assert.Equal(new[] { true, true, false, false, false, true, false }, save.costumeList[..7]);
        Assert.Contains("ranked up!", Text("titleText").text);
        Assert.Single(NotificationController.noticeQueue);
    }

    /// <summary>
    /// The rows show that rank 2 starts at 350: 349 stays at rank 1, and 5000 reaches rank 5.
    /// </summary>
    [Theory]
    [InlineData(349, 1, 0)]
    [InlineData(350, 2, 1)]
    [InlineData(2499, 3, 2)]
    [InlineData(5000, 5, 4)]
    public void TheNextLoadRanksAHeroUpPastEachRequirementItsExperienceReaches(int experience, int rank, int costumes)
    {
        Run(0.1f);
        // The save is edited 0.1 s in, before the hub loads, so the load reads the new value.
        EditSave(save => save.heroExperience[0] = experience);
        Run(7.1f);
        GameSave after = Global.saveManager.CurrentSave();
        Assert.Equal(rank, after.heroRank[0]);
        // A rank above 1 unlocks rank − 1 of costume entries 1 to 4.
        Assert.Equal(costumes, after.costumeList[1..5].Count(unlocked => unlocked));
        Assert.Equal(rank > 1, Text("titleText").enabled);
    }
}
