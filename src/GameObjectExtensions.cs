/*
 * Adds extension methods to GameObject that forward tween calls to TweenFacade and IxdaLixUtil,
 * plus an activity check. Each method passes its arguments through unchanged, so timing, easing
 * and the optional finish callback are handled by those helpers.
 */
using UnityEngine;

public static class GameObjectExtensions
{
    /// <summary>
    /// Reads activeInHierarchy, which is false when the object or any of its parents is inactive,
    /// not just when its own active flag is off.
    /// </summary>
    public static bool GetActive(this GameObject target)
    {
        return target.activeInHierarchy;
    }

    // The tweens below forward to TweenFacade and IxdaLixUtil, which take the target as their first
    // argument, so callers can write target.FadeTo(...) as well as TweenFacade.FadeTo(target, ...).

    public static void MoveXYBy(this GameObject target, float time, float x, float y, GameObject onFinishTarget = null, string onFinishMethodName = null)
    {
        TweenFacade.MoveXYBy(target, time, x, y, onFinishTarget, onFinishMethodName);
    }

    /// <summary>
    /// This overload adds an explicit ease type; the one above takes none.
    /// </summary>
    public static void MoveXYBy(this GameObject target, float time, float x, float y, iTween.EaseType easyType, GameObject onFinishTarget = null, string onFinishMethodName = null)
    {
        TweenFacade.MoveXYBy(target, time, x, y, easyType, onFinishTarget, onFinishMethodName);
    }

    /// <summary>
    /// delay comes before the looping move; untimeScale is forwarded as given and is false by
    /// default.
    /// </summary>
    public static void MoveXYByLoop(this GameObject target, float delay, float time, float x, float y, iTween.EaseType easyType, iTween.LoopType loopType, bool untimeScale = false)
    {
        TweenFacade.MoveXYByLoop(target, delay, time, x, y, easyType, loopType, untimeScale);
    }

    public static void Stop(this GameObject target)
    {
        TweenFacade.Stop(target);
    }

    public static void FadeTo(this GameObject target, float time, float to, GameObject onFinishTarget = null, string onFinishMethodName = null)
    {
        TweenFacade.FadeTo(target, time, to, onFinishTarget, onFinishMethodName);
    }

    public static void ScaleXYTo(this GameObject target, float time, float x, float y, GameObject onFinishTarget = null, string onFinishMethodName = null)
    {
        TweenFacade.ScaleXYTo(target, time, x, y, onFinishTarget, onFinishMethodName);
    }

    public static void ScaleXYTo(this GameObject target, float time, float x, float y, iTween.EaseType easyType, GameObject onFinishTarget = null, string onFinishMethodName = null)
    {
        TweenFacade.ScaleXYTo(target, time, x, y, easyType, onFinishTarget, onFinishMethodName);
    }

    /// <summary>
    /// Unlike the others, this one goes to IxdaLixUtil rather than TweenFacade.
    /// </summary>
    public static void FadeZelo(this GameObject target)
    {
        IxdaLixUtil.FadeZelo(target);
    }
}
