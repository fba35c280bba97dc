// Stand-in for LeanTween: a small tween runner driven by the player loop (UnityEngine.Host.onUpdate), only the members src/ calls.
using System;
using System.Collections.Generic;
using UnityEngine;

public enum LeanTweenType
{
    linear,
    easeOutBack,
    easeInBounce,
    easeOutBounce,
}

public class LTDescr
{
    internal enum Kind { Value, Delayed, Move, MoveRect, MoveLocal, MoveLocalY, Scale, ScaleX }

    internal Kind kind;
    internal GameObject gameObject;   // null for delayedCall(float, Action)
    internal Transform trans;          // the RectTransform for the RectTransform overloads
    internal Action<float> onUpdateFloat;
    internal Vector3 from, to;
    internal float time, delay, passed;
    internal bool started, useUnscaledTime, removed;
    internal Func<float, float> ease = LTEase.Linear;
    internal bool punch;
    internal int loopsLeft;            // ping-pong: back-and-forth trips still to go; < 0 forever
    internal bool pingPong, goingBack;
    internal Action onComplete;

    public int uniqueId { get; internal set; }

    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType easeType)
    {
        switch (easeType)
        {
            case LeanTweenType.easeOutBack: return SetEase(LTEase.OutBack);
            case LeanTweenType.easeInBounce: return SetEase(LTEase.InBounce);
            case LeanTweenType.easeOutBounce: return SetEase(LTEase.OutBounce);
            default: return SetEase(LTEase.Linear);
        }
    }
    public LTDescr setEaseInCubic() { return SetEase(LTEase.InCubic); }
    public LTDescr setEaseInOutCubic() { return SetEase(LTEase.InOutCubic); }
    public LTDescr setEaseInOutSine() { return SetEase(LTEase.InOutSine); }
    public LTDescr setEaseOutCubic() { return SetEase(LTEase.OutCubic); }
    public LTDescr setEaseOutQuint() { return SetEase(LTEase.OutQuint); }
    public LTDescr setEaseOutSine() { return SetEase(LTEase.OutSine); }
    public LTDescr setEasePunch() { ease = LTEase.Punch; punch = true; return this; }
    public LTDescr setIgnoreTimeScale(bool useUnScaledTime) { useUnscaledTime = useUnScaledTime; return this; }
    public LTDescr setUseEstimatedTime(bool useEstimatedTime) { useUnscaledTime = useEstimatedTime; return this; }
    public LTDescr setLoopPingPong(int loops)
    {
        pingPong = true;
        loopsLeft = loops <= 0 ? -1 : loops;
        return this;
    }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    LTDescr SetEase(Func<float, float> f) { ease = f; punch = false; return this; }

    // The value the tween drives, read when the delay has passed.
    internal Vector3 Read()
    {
        var t = CurrentTransform();
        switch (kind)
        {
            case Kind.Move: return t.position;
            case Kind.MoveRect: return ((RectTransform)trans).anchoredPosition;
            case Kind.MoveLocal:
            case Kind.MoveLocalY: return t.localPosition;
            case Kind.Scale:
            case Kind.ScaleX: return t.localScale;
            default: return from;
        }
    }

    internal void Apply(float ratio)
    {
        float k = ratio >= 1f ? (punch ? 0f : 1f) : ratio <= 0f ? 0f : ease(ratio);
        Vector3 v = new Vector3(from.x + (to.x - from.x) * k, from.y + (to.y - from.y) * k, from.z + (to.z - from.z) * k);
        switch (kind)
        {
            case Kind.Value: onUpdateFloat?.Invoke(v.x); break;
            case Kind.Delayed: break;
            case Kind.Move: CurrentTransform().position = v; break;
            case Kind.MoveRect: ((RectTransform)trans).anchoredPosition = new Vector2(v.x, v.y); break;
            case Kind.MoveLocal: CurrentTransform().localPosition = v; break;
            case Kind.MoveLocalY: { var t = CurrentTransform(); var p = t.localPosition; p.y = v.y; t.localPosition = p; break; }
            case Kind.Scale: CurrentTransform().localScale = v; break;
            case Kind.ScaleX: { var t = CurrentTransform(); var s = t.localScale; s.x = v.x; t.localScale = s; break; }
        }
    }

    Transform CurrentTransform() { return trans != null ? trans : gameObject.transform; }

    /// <summary>Advances by dt; true when the tween has ended.</summary>
    internal bool Step(float dt)
    {
        passed += dt;
        if (passed < delay) return false;
        if (!started)
        {
            started = true;
            if (kind != Kind.Value && kind != Kind.Delayed) from = Read();
        }
        if (time <= 0f)
        {
            Apply(pingPong ? 0f : 1f);
            return true;
        }
        float run = passed - delay;
        while (run >= time)
        {
            if (!pingPong) { Apply(1f); return true; }
            // one leg of a ping-pong trip is done
            run -= time;
            delay = passed - run;
            if (goingBack)
            {
                if (loopsLeft > 0 && --loopsLeft == 0) { Apply(0f); return true; }
            }
            goingBack = !goingBack;
        }
        float ratio = run / time;
        Apply(goingBack ? 1f - ratio : ratio);
        return false;
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static bool hooked;
    static int nextId;

    public static LTDescr value(GameObject gameObject, Action<float> callOnUpdate, float from, float to, float time)
    {
        var d = Add(LTDescr.Kind.Value, gameObject, null, new Vector3(to, 0f, 0f), time);
        d.from = new Vector3(from, 0f, 0f);
        d.onUpdateFloat = callOnUpdate;
        return d;
    }

    public static LTDescr delayedCall(float delayTime, Action callback) { return delayedCall(null, delayTime, callback); }
    public static LTDescr delayedCall(GameObject gameObject, float delayTime, Action callback)
    {
        var d = Add(LTDescr.Kind.Delayed, gameObject, null, Vector3.zero, delayTime);
        d.onComplete = callback;
        return d;
    }

    public static LTDescr move(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Move, gameObject, null, to, time); }
    public static LTDescr move(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.MoveRect, rectTrans.gameObject, rectTrans, to, time); }
    public static LTDescr moveLocal(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.MoveLocal, gameObject, null, to, time); }
    public static LTDescr moveLocalY(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.MoveLocalY, gameObject, null, new Vector3(0f, to, 0f), time); }
    public static LTDescr scale(GameObject gameObject, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, gameObject, null, to, time); }
    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time) { return Add(LTDescr.Kind.Scale, rectTrans.gameObject, rectTrans, to, time); }
    public static LTDescr scaleX(GameObject gameObject, float to, float time) { return Add(LTDescr.Kind.ScaleX, gameObject, null, new Vector3(to, 0f, 0f), time); }

    /// <summary>Drops every tween on that object (delayed calls included) without calling onComplete.</summary>
    public static void cancel(GameObject gameObject)
    {
        if (ReferenceEquals(gameObject, null)) return;
        for (int i = tweens.Count - 1; i >= 0; i--)
            if (ReferenceEquals(tweens[i].gameObject, gameObject)) Remove(i);
    }

    public static void cancel(int uniqueId)
    {
        for (int i = tweens.Count - 1; i >= 0; i--)
            if (tweens[i].uniqueId == uniqueId) Remove(i);
    }

    static void Remove(int i)
    {
        tweens[i].removed = true;
        tweens.RemoveAt(i);
    }

    static LTDescr Add(LTDescr.Kind kind, GameObject gameObject, Transform trans, Vector3 to, float time)
    {
        if (!hooked)
        {
            hooked = true;
            Host.onUpdate += Update;
            Host.onReset += Reset;
        }
        var d = new LTDescr { kind = kind, gameObject = gameObject, trans = trans, to = to, time = time, uniqueId = ++nextId };
        tweens.Add(d);
        return d;
    }

    static void Reset()
    {
        foreach (var d in tweens) d.removed = true;
        tweens.Clear();
    }

    static void Update()
    {
        if (tweens.Count == 0) return;
        foreach (var d in tweens.ToArray())
        {
            if (d.removed) continue;   // cancelled by an earlier callback this frame
            // A tween on a destroyed object is dropped silently.
            if (!ReferenceEquals(d.gameObject, null) && d.gameObject == null) { Drop(d); continue; }
            bool done;
            // This stub logs an exception from a step and drops only that tween, and it logs one
            // from onComplete as well; LeanTween's own update has no such catch, so there the
            // exception propagates out of its update.
            try
            {
                done = d.Step(d.useUnscaledTime ? Time.unscaledDeltaTime : Time.deltaTime);
            }
            catch (Exception e)
            {
                Debug.LogException(e);
                Drop(d);
                continue;
            }
            if (!done || d.removed) continue;
            Drop(d);
            if (d.onComplete != null)
            {
                try { d.onComplete(); }
                catch (Exception e) { Debug.LogException(e); }
            }
        }
    }

    static void Drop(LTDescr d)
    {
        d.removed = true;
        tweens.Remove(d);
    }
}

static class LTEase
{
    public static float Linear(float t) { return t; }
    public static float InCubic(float t) { return t * t * t; }
    public static float OutCubic(float t) { float u = 1f - t; return 1f - u * u * u; }
    public static float InOutCubic(float t) { if (t < 0.5f) return 4f * t * t * t; float u = -2f * t + 2f; return 1f - u * u * u / 2f; }
    public static float OutQuint(float t) { float u = 1f - t; return 1f - u * u * u * u * u; }
    public static float OutSine(float t) { return (float)Math.Sin(t * Math.PI / 2); }
    public static float InOutSine(float t) { return (float)(-(Math.Cos(Math.PI * t) - 1) / 2); }
    public static float OutBack(float t)
    {
        const float c1 = 1.70158f, c3 = c1 + 1f;
        float u = t - 1f;
        return 1f + c3 * u * u * u + c1 * u * u;
    }
    public static float OutBounce(float t)
    {
        const float n1 = 7.5625f, d1 = 2.75f;
        if (t < 1f / d1) return n1 * t * t;
        if (t < 2f / d1) { t -= 1.5f / d1; return n1 * t * t + 0.75f; }
        if (t < 2.5f / d1) { t -= 2.25f / d1; return n1 * t * t + 0.9375f; }
        t -= 2.625f / d1;
        return n1 * t * t + 0.984375f;
    }
    public static float InBounce(float t) { return 1f - OutBounce(1f - t); }

    /// <summary>Out to the target quickly (at 11% of the time), then a wobble that dies down back to the start.</summary>
    public static float Punch(float t)
    {
        const float peak = 0.11f;
        if (t <= 0f || t >= 1f) return 0f;
        if (t < peak) return (float)Math.Sin(t / peak * Math.PI / 2);
        float u = (t - peak) / (1f - peak);
        float fade = 1f - u;
        return (float)Math.Cos(u * 3 * Math.PI) * fade * fade * fade;
    }
}
