// A plain stand-in for the Unity engine's camera, rendering and colour types, written for this
// project; not the real engine. Nothing is drawn.
using System;
using System.Linq;

namespace UnityEngine;

public class Camera : Behaviour
{
    // The first enabled camera on an active object tagged "MainCamera".
    public static Camera main => Host.Active<Camera>().FirstOrDefault(camera => camera.enabled && camera.CompareTag("MainCamera"));

    // The screen centre plus the offset from the camera, 100 pixels a unit.
    public Vector3 WorldToScreenPoint(Vector3 position)
    {
        Vector3 offset = position - transform.position;
        return new Vector3(Screen.width / 2f + offset.x * 100, Screen.height / 2f + offset.y * 100, offset.z);
    }
}

public class Renderer : Component
{
    public bool enabled = true;
    public Material sharedMaterial;
    [NonSerialized] private Material instance;

    // This renderer's own copy of the shared material, made on first access.
    public Material material
    {
        get
        {
            if (instance == null || instance != sharedMaterial)
                sharedMaterial = instance = sharedMaterial == null ? new Material() : new Material(sharedMaterial);
            return instance;
        }
        set => sharedMaterial = instance = value;
    }
}

public class MeshRenderer : Renderer
{
}

public class Material : Object
{
    public Color color = Color.white;
    public Texture mainTexture;

    public Material()
    {
    }

    public Material(Material source)
    {
        name = source.name;
        color = source.color;
        mainTexture = source.mainTexture;
    }
}

public class Texture : Object
{
}

public class Texture2D : Texture
{
}

public class Sprite : Object
{
    public Texture2D texture;
}

public class ParticleSystem : Component
{
    public bool isPlaying { get; private set; }
    public int PlayCount { get; private set; }

    public void Play()
    {
        isPlaying = true;
        PlayCount++;
    }
}

public struct GradientColorKey
{
    public Color color;
    public float time;

    public GradientColorKey(Color color, float time)
    {
        this.color = color;
        this.time = time;
    }
}

public class Gradient
{
    private GradientColorKey[] keys = { new GradientColorKey(Color.white, 0), new GradientColorKey(Color.white, 1) };

    public GradientColorKey[] colorKeys { get => (GradientColorKey[])keys.Clone(); set => keys = (GradientColorKey[])value.Clone(); }

    // Linear between the keys, held at the ends.
    public Color Evaluate(float time)
    {
        int i = Array.FindIndex(keys, key => time <= key.time);
        return keys.Length == 0 ? Color.white : i < 0 ? keys[keys.Length - 1].color : i == 0 ? keys[0].color
            : Color.Lerp(keys[i - 1].color, keys[i].color, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
    }
}

public struct Keyframe
{
    public float time;
    public float value;

    public Keyframe(float time, float value)
    {
        this.time = time;
        this.value = value;
    }
}

public class AnimationCurve
{
    private readonly Keyframe[] keys;

    public AnimationCurve(params Keyframe[] keys)
    {
        this.keys = (Keyframe[])keys.Clone();
    }

    // Linear between the keys, held at the ends.
    public float Evaluate(float time)
    {
        int i = Array.FindIndex(keys, key => time <= key.time);
        return keys.Length == 0 ? 0 : i < 0 ? keys[keys.Length - 1].value : i == 0 ? keys[0].value
            : Mathf.Lerp(keys[i - 1].value, keys[i].value, Mathf.InverseLerp(keys[i - 1].time, keys[i].time, time));
    }
}
