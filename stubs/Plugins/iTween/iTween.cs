// Replacement for iTween: each call adds an iTween component to the target that animates one property over frames
// (after "delay", for "time" seconds, eased by "easetype", repeated by "looptype"), then sends "oncomplete" to
// "oncompletetarget" (default: the target) and removes itself. A newer tween of the same kind on an object
// replaces the older one. Pause/Resume/Stop act on every tween of the object.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using UnityEngine;

public partial class iTween : MonoBehaviour
{
    /// <summary>
    /// Only some of iTween's ease names are listed. iTween's own enum also has others, such as
    /// easeOutExpo, easeInSine, spring, the bounce and elastic curves, and punch.
    /// </summary>
    public enum EaseType
    {
        easeInQuad,
        easeOutQuad,
        easeInOutQuad,
        easeInCubic,
        easeOutCubic,
        easeInOutCubic,
        easeInQuart,
        easeOutQuart,
        easeInOutQuart,
        easeInOutSine,
        easeInOutExpo,
        easeInCirc,
        easeInOutCirc,
        linear,
        easeOutBack
    }

    public enum LoopType
    {
        none,
        loop,
        pingPong
    }

    /// <summary>
    /// iTween's enum also names _SpecColor, _Emission and _ReflectColor.
    /// </summary>
    public enum NamedValueColor
    {
        _Color
    }

    private static readonly List<iTween> running = new List<iTween>();

    private string kind;
    private float time;
    private float delay;
    private string easeName;
    private LoopType loopType;
    private bool ignoreTimeScale;
    private string onStart;
    private GameObject onStartTarget;
    private string onComplete;
    private GameObject onCompleteTarget;
    private object onCompleteParams;
    private Action begin;
    private Action<float> apply;
    private float elapsed;
    private float lastRealtime;
    private bool started;
    private bool paused;
    private bool stopped;

    public static Hashtable Hash(params object[] args)
    {
        Hashtable hash = new Hashtable();
        // An odd trailing argument is silently dropped here. iTween's Hash instead logs an error
        // for an odd count and returns null.
        for (int i = 0; i + 1 < args.Length; i += 2)
        {
            hash[args[i]] = args[i + 1];
        }
        return hash;
    }

    // Nothing needs preparing before the first tween of an object here.
    public static void Init(GameObject target)
    {
    }

    public static void Pause(GameObject target)
    {
        foreach (iTween tween in On(target))
        {
            tween.paused = true;
        }
    }

    public static void Resume(GameObject target)
    {
        foreach (iTween tween in On(target))
        {
            tween.paused = false;
        }
    }

    public static void Stop(GameObject target)
    {
        foreach (iTween tween in On(target))
        {
            tween.Halt();
        }
    }

    private static List<iTween> On(GameObject target)
    {
        running.RemoveAll(tween => tween == null);
        return running.FindAll(tween => tween.gameObject == target);
    }

    // Adds the tween component; begin runs when the delay is over (it reads the start values), apply gets the eased
    // progress (0 at the start, 1 at the end) each frame.
    private static iTween Launch(GameObject target, string kind, Dictionary<string, object> args, Action begin, Action<float> apply)
    {
        if (kind != "value")
        {
            foreach (iTween older in On(target))
            {
                if (older.kind == kind)
                {
                    older.Halt();
                }
            }
        }
        iTween tween = target.AddComponent<iTween>();
        tween.kind = kind;
        tween.time = args.ContainsKey("time") ? ToFloat(args["time"]) : 1f;
        tween.delay = args.ContainsKey("delay") ? ToFloat(args["delay"]) : 0f;
        tween.easeName = args.ContainsKey("easetype") ? args["easetype"].ToString() : "easeOutExpo";
        tween.loopType = args.ContainsKey("looptype")
            ? (LoopType)Enum.Parse(typeof(LoopType), args["looptype"].ToString(), true)
            : LoopType.none;
        tween.ignoreTimeScale = args.ContainsKey("ignoretimescale") && (bool)args["ignoretimescale"];
        tween.onStart = args.ContainsKey("onstart") ? (string)args["onstart"] : null;
        tween.onStartTarget = args.ContainsKey("onstarttarget") ? (GameObject)args["onstarttarget"] : target;
        tween.onComplete = args.ContainsKey("oncomplete") ? (string)args["oncomplete"] : null;
        tween.onCompleteTarget = args.ContainsKey("oncompletetarget") ? (GameObject)args["oncompletetarget"] : target;
        tween.onCompleteParams = args.ContainsKey("oncompleteparams") ? args["oncompleteparams"] : null;
        tween.begin = begin;
        tween.apply = apply;
        tween.lastRealtime = Time.realtimeSinceStartup;
        running.Add(tween);
        if (tween.time <= 0f && tween.delay <= 0f)
        {
            // A zero-length tween sets its end value at once; it completes on the next frame.
            tween.Begin();
            tween.apply(1f);
        }
        return tween;
    }

    private void Update()
    {
        float now = Time.realtimeSinceStartup;
        float dt = ignoreTimeScale ? now - lastRealtime : Time.deltaTime;
        lastRealtime = now;
        if (stopped || paused)
        {
            return;
        }
        if (!started)
        {
            delay -= dt;
            if (delay > 0f)
            {
                return;
            }
            dt = -delay;
            Begin();
        }
        elapsed += dt;
        if (loopType == LoopType.none)
        {
            if (time <= 0f || elapsed >= time)
            {
                apply(1f);
                Finish();
                return;
            }
            apply(iTweenEasing.Evaluate(easeName, elapsed / time));
            return;
        }
        float cycles = time <= 0f ? 1f : elapsed / time;
        int cycle = (int)Math.Floor(cycles);
        float t = cycles - cycle;
        if (loopType == LoopType.pingPong && cycle % 2 == 1)
        {
            t = 1f - t;
        }
        apply(iTweenEasing.Evaluate(easeName, t));
    }

    private void Begin()
    {
        started = true;
        if (begin != null)
        {
            begin();
        }
        if (onStart != null)
        {
            onStartTarget.SendMessage(onStart, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Finish()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
        if (onComplete == null || onCompleteTarget == null)
        {
            return;
        }
        if (onCompleteParams == null)
        {
            onCompleteTarget.SendMessage(onComplete, SendMessageOptions.DontRequireReceiver);
        }
        else
        {
            onCompleteTarget.SendMessage(onComplete, onCompleteParams, SendMessageOptions.DontRequireReceiver);
        }
    }

    private void Halt()
    {
        stopped = true;
        running.Remove(this);
        Destroy(this);
    }

    private void OnDestroy()
    {
        running.Remove(this);
    }

    // Keys are read without regard to case ("easeType", "loopType", "isLocal" as the game writes them).
    private static Dictionary<string, object> Read(Hashtable args)
    {
        Dictionary<string, object> read = new Dictionary<string, object>();
        foreach (DictionaryEntry entry in args)
        {
            read[entry.Key.ToString().ToLowerInvariant()] = entry.Value;
        }
        return read;
    }

    private static float ToFloat(object value)
    {
        return Convert.ToSingle(value, CultureInfo.InvariantCulture);
    }

    private static bool IsLocal(Dictionary<string, object> args)
    {
        return args.ContainsKey("islocal") && (bool)args["islocal"];
    }

    // The given axes from args ("x", "y", "z"), the others from fallback.
    private static Vector3 Axes(Dictionary<string, object> args, Vector3 fallback)
    {
        return new Vector3(
            args.ContainsKey("x") ? ToFloat(args["x"]) : fallback.x,
            args.ContainsKey("y") ? ToFloat(args["y"]) : fallback.y,
            args.ContainsKey("z") ? ToFloat(args["z"]) : fallback.z);
    }

    private static Vector3 Lerp(Vector3 from, Vector3 to, float t)
    {
        return from + (to - from) * t;
    }
}
