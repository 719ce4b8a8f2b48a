/*
 * Checks the audio controller through the AudioSource components on its own object, which Sources
 * reads afresh on each use. Gunshots and pitched effects spread over several sources at differing
 * pitches. Pausing stops the train and resuming restarts it. Store music fades in and out by
 * volume, and hit sounds play only their material's clips.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class AudioTests : GameTest
{
    static AudioSource[] Sources => State.AudioController.GetComponents<AudioSource>();
    /// <summary>
    /// Single throws when no source, or more than one, holds a clip named this way.
    /// </summary>
    static AudioSource Train => Sources.Single(s => s.clip != null && s.clip.name.StartsWith("trainSound"));

    [Fact]
    public void GunshotsSpreadOverThePitchedPoolAndPauseKeepsAndResumeRestartsTheTrain()
    {
        EnterLevel();
        Hold("Right Trigger 1", 1, 1.5f);
        WeaponType sidearm = Global.playerInfo[0].weapon;
        var shots = Sources.Where(s => s.oneShots.Contains(sidearm.sound_shoot)).ToList();
        // Every round spent is one one-shot: clipSize less what is left in clip[0].
        Assert.Equal(sidearm.clipSize - Global.playerInfo[0].clip[0], shots.Sum(s => s.oneShots.Count));
        // More than two distinct pitches among the sources that fired shows the shots were spread
        // over the pool.
        Assert.True(shots.Select(s => s.pitch).Distinct().Count() > 2);

        Press(KeyCode.Alpha4);
        Assert.True(Train.isPlaying);
        Press("Start 1");
        Assert.True(Global.world_gamePaused);
        Assert.False(Train.isPlaying);
        Press("Start 1");
        Assert.True(Train.isPlaying);
    }

    [Fact]
    public void PitchedEffectsUseAllFivePitches()
    {
        Run(0.1f);
        AudioClip clip = State.AudioController.clip_cash_drop;
        for (int i = 0; i < 50; i++) State.AudioController.PlaySfx(clip, true);
        // After fifty plays exactly five sources hold the clip, one at each pitch from 0.9 to 1.1
        // in steps of 0.05.
        Assert.Equal(new[] { 0.9f, 0.95f, 1f, 1.05f, 1.1f }, Sources.Where(s => s.oneShots.Contains(clip)).Select(s => s.pitch).OrderBy(p => p));
    }

    [Fact]
    public void StoreMusicFadesInWhenTheStoreOpensAndOutUntilItStopsWhenItCloses()
    {
        EnterLevel();
        Input.SetAxis("Vertical 1", -1);
        Hold("Horizontal 1", -1, 0.85f);
        Input.SetAxis("Vertical 1", 0);
        Press("A 1");
        AudioSource music = Sources.Single(s => s.clip == State.AudioController.clip_store_music);
        Assert.True(Global.store_open[0]);
        Assert.True(music.isPlaying);
        Assert.InRange(music.volume, 0.05f, 0.2f);
        Run(2);
        Assert.InRange(music.volume, 0.99f, 1f);

        Press("B 1");
        Assert.False(Global.store_open[0]);
        Run(0.8f);
        Assert.True(music.isPlaying);
        // At 0.8 s into the fade-out the volume is near half, and by 2 s the music has stopped.
        Assert.InRange(music.volume, 0.4f, 0.6f);
        Run(1.2f);
        Assert.False(music.isPlaying);

        // Stopping all sound at full volume, or the music mid-fade, lets the next store music start.
        State.AudioController.PlayStoreMusic();
        Run(2);
        State.AudioController.StopAll();
        State.AudioController.PlayStoreMusic();
        Assert.True(music.isPlaying);
        Run(0.3f);
        State.AudioController.StopMusic();
        Run(0.3f);
        State.AudioController.PlayStoreMusic();
        Assert.True(music.isPlaying);
    }

    [Theory]
    [InlineData(0, "clips_hit_flesh")]
    [InlineData(1, "clips_hit_rock")]
    [InlineData(2, "clips_hit_wood")]
    [InlineData(3, null)]
    public void HitSoundsPlayTheMaterialsClips(int material, string clips)
    {
        Run(0.1f);
        State.AudioController.PlayHitSound(material);
        foreach (string field in new[] { "clips_hit_flesh", "clips_hit_rock", "clips_hit_wood" })
        {
            // Each clip array is read by field name through reflection, and Played is summed over
            // it; only the case's array may count one, and material 3 names none.
            var played = ((AudioClip[])typeof(AudioController).GetField(field).GetValue(State.AudioController)).Sum(Played);
            Assert.Equal(field == clips ? 1 : 0, played);
        }
    }
}
