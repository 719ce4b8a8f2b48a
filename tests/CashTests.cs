/*
 * Checks money pickups in a level. Cash thrown by a killed enemy is shared by every player, while
 * cash a player drops pays only whoever picks it up. Distant cash is pulled in during
 * intermission, and queued cash appears at the players. Cash reads a player's total, starting at
 * 150, and Lying finds the cash objects still on the ground.
 */
using System.Linq;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class CashTests : GameTest
{
    static float Cash(int player) => Global.playerInfo[player].cash;
    static script_cashMoney[] Lying => Object.FindObjectsOfType<script_cashMoney>();

    [Fact]
    public void EnemyCashIsThrownThenSharedByAllAndDroppedCashOnlyPaysItsPicker()
    {
        EnterLevel(2);
        Hold("Horizontal 2", -1, 1);
        var dumdum = Spawn("Dumdum Enemy", new Vector3(-5, 0, 0));
        while (dumdum != null) Run(1 / 60f);
        var thrown = Lying;
        Vector3 spot = thrown[0].transform.position;
        Run(0.1f);
        Assert.Equal(2, thrown.Length);
        // After 0.1 s each note has moved from where it was thrown.
        Assert.All(thrown, c => Assert.True(Vector3.Distance(c.transform.position, spot) > 0.05f));
        float paid = thrown.Sum(c => c.value);
        Run(2);
        Assert.Empty(Lying);
        // Both players get the full sum, not a share.
        Assert.Equal(new[] { 150 + paid, 150 + paid }, new[] { Cash(0), Cash(1) });

        // player 1 drops 10 on the way east and leaves them for player 2
        Input.SetAxis("Horizontal 1", 1);
        Hold("Dpad Vertical 1", 1, 0.1f);
        Run(1.3f);
        Input.SetAxis("Horizontal 1", 0);
        var dropped = Lying.Single();
        // Dpad up dropped 10 from player 1.
        Assert.Equal(140 + paid, Cash(0));
        // Steers player 2 toward the dropped cash every 0.05 s, for up to 3 s.
        for (int i = 0; i < 60 && dropped != null; i++)
        {
            Vector3 way = (dropped.transform.position - Global.players[1].transform.position).normalized;
            Input.SetAxis("Horizontal 2", way.x);
            Input.SetAxis("Vertical 2", way.z);
            Run(0.05f);
        }
        Input.SetAxis("Horizontal 2", 0);
        Input.SetAxis("Vertical 2", 0);
        // Only the picker, player 2, gets the 10.
        Assert.Equal(new[] { 140 + paid, 160 + paid }, new[] { Cash(0), Cash(1) });

        Global.playerInfo[1].cash = 0;
        Hold("Dpad Vertical 2", 1, 0.1f);
        Assert.Empty(Lying);
        Assert.Equal(0, Cash(1));
    }

    [Theory]
    [InlineData(false, false, true)]
    [InlineData(true, false, false)]
    [InlineData(false, true, false)]
    public void CashFarAwayIsPulledInOnlyDuringIntermissionAndOnlyIfNotDropped(bool wave, bool dropped, bool pulled)
    {
        EnterLevel();
        if (wave) Press(KeyCode.Return);
        var cash = Spawn("Cash", new Vector3(-6, 0, 4)).GetComponent<script_cashMoney>();
        // Cash flagged playerTraded stays where it is, as does any cash during a wave.
        cash.playerTraded = dropped;
        cash.value = 10;
        Run(0.05f);
        // The payout is checked against the value read after the first frames.
        float value = cash.value;
        Run(3);
        Assert.Equal(pulled, cash == null);
        Assert.Equal(pulled ? 150 + value : 150, Cash(0));
    }

    [Theory]
    [InlineData(15, 10)]
    [InlineData(4, 4)]
    public void DPadUpDropsUpToTen(float has, float drops)
    {
        EnterLevel();
        Global.playerInfo[0].cash = has;
        Input.SetAxis("Dpad Vertical 1", 1);
        Run(0.05f);
        Assert.Equal(has - drops, Cash(0));
        // At most 10 goes: 15 drops 10 and leaves 5, while 4 drops all 4.
        Assert.Equal(drops, Lying.Single().value);
        Run(1.5f); // the only player around picks it up again
        Assert.Equal(has, Cash(0));
    }

    [Fact]
    public void QueuedCashAppearsAtThePlayersAndIsPickedUp()
    {
        EnterLevel(2);
        Hold("Horizontal 2", -1, 1);
        Global.addMoneyToQueue(4);
        Run(0.03f);
        Vector3 at = Lying.Single().transform.position;
        Assert.Contains(Global.players, p => Vector3.Distance(p.transform.position, at) < 0.1f);
        Run(0.2f);
        // Four notes for an amount of 4, the first already beside a player 0.03 s in.
        Assert.Equal(4, Lying.Length);
        float paid = Lying.Sum(c => c.value);
        Run(2);
        Assert.Empty(Lying);
        Assert.Equal(new[] { 150 + paid, 150 + paid }, new[] { Cash(0), Cash(1) });
    }
}
