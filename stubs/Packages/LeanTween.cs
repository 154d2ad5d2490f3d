// Plain stand-in of the LeanTween tweening package: move and value tweens with the eases used, run on the
// stand-in's loop in scaled time; the callbacks get the eased value each frame and the end value last.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType { linear, easeInOutSine, easeInOutCubic }

public class LTDescr
{
    internal GameObject target;
    internal float time, duration;
    internal Func<float, float> ease = t => t;
    internal Action<float> step;
    internal Action<float> onUpdate;

    public LTDescr setEase(LeanTweenType type)
    {
        switch (type)
        {
            case LeanTweenType.easeInOutSine: ease = t => -(Mathf.Cos(Mathf.PI * t) - 1) / 2; break;
            case LeanTweenType.easeInOutCubic: ease = t => t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(-2 * t + 2, 3) / 2; break;
            default: ease = t => t; break;
        }
        return this;
    }

    public LTDescr setOnUpdate(Action<float> onUpdate)
    {
        this.onUpdate = onUpdate;
        return this;
    }
}

public class LeanTween
{
    static readonly List<LTDescr> running = new List<LTDescr>();

    public static LTDescr move(GameObject gameObject, Vector3 to, float time)
    {
        Vector3 from = gameObject.transform.position;
        return Add(gameObject, time, t => gameObject.transform.position = Vector3.LerpUnclamped(from, to, t));
    }

    public static LTDescr value(GameObject gameObject, float from, float to, float time)
    {
        LTDescr d = null;
        d = Add(gameObject, time, t => d.onUpdate?.Invoke(Mathf.LerpUnclamped(from, to, t)));
        return d;
    }

    static LTDescr Add(GameObject target, float duration, Action<float> step)
    {
        LTDescr d = new LTDescr { target = target, duration = duration, step = step };
        running.Add(d);
        return d;
    }

    // Advanced once a frame by the stand-in's loop; a tween whose object is gone is dropped.
    internal static void Update(float deltaTime)
    {
        foreach (LTDescr d in running.ToArray())
        {
            if (d.target == null) { running.Remove(d); continue; }
            d.time += deltaTime;
            float t = d.duration > 0 ? Mathf.Clamp01(d.time / d.duration) : 1;
            try { d.step(t >= 1 ? 1 : d.ease(t)); }
            catch (Exception e) { Debug.LogException(e); }
            if (t >= 1) running.Remove(d);
        }
    }

    internal static void Clear() { running.Clear(); }
}
