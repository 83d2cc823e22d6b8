// A plain stand-in for the Unity engine's player loop, written for this project; not the real
// engine. Host is the stand-in's own API: Frame runs one frame, Clear forgets the world.
using System.Collections.Generic;

namespace UnityEngine;

public static class Time
{
    public static float time { get; internal set; }
    public static float deltaTime { get; internal set; }
    public static float fixedDeltaTime { get; set; } = 0.02f;
    public static float timeScale { get; set; } = 1;
}

public static class Host
{
    internal static readonly List<GameObject> objects = new List<GameObject>();
    internal static readonly List<MonoBehaviour> behaviours = new List<MonoBehaviour>();
    internal static readonly List<Coroutine> coroutines = new List<Coroutine>();
    internal static readonly List<Object> doomed = new List<Object>();
    internal static int frame;
    internal static int shape;
    private static readonly Dictionary<System.Type, (int, object)> found = new Dictionary<System.Type, (int, object)>();
    private static float fixedTime;

    // Start of new behaviours, the fixed steps (FixedUpdate, physics, WaitForFixedUpdate), Update,
    // coroutines, LateUpdate, tweens, then the frame's destroys.
    public static void Frame(float deltaTime)
    {
        FlushDestroys();
        frame++;
        float scaled = deltaTime * Time.timeScale, now = Time.time + scaled;
        Time.time = now;
        Time.deltaTime = scaled;
        CallAll("Start");
        while (fixedTime + Time.fixedDeltaTime <= now + 1e-5f)
        {
            fixedTime += Time.fixedDeltaTime;
            Time.time = fixedTime;
            Time.deltaTime = Time.fixedDeltaTime;
            CallAll("Start");
            CallAll("FixedUpdate");
            Physics.Step(Time.fixedDeltaTime);
            RunCoroutines(true);
        }
        Time.time = now;
        Time.deltaTime = scaled;
        CallAll("Start");
        CallAll("Update");
        RunCoroutines(false);
        CallAll("LateUpdate");
        DG.Tweening.Tween.UpdateAll(scaled);
        FlushDestroys();
    }

    // No callbacks; what the world held counts as destroyed.
    public static void Clear()
    {
        foreach (GameObject gameObject in objects)
        {
            gameObject.destroyed = true;
            gameObject.components.ForEach(component => component.destroyed = true);
        }
        objects.Clear();
        behaviours.Clear();
        coroutines.Clear();
        doomed.Clear();
        frame = 0;
        shape++;
        fixedTime = Time.time = Time.deltaTime = 0;
        Time.fixedDeltaTime = 0.02f;
        Time.timeScale = 1;
        Input.mousePosition = Vector3.zero;
        Input.touches = new Touch[0];
        Physics.contacts.Clear();
        DG.Tweening.Tween.all.Clear();
        Random.InitState(0);
        Handheld.VibrationCount = Social.LeaderboardShownCount = 0;
    }

    // The components of type T on active objects, kept until the world's shape changes.
    internal static List<T> Active<T>()
    {
        if (found.TryGetValue(typeof(T), out (int, object) kept) && kept.Item1 == shape)
            return (List<T>)kept.Item2;
        List<T> list = new List<T>();
        foreach (GameObject gameObject in objects)
        {
            foreach (Component component in gameObject.components)
            {
                if (component is T t && gameObject.activeInHierarchy)
                    list.Add(t);
            }
        }
        found[typeof(T)] = (shape, list);
        return list;
    }

    // Start goes once to each behaviour that is on and has not had it.
    private static void CallAll(string message)
    {
        foreach (MonoBehaviour behaviour in behaviours.ToArray())
        {
            if (behaviour.live && behaviour.started != (message == "Start"))
            {
                behaviour.started = true;
                Messages.Call(behaviour, message);
            }
        }
    }

    // A coroutine resumes at the earliest in the frame after its yield, or at the next fixed step.
    private static void RunCoroutines(bool fixedStep)
    {
        foreach (Coroutine coroutine in coroutines.ToArray())
        {
            if (!coroutine.done && (coroutine.wait is WaitForFixedUpdate) == fixedStep
                && (fixedStep || (coroutine.frame < frame && Time.time + 1e-5f >= coroutine.resumeAt)))
                coroutine.Resume();
        }
        coroutines.RemoveAll(coroutine => coroutine.done);
    }

    private static void FlushDestroys()
    {
        while (doomed.Count > 0)
        {
            Object[] batch = doomed.ToArray();
            doomed.Clear();
            foreach (Object target in batch)
                DestroyNow(target);
            shape++;
        }
        objects.RemoveAll(gameObject => gameObject.destroyed);
        behaviours.RemoveAll(behaviour => behaviour.destroyed);
    }

    private static void DestroyNow(Object target)
    {
        if (target is GameObject gameObject && !gameObject.destroyed)
        {
            foreach (Component component in gameObject.components.ToArray())
                End(component);
            foreach (Transform child in gameObject.transform.children.ToArray())
                DestroyNow(child.gameObject);
            gameObject.transform.Attach(null);
            gameObject.destroyed = true;
        }
        else if (target is Component component && !(component is Transform) && !component.destroyed)
        {
            End(component);
            component.go.components.Remove(component);
        }
        else if (!(target is Component))
        {
            target.destroyed = true;
        }
    }

    // OnDisable if it was on, OnDestroy if it ever woke; its coroutines end.
    private static void End(Component component)
    {
        if (component is MonoBehaviour behaviour)
        {
            bool wasLive = behaviour.live;
            behaviour.live = false;
            if (wasLive)
                Messages.Call(behaviour, "OnDisable");
            if (behaviour.awoken)
                Messages.Call(behaviour, "OnDestroy");
            behaviour.StopAllCoroutines();
        }
        component.destroyed = true;
    }
}
