// Stand-in for DOTween, which no registry serves: tweens advance in Engine.Frame, in scaled time.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace DG.Tweening;

public enum Ease { OutQuint, OutBack, InOutCubic }

public class Tween
{
    internal readonly object target;
    internal float duration, elapsed;
    internal Sequence sequence;
    private readonly Action<float> setter;
    /// <summary>
    /// Defaults to OutQuint, the enum's first value, whereas DOTween's default ease is OutQuad.
    /// </summary>
    private Ease ease;

    internal Tween(object target, float duration, Action<float> setter)
    {
        (this.target, this.duration, this.setter) = (target, duration, setter);
        DOTween.running.Add(this);
    }

    public Tween SetEase(Ease ease)
    {
        this.ease = ease;
        return this;
    }

    // Coroutines wait until this turns true.
    public Func<bool> WaitForCompletion() => () => !DOTween.running.Contains(this);

    internal void Goto(float time)
    {
        float t = Math.Clamp(time / duration, 0, 1), u = 1 - t;
        setter?.Invoke(ease switch
        {
            Ease.OutQuint => 1 - u * u * u * u * u,
            Ease.OutBack => 1 - u * u * (2.70158f * u - 1.70158f),
            _ => t < 0.5f ? 4 * t * t * t : 1 - 4 * u * u * u,
        });
    }
}

public class Sequence : Tween
{
    internal Sequence(object target) : base(target, 0, null) { }

    // A tween in a sequence runs on its own, held back until its place.
    public Sequence Insert(float at, Tween tween)
    {
        (tween.elapsed, tween.sequence) = (-at, this);
        duration = Math.Max(duration, at + tween.duration);
        return this;
    }

    public Sequence Append(Tween tween) => Insert(duration, tween);
}

public static class DOTween
{
    internal static readonly List<Tween> running = new();

    public static Sequence Sequence(object target = null) => new(target);

    public static void Kill(object target) => running.RemoveAll(t => (t.sequence ?? t).target == target);

    internal static void Step(float deltaTime)
    {
        foreach (var tween in running.ToArray())
        {
            if ((tween.elapsed += deltaTime) >= 0)
                tween.Goto(tween.elapsed);
            if (tween.elapsed >= tween.duration)
                running.Remove(tween);
        }
    }
}

public static class DOVirtual
{
    public static Tween Float(float from, float to, float duration, Action<float> onUpdate) =>
        new(null, duration, x => onUpdate(from + (to - from) * x));
}

public static class ShortcutExtensions
{
    public static Tween DOScale(this Transform transform, float endValue, float duration)
    {
        Vector3 start = transform.localScale;
        return new(transform, duration, x => transform.localScale = start + (Vector3.one * endValue - start) * x);
    }

    /// <summary>
    /// Takes no vibrato or elasticity and always swings with 10 and 1, which are DOTween's defaults
    /// for those arguments.
    /// </summary>
    public static Tween DOPunchScale(this Transform transform, Vector3 punch, float duration)
    {
        Vector3 start = transform.localScale;
        return new(transform, duration, x => transform.localScale = start + punch * Swing(x, 10, 1));
    }

    public static Tween DOPunchRotation(this Transform transform, Vector3 punch, float duration, int vibrato = 10,
        float elasticity = 1)
    {
        Vector3 start = transform.localRotation.eulerAngles;
        return new(transform, duration, x => transform.localRotation = new(start + punch * Swing(x, vibrato, elasticity)));
    }

    public static void DOKill(this Transform transform) => DOTween.Kill(transform);

    // Half-waves around the start that fade out and end on it; elasticity scales the back swings.
    private static float Swing(float x, int vibrato, float elasticity)
    {
        float swing = (1 - x) * MathF.Sin(x * vibrato * MathF.PI);
        return swing < 0 ? swing * elasticity : swing;
    }
}
