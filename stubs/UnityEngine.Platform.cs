// A plain stand-in for the Unity engine's input, screen, audio, device and logging types, written
// for this project; not the real engine. Calls are only counted or recorded.
using System;
using System.Collections.Generic;

namespace UnityEngine;

public struct Touch
{
    public int fingerId;
    public Vector2 position;
}

public static class Input
{
    public static Vector3 mousePosition { get; set; }
    public static Touch[] touches { get; set; } = new Touch[0];
    public static int touchCount => touches.Length;
}

public static class Screen
{
    /// <summary>
    /// These sizes are fixed defaults that code may assign. Unity reports the real screen and does
    /// not let width or height be set.
    /// </summary>
    public static float dpi { get; set; } = 160;
    public static int width { get; set; } = 1080;
    public static int height { get; set; } = 1920;
}

public class AudioClip : Object
{
}

public class AudioSource : Behaviour
{
    [NonSerialized] public List<AudioClip> PlayedClips = new List<AudioClip>();

    /// <summary>
    /// Nothing plays and volumeScale is ignored; the clip is only added to PlayedClips.
    /// </summary>
    public void PlayOneShot(AudioClip clip, float volumeScale = 1) => PlayedClips.Add(clip);
}

public static class Handheld
{
    public static int VibrationCount { get; internal set; }

    public static void Vibrate() => VibrationCount++;
}

public static class Social
{
    public static int LeaderboardShownCount { get; internal set; }

    public static void ShowLeaderboardUI() => LeaderboardShownCount++;
}

public static class Resources
{
    public static void UnloadUnusedAssets()
    {
    }
}

public static class Debug
{
    public static void Log(object message) => Console.WriteLine(message);
    public static void LogWarning(object message) => Console.WriteLine("Warning: " + message);
    public static void LogError(object message) => Console.WriteLine("Error: " + message);

    public static void DrawLine(Vector3 start, Vector3 end, Color color)
    {
    }
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class SerializeField : Attribute
{
}

[AttributeUsage(AttributeTargets.Field)]
public sealed class RangeAttribute : Attribute
{
    public RangeAttribute(float min, float max)
    {
    }
}

// AddComponent adds the required component first when the object lacks it.
[AttributeUsage(AttributeTargets.Class, AllowMultiple = true)]
public sealed class RequireComponent : Attribute
{
    internal readonly Type type;

    public RequireComponent(Type requiredComponent)
    {
        type = requiredComponent;
    }
}
