// Stand-in for the LeanTween tweening library: real tweens on game time (delay, ease, loops,
// update and complete callbacks, cancel) applied to positions, scales, rotations and alpha.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    notUsed, linear, easeOutQuad, easeInQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic,
    easeInQuart, easeOutQuart, easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine,
    easeOutSine, easeInOutSine, easeInExpo, easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc,
    easeInBounce, easeOutBounce, easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic,
    easeOutElastic, easeInOutElastic, punch, once, clamp, pingPong
}

public class LTDescr
{
    static int next_id = 1;
    public int id { get; } = next_id++;
    public int uniqueId => id;
    public GameObject gameObject { get; internal set; }
    internal Func<Vector3> read;
    internal Action<Vector3> write;
    internal Vector3 from, to;
    internal bool relative;
    internal float time, delay, passed;
    internal LeanTweenType ease = LeanTweenType.linear, loop = LeanTweenType.once;
    internal int loops = 1;
    internal bool forward = true, started, paused, ignore_timescale, complete_on_repeat;
    internal Action on_complete, on_start;
    internal Action<object> on_complete_param;
    internal object complete_param;
    internal Action<float> on_update;
    internal Action<Vector3> on_update_vector;
    internal Vector3 last;

    public LTDescr setDelay(float d) { delay = d; return this; }
    public LTDescr setEase(LeanTweenType t) { ease = t; return this; }
    public LTDescr setEaseLinear() => setEase(LeanTweenType.linear);
    public LTDescr setEaseInQuad() => setEase(LeanTweenType.easeInQuad);
    public LTDescr setEaseOutQuad() => setEase(LeanTweenType.easeOutQuad);
    public LTDescr setEaseInOutQuad() => setEase(LeanTweenType.easeInOutQuad);
    public LTDescr setEaseInCubic() => setEase(LeanTweenType.easeInCubic);
    public LTDescr setEaseOutCubic() => setEase(LeanTweenType.easeOutCubic);
    public LTDescr setEaseInOutCubic() => setEase(LeanTweenType.easeInOutCubic);
    public LTDescr setEaseInQuart() => setEase(LeanTweenType.easeInQuart);
    public LTDescr setEaseOutQuart() => setEase(LeanTweenType.easeOutQuart);
    public LTDescr setEaseInOutQuart() => setEase(LeanTweenType.easeInOutQuart);
    public LTDescr setEaseInQuint() => setEase(LeanTweenType.easeInQuint);
    public LTDescr setEaseOutQuint() => setEase(LeanTweenType.easeOutQuint);
    public LTDescr setEaseInOutQuint() => setEase(LeanTweenType.easeInOutQuint);
    public LTDescr setEaseInBack() => setEase(LeanTweenType.easeInBack);
    public LTDescr setEaseOutBack() => setEase(LeanTweenType.easeOutBack);
    public LTDescr setEaseInOutBack() => setEase(LeanTweenType.easeInOutBack);
    public LTDescr setEaseInBounce() => setEase(LeanTweenType.easeInBounce);
    public LTDescr setEaseOutBounce() => setEase(LeanTweenType.easeOutBounce);
    /// <summary>Without a count the loop repeats until cancelled.</summary>
    public LTDescr setLoopClamp(int count = -1) { loop = LeanTweenType.clamp; loops = count == 0 ? -1 : count; return this; }
    public LTDescr setLoopPingPong(int count = -1) { loop = LeanTweenType.pingPong; loops = count == 0 ? -1 : count; return this; }
    public LTDescr setLoopCount(int count) { if (loop == LeanTweenType.once) loop = LeanTweenType.clamp; loops = count; return this; }
    public LTDescr setRepeat(int count) => setLoopCount(count);
    public LTDescr setIgnoreTimeScale(bool ignore) { ignore_timescale = ignore; return this; }
    public LTDescr setOnComplete(Action a) { on_complete = a; return this; }
    public LTDescr setOnComplete(Action<object> a, object param = null) { on_complete_param = a; complete_param = param; return this; }
    public LTDescr setOnCompleteOnRepeat(bool on) { complete_on_repeat = on; return this; }
    public LTDescr setOnStart(Action a) { on_start = a; return this; }
    public LTDescr setOnUpdate(Action<float> a) { on_update = a; return this; }
    public LTDescr setOnUpdate(Action<Vector3> a) { on_update_vector = a; return this; }
    public LTDescr pause() { paused = true; return this; }
    public LTDescr resume() { paused = false; return this; }

    /// <summary>Advances by dt; true when the tween has finished.</summary>
    internal bool Tick(float dt)
    {
        if (paused) return false;
        if (delay > 0f) { delay -= dt; if (delay > 0f) return false; dt = -delay; delay = 0f; }
        if (!started)
        {
            started = true;
            from = read == null ? from : read();
            if (relative) to += from;
            last = from;
            on_start?.Invoke();
        }
        passed += dt;
        float t = time <= 0f ? 1f : Mathf.Clamp01(passed / time);
        bool leg_done = t >= 1f;
        Apply(forward ? t : 1f - t);
        if (!leg_done) return false;
        if (loop == LeanTweenType.once || (loops > 0 && --loops == 0 && (loop != LeanTweenType.pingPong || !forward)))
        {
            Complete();
            return true;
        }
        if (loop == LeanTweenType.pingPong)
        {
            if (!forward && loops > 0) loops++;
            forward = !forward;
        }
        passed -= time;
        if (complete_on_repeat) Complete();
        return false;
    }

    void Apply(float t)
    {
        float e = LeanTween.Ease(ease, t);
        Vector3 v = from + (to - from) * e;
        write?.Invoke(v);
        last = v;
        on_update?.Invoke(v.x);
        on_update_vector?.Invoke(v);
    }

    internal void Complete()
    {
        on_complete?.Invoke();
        on_complete_param?.Invoke(complete_param);
    }
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();

    static LeanTween()
    {
        Engine.AfterUpdate += Update;
        Engine.ResetHooks += () => tweens.Clear();
    }

    static void Update()
    {
        foreach (LTDescr d in tweens.ToList())
        {
            if (!tweens.Contains(d)) continue;
            if (d.gameObject is not null && !d.gameObject) { tweens.Remove(d); continue; }
            try { if (d.Tick(d.ignore_timescale ? Time.unscaledDeltaTime : Time.deltaTime)) tweens.Remove(d); }
            catch (Exception e) { tweens.Remove(d); Debug.LogException(e); }
        }
    }

    static LTDescr Add(GameObject go, float time, Func<Vector3> read, Action<Vector3> write, Vector3 to, bool relative = false)
    {
        LTDescr d = new LTDescr { gameObject = go, time = time, read = read, write = write, to = to, relative = relative };
        tweens.Add(d);
        return d;
    }

    public static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeInQuad: return t * t;
            case LeanTweenType.easeOutQuad: return 1f - (1f - t) * (1f - t);
            case LeanTweenType.easeInOutQuad: return t < 0.5f ? 2f * t * t : 1f - Mathf.Pow(-2f * t + 2f, 2f) / 2f;
            case LeanTweenType.easeInCubic: return t * t * t;
            case LeanTweenType.easeOutCubic: return 1f - Mathf.Pow(1f - t, 3f);
            case LeanTweenType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 3f) / 2f;
            case LeanTweenType.easeInQuart: return t * t * t * t;
            case LeanTweenType.easeOutQuart: return 1f - Mathf.Pow(1f - t, 4f);
            case LeanTweenType.easeInOutQuart: return t < 0.5f ? 8f * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 4f) / 2f;
            case LeanTweenType.easeInQuint: return t * t * t * t * t;
            case LeanTweenType.easeOutQuint: return 1f - Mathf.Pow(1f - t, 5f);
            case LeanTweenType.easeInOutQuint: return t < 0.5f ? 16f * t * t * t * t * t : 1f - Mathf.Pow(-2f * t + 2f, 5f) / 2f;
            case LeanTweenType.easeInBack: return (s + 1f) * t * t * t - s * t * t;
            case LeanTweenType.easeOutBack: return 1f + (s + 1f) * Mathf.Pow(t - 1f, 3f) + s * Mathf.Pow(t - 1f, 2f);
            case LeanTweenType.easeInOutBack:
                const float s2 = s * 1.525f;
                return t < 0.5f ? Mathf.Pow(2f * t, 2f) * ((s2 + 1f) * 2f * t - s2) / 2f
                                : (Mathf.Pow(2f * t - 2f, 2f) * ((s2 + 1f) * (t * 2f - 2f) + s2) + 2f) / 2f;
            case LeanTweenType.easeOutBounce: return Bounce(t);
            case LeanTweenType.easeInBounce: return 1f - Bounce(1f - t);
            // Sine, expo, circ, elastic, punch and in-out bounce eases fall through to linear in
            // this stub, unlike LeanTween, which gives each of them its own curve.
            default: return t;
        }
    }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1f / d) return n * t * t;
        if (t < 2f / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5f / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d; return n * t * t + 0.984375f;
    }

    static Vector3 V(float x) => new Vector3(x, 0f, 0f);

    // ---- scale ----
    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () => go.transform.localScale, v => go.transform.localScale = v, to);
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => scale(rt.gameObject, to, time);
    public static LTDescr scaleX(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localScale.x), v => t.localScale = new Vector3(v.x, t.localScale.y, t.localScale.z), V(to)); }
    public static LTDescr scaleY(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localScale.y), v => t.localScale = new Vector3(t.localScale.x, v.x, t.localScale.z), V(to)); }
    public static LTDescr scaleZ(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localScale.z), v => t.localScale = new Vector3(t.localScale.x, t.localScale.y, v.x), V(to)); }

    // ---- move ----
    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, time, () => go.transform.position, v => go.transform.position = v, to);
    public static LTDescr move(RectTransform rt, Vector3 to, float time) => Add(rt.gameObject, time, () => rt.anchoredPosition3D, v => rt.anchoredPosition3D = v, to);
    public static LTDescr moveX(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.position.x), v => t.position = new Vector3(v.x, t.position.y, t.position.z), V(to)); }
    public static LTDescr moveY(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.position.y), v => t.position = new Vector3(t.position.x, v.x, t.position.z), V(to)); }
    public static LTDescr moveLocal(GameObject go, Vector3 to, float time) => Add(go, time, () => go.transform.localPosition, v => go.transform.localPosition = v, to);
    public static LTDescr moveLocalX(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localPosition.x), v => t.localPosition = new Vector3(v.x, t.localPosition.y, t.localPosition.z), V(to)); }
    public static LTDescr moveLocalY(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localPosition.y), v => t.localPosition = new Vector3(t.localPosition.x, v.x, t.localPosition.z), V(to)); }
    public static LTDescr moveLocalZ(GameObject go, float to, float time) { Transform t = go.transform; return Add(go, time, () => V(t.localPosition.z), v => t.localPosition = new Vector3(t.localPosition.x, t.localPosition.y, v.x), V(to)); }

    // ---- rotate ----
    public static LTDescr rotate(GameObject go, Vector3 to, float time) => Add(go, time, () => go.transform.eulerAngles, v => go.transform.eulerAngles = v, to);
    public static LTDescr rotate(GameObject go, float to, float time) => rotateZ(go, to, time);
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, time, () => go.transform.localEulerAngles, v => go.transform.localEulerAngles = v, to);
    public static LTDescr rotateX(GameObject go, float to, float time) => RotateAxis(go, 0, to, time);
    public static LTDescr rotateY(GameObject go, float to, float time) => RotateAxis(go, 1, to, time);
    public static LTDescr rotateZ(GameObject go, float to, float time) => RotateAxis(go, 2, to, time);
    static LTDescr RotateAxis(GameObject go, int axis, float to, float time)
    {
        Transform t = go.transform;
        return Add(go, time, () => V(t.localEulerAngles[axis]), v => { Vector3 e = t.localEulerAngles; e[axis] = v.x; t.localEulerAngles = e; }, V(to));
    }
    /// <summary>Turns the object by `add` degrees about the axis, a step each frame.</summary>
    public static LTDescr rotateAround(GameObject go, Vector3 axis, float add, float time) => Around(go, axis, add, time, false);
    public static LTDescr rotateAround(RectTransform rt, Vector3 axis, float add, float time) => Around(rt.gameObject, axis, add, time, false);
    public static LTDescr rotateAroundLocal(GameObject go, Vector3 axis, float add, float time) => Around(go, axis, add, time, true);
    static LTDescr Around(GameObject go, Vector3 axis, float add, float time, bool local)
    {
        float turned = 0f;
        LTDescr d = null;
        d = Add(go, time, () => { turned = 0f; return Vector3.zero; }, v =>
        {
            float step = v.x - turned;
            turned = v.x;
            Transform t = go.transform;
            t.localRotation = local ? t.localRotation * Quaternion.AngleAxis(step, axis) : Quaternion.AngleAxis(step, axis) * t.localRotation;
        }, V(add));
        return d;
    }

    // ---- alpha and colour ----
    public static LTDescr alpha(GameObject go, float to, float time) => Add(go, time, () => V(GetAlpha(go)), v => SetAlpha(go, v.x), V(to));
    public static LTDescr alpha(RectTransform rt, float to, float time) => alpha(rt.gameObject, to, time);
    public static LTDescr alphaCanvas(CanvasGroup cg, float to, float time) => Add(cg.gameObject, time, () => V(cg.alpha), v => cg.alpha = v.x, V(to));
    public static LTDescr alphaText(RectTransform rt, float to, float time) => alpha(rt.gameObject, to, time);
    public static LTDescr color(GameObject go, Color to, float time)
    {
        Color start = GetColor(go);
        return Add(go, time, () => Vector3.zero, v => SetColor(go, Color.Lerp(start, to, v.x)), V(1f));
    }

    static float GetAlpha(GameObject go) => GetColor(go).a;
    static void SetAlpha(GameObject go, float a) { Color c = GetColor(go); c.a = a; SetColor(go, c); }
    static Color GetColor(GameObject go)
    {
        if (go.TryGetComponent(out SpriteRenderer sr)) return sr.color;
        if (go.TryGetComponent(out Graphic g)) return g.color;
        if (go.TryGetComponent(out Renderer r)) return r.material.color;
        return Color.white;
    }
    static void SetColor(GameObject go, Color c)
    {
        if (go.TryGetComponent(out SpriteRenderer sr)) sr.color = c;
        else if (go.TryGetComponent(out Graphic g)) g.color = c;
        else if (go.TryGetComponent(out Renderer r)) r.material.color = c;
    }

    // ---- values ----
    public static LTDescr value(float from, float to, float time) => value(null, from, to, time);
    public static LTDescr value(GameObject go, float from, float to, float time) { LTDescr d = Add(go, time, null, null, V(to)); d.from = V(from); return d; }
    public static LTDescr value(GameObject go, Action<float> update, float from, float to, float time) => value(go, from, to, time).setOnUpdate(update);
    public static LTDescr delayedCall(float delay, Action callback) => value(0f, 1f, 0f).setDelay(delay).setOnComplete(callback);
    public static LTDescr delayedCall(GameObject go, float delay, Action callback) => value(go, 0f, 1f, 0f).setDelay(delay).setOnComplete(callback);

    // ---- control ----
    public static void cancel(GameObject go) => cancel(go, false);
    public static void cancel(GameObject go, bool callOnComplete)
    {
        foreach (LTDescr d in tweens.Where(d => ReferenceEquals(d.gameObject, go)).ToList())
        {
            tweens.Remove(d);
            if (callOnComplete) d.Complete();
        }
    }
    public static void cancel(RectTransform rt) => cancel(rt.gameObject);
    public static void cancel(int id) => tweens.RemoveAll(d => d.id == id);
    public static void cancel(GameObject go, int id) => tweens.RemoveAll(d => d.id == id && ReferenceEquals(d.gameObject, go));
    public static void cancelAll() => tweens.Clear();
    public static void cancelAll(bool callComplete)
    {
        List<LTDescr> all = tweens.ToList();
        tweens.Clear();
        if (callComplete) foreach (LTDescr d in all) d.Complete();
    }
    public static bool isTweening(GameObject go) => tweens.Any(d => ReferenceEquals(d.gameObject, go));
    public static bool isTweening(int id) => tweens.Any(d => d.id == id);
    public static void pause(GameObject go) { foreach (LTDescr d in tweens.Where(d => ReferenceEquals(d.gameObject, go))) d.pause(); }
    public static void resume(GameObject go) { foreach (LTDescr d in tweens.Where(d => ReferenceEquals(d.gameObject, go))) d.resume(); }
    public static LTDescr descr(int id) => tweens.FirstOrDefault(d => d.id == id);
}
