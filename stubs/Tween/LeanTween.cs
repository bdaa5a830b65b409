// Replaces the LeanTween tweening library (Dented Pixel), reduced to the members Roll calls; all tweens run from one hidden "~LeanTween" runner.
using System;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType { linear, easeInBack, easeOutBack }

public class LTDescr
{
    internal UnityEngine.Object owner;       // tweened object; null for delayedCall
    internal Func<Action<float>> start;      // captures the start value on the first frame, returns the setter
    internal Action<float> set;
    internal Action onComplete;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal float time, passed;
    internal int legs = 1, leg;
    internal bool dead;

    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; return this; }
    public LTDescr setLoopPingPong(int loops) { legs = 2 * Math.Max(loops, 1); return this; }

    internal void Advance(float dt)
    {
        if (start != null) { set = start(); start = null; }
        passed += dt;
        while (passed >= time && leg + 1 < legs) { passed -= time; leg++; }
        bool back = leg % 2 == 1; // ping-pong return leg
        if (passed < time)
        {
            float r = passed / time;
            set?.Invoke(Ease(back ? 1f - r : r));
            return;
        }
        dead = true;
        set?.Invoke(back ? 0f : 1f);
        onComplete?.Invoke();
    }

    float Ease(float t)
    {
        const float s = 1.70158f;
        switch (ease)
        {
            case LeanTweenType.easeInBack: return t * t * ((s + 1f) * t - s);
            case LeanTweenType.easeOutBack: t -= 1f; return t * t * ((s + 1f) * t + s) + 1f;
            default: return t;
        }
    }
}

public static class LeanTween
{
    sealed class Runner : MonoBehaviour
    {
        void Update() { Step(Time.deltaTime); }
    }

    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static Runner runner;

    public static LTDescr delayedCall(float delayTime, Action callback)
    {
        return Add(null, delayTime, null).setOnComplete(callback);
    }

    public static LTDescr rotateZ(GameObject gameObject, float to, float time)
    {
        Transform tr = gameObject.transform;
        return Add(gameObject, time, () =>
        {
            float from = tr.localEulerAngles.z;
            float delta = ((to - from) % 360f + 540f) % 360f - 180f; // shortest way round, like LeanTween
            return t => { Vector3 e = tr.localEulerAngles; e.z = from + delta * t; tr.localEulerAngles = e; };
        });
    }

    public static LTDescr scale(RectTransform rectTrans, Vector3 to, float time)
    {
        return Add(rectTrans, time, () =>
        {
            Vector3 from = rectTrans.localScale;
            return t => rectTrans.localScale = from + (to - from) * t;
        });
    }

    public static LTDescr alpha(RectTransform rectTrans, float to, float time) { return Fade(rectTrans, rectTrans.GetComponent<Image>(), to, time); }

    public static LTDescr alphaText(RectTransform rectTrans, float to, float time) { return Fade(rectTrans, rectTrans.GetComponent<Text>(), to, time); }

    public static void cancelAll()
    {
        foreach (LTDescr d in tweens) d.dead = true;
        tweens.Clear();
    }

    static LTDescr Fade(RectTransform rectTrans, Graphic graphic, float to, float time)
    {
        return Add(rectTrans, time, () =>
        {
            if (graphic == null) return null;
            float from = graphic.color.a;
            return t => { Color c = graphic.color; c.a = from + (to - from) * t; graphic.color = c; };
        });
    }

    static LTDescr Add(UnityEngine.Object owner, float time, Func<Action<float>> start)
    {
        if (runner == null)
        {
            var go = new GameObject("~LeanTween");
            UnityEngine.Object.DontDestroyOnLoad(go);
            runner = go.AddComponent<Runner>();
        }
        var d = new LTDescr { owner = owner, time = time, start = start };
        tweens.Add(d);
        return d;
    }

    static void Step(float dt)
    {
        foreach (LTDescr d in tweens.ToArray()) // callbacks may add tweens or cancel all
        {
            if (d.dead) continue;
            if (d.owner is object && d.owner == null) d.dead = true; // its object was destroyed
            else d.Advance(dt);
        }
        tweens.RemoveAll(d => d.dead);
    }
}
