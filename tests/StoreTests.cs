/*
 * Drives the first player's store at the level's store stand. A opens it with store music, and the
 * D-pad browses the weapons. Holding A buys a weapon into a chosen slot, asking before it replaces
 * one. Y leads to upgrades at rising cost, and X sells ammo per type up to a maximum. Right Bumper
 * near the store buys ammo for the held gun, at double price during a wave.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class StoreTests : GameTest
{
    static PlayerInfo Player => Global.playerInfo[0];
    static script_storeDisplay Store => State.IndividualStoreUI[0];
    /// <summary>
    /// Text searches inactive children too, because store pages are switched on and off.
    /// </summary>
    static string Text(string name) => Store.GetComponentsInChildren<TMP_Text>(true).First(t => t.name == name).text;

    /// <summary>
    /// Tap holds one D-pad axis of pad 1 for a tenth of a second.
    /// </summary>
    static void Tap(string dpad, float value) => Hold("Dpad " + dpad + " 1", value, 0.1f);

    /// <summary>
    /// Exactly one audio source may carry the store music clip.
    /// </summary>
    static bool StoreMusicPlays => State.AudioController.GetComponents<AudioSource>().Single(s => s.clip == State.AudioController.clip_store_music).isPlaying;

    [Fact]
    public void AtTheStoreAOpensItWithMusicAndHoldingABuysTheShownWeaponIntoAChosenSlot()
    {
        WalkToStore();
        Press("A 1");
        Assert.True(Global.store_open[0] && Store.gameObject.activeSelf);
        Run(0.5f);
        Assert.True(StoreMusicPlays);
        Assert.Equal(("Peashooter", "90 Tokens"), (Text("text_weapon_name"), Text("text_price")));
        Assert.StartsWith("1.50\n0.90 secs\n5.00/sec", Text("text_stats_values"));

        Tap("Vertical", 1);
        Run(1);
        Assert.Equal(("Scattergun", "400 Tokens"), (Text("text_weapon_name"), Text("text_price")));
        // A held purchase of the 400-token Scattergun with only 150 cash shows Not Enough Tokens
        // and charges nothing.
        Press("A 1", 1.2f);
        Assert.Equal("Not Enough Tokens", Text("text_purchase_bar"));
        Assert.Equal(150, Player.cash);

        Run(0.5f);
        Tap("Vertical", -1);
        // Buying the Peashooter asks for a slot. Right picks the second one, and 150 - 90 = 60
        // cash remains.
        Press("A 1", 1.2f);
        Assert.Equal("Select A Slot", Text("text_select_slot_title"));
        Tap("Horizontal", 1);
        Press("A 1");
        Assert.Equal(new[] { "Sidearm", "Peashooter" }, Player.weapons.Select(w => w.name));
        Assert.Equal(60, Player.cash);

        // B closes the store at once, and the music has stopped within three seconds.
        Run(0.6f);
        Press("B 1");
        Assert.False(Global.store_open[0] || Store.gameObject.activeSelf);
        Run(3);
        Assert.False(StoreMusicPlays);
    }

    [Fact]
    public void BuyingIntoAFullSlotAsksFirstAndBBacksOut()
    {
        WalkToStore();
        Press("A 1");
        Press("A 1", 1.2f);
        Press("A 1");
        // Choosing the first slot, which holds the Sidearm, shows a confirmation that names the
        // old and new weapons. B cancels without changes, while two A presses make the swap, equip
        // the Peashooter and charge 90.
        Assert.Equal(("Sidearm", "Peashooter"), (Text("text_replace_confirmation_old"), Text("text_replace_confirmation_new")));
        Press("B 1");
        Assert.Equal("Sidearm", Player.weapons[0].name);
        Press("A 1");
        Press("A 1");
        Assert.Equal(("Peashooter", "Peashooter"), (Player.weapons[0].name, Player.weapon.name));
        Assert.Equal(60, Player.cash);
    }

    [Fact]
    public void YUpgradesEachStatAtARisingCostUpToFiveAndTheUpgradedGunHitsHarder()
    {
        BuyPeashooter();
        Player.cash = 1000;
        // The upgrade levels checked below are at index 1, the slot where BuyPeashooter placed the
        // gun.
        Press("Y 1");
        Tap("Horizontal", 1);
        Press("A 1");
        var costs = new System.Collections.Generic.List<string>();
        // Each of six rounds reads the cost, holds A and steps down. The first five each buy one
        // level of a different stat, and the sixth finds the limit of five reached.
        for (int i = 0; i < 6; i++)
        {
            costs.Add(Text("text_upgrade_cost"));
            Press("A 1", 1.1f);
            Tap("Vertical", -1);
        }
        // Each cost is 18 times the number of upgrades already bought plus one, so 18 + 36 + 54 +
        // 72 + 90 = 270 is spent in total.
        Assert.Equal(new[] { 18, 36, 54, 72, 90 }.Select(c => "Upgrade For " + c + " Tokens").Append("Max Upgrades"), costs);
        Assert.Equal(1000 - 270, Player.cash);
        Assert.Equal(new[] { 1, 1, 1, 1, 1, 5 }, new[] { Player.upgrades_damage[1], Player.upgrades_reload_speed[1],
            Player.upgrades_time_between_shots[1], Player.upgrades_bullet_speed[1], Player.upgrades_ricochet[1], Player.upgrades_count[1] });

        Press("B 1");
        Press("B 1");
        Press("B 1");
        Press("Y 1");
        Hold("Right Trigger 1", 1, 1); // reloads the new gun, then fires
        // The bullet's damage is 1.5 squared: the Peashooter's 1.5, raised by one damage level.
        Assert.Equal(1.5f * 1.5f, Object.FindObjectOfType<script_bullet>().damage);
    }

    [Fact]
    public void XBuysAmmoPerTypeUpToItsMaximumWhileTheCashLasts()
    {
        WalkToStore();
        Press("A 1");
        Press("X 1");
        Press("A 1"); // the first type never runs out and is not sold
        Assert.Equal(150, Player.cash);
        Tap("Horizontal", 1);
        Press("A 1");
        // One purchase of type 1 ammo gives 30 rounds for 20 cash.
        Assert.Equal((30, 130f), (Player.ammo[1], Player.cash));
        // From 790, the next purchase stops at the maximum of 800 and charges 20. The one after
        // it, with the ammo already full, charges nothing.
        Player.ammo[1] = 790;
        Press("A 1");
        Press("A 1");
        Assert.Equal((800, 110f), (Player.ammo[1], Player.cash));
        Assert.Equal("800 / 800", Text("text_purchase_ammo_count 1"));

        // With 10 cash, type 2 ammo is not bought, and nothing is charged.
        Player.cash = 10;
        Tap("Horizontal", 1);
        Press("A 1");
        Assert.Equal((0, 10f), (Player.ammo[2], Player.cash));
    }

    [Theory]
    [InlineData(false, 20)]
    [InlineData(true, 40)]
    public void RightBumperNearTheStoreBuysAmmoForTheGunInHandAtDoublePriceInAWave(bool wave, float price)
    {
        WalkToStore();
        if (wave) Press(KeyCode.Return);
        Press("Right Bumper 1"); // the sidearm never runs out
        Assert.Equal(150, Player.cash);
        // The Buzz SMG is put in slot 1 directly and equipped with Y. Its type 2 ammo ends at 100
        // for 20 cash, or 40 during a wave.
        Player.weapons[1] = Resources.Load<WeaponType>("Weapons/10_buzz_smg");
        Press("Y 1");
        Press("Right Bumper 1");
        Assert.Equal((100, 150 - price), (Player.ammo[2], Player.cash));
        // The Purchase Ammo During Wave object exists only while a wave is on.
        Assert.Equal(wave, GameObject.Find("Purchase Ammo During Wave") != null);
    }
}
