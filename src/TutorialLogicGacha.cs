/*
 * Runs a four-step gacha tutorial on a step counter. For steps 1 to 3, each ShowNext call starts a
 * coroutine on the pop-up manager that polls each frame for a screen or confirm before loading the
 * next hint. Steps 1 and 2 call ShowNext themselves. Step 3 ends by setting hint list[3] and
 * leaves step 4, which dismisses the overlay and calls onFinish, to the ShowNext callback given to
 * Set.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicGacha : IStartingTutorialLogic
{
    GameObject effectTutorial;
    List<Tutorial> list;
    /// <summary>
    /// Hints list[0] to list[3] are used, so the list needs at least four entries.
    /// </summary>
    int no;
    System.Action onFinish;

    public void Init(System.Action onFinish, List<AnimationClip> animList)
    {
        this.onFinish = onFinish;

        no = 0;
        list = TutorialDao.Get(4);

        effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);

        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public void ShowNext()
    {
        no++;

        if (no == 1)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_11_Gacha_1");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenPopUpGacha());
            return;
        }

        if (no == 2)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_11_Gacha_2");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenChocoGacha());
            return;
        }

        if (no == 3)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_11_Gacha_3");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishGachaAnim());
            return;
        }

        if (no == 4)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_11_Gacha_4");
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
            onFinish();
            return;
        }

    }

    public IEnumerator OnFinishOpenPopUpGacha()
    {
        // Polls the screen manager each frame until the gacha screen is shown.
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenGacha(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public IEnumerator OnFinishOpenChocoGacha()
    {
        while (SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmChocolateGacha(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
        // The overlay stays at local z -300 until OnFinishGachaAnim sets it back to 0.
        effectTutorial.transform.SetLocalPositionZ(-300);

        ShowNext();
    }

    public IEnumerator OnFinishGachaAnim()
    {
        // Waits for the confirm shown in step 2 to close, then hides the overlay during the gacha
        // run.
        while (SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmChocolateGacha(Clone)"))
            yield return null;

        effectTutorial.SetActive(false);
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenGachaChoco5(Clone)") == false)
            yield return null;

        // After the five-pull screen, the wait lasts until the gacha screen is back. Then every
        // pop-up is dismissed and the quest screen opened before the overlay returns.
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenGacha(Clone)") == false)
            yield return null;
        SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");

        effectTutorial.SetActive(true);
        effectTutorial.transform.SetLocalPositionZ(0);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
    }
}
