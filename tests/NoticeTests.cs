/*
 * Checks the notification queue in the hub. Two queued notices are shown one at a time, each with
 * the notice sound and a fade. Once the queue is empty, the title and background are disabled.
 */
using UnityEngine;
using Xunit;

public class NoticeTests : GameTest
{
    [Fact]
    public void QueuedNoticesShowOneAfterAnotherWithFadeAndSoundThenThePanelHides()
    {
        NotificationController.AddNotice("Unlocked Station", "New map!");
        NotificationController.AddNotice("Unlocked Bipod", "New hero!");
        // After 7.1 seconds, the notice added second (Bipod) is on screen with the sound played
        // once. Station comes after it.
        Run(7.1f);
        var title = Text("titleText");
        var description = Text("descriptionText");
        Assert.Equal("map_hub", UnityEngine.SceneManagement.SceneManager.GetActiveScene().name);
        Assert.True(title.enabled);
        Assert.Equal("Unlocked Bipod", title.text);
        Assert.Equal("New hero!", description.text);
        Assert.Equal(1, Played(State.AudioController.clip_notice));
        Run(0.5f);
        Assert.Equal(1, title.color.a);

        // Three seconds later the title's alpha is below 0.6. After another 0.6 seconds the
        // Station notice has replaced it, and the sound has played a second time.
        Run(3);
        Assert.True(title.color.a < 0.6f);
        Run(0.6f);
        Assert.Equal("Unlocked Station", title.text);
        Assert.Equal(2, Played(State.AudioController.clip_notice));
        Assert.Empty(NotificationController.noticeQueue);

        Run(4);
        Assert.False(title.enabled);
        Assert.False(GameObject.Find("backgroundImage").GetComponent<UnityEngine.UI.Image>().enabled);
    }
}
