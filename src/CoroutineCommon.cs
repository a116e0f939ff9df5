/*
 * Runs a callback after one frame or after a delay in seconds, using coroutines started on the
 * shared StorageManagerFacade instance. StopAllCoroutine cancels any callback still pending, and
 * also every other coroutine running on that instance.
 */
using System;
using System.Collections;
using UnityEngine;

public static class CoroutineCommon{
    /// <summary>
    /// このクラスで開始したコルーチン処理が停止が命令を出す
    /// </summary>
	public static void StopAllCoroutine(){
        StorageManagerFacade.Instance.StopAllCoroutines();
    }

    /// <summary>
    /// 引数の処理を次のフレームで１回だけ呼びます。
    /// </summary>
    /// <param name="act">Act.</param>
    public static void CallWaitForOneFrame(Action act)
    {
        StorageManagerFacade.Instance.StartCoroutine(DoCallWaitForOneFrame(act));
    }

    /// <summary>
    /// 引数の処理を引数のSecondの分後に１回だけ呼びます。
    /// </summary>
    /// <param name="seconds">Seconds.</param>
    /// <param name="act">Act.</param>
    public static void CallWaitForSeconds(float seconds, Action act)
    {
        StorageManagerFacade.Instance.StartCoroutine(DoCallWaitForSeconds(seconds, act));
    }

    static IEnumerator DoCallWaitForOneFrame(Action act)
    {
        // Yielding 0 suspends the coroutine until the next frame, so act runs once, on the
        // following frame.
        yield return 0;

        act();
    }

    static IEnumerator DoCallWaitForSeconds(float seconds, Action act)
    {
        yield return new WaitForSeconds(seconds);

        act();
    }
}
