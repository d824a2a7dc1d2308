// Stand-in for iTween (global namespace): tweens as components that run in Update; every ease type runs linearly.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

// The static calls add an iTween component to the target. After "delay" seconds it takes the start
// values and moves, scales, rotates or colours the target over "time" seconds (Time.deltaTime); then
// it removes itself and sends "oncomplete" by name, with "oncompleteparams", to "oncompletetarget"
// (or the target). LoopType.loop restarts and pingPong reverses, for ever, without oncomplete.
// A new tween replaces a running one of the same kind on the same object. Keys are case-insensitive.
public class iTween : MonoBehaviour
{
    /// <summary>
    /// Only three ease names exist here; iTween itself defines many more, such as easeInQuad,
    /// easeOutBounce and spring.
    /// </summary>
    public enum EaseType
    {
        easeInCubic,
        easeOutExpo,
        linear
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    private enum Kind
    {
        MoveTo,
        MoveBy,
        ScaleTo,
        RotateTo,
        ColorTo
    }

    private static readonly List<iTween> running = new List<iTween>();

    private Kind kind;
    private Hashtable args;
    private float time = 1f;
    private float delay;
    private LoopType loopType;
    private bool isLocal;
    private bool begun;
    private bool reversed;
    private float elapsed;
    private Vector3[] points;
    private Quaternion fromRotation;
    private Quaternion toRotation;
    private Renderer[] renderers;
    private Color[] fromColors;
    private Color toColor;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable table = new Hashtable(args.Length / 2);
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            table[args[i]] = args[i + 1];
        }
        return table;
    }

    public static void MoveTo(GameObject target, Vector3 position, float time)
    {
        MoveTo(target, Hash("position", position, "time", time));
    }

    public static void MoveTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveTo, args);
    }

    public static void MoveBy(GameObject target, Hashtable args)
    {
        Launch(target, Kind.MoveBy, args);
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("scale", scale, "time", time));
    }

    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.ScaleTo, args);
    }

    public static void RotateTo(GameObject target, Vector3 rotation, float time)
    {
        Launch(target, Kind.RotateTo, Hash("rotation", rotation, "time", time));
    }

    public static void ColorTo(GameObject target, Color color, float time)
    {
        ColorTo(target, Hash("color", color, "time", time));
    }

    public static void ColorTo(GameObject target, Hashtable args)
    {
        Launch(target, Kind.ColorTo, args);
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in running.ToArray())
        {
            if (tween.gameObject == target)
            {
                tween.Finish();
            }
        }
    }

    private static void Launch(GameObject target, Kind kind, Hashtable args)
    {
        Hashtable clean = new Hashtable();
        foreach (DictionaryEntry entry in args)
        {
            clean[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        bool moving = kind == Kind.MoveTo || kind == Kind.MoveBy;
        foreach (iTween other in running.ToArray())
        {
            if (other == null)
            {
                running.Remove(other);
            }
            else if (other.gameObject == target && (other.kind == kind || moving && (other.kind == Kind.MoveTo || other.kind == Kind.MoveBy)))
            {
                other.Finish();
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.args = clean;
        tween.time = FloatArg(clean, "time", 1f);
        tween.delay = FloatArg(clean, "delay", 0f);
        tween.isLocal = clean["islocal"] is bool && (bool)clean["islocal"];
        if (clean["looptype"] is LoopType)
        {
            tween.loopType = (LoopType)clean["looptype"];
        }
        running.Add(tween);
    }

    private static float FloatArg(Hashtable args, string key, float fallback)
    {
        object value = args[key];
        return value == null ? fallback : Convert.ToSingle(value);
    }

    private void Update()
    {
        if (!begun)
        {
            delay -= Time.deltaTime;
            if (delay > 0f)
            {
                return;
            }
            Begin();
            begun = true;
        }
        elapsed += Time.deltaTime;
        float t = time > 0f ? Mathf.Clamp01(elapsed / time) : 1f;
        Apply(reversed ? 1f - t : t);
        if (t < 1f)
        {
            return;
        }
        if (loopType == LoopType.none)
        {
            Finish();
            Complete();
            return;
        }
        elapsed = 0f;
        if (loopType == LoopType.pingPong)
        {
            reversed = !reversed;
        }
    }

    // Takes the start values when the delay is over, as iTween does.
    private void Begin()
    {
        switch (kind)
        {
            case Kind.MoveTo:
                // Only a Transform[] path is read; iTween also takes a Vector3[] path and follows
                // a curved spline through its points, where this stub moves along straight legs.
                if (args["path"] is Transform[])
                {
                    Transform[] path = (Transform[])args["path"];
                    points = new Vector3[path.Length + 1];
                    points[0] = GetPosition();
                    for (int i = 0; i < path.Length; i++)
                    {
                        points[i + 1] = isLocal ? path[i].localPosition : path[i].position;
                    }
                }
                else
                {
                    points = new Vector3[] { GetPosition(), VectorArg("position", GetPosition()) };
                }
                break;
            case Kind.MoveBy:
                Vector3 start = GetPosition();
                Vector3 amount = VectorArg("amount", Vector3.zero);
                amount = new Vector3(FloatArg(args, "x", amount.x), FloatArg(args, "y", amount.y), FloatArg(args, "z", amount.z));
                points = new Vector3[] { start, start + amount };
                break;
            case Kind.ScaleTo:
                points = new Vector3[] { transform.localScale, VectorArg("scale", transform.localScale) };
                break;
            case Kind.RotateTo:
                fromRotation = isLocal ? transform.localRotation : transform.rotation;
                toRotation = Quaternion.Euler(VectorArg("rotation", fromRotation.eulerAngles));
                break;
            case Kind.ColorTo:
                bool children = !(args["includechildren"] is bool) || (bool)args["includechildren"];
                renderers = children ? GetComponentsInChildren<Renderer>(true) : GetComponents<Renderer>();
                fromColors = new Color[renderers.Length];
                for (int i = 0; i < renderers.Length; i++)
                {
                    fromColors[i] = renderers[i].material.color;
                }
                // Only Renderer materials change, and separate "r", "g", "b", "a" keys are
                // ignored; iTween's ColorTo also reads those keys and colours GUITexture, GUIText
                // and Light components.
                toColor = args["color"] is Color ? (Color)args["color"] : Color.white;
                break;
        }
    }

    private void Apply(float t)
    {
        switch (kind)
        {
            case Kind.MoveTo:
            case Kind.MoveBy:
                SetPosition(PointOnPath(t));
                break;
            case Kind.ScaleTo:
                transform.localScale = Vector3.Lerp(points[0], points[1], t);
                break;
            case Kind.RotateTo:
                Quaternion rotation = Quaternion.Slerp(fromRotation, toRotation, t);
                if (isLocal)
                {
                    transform.localRotation = rotation;
                }
                else
                {
                    transform.rotation = rotation;
                }
                break;
            case Kind.ColorTo:
                for (int i = 0; i < renderers.Length; i++)
                {
                    renderers[i].material.color = Color.Lerp(fromColors[i], toColor, t);
                }
                break;
        }
    }

    // Equal time for each leg of the path.
    private Vector3 PointOnPath(float t)
    {
        int legs = points.Length - 1;
        if (legs <= 0)
        {
            return points[0];
        }
        float f = t * legs;
        int leg = Mathf.Min((int)f, legs - 1);
        return Vector3.Lerp(points[leg], points[leg + 1], f - leg);
    }

    /// <summary>
    /// Only a Vector3 value counts; iTween also accepts a Transform for "position", "scale" or
    /// "rotation" and separate "x", "y", "z" keys for MoveTo, ScaleTo and RotateTo, which this stub
    /// reads for MoveBy alone.
    /// </summary>
    private Vector3 VectorArg(string key, Vector3 fallback)
    {
        return args[key] is Vector3 ? (Vector3)args[key] : fallback;
    }

    private Vector3 GetPosition()
    {
        return isLocal ? transform.localPosition : transform.position;
    }

    private void SetPosition(Vector3 position)
    {
        if (isLocal)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }

    private void Finish()
    {
        running.Remove(this);
        enabled = false;
        Destroy(this);
    }

    private void Complete()
    {
        string method = args["oncomplete"] as string;
        if (string.IsNullOrEmpty(method))
        {
            return;
        }
        GameObject target = args["oncompletetarget"] as GameObject;
        if (target == null)
        {
            target = gameObject;
        }
        target.SendMessage(method, args["oncompleteparams"], SendMessageOptions.DontRequireReceiver);
    }
}
