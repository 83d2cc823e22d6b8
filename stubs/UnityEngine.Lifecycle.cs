// A plain stand-in for the Unity engine's behaviours, messages and coroutines, written for this
// project; not the real engine. Messages are found by name, private ones too.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Reflection;

namespace UnityEngine;

public enum SendMessageOptions
{
    RequireReceiver,
    DontRequireReceiver
}

public class Behaviour : Component
{
    internal bool isEnabled = true;

    public bool enabled
    {
        get => isEnabled;
        set
        {
            isEnabled = value;
            Sync();
        }
    }
}

public class MonoBehaviour : Behaviour
{
    internal bool awoken;
    internal bool live;
    internal bool started;

    // Awake once, when first active; OnEnable and OnDisable as the behaviour turns on and off.
    internal override void Sync()
    {
        if (!awoken && !destroyed && go.activeInHierarchy)
        {
            awoken = true;
            Messages.Call(this, "Awake");
        }
        bool shouldLive = isEnabled && !destroyed && go.activeInHierarchy;
        if (destroyed || shouldLive == live)
            return;
        live = shouldLive;
        if (!go.activeInHierarchy)
            StopAllCoroutines();
        Messages.Call(this, live ? "OnEnable" : "OnDisable");
    }

    // Runs the routine at once up to its first yield.
    public Coroutine StartCoroutine(IEnumerator routine)
    {
        if (!go.activeInHierarchy)
        {
            Debug.LogError("Coroutine couldn't be started because " + name + " is inactive!");
            return null;
        }
        Coroutine coroutine = new Coroutine(this, routine);
        Host.coroutines.Add(coroutine);
        coroutine.Resume();
        return coroutine;
    }

    public void StopCoroutine(Coroutine routine)
    {
        if (routine != null)
            routine.done = true;
    }

    public void StopAllCoroutines() => Host.coroutines.ForEach(c => c.done |= c.owner == this);
}

public sealed class Coroutine
{
    internal readonly MonoBehaviour owner;
    internal readonly IEnumerator routine;
    internal object wait;
    internal int frame;
    internal float resumeAt;
    internal bool done;

    internal Coroutine(MonoBehaviour owner, IEnumerator routine)
    {
        this.owner = owner;
        this.routine = routine;
    }

    internal void Resume()
    {
        done |= owner.destroyed || !routine.MoveNext();
        wait = routine.Current;
        frame = Host.frame;
        // Any other yielded value, including a Coroutine from StartCoroutine, only waits for a
        // later frame here. Unity instead holds the caller until a yielded Coroutine has finished.
        resumeAt = wait is WaitForSeconds seconds ? Time.time + seconds.seconds : 0;
    }
}

public sealed class WaitForSeconds
{
    internal readonly float seconds;

    public WaitForSeconds(float seconds)
    {
        this.seconds = seconds;
    }
}

public sealed class WaitForFixedUpdate
{
}

internal static class Messages
{
    private static readonly Dictionary<(Type, string), MethodInfo> methods = new Dictionary<(Type, string), MethodInfo>();

    // The most derived declaration below MonoBehaviour, so an override is called once.
    internal static bool Call(MonoBehaviour target, string name, object argument = null)
    {
        if (!methods.TryGetValue((target.GetType(), name), out MethodInfo method))
        {
            for (Type type = target.GetType(); method == null && type != typeof(MonoBehaviour); type = type.BaseType)
            {
                method = Array.Find(type.GetMethods(BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic | BindingFlags.DeclaredOnly),
                    m => m.Name == name && m.GetParameters().Length <= 1);
            }
            methods[(target.GetType(), name)] = method;
        }
        object[] arguments = method?.GetParameters().Length == 1 ? new[] { argument } : null;
        // The call's return value is dropped. A Start or other message written as an IEnumerator
        // therefore never runs its body in this stub, while Unity runs such a Start as a
        // coroutine.
        method?.Invoke(target, BindingFlags.DoNotWrapExceptions, null, arguments, null);
        return method != null;
    }

    internal static bool Send(GameObject target, string name, object argument)
    {
        bool received = false;
        foreach (Component component in target.components.ToArray())
            received |= component is MonoBehaviour behaviour && !behaviour.destroyed && Call(behaviour, name, argument);
        return received;
    }
}
