// LeanTween replacement (not the tweening library itself): the calls the scripts make, written
// from those callers. Tweens advance every frame with game time, take their start value when
// their delay ends, end exactly on the target value and are dropped with their object.
using System;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public enum LeanTweenType
{
    linear, easeOutQuad, easeInBack, easeOutBack, easeInOutBack, easeOutQuint, easeOutBounce, easeOutExpo
}

public class LTDescr
{
    internal GameObject owner;
    internal float time;
    internal float delay;
    internal float elapsed;
    internal bool begun;
    internal LeanTweenType ease = LeanTweenType.linear;
    internal Func<Vector3> getter;
    internal Action<Vector3> setter;
    internal Vector3 from;
    internal Vector3 to;
    internal Action onEnd;

    public LTDescr setEase(LeanTweenType easeType) { ease = easeType; return this; }
    public LTDescr setDelay(float delay) { this.delay = delay; return this; }
    public LTDescr setEaseOutBack() { return setEase(LeanTweenType.easeOutBack); }
    public LTDescr setEaseInBack() { return setEase(LeanTweenType.easeInBack); }

    internal static float Ease(LeanTweenType type, float t)
    {
        const float s = 1.70158f;
        switch (type)
        {
            case LeanTweenType.easeOutQuad: return 1 - (1 - t) * (1 - t);
            case LeanTweenType.easeInBack: return t * t * ((s + 1) * t - s);
            case LeanTweenType.easeOutBack: { float u = t - 1; return u * u * ((s + 1) * u + s) + 1; }
            case LeanTweenType.easeInOutBack:
                {
                    float s2 = s * 1.525f;
                    return t < 0.5f
                        ? (float)(Math.Pow(2 * t, 2) * ((s2 + 1) * 2 * t - s2)) / 2
                        : (float)(Math.Pow(2 * t - 2, 2) * ((s2 + 1) * (t * 2 - 2) + s2) + 2) / 2;
                }
            case LeanTweenType.easeOutQuint: return 1 - (float)Math.Pow(1 - t, 5);
            case LeanTweenType.easeOutExpo: return t >= 1 ? 1 : 1 - (float)Math.Pow(2, -10 * t);
            case LeanTweenType.easeOutBounce:
                {
                    const float n = 7.5625f, d = 2.75f;
                    if (t < 1 / d) return n * t * t;
                    if (t < 2 / d) { t -= 1.5f / d; return n * t * t + 0.75f; }
                    if (t < 2.5 / d) { t -= 2.25f / d; return n * t * t + 0.9375f; }
                    t -= 2.625f / d;
                    return n * t * t + 0.984375f;
                }
            default: return t;
        }
    }
}

public static class LeanTween
{
    internal static readonly List<LTDescr> tweens = new List<LTDescr>();

    /// <summary>
    /// Does nothing here, so no limit applies and the tween list grows as needed; in LeanTween this
    /// call sets how many tweens can run at once.
    /// </summary>
    public static void init(int maxSimultaneousTweens) { }

    private static LTDescr Add(GameObject owner, float time, Func<Vector3> getter, Action<Vector3> setter, Vector3 to)
    {
        var tween = new LTDescr { owner = owner, time = time, getter = getter, setter = setter, to = to };
        tweens.Add(tween);
        return tween;
    }

    private static LTDescr AlphaTween(GameObject go, Func<Color> get, Action<Color> set, float to, float time)
    {
        return Axis(go, () => get().a, v => { Color c = get(); c.a = v; set(c); }, to, time);
    }

    /// <summary>The object's SpriteRenderer colour, or else its UI colour.</summary>
    public static LTDescr alpha(GameObject go, float to, float time)
    {
        SpriteRenderer renderer = go.GetComponent<SpriteRenderer>();
        if (renderer != null) return AlphaTween(go, () => renderer.color, c => renderer.color = c, to, time);
        Graphic graphic = go.GetComponent<Graphic>();
        return AlphaTween(go, () => graphic != null ? graphic.color : Color.white, c => { if (graphic != null) graphic.color = c; }, to, time);
    }

    public static LTDescr alpha(RectTransform rect, float to, float time) { return alpha(rect.gameObject, to, time); }

    // A tween of one number, read when the delay ends and written every frame.
    private static LTDescr Axis(GameObject go, Func<float> get, Action<float> set, float to, float time)
    {
        return Add(go, time, () => new Vector3(get(), 0, 0), v => set(v.x), new Vector3(to, 0, 0));
    }

    public static LTDescr alphaCanvas(CanvasGroup group, float to, float time)
    {
        return Axis(group.gameObject, () => group.alpha, v => group.alpha = v, to, time);
    }

    public static LTDescr color(RectTransform rect, Color to, float time)
    {
        Graphic graphic = rect.GetComponent<Graphic>();
        Color from = default(Color);
        return Axis(rect.gameObject, () => { from = graphic.color; return 0; }, v => graphic.color = Color.Lerp(from, to, v), 1, time);
    }

    public static LTDescr scale(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.localScale, v => go.transform.localScale = v, to);
    }

    public static LTDescr scale(RectTransform rect, Vector3 to, float time) { return scale(rect.gameObject, to, time); }

    public static LTDescr scaleX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, () => t.localScale.x, v => t.localScale = new Vector3(v, t.localScale.y, t.localScale.z), to, time);
    }

    public static LTDescr scaleY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, () => t.localScale.y, v => t.localScale = new Vector3(t.localScale.x, v, t.localScale.z), to, time);
    }

    public static LTDescr move(GameObject go, Vector3 to, float time)
    {
        return Add(go, time, () => go.transform.position, v => go.transform.position = v, to);
    }

    public static LTDescr move(RectTransform rect, Vector3 to, float time)
    {
        return Add(rect.gameObject, time, () => rect.anchoredPosition, v => rect.anchoredPosition = v, to);
    }

    public static LTDescr moveX(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, () => t.position.x, v => t.position = new Vector3(v, t.position.y, t.position.z), to, time);
    }

    public static LTDescr moveY(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, () => t.position.y, v => t.position = new Vector3(t.position.x, v, t.position.z), to, time);
    }

    public static LTDescr moveX(RectTransform rect, float to, float time)
    {
        return Axis(rect.gameObject, () => rect.anchoredPosition.x, v => rect.anchoredPosition = new Vector2(v, rect.anchoredPosition.y), to, time);
    }

    public static LTDescr moveY(RectTransform rect, float to, float time)
    {
        return Axis(rect.gameObject, () => rect.anchoredPosition.y, v => rect.anchoredPosition = new Vector2(rect.anchoredPosition.x, v), to, time);
    }

    public static LTDescr rotateZ(GameObject go, float to, float time)
    {
        Transform t = go.transform;
        return Axis(go, () => t.eulerAngles.z, v => t.eulerAngles = new Vector3(t.eulerAngles.x, t.eulerAngles.y, v), to, time);
    }

    public static LTDescr value(GameObject go, Action<float> callback, float from, float to, float time)
    {
        return Axis(go, () => from, callback, to, time);
    }

    public static LTDescr delayedCall(GameObject go, float delayTime, Action callback)
    {
        LTDescr tween = Add(go, 0, () => Vector3.zero, v => { }, Vector3.zero);
        tween.delay = delayTime;
        tween.onEnd = callback;
        return tween;
    }

    public static void cancel(GameObject go) { tweens.RemoveAll(t => t.owner == go); }

    public static void cancel(RectTransform rect) { cancel(rect.gameObject); }

    public static bool isTweening(RectTransform rect) { return tweens.Any(t => t.owner == rect.gameObject); }

    /// <summary>Advances every tween by one frame; called by the frame loop.</summary>
    internal static void Update()
    {
        foreach (LTDescr tween in tweens.ToList())
        {
            if (!tweens.Contains(tween)) continue;
            if (tween.owner == null)
            {
                tweens.Remove(tween);
                continue;
            }
            if (tween.delay > 0)
            {
                tween.delay -= Time.deltaTime;
                if (tween.delay > 1e-5f) continue;
                tween.delay = 0;
            }
            if (!tween.begun)
            {
                tween.begun = true;
                tween.from = tween.getter();
            }
            tween.elapsed += Time.deltaTime;
            bool done = tween.elapsed >= tween.time - 1e-5f;
            float eased = done ? 1 : LTDescr.Ease(tween.ease, tween.elapsed / tween.time);
            tween.setter(done ? tween.to : tween.from + (tween.to - tween.from) * eased);
            if (done)
            {
                tweens.Remove(tween);
                tween.onEnd?.Invoke();
            }
        }
    }
}
