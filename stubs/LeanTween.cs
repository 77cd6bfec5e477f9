// Stand-in for LeanTween: a tween moves its value linearly on the engine's frames, ends on the target, then calls its onComplete.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public enum LeanTweenType { linear, easeOutQuad, easeInOutBack }

public class LTDescr
{
    internal GameObject target;
    internal float time;
    internal float elapsed;
    internal Action<float> apply;
    internal Action onComplete;

    /// <summary>
    /// The ease type is ignored in this stub, so every tween is linear, unlike LeanTween, which
    /// follows the chosen curve.
    /// </summary>
    public LTDescr setEase(LeanTweenType easeType)
    {
        return this;
    }

    public LTDescr setUseEstimatedTime(bool useEstimatedTime)
    {
        return this;
    }

    public LTDescr setOnComplete(Action onComplete)
    {
        this.onComplete = onComplete;
        return this;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    public static LTDescr moveLocalX(GameObject gameObject, float to, float time)
    {
        var transform = gameObject.transform;
        float from = transform.localPosition.x;
        return Add(gameObject, time, k => transform.localPosition.x = Lerp(from, to, k));
    }

    public static LTDescr scale(GameObject gameObject, Vector3 to, float time)
    {
        var transform = gameObject.transform;
        var from = transform.localScale;
        return Add(gameObject, time, k => transform.localScale = new Vector3(Lerp(from.x, to.x, k), Lerp(from.y, to.y, k), Lerp(from.z, to.z, k)));
    }

    static float Lerp(float from, float to, float k)
    {
        return k >= 1 ? to : from + (to - from) * k;
    }

    static LTDescr Add(GameObject target, float time, Action<float> apply)
    {
        var tween = new LTDescr { target = target, time = time, apply = apply };
        tweens.Add(tween);
        return tween;
    }

    internal static void Tick(float deltaTime)
    {
        foreach (var tween in tweens.ToList())
        {
            if (!tween.target)
            {
                tweens.Remove(tween);
                continue;
            }
            tween.elapsed += deltaTime;
            bool done = tween.elapsed + 1e-4f >= tween.time;
            tween.apply(done ? 1 : tween.elapsed / tween.time);
            if (done)
            {
                tweens.Remove(tween);
                tween.onComplete?.Invoke();
            }
        }
    }

    internal static void Clear()
    {
        tweens.Clear();
    }
}
