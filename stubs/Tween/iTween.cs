// Replaces the iTween tweening library (pixelplacement), reduced to the members Roll calls; each tween is a component driven by Update.
using System;
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
    public enum EaseType { linear, easeInQuad, easeOutQuad, easeInCubic, easeOutCubic, easeInSine, easeInCirc, easeOutExpo, easeOutElastic }
    public enum LoopType { none, loop }

    enum Kind { MoveTo, MoveBy, Scale, Rotate, Value }

    Kind kind;
    Hashtable args;
    EaseType ease = EaseType.easeOutExpo; // iTween's default ease
    float time = 1f, delay, clock, length;
    bool loop, local, captured, dead;
    Vector3 from, to;
    Vector3[] points; // MoveTo "path": current position followed by the path points

    public static Hashtable Hash(params object[] args)
    {
        var h = new Hashtable();
        for (int i = 0; i + 1 < args.Length; i += 2) h[args[i]] = args[i + 1];
        return h;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveTo); }
    public static void MoveBy(GameObject target, Hashtable args) { Launch(target, args, Kind.MoveBy); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }
    public static void ScaleTo(GameObject target, Vector3 scale, float time) { Launch(target, Hash("scale", scale, "time", time), Kind.Scale); }
    public static void RotateAdd(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ValueTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Value); }

    public static void Stop(GameObject target)
    {
        foreach (iTween t in target.GetComponents<iTween>()) { t.dead = true; Destroy(t); }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        var a = new Hashtable(); // keys are case-insensitive in iTween ("easeType" == "easetype")
        foreach (DictionaryEntry e in args) a[e.Key.ToString().ToLowerInvariant()] = e.Value;
        iTween t = target.AddComponent<iTween>();
        t.kind = kind;
        t.args = a;
        t.time = t.F("time", 1f);
        t.delay = t.F("delay", 0f);
        t.local = a["islocal"] is bool b && b;
        t.loop = a["looptype"] is LoopType l && l == LoopType.loop;
        object ez = a["easetype"];
        if (ez is EaseType et) t.ease = et;
        else if (ez != null) t.ease = Enum.TryParse(ez.ToString(), out EaseType p) ? p : EaseType.linear;
    }

    float F(string key, float fallback) { return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback; }
    Vector3 Axes(Vector3 v) { return new Vector3(F("x", v.x), F("y", v.y), F("z", v.z)); }
    Vector3 Position { get { return local ? transform.localPosition : transform.position; } }

    void Update()
    {
        if (dead) return;
        clock += Time.deltaTime;
        if (clock < delay) return;
        if (!captured) Capture();
        float t = time > 0f ? (clock - delay) / time : 1f;
        if (t < 1f) { Apply(Ease(ease, t), false); return; }

        Apply(1f, true);
        GameObject receiver = args["oncompletetarget"] as GameObject ?? gameObject;
        if (loop) { clock = 0f; Apply(0f, false); } // restart (waits the delay again), like iTween
        else { dead = true; Destroy(this); }
        if (args["oncomplete"] is string method && receiver != null)
        {
            if (args.Contains("oncompleteparams")) receiver.SendMessage(method, args["oncompleteparams"]);
            else receiver.SendMessage(method);
        }
    }

    void Capture()
    {
        captured = true;
        // as in iTween, a newly started tween replaces a running one of the same kind on this object
        foreach (iTween other in gameObject.GetComponents<iTween>())
            if (other != this && other.captured && !other.dead && other.kind == kind && kind != Kind.Value) { other.dead = true; Destroy(other); }

        switch (kind)
        {
            case Kind.MoveTo:
                from = Position;
                if (args["path"] is Vector3[] path && path.Length > 0)
                {
                    points = new Vector3[path.Length + 1];
                    points[0] = from;
                    Array.Copy(path, 0, points, 1, path.Length);
                    to = path[path.Length - 1];
                }
                else to = Axes(from);
                break;
            case Kind.MoveBy: from = Position; to = from + Axes(Vector3.zero); break;
            case Kind.Scale: from = transform.localScale; to = args["scale"] is Vector3 s ? s : Axes(from); break;
            case Kind.Rotate:
                from = transform.localEulerAngles;
                to = from + (args["amount"] is Vector3 amount ? amount : Axes(Vector3.zero));
                break;
            default: from = new Vector3(F("from", 0f), 0f, 0f); to = new Vector3(F("to", 0f), 0f, 0f); break;
        }
        if (points == null) length = Vector3.Distance(from, to);
        else for (int i = 1; i < points.Length; i++) length += Vector3.Distance(points[i - 1], points[i]);
        if (args.Contains("speed")) { float speed = F("speed", 0f); time = speed > 0f ? length / speed : 0f; }
    }

    void Apply(float e, bool end)
    {
        Vector3 v = end ? to : points != null ? PathPoint(e) : from + (to - from) * e;
        switch (kind)
        {
            case Kind.MoveTo:
            case Kind.MoveBy:
                if (local) transform.localPosition = v; else transform.position = v;
                break;
            case Kind.Scale: transform.localScale = v; break;
            case Kind.Rotate: transform.localEulerAngles = v; break;
            default: if (args["onupdate"] is string method) gameObject.SendMessage(method, v.x); break;
        }
    }

    Vector3 PathPoint(float e)
    {
        float d = Mathf.Clamp01(e) * length;
        for (int i = 1; i < points.Length; i++)
        {
            float seg = Vector3.Distance(points[i - 1], points[i]);
            if (seg > 0f && d <= seg) return points[i - 1] + (points[i] - points[i - 1]) * (d / seg);
            d -= seg;
        }
        return points[points.Length - 1];
    }

    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: t -= 1f; return t * t * t + 1f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI * 0.5f);
            case EaseType.easeInCirc: return 1f - Mathf.Sqrt(1f - t * t);
            case EaseType.easeOutExpo: return 1f - Mathf.Pow(2f, -10f * t);
            case EaseType.easeOutElastic: return t <= 0f ? 0f : Mathf.Pow(2f, -10f * t) * Mathf.Sin((t - 0.075f) * 2f * Mathf.PI / 0.3f) + 1f;
            default: return t;
        }
    }
}
