/*
 * Enters the canyon level with two players from the hub and checks each one's starting kit and
 * HUD. It then checks that firing and switching weapons change only the acting player's HUD. HUDs
 * are found by the object name "Player n", which is one-based, while playerInfo and players are
 * zero-based. So player index i owns the HUD named i + 1. No HUD may exist for players 3 and 4.
 */
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class LevelStartTests : GameTest
{
    static script_playerHud Hud(int player) => GameObject.Find("Player " + player).GetComponent<script_playerHud>();

    [Fact]
    public void PlayersFromTheHubSpawnWithTheStartingKitAndEachPresentPlayerHasAHud()
    {
        EnterLevel(2);

        Assert.Equal("map_canyon", SceneManager.GetActiveScene().name);
        Assert.Equal(2, Global.playerCount);
        for (int i = 0; i < 2; i++)
        {
            PlayerInfo info = Global.playerInfo[i];
            // The starting kit is 20 health, 150 cash, the Sidearm in slot 0, an EMPTY placeholder
            // in slot 1, and 8 rounds in the first clip.
            Assert.Equal((20f, 150f, "Sidearm", "EMPTY", 8), (info.health, info.cash, info.weapon.name, info.weapons[1].name, info.clip[0]));
            Assert.Equal(i + 1, Global.players[i].controllerID);
            Assert.Equal(GameObject.Find("Player Spawn").transform.position, Global.players[i].transform.position);
            script_playerHud hud = Hud(i + 1);
            Assert.Equal(1, hud.healthBar.value);
            Assert.Contains("150.00", hud.cashAmount.text);
            Assert.Equal("Sidearm : 8 / INF", hud.weaponText.text);
            Assert.Equal(info.hero.headshot, hud.headshot.sprite);
            Assert.Equal(info.hero.color, hud.healthbarFill.color);
            Assert.Equal(info.hero.color, hud.headshotOutline.color);
        }
        Assert.Null(GameObject.Find("Player 3"));
        Assert.Null(GameObject.Find("Player 4"));

        // Pad 2 fires briefly, taking its clip from 8 to 7. Y on pad 1 moves it to its empty
        // second slot. Each HUD shows only its own player's change.
        Hold("Right Trigger 2", 1, 0.02f);
        Press("Y 1");
        Assert.Equal("Sidearm : 7 / INF", Hud(2).weaponText.text);
        Assert.Equal("Slot Empty", Hud(1).weaponText.text);
        Assert.Equal(Hud(1).selectedWeaponSprites[1], Hud(1).selectedWeapon.sprite);
    }
}
