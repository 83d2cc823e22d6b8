/*
 * Plays one-shot clips through the AudioSource on its own object, unless the master switch or the
 * clip's own category is muted. Every mute flag starts off and flips with each ToggleMute.
 */
using UnityEngine;

public class AudioManager : Singleton<AudioManager>
{
    public enum AudioType
    {
        Master,
        Music,
        SFX
    }

    // Indexed by AudioType.
    private bool[] muted = new bool[3];

    public bool MusicMuted
    {
        get
        {
            return muted[(int)AudioType.Music];
        }
    }

    public void ToggleMute(AudioType type)
    {
        muted[(int)type] = !muted[(int)type];
    }

    public void PlayOneShot(AudioClip clip, AudioType type, float volume = 1)
    {
        if (muted[(int)AudioType.Master] || muted[(int)type])
        {
            return;
        }

        GetComponent<AudioSource>().PlayOneShot(clip, volume);
    }
}
