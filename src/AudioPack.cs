using System;
using UnityEngine;

[Serializable]
public class AudioPack
{
    public AudioClip[] Clips;

    private int nextIndex;

    /// <summary>
    /// The clips in turn, starting over after the last.
    /// </summary>
    public AudioClip Next()
    {
        AudioClip clip = Clips[nextIndex];
        nextIndex = (nextIndex + 1) % Clips.Length;
        return clip;
    }
}
