/*
 * Walks player 1 to hero select in the hub and checks browsing and choosing. Up and down change
 * the hero among unlocked ones, left and right change the costume, A confirms and applies the
 * choice to the player's info and sprite, and B leaves without changing the hero.
 */
using UnityEngine;
using Xunit;

public class HeroSelectTests : GameTest
{
    /// <summary>
    /// Taps pad 1's d-pad in one direction for 0.1 s.
    /// </summary>
    static void Dpad(string axis, float value) => Hold(axis + " 1", value, 0.1f);

    [Fact]
    public void AtCharacterSelectThePlayerPicksAnUnlockedHeroAndCostumeAndTheirLookChanges()
    {
        Run(0.1f);
        // Unlocks hero 1 at rank 3, and costume entry 6, in the save before the hub boots.
        EditSave(save => { save.heroList[1] = true; save.heroRank[1] = 3; save.costumeList[6] = true; });
        JoinHub(1);
        Hold("Horizontal 1", -1, 0.85f);
        Press("A 1");
        Assert.True(Global.hub_heroSelectOpen[0]);
        Assert.Equal("Bandoleer", Text("heroName").text);

        Dpad("Dpad Vertical", 1);
        Assert.Equal("Bipod", Text("heroName").text);
        Assert.Equal("<color=#ff0074>Rank 3</color>", Text("heroRank").text);
        Dpad("Dpad Horizontal", 1);
        Dpad("Dpad Horizontal", 1);
        Assert.Equal("Ghillie Wrap", Text("costumeName").text);
        Dpad("Dpad Vertical", -1);
        Dpad("Dpad Vertical", -1);
        Assert.Equal("Bandoleer", Text("heroName").text);
        // Changing the hero resets the shown costume to None.
        Assert.Equal("None", Text("costumeName").text);
        Dpad("Dpad Vertical", 1);
        Dpad("Dpad Horizontal", 1);
        Press("A 1");

        HeroType bipod = Global.lib_heroes[1];
        Assert.False(Global.hub_heroSelectOpen[0]);
        // Uses Unity's implicit bool, which is false when Find returns null.
        Assert.False(GameObject.Find("Hero Select Player 1"));
        Assert.Same(bipod, State.ActivePlayers[0].hero);
        Assert.Equal("Ghillie Wrap", State.ActivePlayers[0].costume.costumeName);
        Assert.Same(bipod, Global.playerInfo[0].hero);
        Assert.Same(State.ActivePlayers[0].costume, Global.playerInfo[0].costume);
        Assert.StartsWith("hero_bipod", Global.players[0].playerSprite.GetComponent<SpriteRenderer>().material.name);

        Press("A 1");
        // Reopening the menu shows the costume already chosen.
        Assert.Equal("Ghillie Wrap", Text("costumeName").text);
        Dpad("Dpad Vertical", -1);
        Press("B 1");
        Assert.False(Global.hub_heroSelectOpen[0]);
        Assert.Same(bipod, State.ActivePlayers[0].hero);
    }
}
