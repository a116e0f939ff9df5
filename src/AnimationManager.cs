/*
 * Waits for an Animator to enter a named state and then runs a callback, polling once per frame in
 * a coroutine on this singleton. After maxWaitFrame failed checks it logs an error and stops
 * waiting.
 */
using System.Collections;
using UnityEngine;
public class AnimationManager : SingletonMonoBehaviour<AnimationManager> {
    public int maxWaitFrame = 300;

    public void CheckAnimationFinished(Animator animator , string finishStateName,OnAnimationFinish onAnimationFinish, int layer = 0){
        StartCoroutine(CheckAnimationFinishedRoutine(animator,finishStateName,onAnimationFinish,layer));
    }
    private IEnumerator CheckAnimationFinishedRoutine(Animator animator, string finishStateName, OnAnimationFinish onAnimationFinish, int layer = 0)
    {
            //Animationが終わってなかったら待機
            int frameCounta = 0;
            while (!animator.GetCurrentAnimatorStateInfo(layer).IsName(finishStateName) )
            {
                frameCounta++;
                // With the default of 300, the 301st failed check breaks out of the loop, and the
                // callback below runs in either case.
                if(frameCounta > maxWaitFrame) {
                    Debug.LogError("over maxFrame:" + maxWaitFrame + " to wait" + finishStateName);
                    break;
                }
                yield return null;
            }
                    onAnimationFinish();
                yield break;
    }
    public delegate void OnAnimationFinish();
}
