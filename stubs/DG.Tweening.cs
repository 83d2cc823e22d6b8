// A plain stand-in for DOTween, written for this project; not the real library. Tweens are linear,
// run in Host.Frame over scaled time and stop silently when their target is destroyed.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

namespace DG.Tweening;

public delegate void TweenCallback();

public class Tween
{
    internal static readonly List<Tween> all = new List<Tween>();
    private readonly object target;
    private readonly float duration;
    private readonly Action<float> apply;
    private float elapsed;
    private TweenCallback onComplete;

    internal Tween(object target, float duration, Action<float> apply)
    {
        (this.target, this.duration, this.apply) = (target, duration, apply);
        all.Add(this);
    }

    public Tween OnComplete(TweenCallback action)
    {
        onComplete = action;
        return this;
    }

    internal static void UpdateAll(float deltaTime)
    {
        foreach (Tween tween in all.ToArray())
        {
            tween.elapsed += deltaTime;
            if (tween.elapsed >= tween.duration || tween.target is UnityEngine.Object o && o == null)
                tween.Kill(true);
            else if (all.Contains(tween))
                tween.apply(tween.elapsed / tween.duration);
        }
    }

    // Kills the target's tweens, first finishing them (end value, then OnComplete) if asked.
    internal static int Kill(object target, bool complete)
    {
        List<Tween> killed = all.FindAll(tween => tween.target == target);
        killed.ForEach(tween => tween.Kill(complete));
        return killed.Count;
    }

    private void Kill(bool complete)
    {
        if (all.Remove(this) && complete && !(target is UnityEngine.Object o && o == null))
        {
            apply(1);
            onComplete?.Invoke();
        }
    }
}

public static class ShortcutExtensions
{
    public static int DOKill(this UnityEngine.Object target, bool complete = false) => Tween.Kill(target, complete);

    // Swings vibrato times round the start scale, dying out there; elasticity scales the back swings.
    public static Tween DOPunchScale(this Transform target, Vector3 punch, float duration, int vibrato = 10, float elasticity = 1)
    {
        Vector3 start = target.localScale;
        return new Tween(target, duration, t =>
        {
            float swing = Mathf.Sin(t * Mathf.PI * vibrato) * (1 - t);
            target.localScale = start + punch * (swing < 0 ? swing * elasticity : swing);
        });
    }

    // Each angle turns the short way round.
    public static Tween DORotate(this Transform target, Vector3 endValue, float duration)
    {
        Vector3 start = target.eulerAngles, end = endValue - start;
        Vector3 turn = new Vector3(Mathf.Repeat(end.x + 180, 360) - 180, Mathf.Repeat(end.y + 180, 360) - 180, Mathf.Repeat(end.z + 180, 360) - 180);
        return new Tween(target, duration, t => target.eulerAngles = start + turn * t);
    }

    public static Tween DOLocalMoveX(this Transform target, float endValue, float duration)
    {
        // Here, as in the other shortcuts, the start value is read when the call is made; DOTween
        // reads it when the tween starts, at its first update.
        float start = target.localPosition.x;
        return new Tween(target, duration, t => target.localPosition = new Vector3(Mathf.Lerp(start, endValue, t), target.localPosition.y, target.localPosition.z));
    }

    public static Tween DOLocalMove(this Transform target, Vector3 endValue, float duration)
    {
        Vector3 start = target.localPosition;
        return new Tween(target, duration, t => target.localPosition = Vector3.Lerp(start, endValue, t));
    }

    public static Tween DOFade(this Material target, float endValue, float duration)
    {
        float start = target.color.a;
        return new Tween(target, duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, t)));
    }

    public static Tween DOFade(this Graphic target, float endValue, float duration)
    {
        float start = target.color.a;
        return new Tween(target, duration, t => target.color = new Color(target.color.r, target.color.g, target.color.b, Mathf.Lerp(start, endValue, t)));
    }
}
