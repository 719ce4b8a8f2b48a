/*
 * Plays all game audio from sources it adds to its own game object, which persists across scenes
 * and is reached through State. Gunshots, voices and pitched effects go to pools of five sources
 * with fixed pitches, and each call picks one at random, so repeated sounds vary in tone and
 * overlap rather than cutting each other off. Cutscene, train and music each have a dedicated
 * source. Store music fades in and out through a self-rescheduling Invoke loop that shares the
 * store_music_volume level.
 */
using System.Collections.Generic;
using UnityEngine;

public class AudioController : MonoBehaviour
{
    private List<AudioSource> gunshot = new List<AudioSource>();
    private List<AudioSource> voice = new List<AudioSource>();
    private List<AudioSource> sfx_pitched_random = new List<AudioSource>();
    private AudioSource sfx_pitched_manual;
    private AudioSource cutscene;
    private AudioSource ui;
    private AudioSource ui_pitched_manual;
    private AudioSource music;
    private AudioSource store_music;
    private AudioSource train;

    private float sfx_volume = 1f;
    private float voice_volume = 1f;
    private float music_volume = 1f;

    /// <summary>
    /// Store-music fade level from 0 to 1, kept apart from music_volume, which scales it when
    /// applied; a level of 0 goes with the store source being stopped or silent.
    /// </summary>
    private float store_music_volume;
    /// <summary>
    /// Fade rate per second: at 0.5, a full fade takes about two seconds at any frame rate.
    /// </summary>
    private float store_music_volume_speed = 0.5f;

    /// <summary>
    /// Set by Pause to remember which sources were playing, so Play resumes only those.
    /// </summary>
    private bool playing_cutscene;
    private bool playing_train;

    [Header("Music")]
    public AudioClip clip_store_music;

    [Header("In Game")]
    public AudioClip clip_switch_weapons;
    public AudioClip clip_dry_fire;
    public AudioClip clip_reload_weapons;
    public AudioClip clip_out_of_ammo;
    public AudioClip clip_game_over;
    public AudioClip clip_bomb_beep;
    public AudioClip clip_player_hit;
    public AudioClip clip_cash_pickup;
    public AudioClip clip_cash_drop;
    public AudioClip clip_boss_new_phase;
    public AudioClip clip_notice;
    public AudioClip clip_ramrod;
    public AudioClip[] clip_splatter;
    public AudioClip clip_launch_sequence;
    public AudioClip clip_launch_sequence_crash;
    public AudioClip clip_launch_sequence_crash_glass;

    [Header("Explosions")]
    public AudioClip[] clip_explosion_small;
    public AudioClip[] clip_explosion_medium;
    public AudioClip[] clip_explosion_large;

    [Header("Store")]
    public AudioClip clip_purchase_health;
    public AudioClip clip_not_enough;
    public AudioClip clip_purchase_ammo;
    public AudioClip clip_purchase_weapon;
    public AudioClip clip_purchase_upgrade;
    public AudioClip clip_purchase_upgrade_max;
    public AudioClip clip_next_category;
    public AudioClip clip_next_weapon;
    public AudioClip clip_open_menu;
    public AudioClip clip_close_menu;
    public AudioClip clip_open;

    [Header("Hit Sounds")]
    public AudioClip[] clips_hit_flesh;
    public AudioClip[] clips_hit_rock;
    public AudioClip[] clips_hit_wood;

    void Awake()
    {
        State.AudioController = this;

        DontDestroyOnLoad(gameObject);
        store_music = gameObject.AddComponent<AudioSource>();
        music = gameObject.AddComponent<AudioSource>();
        ui = gameObject.AddComponent<AudioSource>();
        ui_pitched_manual = gameObject.AddComponent<AudioSource>();
        cutscene = gameObject.AddComponent<AudioSource>();
        sfx_pitched_manual = gameObject.AddComponent<AudioSource>();
        train = gameObject.AddComponent<AudioSource>();
        store_music.loop = true;

        // Five sources pitched from 0.8 to 1.2; PlayGunshot picks one of them at random.
        for (int i = 0; i < 5; i++)
        {
            gunshot.Add(gameObject.AddComponent<AudioSource>());
        }

        gunshot[0].pitch = 0.8f;
        gunshot[1].pitch = 0.9f;
        gunshot[2].pitch = 1f;
        gunshot[3].pitch = 1.1f;
        gunshot[4].pitch = 1.2f;

        for (int i = 0; i < 5; i++)
        {
            voice.Add(gameObject.AddComponent<AudioSource>());
        }

        voice[0].pitch = 0.95f;
        voice[1].pitch = 0.98f;
        voice[2].pitch = 1f;
        voice[3].pitch = 1.02f;
        voice[4].pitch = 1.05f;

        for (int i = 0; i < 5; i++)
        {
            sfx_pitched_random.Add(gameObject.AddComponent<AudioSource>());
        }

        sfx_pitched_random[0].pitch = 0.9f;
        sfx_pitched_random[1].pitch = 0.95f;
        sfx_pitched_random[2].pitch = 1f;
        sfx_pitched_random[3].pitch = 1.05f;
        sfx_pitched_random[4].pitch = 1.1f;
    }

    void Start()
    {
        store_music.clip = clip_store_music;
    }

    public void Pause()
    {
        // isPlaying is read before pausing. A second Pause before Play sees the paused sources as
        // not playing and clears both flags, so Play then resumes nothing.
        playing_cutscene = cutscene.isPlaying;
        playing_train = train.isPlaying;
        cutscene.Pause();
        train.Pause();
    }

    public void Play()
    {
        if (playing_cutscene)
        {
            cutscene.Play();
        }

        if (playing_train)
        {
            train.Play();
        }

        playing_cutscene = false;
        playing_train = false;
    }

    public void StopAll()
    {
        foreach (AudioSource item in gunshot)
        {
            item.Stop();
        }
        foreach (AudioSource item in voice)
        {
            item.Stop();
        }
        foreach (AudioSource item in sfx_pitched_random)
        {
            item.Stop();
        }

        sfx_pitched_manual.Stop();
        cutscene.Stop();
        ui.Stop();
        StopMusic();
        train.Stop();
    }

    public void PlayTrain(AudioClip clip)
    {
        train.clip = clip;
        train.Play();
    }

    public void PlayGunshot(AudioClip clip)
    {
        // Random.Range with ints excludes the upper bound, so 0 to 4 covers all five gunshot
        // sources.
        int random = Random.Range(0, 5);
        gunshot[random].PlayOneShot(clip);
    }

    public void PlaySfx(AudioClip clip, bool pitched = false)
    {
        // Unpitched effects share the single ui source instead of a pool.
        if (!pitched)
        {
            ui.PlayOneShot(clip);
            return;
        }

        int random = Random.Range(0, 5);
        sfx_pitched_random[random].PlayOneShot(clip);
    }

    public void PlaySfxManualPitch(AudioClip clip, float pitch)
    {
        // Uses Play, not PlayOneShot, on one shared source, so each new call replaces whatever
        // that source was playing.
        sfx_pitched_manual.pitch = pitch;
        sfx_pitched_manual.clip = clip;
        sfx_pitched_manual.Play();
    }

    public void PlayVoice(AudioClip clip)
    {
        int random = Random.Range(0, 5);
        voice[random].PlayOneShot(clip);
    }

    public void PlayUi(AudioClip clip)
    {
        ui.PlayOneShot(clip);
    }

    public void PlayUiManualPitch(AudioClip clip, float pitch)
    {
        ui_pitched_manual.pitch = pitch;
        ui_pitched_manual.PlayOneShot(clip);
    }

    /// <summary>
    /// Index 0 is flesh, 1 is rock and 2 is wood; any other value plays nothing. An empty clip
    /// array makes index 0 out of range and throws.
    /// </summary>
    public void PlayHitSound(int material_type_index)
    {
        switch (material_type_index)
        {
            case 0:
                PlaySfx(clips_hit_flesh[Random.Range(0, clips_hit_flesh.Length)], true);
                break;
            case 1:
                PlaySfx(clips_hit_rock[Random.Range(0, clips_hit_rock.Length)], true);
                break;
            case 2:
                PlaySfx(clips_hit_wood[Random.Range(0, clips_hit_wood.Length)], true);
                break;
        }
    }

    public void PlayCutscene(AudioClip clip)
    {
        cutscene.Stop();
        cutscene.clip = clip;
        cutscene.Play();
    }

    public void PauseCutscene()
    {
        cutscene.Pause();
    }

    public void ResumeCutscene()
    {
        cutscene.Play();
    }

    public void PlayBackgroundMusic(AudioClip clip)
    {
        music.Stop();
        music.clip = clip;
        music.Play();
    }

    public void StopMusic()
    {
        music.Stop();
        store_music.Stop();
        // Zeroing the level, with no fade step left to raise it, makes the next PlayStoreMusic
        // start playback again from silence.
        store_music_volume = 0;
        CancelInvoke();
    }

    /// <summary>
    /// Playback restarts only from silence, so a call made during a fade-out reverses the fade from
    /// the current level rather than restarting the track. CancelInvoke removes every pending
    /// Invoke on this component, including any fade step, before the fade-in begins.
    /// </summary>
    public void PlayStoreMusic()
    {
        if (store_music_volume <= 0)
        {
            store_music.Play();
        }

        CancelInvoke();
        FadeInStoreMusic();
    }

    public void StopStoreMusic()
    {
        CancelInvoke();
        FadeOutStoreMusic();
    }

    /// <summary>
    /// Each step adds deltaTime × 0.5 and reschedules itself one frame later; at 60 fps that is
    /// about 0.0083 per step, or roughly 120 steps from 0 to 1. The clamp to 1 happens on the call
    /// after the level passes 1.
    /// </summary>
    void FadeInStoreMusic()
    {
        if(store_music_volume >= 1f)
        {
            store_music_volume = 1f;
            return;
        }

        store_music_volume += Time.deltaTime * store_music_volume_speed;
        SetStoreMusicVolume();
        Invoke(nameof(FadeInStoreMusic), Time.deltaTime);
    }

    /// <summary>
    /// Mirrors the fade-in, and on reaching 0 also stops the source, which is what lets
    /// PlayStoreMusic start it again.
    /// </summary>
    void FadeOutStoreMusic()
    {
        if (store_music_volume <= 0)
        {
            store_music_volume = 0;
            store_music.Stop();
            return;
        }

        store_music_volume -= Time.deltaTime * store_music_volume_speed;
        SetStoreMusicVolume();
        Invoke(nameof(FadeOutStoreMusic), Time.deltaTime);
    }

    /// <summary>
    /// The applied volume is the fade level times music_volume; for example, 0.5 × 1 gives 0.5.
    /// </summary>
    void SetStoreMusicVolume()
    {
        float new_volume = store_music_volume * music_volume;
        store_music.volume = new_volume;
    }
}
