/*
 * Runs a five-step tutorial by counting steps in no. Each ShowNext call raises the counter and
 * either starts a coroutine that polls for a scene object, pop-up, confirm or loading overlay, or,
 * at step 5, dismisses the overlay and calls onFinish. Each coroutine ends by loading hint
 * list[no] and calling ShowNext itself, so the chain runs on without further input. Init must run
 * first, as it fills the list, creates the overlay and takes step 1.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicAsakusa : IStartingTutorialLogic
{
    GameObject effectTutorial;
    List<Tutorial> list;
    /// <summary>
    /// Step counter. ShowNext raises it before branching, so the coroutine for step k shows
    /// list[k]. Hints list[0] to list[3] are used, so the list needs at least four entries.
    /// </summary>
    int no;
    Action onFinish;

    public void Init(Action onFinish, List<AnimationClip> animList)
    {
        this.onFinish = onFinish;
        no = 0;
        list = TutorialDao.Get(6);

        effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);

        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        // Runs step 1 at once, while hint list[0] set above stays up during its wait.
        ShowNext();
    }

    public void ShowNext()
    {
        no++;
        if (no == 1)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_13_Asakusa_1");
            // StartCoroutine runs the coroutine up to its first yield before returning. If the
            // awaited object already exists, the next step runs nested inside this call, and the
            // return keeps the later checks from seeing the raised counter.
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenKanto());
            return;
        }

        if (no == 2)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_13_Asakusa_2");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenTokyo());
            return;
        }

        if (no == 3)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_13_Asakusa_3");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenConfirm());
            return;
        }

        if (no == 4)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_13_Asakusa_4");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishStartAsakusa());
            return;
        }

        if (no == 5)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_13_Asakusa_5");
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
            onFinish();
            return;
        }
        
    }

    public IEnumerator OnFinishOpenKanto()
    {
        GameObject partKanto = GameObject.Find("PartKantoAnchor");

        // GameObject.Find only returns active objects, so this polls once per frame until the
        // anchor is active, then until it has a child.
        while (partKanto == null)
        {
            partKanto = GameObject.Find("PartKantoAnchor");
            yield return null;
        }

        while (partKanto.transform.childCount == 0)
        {
            yield return null;
        }

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public IEnumerator OnFinishOpenTokyo()
    {
        while (SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpStage(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public IEnumerator OnFinishOpenConfirm()
    {
        while (SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmChallenge(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
        // The overlay stays at local z -300 from here on, since this class never resets it.
        effectTutorial.transform.SetLocalPositionZ(-300);
        ShowNext();
    }

    public IEnumerator OnFinishStartAsakusa()
    {
        while (SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()== false)
            yield return null;
        // The needTutorial flag is cleared and committed only once the loading overlay is showing.
        GameFlagDao.GetInst().needTutorial = false;
        GameFlagDao.GetInst().Commit("needTutorial");
        ShowNext();
    }

}
