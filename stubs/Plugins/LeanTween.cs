// Small replacement of the outside LeanTween tweening plugin, written for this project: only the calls src/ makes.
using System;
using System.Collections.Generic;
using UnityEngine;
using Object = UnityEngine.Object;

/// <summary>
/// This enum holds only the ease types src/ uses; the real plugin's LeanTweenType has many more,
/// such as easeOutQuad.
/// </summary>
public enum LeanTweenType { linear, easeInSine, easeInOutSine, easeInCirc, easeOutCirc, easeOutBounce, easeInOutBack }

/// <summary>One tween: waits its delay, then reads the start value and drives the property to the end value.</summary>
public class LTDescr
{
    internal GameObject target;
    internal float time, delay, elapsed;
    internal bool paused, done, unscaled;
    internal LeanTweenType ease;
    internal AnimationCurve curve;
    internal Action onComplete;
    internal Func<Action<float>> begin;   // reads the start value, returns the setter of an eased fraction
    internal Action<float> apply;

    /// <summary>
    /// Only these setters exist here; the real LTDescr also has loop and repeat options, such as
    /// setLoopPingPong and setRepeat, which this stub lacks.
    /// </summary>
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEase(LeanTweenType ease) { this.ease = ease; curve = null; return this; }
    public LTDescr setEase(AnimationCurve curve) { this.curve = curve; return this; }
    public LTDescr setIgnoreTimeScale(bool ignore) { unscaled = ignore; return this; }
    public LTDescr setOnComplete(Action onComplete) { this.onComplete = onComplete; return this; }

    internal float Eased(float r)
    {
        if (curve != null) return curve.Evaluate(r);
        if (r >= 1f) return 1f;
        const float pi = Mathf.PI;
        switch (ease)
        {
            case LeanTweenType.easeInSine: return 1f - Mathf.Cos(r * pi / 2f);
            case LeanTweenType.easeInOutSine: return (1f - Mathf.Cos(r * pi)) / 2f;
            case LeanTweenType.easeInCirc: return 1f - Mathf.Sqrt(1f - r * r);
            case LeanTweenType.easeOutCirc: return Mathf.Sqrt(1f - (r - 1f) * (r - 1f));
            case LeanTweenType.easeOutBounce:
                // Four parabolic arcs, each touching 1, of shrinking height.
                const float k = 7.5625f, w = 2.75f;
                if (r < 1f / w) return k * r * r;
                if (r < 2f / w) { r -= 1.5f / w; return k * r * r + 0.75f; }
                if (r < 2.5f / w) { r -= 2.25f / w; return k * r * r + 0.9375f; }
                r -= 2.625f / w; return k * r * r + 0.984375f;
            case LeanTweenType.easeInOutBack:
                // A cubic that overshoots by about 10% at both ends.
                const float s = 1.70158f * 1.525f;
                float u = 2f * r;
                if (u < 1f) return u * u * ((s + 1f) * u - s) / 2f;
                u -= 2f;
                return (u * u * ((s + 1f) * u + s) + 2f) / 2f;
            default: return r;
        }
    }
}

/// <summary>Hidden behaviour that the frame loop updates; it advances every tween.</summary>
class LeanTweenDriver : MonoBehaviour
{
    void Update() => LeanTween.Step();
}

public static class LeanTween
{
    static readonly List<LTDescr> tweens = new List<LTDescr>();
    static LeanTweenDriver driver;

    static LeanTween() { Host.Resetting += () => { tweens.Clear(); driver = null; }; }

    static LTDescr Add(GameObject go, float time, Func<Action<float>> begin)
    {
        if (!driver)
        {
            tweens.Clear();
            var host = new GameObject("~LeanTween");
            Object.DontDestroyOnLoad(host);
            driver = host.AddComponent<LeanTweenDriver>();
        }
        var d = new LTDescr { target = go, time = time, begin = begin };
        tweens.Add(d);
        return d;
    }

    internal static void Step()
    {
        foreach (LTDescr d in tweens.ToArray())
        {
            if (d.done) continue;
            if (!d.target) { Drop(d); continue; }
            if (d.paused) continue;
            d.elapsed += d.unscaled ? Time.unscaledDeltaTime : Time.deltaTime;
            if (d.elapsed < d.delay) continue;
            try
            {
                if (d.apply == null) d.apply = d.begin();
                float r = d.time > 0f ? (d.elapsed - d.delay) / d.time : 1f;
                if (r >= 0.9999f) r = 1f;   // float sums of frame times fall a hair short
                d.apply(d.Eased(r));
                if (r < 1f) continue;
                Drop(d);
                d.onComplete?.Invoke();
            }
            catch (Exception e) { Drop(d); Debug.LogException(e); }
        }
    }

    static void Drop(LTDescr d) { d.done = true; tweens.Remove(d); }

    static IEnumerable<LTDescr> On(GameObject go)
    {
        foreach (LTDescr d in tweens.ToArray()) if (ReferenceEquals(d.target, go) && !d.done) yield return d;
    }

    public static void cancel(GameObject go) { foreach (LTDescr d in On(go)) Drop(d); }
    public static void cancelAll() { foreach (LTDescr d in tweens) d.done = true; tweens.Clear(); }
    public static void pause(GameObject go) { foreach (LTDescr d in On(go)) d.paused = true; }
    public static bool isTweening(GameObject go)
    {
        if (!go) return false;
        foreach (LTDescr d in On(go)) return true;
        return false;
    }

    // Interpolation that lands exactly on the end value when the eased fraction is 1.
    static float L(float a, float b, float e) => e == 1f ? b : a + (b - a) * e;
    static Vector3 L(Vector3 a, Vector3 b, float e) => new Vector3(L(a.x, b.x, e), L(a.y, b.y, e), L(a.z, b.z, e));
    // The end angle nearest the start one, so a turn takes the short way.
    static float Near(float from, float to) => to + 360f * Mathf.Round((from - to) / 360f);

    public static LTDescr value(GameObject go, Action<float> onUpdate, float from, float to, float time) =>
        Add(go, time, () => e => onUpdate(L(from, to, e)));

    public static LTDescr move(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; Vector3 a = t.position;
        return e => t.position = L(a, to, e);
    });
    /// <summary>Follows the target transform: its position is read each frame.</summary>
    public static LTDescr move(GameObject go, Transform to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; Vector3 a = t.position;
        return e => t.position = L(a, to.position, e);
    });
    public static LTDescr move(RectTransform rt, Vector3 to, float time) => Add(rt.gameObject, time, () =>
    {
        Vector3 a = rt.anchoredPosition;
        return e => rt.anchoredPosition = L(a, to, e);
    });
    static LTDescr Axis(GameObject go, int axis, bool local, float to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; float a = (local ? t.localPosition : t.position)[axis];
        return e =>
        {
            Vector3 p = local ? t.localPosition : t.position;
            p[axis] = L(a, to, e);
            if (local) t.localPosition = p; else t.position = p;
        };
    });
    public static LTDescr moveX(GameObject go, float to, float time) => Axis(go, 0, false, to, time);
    public static LTDescr moveY(GameObject go, float to, float time) => Axis(go, 1, false, to, time);
    public static LTDescr moveZ(GameObject go, float to, float time) => Axis(go, 2, false, to, time);
    public static LTDescr moveLocalX(GameObject go, float to, float time) => Axis(go, 0, true, to, time);
    public static LTDescr moveLocalY(GameObject go, float to, float time) => Axis(go, 1, true, to, time);

    public static LTDescr scale(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; Vector3 a = t.localScale;
        return e => t.localScale = L(a, to, e);
    });
    public static LTDescr scale(RectTransform rt, Vector3 to, float time) => scale(rt.gameObject, to, time);
    public static LTDescr scaleY(GameObject go, float to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; float a = t.localScale.y;
        return e => { Vector3 s = t.localScale; s.y = L(a, to, e); t.localScale = s; };
    });

    public static LTDescr rotateX(GameObject go, float to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; Vector3 a = t.eulerAngles; float b = Near(a.x, to);
        return e => t.eulerAngles = new Vector3(L(a.x, b, e), a.y, a.z);
    });
    public static LTDescr rotateLocal(GameObject go, Vector3 to, float time) => Add(go, time, () =>
    {
        Transform t = go.transform; Vector3 a = t.localEulerAngles;
        Vector3 b = new Vector3(Near(a.x, to.x), Near(a.y, to.y), Near(a.z, to.z));
        return e => t.localEulerAngles = L(a, b, e);
    });
    /// <summary>Turns the rect by <paramref name="by"/> degrees about z.</summary>
    public static LTDescr rotate(RectTransform rt, float by, float time) => Add(rt.gameObject, time, () =>
    {
        Quaternion a = rt.rotation;
        return e => rt.rotation = Quaternion.AngleAxis(L(0f, by, e), Vector3.forward) * a;
    });

    static Action<float> Alpha(Func<Color> get, Action<Color> set, float to)
    {
        float a = get().a;
        return e => { Color c = get(); c.a = L(a, to, e); set(c); };
    }
    /// <summary>The alpha of the object's SpriteRenderer colour.</summary>
    public static LTDescr alpha(GameObject go, float to, float time) => Add(go, time, () =>
    {
        SpriteRenderer sr = go.GetComponent<SpriteRenderer>();
        return sr ? Alpha(() => sr.color, c => sr.color = c, to) : e => { };
    });
    /// <summary>The alpha of the rect's UI Graphic colour.</summary>
    public static LTDescr alpha(RectTransform rt, float to, float time) => Add(rt.gameObject, time, () =>
    {
        UnityEngine.UI.Graphic g = rt.GetComponent<UnityEngine.UI.Graphic>();
        return g ? Alpha(() => g.color, c => g.color = c, to) : e => { };
    });
    public static LTDescr alphaCanvas(CanvasGroup cg, float to, float time) => Add(cg.gameObject, time, () =>
    {
        float a = cg.alpha;
        return e => cg.alpha = L(a, to, e);
    });
}
