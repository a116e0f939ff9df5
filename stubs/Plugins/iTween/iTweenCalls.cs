// Replacement for iTween: the tween calls the game makes - move (to, from, by a world offset), scale, rotate,
// fade (alpha of the sprites, text meshes and renderers on the object and its children), shake and plain values.
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public partial class iTween
{
    /// <summary>
    /// Only x, y and z are read. iTween's "position" and "path" arguments have no effect here.
    /// </summary>
    public static void MoveTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        bool local = IsLocal(a);
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Launch(target, "move", a, () =>
        {
            from = GetPosition(transform, local);
            to = Axes(a, from);
        }, t => SetPosition(transform, local, Lerp(from, to, t)));
    }

    public static void MoveFrom(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        bool local = IsLocal(a);
        Vector3 to = GetPosition(transform, local);
        Vector3 from = Axes(a, to);
        Launch(target, "move", a, null, t => SetPosition(transform, local, Lerp(from, to, t)));
        SetPosition(transform, local, from);
    }

    // Moves by x/y/z in world units.
    public static void MoveAdd(GameObject target, Hashtable args)
    {
        // iTween's MoveAdd moves along the object's own axes by default (space Self), not in world
        // units as here.
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Launch(target, "move", a, () =>
        {
            from = transform.position;
            to = from + Axes(a, Vector3.zero);
        }, t => transform.position = Lerp(from, to, t));
    }

    public static void ScaleTo(GameObject target, Vector3 scale, float time)
    {
        ScaleTo(target, Hash("x", scale.x, "y", scale.y, "z", scale.z, "time", time));
    }

    /// <summary>
    /// The "scale" argument that iTween accepts (a Vector3 or Transform) is ignored here; only x, y
    /// and z count.
    /// </summary>
    public static void ScaleTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Launch(target, "scale", a, () =>
        {
            from = transform.localScale;
            to = Axes(a, from);
        }, t => transform.localScale = Lerp(from, to, t));
    }

    // Turns to the given angles in degrees.
    public static void RotateTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        bool local = IsLocal(a);
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Launch(target, "rotate", a, () =>
        {
            from = local ? transform.localEulerAngles : transform.rotation.eulerAngles;
            to = Axes(a, from);
        }, t =>
        {
            Vector3 angles = Lerp(from, to, t);
            if (local)
            {
                transform.localEulerAngles = angles;
            }
            else
            {
                transform.rotation = Quaternion.Euler(angles.x, angles.y, angles.z);
            }
        });
    }

    // Turns by x/y/z whole turns (1 = 360 degrees) about the object's own axes.
    public static void RotateBy(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        Transform transform = target.transform;
        Vector3 from = Vector3.zero;
        Vector3 to = Vector3.zero;
        Launch(target, "rotate", a, () =>
        {
            from = transform.localEulerAngles;
            to = from + Axes(a, Vector3.zero) * 360f;
        }, t => transform.localEulerAngles = Lerp(from, to, t));
    }

    public static void FadeTo(GameObject target, float alpha, float time)
    {
        FadeTo(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        float alpha = a.ContainsKey("alpha") ? ToFloat(a["alpha"]) : 0f;
        List<Fader> faders = new List<Fader>();
        // The object's children are always faded here, whereas iTween leaves them alone when
        // "includechildren" is false.
        Launch(target, "fade", a, () =>
        {
            faders = Fader.All(target);
            foreach (Fader fader in faders)
            {
                fader.from = fader.Get();
                fader.to = alpha;
            }
        }, t => Fader.Apply(faders, t));
    }

    public static void FadeFrom(GameObject target, float alpha, float time)
    {
        FadeFrom(target, Hash("alpha", alpha, "time", time));
    }

    public static void FadeFrom(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        float alpha = a.ContainsKey("alpha") ? ToFloat(a["alpha"]) : 0f;
        List<Fader> faders = Fader.All(target);
        foreach (Fader fader in faders)
        {
            fader.from = alpha;
            fader.to = fader.Get();
        }
        Launch(target, "fade", a, null, t => Fader.Apply(faders, t));
        Fader.Apply(faders, 0f);
    }

    // Shakes by up to x/y/z units around the start position, less and less, and ends back there.
    public static void ShakePosition(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        a["easetype"] = "linear";
        Transform transform = target.transform;
        bool local = IsLocal(a);
        Vector3 amount = Axes(a, Vector3.zero);
        Vector3 origin = Vector3.zero;
        System.Random random = new System.Random();
        Launch(target, "shake", a, () => origin = GetPosition(transform, local), t =>
        {
            float left = 1f - t;
            Vector3 offset = new Vector3(
                amount.x * left * (float)(random.NextDouble() * 2 - 1),
                amount.y * left * (float)(random.NextDouble() * 2 - 1),
                amount.z * left * (float)(random.NextDouble() * 2 - 1));
            SetPosition(transform, local, origin + offset);
        });
    }

    // Sends each value between "from" and "to" to "onupdate" (on "onupdatetarget", default the target).
    public static void ValueTo(GameObject target, Hashtable args)
    {
        Dictionary<string, object> a = Read(args);
        float from = ToFloat(a["from"]);
        float to = ToFloat(a["to"]);
        string onUpdate = a.ContainsKey("onupdate") ? (string)a["onupdate"] : null;
        GameObject receiver = a.ContainsKey("onupdatetarget") ? (GameObject)a["onupdatetarget"] : target;
        // "from" and "to" must be numbers here. iTween's ValueTo also tweens Vector3, Vector2,
        // Color and Rect values.
        Launch(target, "value", a, null, t =>
        {
            if (onUpdate != null)
            {
                receiver.SendMessage(onUpdate, from + (to - from) * t, SendMessageOptions.DontRequireReceiver);
            }
        });
    }

    private static Vector3 GetPosition(Transform transform, bool local)
    {
        return local ? transform.localPosition : transform.position;
    }

    private static void SetPosition(Transform transform, bool local, Vector3 position)
    {
        if (local)
        {
            transform.localPosition = position;
        }
        else
        {
            transform.position = position;
        }
    }
}
