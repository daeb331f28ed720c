// Stand-in for the iTween tweening library: MoveTo, MoveBy, ScaleTo, ScaleFrom, RotateBy, ShakePosition, ValueTo,
// Stop and Hash. Tweens really move their values frame by frame (in Update time, after the scripts' Update) and
// call "onupdate" (ValueTo: with the value) and "oncomplete" (with "oncompleteparams" if given) by name through
// SendMessage, on "oncompletetarget"/"onupdatetarget" or the tweened object. A tween waits while its object is
// inactive and is dropped when it is destroyed; a new tween of the same kind replaces a running one on that object.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public static class iTween
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad, easeInCubic, easeOutCubic, easeInOutCubic, easeInQuart, easeOutQuart,
        easeInOutQuart, easeInQuint, easeOutQuint, easeInOutQuint, easeInSine, easeOutSine, easeInOutSine, easeInExpo,
        easeOutExpo, easeInOutExpo, easeInCirc, easeOutCirc, easeInOutCirc, linear, spring, easeInBounce, easeOutBounce,
        easeInOutBounce, easeInBack, easeOutBack, easeInOutBack, easeInElastic, easeOutElastic, easeInOutElastic, punch
    }

    class Tween
    {
        public GameObject target;
        public string kind;
        public Hashtable args;
        public float time, delay, elapsed, lastEased;
        public EaseType ease;
        public bool started;
        public Vector3 from, to;
        public float fromValue, toValue;
    }

    static readonly List<Tween> _tweens = new List<Tween>();
    static readonly System.Random _shake = new System.Random(1);

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[((string)args[i]).ToLowerInvariant()] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Add(target, "move", args); }
    public static void MoveBy(GameObject target, Hashtable args) { Add(target, "moveby", args); }
    public static void ScaleTo(GameObject target, Hashtable args) { Add(target, "scale", args); }
    public static void ScaleFrom(GameObject target, Hashtable args) { Add(target, "scalefrom", args); }
    public static void RotateBy(GameObject target, Hashtable args) { Add(target, "rotateby", args); }
    public static void RotateBy(GameObject target, Vector3 amount, float time) { RotateBy(target, Hash("amount", amount, "time", time)); }
    public static void ShakePosition(GameObject target, Hashtable args) { Add(target, "shake", args); }
    public static void ValueTo(GameObject target, Hashtable args) { Add(target, "value", args); }

    public static void Stop(GameObject target) { _tweens.RemoveAll(t => ReferenceEquals(t.target, target)); }

    internal static void Clear() { _tweens.Clear(); }

    /// <summary>
    /// Only time, delay, easetype and each kind's own keys are read. iTween options such as speed,
    /// looptype, islocal, onstart and path are ignored here, so a speed-based or looping tween runs
    /// once over time, with a default of 1 s.
    /// </summary>
    static void Add(GameObject target, string kind, Hashtable raw)
    {
        var args = new Hashtable();
        foreach (DictionaryEntry e in raw) args[((string)e.Key).ToLowerInvariant()] = e.Value;
        var t = new Tween
        {
            target = target,
            kind = kind,
            args = args,
            time = args.ContainsKey("time") ? Convert.ToSingle(args["time"]) : 1f,
            delay = args.ContainsKey("delay") ? Convert.ToSingle(args["delay"]) : 0f,
            ease = EaseType.easeOutExpo
        };
        object ease = args["easetype"];
        if (ease is EaseType et) t.ease = et;
        else if (ease is string s) t.ease = (EaseType)Enum.Parse(typeof(EaseType), s, true);
        _tweens.Add(t);
    }

    static float Num(Hashtable a, string key) { return Convert.ToSingle(a[key]); }

    /// <summary>Vector from "key" (a Vector3) or from "x"/"y"/"z" over the given base.</summary>
    static Vector3 Target(Hashtable a, string key, Vector3 basis)
    {
        if (a[key] is Vector3 v) return v;
        if (a.ContainsKey("x")) basis.x = Num(a, "x");
        if (a.ContainsKey("y")) basis.y = Num(a, "y");
        if (a.ContainsKey("z")) basis.z = Num(a, "z");
        return basis;
    }

    static void Begin(Tween t)
    {
        t.started = true;
        Transform tr = t.target.transform;
        foreach (Tween other in _tweens.ToArray())
            if (other != t && other.started && other.kind == t.kind && t.kind != "value" && ReferenceEquals(other.target, t.target))
                _tweens.Remove(other);
        switch (t.kind)
        {
            case "move": t.from = tr.position; t.to = Target(t.args, "position", t.from); break;
            case "moveby": case "rotateby": t.to = Target(t.args, "amount", Vector3.zero); break;
            case "scale": t.from = tr.localScale; t.to = Target(t.args, "scale", t.from); break;
            case "scalefrom": t.to = tr.localScale; t.from = Target(t.args, "scale", t.to); tr.localScale = t.from; break;
            case "shake": t.from = tr.position; t.to = Target(t.args, "amount", Vector3.zero); break;
            // ValueTo takes only numbers here: a Vector3 or Color in from or to fails in
            // Convert.ToSingle, while iTween tweens those types as well.
            case "value": t.fromValue = Num(t.args, "from"); t.toValue = Num(t.args, "to"); break;
        }
    }

    internal static void UpdateAll(float dt)
    {
        foreach (Tween t in _tweens.ToArray())
        {
            if (!_tweens.Contains(t)) continue;
            if (t.target == null) { _tweens.Remove(t); continue; }
            if (!t.target.activeInHierarchy) continue;
            float step = dt;
            if (t.delay > 0f)
            {
                t.delay -= dt;
                if (t.delay > 0f) continue;
                step = -t.delay;
            }
            if (!t.started) Begin(t);
            t.elapsed += step;
            float p = t.time <= 0f ? 1f : Math.Min(t.elapsed / t.time, 1f);
            Apply(t, p);
            if (p < 1f || !_tweens.Contains(t)) continue;
            _tweens.Remove(t);
            if (t.args["oncomplete"] is string done)
            {
                GameObject to = t.args["oncompletetarget"] as GameObject ?? t.target;
                if (to != null) to.SendMessage(done, t.args["oncompleteparams"]);
            }
        }
    }

    static void Apply(Tween t, float p)
    {
        Transform tr = t.target.transform;
        float e = Ease(t.ease, p);
        switch (t.kind)
        {
            case "move": tr.position = Vector3.LerpUnclamped(t.from, t.to, e); break;
            // This moves by world units and reads no space argument. iTween's MoveBy defaults to
            // Space.Self, so on a rotated object the two can differ.
            case "moveby": tr.position += t.to * (e - t.lastEased); break;
            case "scale": case "scalefrom": tr.localScale = Vector3.LerpUnclamped(t.from, t.to, e); break;
            case "rotateby": tr.localRotation = tr.localRotation * Quaternion.Euler(t.to * (360f * (e - t.lastEased))); break;
            case "shake":
                float left = 1f - p;
                tr.position = p >= 1f ? t.from : t.from + new Vector3(t.to.x * Jitter(), t.to.y * Jitter(), t.to.z * Jitter()) * left;
                break;
        }
        t.lastEased = e;
        // Non-value tweens send the update message with no argument, because onupdateparams is not
        // read here as it is in iTween.
        if (t.args["onupdate"] is string update)
        {
            GameObject to = t.args["onupdatetarget"] as GameObject ?? t.target;
            if (t.kind == "value") to.SendMessage(update, t.fromValue + (t.toValue - t.fromValue) * e);
            else to.SendMessage(update);
        }
    }

    static float Jitter() { return (float)(_shake.NextDouble() * 2.0 - 1.0); }

    static float Ease(EaseType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case EaseType.easeInQuad: return In(t, 2);
            case EaseType.easeOutQuad: return Out(t, 2);
            case EaseType.easeInOutQuad: return InOut(t, 2);
            case EaseType.easeInCubic: return In(t, 3);
            case EaseType.easeOutCubic: return Out(t, 3);
            case EaseType.easeInOutCubic: return InOut(t, 3);
            case EaseType.easeInQuart: return In(t, 4);
            case EaseType.easeOutQuart: return Out(t, 4);
            case EaseType.easeInOutQuart: return InOut(t, 4);
            case EaseType.easeInQuint: return In(t, 5);
            case EaseType.easeOutQuint: return Out(t, 5);
            case EaseType.easeInOutQuint: return InOut(t, 5);
            case EaseType.easeInSine: return 1f - (float)Math.Cos(t * Math.PI / 2);
            case EaseType.easeOutSine: return (float)Math.Sin(t * Math.PI / 2);
            case EaseType.easeInOutSine: return (float)(1 - Math.Cos(Math.PI * t)) / 2f;
            case EaseType.easeInExpo: return t <= 0f ? 0f : (float)Math.Pow(2, 10 * (t - 1));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - (float)Math.Pow(2, -10 * t);
            case EaseType.easeInOutExpo:
                if (t <= 0f || t >= 1f) return t;
                return t < 0.5f ? (float)Math.Pow(2, 20 * t - 10) / 2f : (2f - (float)Math.Pow(2, -20 * t + 10)) / 2f;
            case EaseType.easeInCirc: return 1f - (float)Math.Sqrt(1 - t * t);
            case EaseType.easeOutCirc: return (float)Math.Sqrt(1 - (t - 1) * (t - 1));
            case EaseType.easeInOutCirc:
                return t < 0.5f ? (1f - (float)Math.Sqrt(1 - 4 * t * t)) / 2f : ((float)Math.Sqrt(1 - Math.Pow(-2 * t + 2, 2)) + 1f) / 2f;
            case EaseType.spring:
                return ((float)Math.Sin(t * Math.PI * (0.2f + 2.5f * t * t * t)) * (float)Math.Pow(1f - t, 2.2f) + t) * (1f + 1.2f * (1f - t));
            case EaseType.easeInBounce: return 1f - Bounce(1f - t);
            case EaseType.easeOutBounce: return Bounce(t);
            case EaseType.easeInOutBounce: return t < 0.5f ? (1f - Bounce(1f - 2 * t)) / 2f : (1f + Bounce(2 * t - 1)) / 2f;
            case EaseType.easeInBack: return t * t * ((s + 1) * t - s);
            case EaseType.easeOutBack: return 1f + (t - 1) * (t - 1) * ((s + 1) * (t - 1) + s);
            case EaseType.easeInOutBack:
                {
                    const float s2 = s * 1.525f;
                    return t < 0.5f ? (float)(Math.Pow(2 * t, 2) * ((s2 + 1) * 2 * t - s2)) / 2f
                        : (float)(Math.Pow(2 * t - 2, 2) * ((s2 + 1) * (t * 2 - 2) + s2) + 2) / 2f;
                }
            case EaseType.easeInElastic:
                if (t <= 0f || t >= 1f) return t;
                return -(float)(Math.Pow(2, 10 * t - 10) * Math.Sin((t * 10 - 10.75) * (2 * Math.PI) / 3));
            case EaseType.easeOutElastic:
                if (t <= 0f || t >= 1f) return t;
                return (float)(Math.Pow(2, -10 * t) * Math.Sin((t * 10 - 0.75) * (2 * Math.PI) / 3)) + 1f;
            case EaseType.easeInOutElastic:
                {
                    if (t <= 0f || t >= 1f) return t;
                    double c5 = 2 * Math.PI / 4.5;
                    return t < 0.5f ? -(float)(Math.Pow(2, 20 * t - 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f
                        : (float)(Math.Pow(2, -20 * t + 10) * Math.Sin((20 * t - 11.125) * c5)) / 2f + 1f;
                }
            default: return t;
        }
    }

    static float In(float t, int n) { return (float)Math.Pow(t, n); }
    static float Out(float t, int n) { return 1f - (float)Math.Pow(1 - t, n); }
    static float InOut(float t, int n) { return t < 0.5f ? (float)(Math.Pow(2, n - 1) * Math.Pow(t, n)) : 1f - (float)Math.Pow(-2 * t + 2, n) / 2f; }

    static float Bounce(float t)
    {
        const float n = 7.5625f, d = 2.75f;
        if (t < 1 / d) return n * t * t;
        if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
        if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
        t -= 2.625f / d;
        return n * t * t + 0.984375f;
    }
}
