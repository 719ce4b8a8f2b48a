/*
 * Triggers level hazards with number keys and checks their effects: falling ramrods that hurt
 * players and can be destroyed, a train that crushes whatever stands on its track, a bomb that can
 * be carried or left to break a drop-off, and a healing pickup capped at full health. A ramrod
 * does 4 damage here: one takes 20 to 16, and the healing test expects 20 − 4 × count.
 */
using System.Linq;
using TMPro;
using UnityEngine;
using Xunit;
using Object = UnityEngine.Object;

public class HazardTests : GameTest
{
    /// <summary>
    /// Read fresh on each use, so it follows player 1 as they move.
    /// </summary>
    static Vector3 PlayerPosition => Global.players[0].transform.position;

    [Fact]
    public void ARamrodHurtsThePlayerBelowAndATrainCrushesItKillsEnemyAndPlayerAndShakesTheCamera()
    {
        EnterLevel();
        Hold("Vertical 1", 1, 1.7f);
        GameObject player = Global.players[0].gameObject;
        // Alpha2 drops a ramrod onto the player where they now stand.
        Press(KeyCode.Alpha2);
        Run(1.5f);
        Assert.Equal(16, Global.playerInfo[0].health);
        Assert.Null(Object.FindObjectOfType<script_ramrodWarning>()); // closed once its ramrod dropped
        script_ramrod ramrod = Object.FindObjectOfType<script_ramrod>();
        // Placed so that the train started by Alpha3 runs over it together with the ramrod and the
        // player.
        GameObject enemy = Object.Instantiate(Scenes.prefabs["Melee Enemy"], new Vector3(-4, 0, 6), Quaternion.identity);

        Press(KeyCode.Alpha3);
        Run(1.3f);
        // 1.3 s after the train starts, the camera shake is expected to be one third.
        Assert.Equal(1 / 3f, Global.camera_cameraShake, 3);
        Run(1.2f);
        Assert.True(ramrod == null);
        Assert.True(enemy == null);
        Assert.True(player == null);
        // Only the enemy's death adds experience: 10.
        Assert.Equal(10, Global.leveling_experiencePool);
    }

    [Fact]
    public void ARamrodMarksTheHitPlayerAfterARespawn()
    {
        EnterLevel(2);
        // Zero health kills player 1, so the respawn runs before the ramrod falls.
        Global.playerInfo[0].health = 0;
        Run(0.1f); // player 1 comes back in the intermission, after player 2
        Hold("Horizontal 1", -1, 0.5f);
        Press(KeyCode.Alpha2);
        while (Global.playerInfo[0].health == 20) Engine.Step(Scenes.FrameTime);
        Assert.True(Global.players[0].hitTime > 0);
        // Player 2 keeps a hitTime of zero, so only the player who was hit is marked.
        Assert.Equal(0, Global.players[1].hitTime);
    }

    [Fact]
    public void TheRamrodSpawnerDropsRamrodsAroundPlayerOne()
    {
        EnterLevel();
        Hold("Horizontal 1", -1, 1.5f);
        Press(KeyCode.Alpha1);
        Run(1.5f);
        script_ramrod[] ramrods = Object.FindObjectsOfType<script_ramrod>();
        Assert.All(ramrods, r => Assert.True(r.hitGround));
        // At least one ramrod must land within 2 units of player 1.
        Assert.Contains(ramrods, r => Vector3.Distance(r.transform.position, PlayerPosition) < 2);
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ALandedRamrodCanBeShotOrBlownUp(bool shoot)
    {
        EnterLevel();
        Press(KeyCode.Alpha2);
        Hold("Horizontal 1", -1, 0.6f);
        Run(1);
        script_ramrod ramrod = Object.FindObjectOfType<script_ramrod>();
        Assert.True(ramrod.hitGround);
        if (shoot)
        {
            Input.SetAxis("RHorizontal 1", 1);
            Input.SetAxis("Right Trigger 1", 1);
            // Holds the trigger for 2 s while aiming east at the landed ramrod.
            Run(2);
        }
        else
        {
            // An explosion of 5 damage placed directly on the ramrod.
            Object.Instantiate(Scenes.prefabs["Explosion"], ramrod.transform.position, Quaternion.identity).GetComponent<script_explosion>().damage = 5;
            Run(0.1f);
        }
        Assert.True(ramrod == null);
        // Full health shows that neither the ramrod nor the way it was destroyed hurt the player.
        Assert.Equal(20, Global.playerInfo[0].health);
    }

    [Fact]
    public void TheCustomTrainKillsThePlayerOnItsTrackAndPlaysOnTheTrainSource()
    {
        EnterLevel();
        Input.SetAxis("Vertical 1", 1);
        Input.SetAxis("Horizontal 1", 1);
        Run(1.43f);
        Input.SetAxis("Horizontal 1", 0);
        Hold("Vertical 1", 1, 0.27f);
        GameObject player = Global.players[0].gameObject;
        Random.InitState(0); // the spawner then picks the track at x = 5, where the player stands
        Press(KeyCode.Alpha4);
        // Single throws unless exactly one source holds a clip whose name starts with trainSound.
        AudioSource train = State.AudioController.GetComponents<AudioSource>().Single(s => s.clip != null && s.clip.name.StartsWith("trainSound"));
        Assert.True(train.isPlaying);
        Run(1);
        // One second later the train is at (5, 0, 6), on the track picked under seed 0.
        Assert.Equal(new Vector3(5, 0, 6), Object.FindObjectOfType<script_train>().transform.position);
        Assert.True(player == null);
    }

    // A within reach picks the bomb up; one left on the ground breaks the drop-off it explodes at.
    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void ABombPickedUpWithAFollowsItsCarrierAndOneLeftAtADropOffBreaksIt(bool atDropOff)
    {
        EnterLevel();
        if (atDropOff)
        {
            Input.SetAxis("Vertical 1", 1);
            // A diagonal walk and then a straight walk west reach the drop-off; the other case
            // just waits 1.2 s in place.
            Hold("Horizontal 1", -1, 2.3f);
            Input.SetAxis("Vertical 1", 0);
            Hold("Horizontal 1", -1, 2.8f);
        }
        else Run(1.2f);
        script_bombDropoff dropOff = Object.FindObjectOfType<script_bombDropoff>();
        Assert.False(dropOff.dropOffMesh.activeSelf);

        Press(KeyCode.Alpha5);
        script_bomb bomb = Object.FindObjectOfType<script_bomb>();
        // The drop-off's mesh, hidden before, shows once a bomb exists.
        Assert.True(dropOff.dropOffMesh.activeSelf);
        if (atDropOff) Run(0.6f);
        else
        {
            Press("A 1");
            Hold("Horizontal 1", 1, 0.3f);
            // A carried bomb sits exactly one unit above its carrier.
            Assert.Equal(PlayerPosition + Vector3.up, bomb.transform.position);
        }
        Run(1.4f);
        // The countdown reads 3 about two seconds after the bomb appears, in both cases.
        Assert.Equal("3", bomb.textObject.GetComponent<TextMeshPro>().text);

        Run(3.5f);
        Assert.True(bomb == null);
        Assert.False(Global.bombExists);
        Assert.False(dropOff.dropOffMesh.activeSelf);
        Assert.Equal(atDropOff, dropOff.exploded);
        // Only a bomb that explodes at the drop-off swaps the first wall's material for the broken
        // one and destroys the collision box.
        Assert.Equal(atDropOff, dropOff.wallToChange[0].material == dropOff.wallBrokenMaterial[0]);
        Assert.Equal(atDropOff, dropOff.collisionBoxToDestroy == null);
    }

    [Theory]
    [InlineData(2, 17)]
    [InlineData(1, 20)] // 16 + 5 would pass the maximum
    public void TheHealingPickupHealsUpToTheMaximum(int ramrods, float healed)
    {
        EnterLevel();
        for (int i = 0; i < ramrods; i++) Press(KeyCode.Alpha2);
        Run(1.5f);
        // One ramrod leaves 16 health and two leave 12.
        Assert.Equal(20 - 4 * ramrods, Global.playerInfo[0].health);
        Input.SetAxis("Vertical 1", -1);
        Hold("Horizontal 1", -1, 1.71f);
        Input.SetAxis("Vertical 1", 0);
        Hold("Horizontal 1", -1, 0.58f);
        // From 12 the pickup adds 5 to reach 17; from 16 the sum of 21 is capped at 20.
        Assert.Equal(healed, Global.playerInfo[0].health);
        // Find sees only active objects, so the pickup is either gone or deactivated after use.
        Assert.Null(GameObject.Find("Healing"));
    }
}
