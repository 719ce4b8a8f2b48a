/*
 * Routes round and round-end music requests to the shared audio controller; starting round music
 * first stops the store music.
 */
using UnityEngine;

public class script_musicControl : MonoBehaviour
{
    [SerializeField] AudioClip music;
    [SerializeField] AudioClip music_end;

    public void PlayRoundMusic()
    {
        State.AudioController.StopStoreMusic();
        State.AudioController.PlayBackgroundMusic(music);
    }

    public void PlayRoundEndMusic()
    {
        State.AudioController.PlayBackgroundMusic(music_end);
    }

    public void StopAllMusic()
    {
        State.AudioController.StopMusic();
    }
}
