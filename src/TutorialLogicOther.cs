/*
 * Runs a four-step gacha tutorial without analytics. Steps 1 and 2 start coroutines that wait for
 * the gacha pop-up and the chocolate-gacha confirm, load the next hint and call ShowNext. Step 3
 * waits until the gacha run ends on the quest screen and sets hint list[3]. Step 4, reached
 * through the callback given to Set, dismisses the overlay and calls onFinish.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicOther : IStartingTutorialLogic
{
    GameObject effectTutorial;
    List<Tutorial> list;
    /// <summary>
    /// Hints list[0] to list[3] are used, so at least four entries are needed.
    /// </summary>
    int no;
    System.Action onFinish;

    public void Init(System.Action onFinish, List<AnimationClip> animList)
    {
        this.onFinish = onFinish;

        no = 0;
        list = TutorialDao.Get(7);

        effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);

        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public void ShowNext()
    {
        // Logs the counter before it is raised, so the value shown is the step just left.
        Debug.Log("ShowNext" + no);
        no++;

        if (no == 1)
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenPopUpGacha());
            return;
        }

        if (no == 2)
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenChocoGacha());
            return;
        }

        if (no == 3)
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishGachaAnim());
            return;
        }

        if (no == 4)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
            onFinish();
            return;
        }

        // Reached only when no is 5 or more, since steps 1 to 4 each return.
        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
    }

    public IEnumerator OnFinishOpenPopUpGacha()
    {
        while (SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpGacha(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public IEnumerator OnFinishOpenChocoGacha()
    {
        while (SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmChocolateGacha(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
        // The overlay moves to local z -300 here and back to 0 when OnFinishGachaAnim ends.
        effectTutorial.transform.SetLocalPositionZ(-300);

        ShowNext();
    }

    public IEnumerator OnFinishGachaAnim()
    {
        // Waits for the confirm to close, then keeps the overlay hidden through the five-pull
        // screen until the quest screen appears. It then restores the overlay at z 0 with hint
        // list[3].
        while (SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmChocolateGacha(Clone)"))
            yield return null;

        effectTutorial.SetActive(false);
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenGachaChoco5(Clone)") == false)
            yield return null;

        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenQuest(Clone)") == false)
            yield return null;

        effectTutorial.SetActive(true);
        effectTutorial.transform.SetLocalPositionZ(0);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
    }
}
