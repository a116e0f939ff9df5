/*
 * Runs a five-step deck-edit tutorial on a step counter. Steps 1, 3 and 4 start coroutines on the
 * pop-up manager that poll each frame for a pop-up, screen or leader card, then call ShowNext.
 * Nothing in this class calls ShowNext once the deck-edit screen opens, so step 3 depends on the
 * ShowNext callback handed to Set. Step 5 calls onFinish and dismisses the overlay.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicDeckEdit : IStartingTutorialLogic
{
    GameObject effectTutorial;
    List<Tutorial> list;
    /// <summary>
    /// Step counter. Hints list[0] to list[4] are used, so the list needs at least five entries.
    /// </summary>
    int no;
    Action onFinish;

    public void Init(Action onFinish, List<AnimationClip> animList)
    {
        this.onFinish = onFinish;
        no = 0;
        list = TutorialDao.Get(5);

        effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);
        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

        DeckInfoArrayDao.GetInst().Set(0, 1, 0);

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public void ShowNext()
    {
        no++;

        if (no == 1)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_12_DeckEdit_1");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenPopUpTeam());
            return;
        }

        if (no == 2)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_12_DeckEdit_2");
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOpenScreenDeckEdit());
            return;
        }

        if (no == 3)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_12_DeckEdit_3");

            // Step 3 is not reached from a coroutine that loads its hint, so it sets list[3]
            // itself before waiting for the leader card.
            effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishSelectLeader());
            return;
        }

        if (no == 4)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_12_DeckEdit_4");
            effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishOk());
        }

        if (no == 5)
        {
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_12_DeckEdit_5");
            onFinish();
            SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
        }
    }

    public IEnumerator OnFinishOpenPopUpTeam()
    {
        while (SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpTeam(Clone)") == false)
            yield return null;

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);

        ShowNext();
    }

    public IEnumerator OnFinishOpenScreenDeckEdit()
    {
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenDeckEdit(Clone)") == false)
            yield return null;

        // If no active NaviGroup is found, the step goes on without hiding anything, and this
        // class never re-enables it.
        var deckNavi = GameObject.Find("NaviGroup");
        if (deckNavi != null)
            deckNavi.SetActive(false);
        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
    }

    public IEnumerator OnFinishSelectLeader()
    {
        // The back anchor is hidden while the leader card is chosen and turned on again once the
        // card is active, but only if it was found here.
        var back = GameObject.Find("PartBackAnchor");
        if (back != null)
            back.SetActive(false);

        GameObject anchor = GameObject.Find("AnchorLeaderCard");

        while (anchor == null)
        {
            anchor = GameObject.Find("AnchorLeaderCard");
            yield return null;
        }

        // Takes the anchor's first child, so the anchor needs a child as soon as it is found. The
        // wait then lasts until that card's deck-card object is active itself.
        var leaderCard = anchor.transform.GetChild(0).GetComponent<PartAlliesCardController>().partDeckCard.gameObject;
        while (leaderCard.activeSelf == false)
            yield return null;
        if (back != null)
            back.SetActive(true);
        ShowNext();
    }

    public IEnumerator OnFinishOk()
    {
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenQuest(Clone)") == false)
            yield return null;

        // ShowNext runs first, so step 5's onFinish is called before the pop-ups are dismissed.
        ShowNext();
        SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
    }
}
