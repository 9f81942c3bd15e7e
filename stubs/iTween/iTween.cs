// Stand-in for iTween: MoveTo, RotateTo and ScaleTo add a tween component to the object that moves
// its position (straight or along a path), euler rotation or scale over the engine's time, eased, and
// at the end sends "oncomplete" (with "oncompleteparams") to "oncompletetarget" (default: the object).
using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// Tweens one transform value per component: MoveTo, RotateTo and ScaleTo copy the arguments into a
/// new component. Its first Update reads them, and later Updates ease the time fraction along the
/// points until the component sends the completion message and destroys itself.
/// </summary>
public class iTween : MonoBehaviour
{
    public enum EaseType
    {
        easeInQuad, easeOutQuad, easeInOutQuad,
        easeInCubic, easeOutCubic, easeInOutCubic,
        easeInQuart, easeOutQuart, easeInOutQuart,
        easeInQuint, easeOutQuint, easeInOutQuint,
        easeInSine, easeOutSine, easeInOutSine,
        easeInExpo, easeOutExpo, easeInOutExpo,
        easeInCirc, easeOutCirc, easeInOutCirc,
        linear, spring,
        easeInBounce, easeOutBounce, easeInOutBounce,
        easeInBack, easeOutBack, easeInOutBack,
        easeInElastic, easeOutElastic, easeInOutElastic,
        punch
    }

    enum Kind { Move, Rotate, Scale }

    const float DefaultTime = 1f;

    Kind kind;
    Hashtable args;
    EaseType easeType = EaseType.easeOutExpo;
    bool isLocal;
    float duration;
    float delay;
    float elapsed;
    Vector3[] points;
    bool started;

    /// <summary>Key/value pairs (keys compared without case) into a Hashtable.</summary>
    public static Hashtable Hash(params object[] args)
    {
        var table = new Hashtable(args.Length / 2, StringComparer.OrdinalIgnoreCase);
        if (args.Length % 2 != 0)
        {
            Debug.LogError("Tween Error: Hash requires an even number of arguments!");
            return null;
        }
        for (int i = 0; i < args.Length - 1; i += 2) table[(string)args[i]] = args[i + 1];
        return table;
    }

    public static void MoveTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Move); }
    public static void RotateTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Rotate); }
    public static void ScaleTo(GameObject target, Hashtable args) { Launch(target, args, Kind.Scale); }

    /// <summary>Stops every tween running on the object, without calling their end handlers.</summary>
    public static void Stop(GameObject target)
    {
        if (target == null) return;
        foreach (var t in target.GetComponents<iTween>())
        {
            t.enabled = false;
            Destroy(t);
        }
    }

    static void Launch(GameObject target, Hashtable args, Kind kind)
    {
        if (target == null || args == null) return;
        var table = new Hashtable(StringComparer.OrdinalIgnoreCase);
        foreach (DictionaryEntry e in args) table[e.Key] = e.Value;
        var tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = table;
    }

    float Float(string key, float fallback)
    {
        return args.Contains(key) ? Convert.ToSingle(args[key]) : fallback;
    }

    Vector3 Current()
    {
        switch (kind)
        {
            case Kind.Move: return isLocal ? transform.localPosition : transform.position;
            case Kind.Rotate: return isLocal ? transform.localEulerAngles : transform.eulerAngles;
            default: return transform.localScale;
        }
    }

    void Apply(Vector3 v)
    {
        switch (kind)
        {
            case Kind.Move: if (isLocal) transform.localPosition = v; else transform.position = v; break;
            // This stub lerps euler angles one component at a time, so a turn from 350 to 10
            // degrees passes back through 180; iTween takes the shortest way round.
            case Kind.Rotate: if (isLocal) transform.localEulerAngles = v; else transform.eulerAngles = v; break;
            default: transform.localScale = v; break;
        }
    }

    /// <summary>Reads the arguments when the tween begins: its start, its end (a whole vector or
    /// single axes), or its path; its time (or speed), delay and ease.</summary>
    void Begin()
    {
        started = true;
        isLocal = args.Contains("islocal") && Convert.ToBoolean(args["islocal"]);
        if (args.Contains("easetype"))
        {
            object e = args["easetype"];
            if (e is EaseType) easeType = (EaseType)e;
            else easeType = (EaseType)Enum.Parse(typeof(EaseType), e.ToString(), true);
        }
        Vector3 from = Current();
        if (kind == Kind.Move && args.Contains("path"))
        {
            object p = args["path"];
            Vector3[] path = p as Vector3[];
            if (path == null && p is Transform[])
            {
                var ts = (Transform[])p;
                path = new Vector3[ts.Length];
                for (int i = 0; i < ts.Length; ++i) path[i] = isLocal ? ts[i].localPosition : ts[i].position;
            }
            points = new Vector3[path.Length + 1];
            points[0] = from;
            Array.Copy(path, 0, points, 1, path.Length);
        }
        else
        {
            string key = kind == Kind.Move ? "position" : kind == Kind.Rotate ? "rotation" : "scale";
            Vector3 to = from;
            if (args.Contains(key))
            {
                object v = args[key];
                if (v is Transform)
                {
                    var t = (Transform)v;
                    to = kind == Kind.Move ? (isLocal ? t.localPosition : t.position) : kind == Kind.Rotate ? t.eulerAngles : t.localScale;
                }
                else to = (Vector3)v;
            }
            to.x = Float("x", to.x);
            to.y = Float("y", to.y);
            to.z = Float("z", to.z);
            points = new Vector3[] { from, to };
        }
        duration = Float("time", DefaultTime);
        if (args.Contains("speed"))
        {
            float length = 0f;
            for (int i = 1; i < points.Length; ++i) length += Vector3.Distance(points[i - 1], points[i]);
            float speed = Float("speed", 1f);
            duration = speed > 0f ? length / speed : 0f;
        }
        delay = Float("delay", 0f);
    }

    void Update()
    {
        if (!started) Begin();
        elapsed += Time.deltaTime;
        if (elapsed < delay) return;
        float t = duration > 0f ? Mathf.Clamp01((elapsed - delay) / duration) : 1f;
        Apply(PointAt(Ease(easeType, t)));
        if (t >= 1f) Complete();
    }

    /// <summary>The point at the fraction of the path's length (straight segments).</summary>
    Vector3 PointAt(float t)
    {
        // This stub runs paths along straight segments between the points, whereas iTween curves
        // through them on a Catmull-Rom spline.
        if (points.Length == 2 || t <= 0f || t >= 1f) return t >= 1f ? points[points.Length - 1] : Vector3.Lerp(points[0], points[points.Length - 1], t);
        float total = 0f;
        for (int i = 1; i < points.Length; ++i) total += Vector3.Distance(points[i - 1], points[i]);
        float d = t * total;
        for (int i = 1; i < points.Length; ++i)
        {
            float seg = Vector3.Distance(points[i - 1], points[i]);
            if (d <= seg && seg > 0f) return Vector3.Lerp(points[i - 1], points[i], d / seg);
            d -= seg;
        }
        return points[points.Length - 1];
    }

    void Complete()
    {
        enabled = false;
        Destroy(this);
        if (!args.Contains("oncomplete")) return;
        GameObject target = args.Contains("oncompletetarget") ? args["oncompletetarget"] as GameObject : gameObject;
        if (target == null) target = gameObject;
        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method)) return;
        // This stub sends only oncomplete; iTween also sends the onstart and onupdate messages.
        if (args.Contains("oncompleteparams")) target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
        else target.SendMessage(method, SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>The eased fraction for the tween's fraction of time.</summary>
    static float Ease(EaseType type, float t)
    {
        switch (type)
        {
            case EaseType.linear: return t;
            case EaseType.easeInQuad: return t * t;
            case EaseType.easeOutQuad: return t * (2f - t);
            case EaseType.easeInOutQuad: return t < 0.5f ? 2f * t * t : -1f + (4f - 2f * t) * t;
            case EaseType.easeInCubic: return t * t * t;
            case EaseType.easeOutCubic: { float u = t - 1f; return u * u * u + 1f; }
            case EaseType.easeInOutCubic: return t < 0.5f ? 4f * t * t * t : (t - 1f) * (2f * t - 2f) * (2f * t - 2f) + 1f;
            case EaseType.easeInSine: return 1f - Mathf.Cos(t * Mathf.PI / 2f);
            case EaseType.easeOutSine: return Mathf.Sin(t * Mathf.PI / 2f);
            case EaseType.easeInOutSine: return -0.5f * (Mathf.Cos(Mathf.PI * t) - 1f);
            case EaseType.easeInExpo: return t <= 0f ? 0f : Mathf.Pow(2f, 10f * (t - 1f));
            case EaseType.easeOutExpo: return t >= 1f ? 1f : 1f - Mathf.Pow(2f, -10f * t);
            // In this stub quart, quint, circ, spring, bounce, back, elastic and punch all fall
            // back to smoothstep, whereas iTween has its own curve for each.
            default: return t * t * (3f - 2f * t);
        }
    }
}
