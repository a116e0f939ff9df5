/*
 * Drives a tutorial of at least thirteen hints, mostly advanced by the ShowNext callback handed to
 * the overlay. Step 2 calls ObtainEx(30) and may open a level-up confirm whose callback jumps to
 * step 3. Steps 4 and 10 start coroutines that wait for a pop-up or screen, then call ShowNext.
 * Step 9 backs out of the question-detail pop-up. Step 11 hooks the review-bonus screen so that
 * its finish shows the last hint, whose own callback calls onFinish and dismisses the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class TutorialLogicThird : ITutorialLogic
{
    GameObject effectTutorial;
    List<Tutorial> list;
    int no;

    /// <summary>
    /// Must be set, directly or through SetPopUpTrophy, before the level-up confirm finishes, since
    /// that callback presses OK on it.
    /// </summary>
    public GameObject popUpTrophy;

    GroupQuizeController groupQuizeController;
    GroupWarController groupWarController;
    System.Action onFinish;

	public void Init (System.Action onFinish, List<AnimationClip> animList)
	{
	    this.onFinish = onFinish;
	    no = 0;

	    list = TutorialDao.Get(3);

        effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);

        for (int i = 0; i < animList.Count; i++)
            effectTutorial.GetComponent<Animation>().AddClip(animList[i], animList[i].name);

        effectTutorial.GetComponent<EffectTutorialController>().Set (list [no], ShowNext);
	}

    public void SetPopUpTrophy(GameObject popUpTrophy)
    {
        this.popUpTrophy = popUpTrophy;
    }


    public void ShowNext()
    {
        no++;

        if (no == 2)
        {
            effectTutorial.transform.SetLocalPositionZ(-150);
            UserInfoDao.GetInst().ObtainEx(30);
            if (UserInfoDao.GetInst().isLevelUp())
            {
                // This local shadows the field. On confirm it closes the trophy screen, raises no
                // to 3, shows list[3] and starts the review-list wait that leads to step 4.
                // Meanwhile this call still shows list[2] below. Without a level-up, nothing here
                // starts OnFinishTestResult.
                DelegateList.OnFinish onFinish = () =>
                {
                    popUpTrophy.GetSafeComponent<ScreenTrophyController>().ButtonOk();
                    no++;
                    effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
                    SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishTestResult());
                };

                var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLevelUp");
                confirm.GetComponent<ConfirmLevelUpController>().onFinish = onFinish;
            }
        }

        // Each branch falls through to the Set call at the end, so step n shows list[n] after its
        // side effect. For example, step 10 starts the review-bonus wait, then shows list[10].
        if (no == 4)
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishShowDetail());

        // Expects the question-detail pop-up to be first in nowShownPopUp.
        if (no == 9)
            SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp[0].GetComponent<PopUpQuestionDetailController>().Back();

        if (no == 10)
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishReviewList());

        // StartCoroutine runs OnFinishReviewBonus up to its first yield, so the bonus screen's
        // callback is installed before list[11] is set.
        if (no == 11)
            SingletonMonoBehaviour<PopUpManager>.Instance.StartCoroutine(OnFinishReviewBonus());

        effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], ShowNext);
    }

    public IEnumerator OnFinishTestResult()
    {
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenReviewList(Clone)") == false)
            yield return null;

        ShowNext();
    }

    public IEnumerator OnFinishShowDetail()
    {
        while (SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpQuestionDetail(Clone)") == false)
            yield return null;

        ShowNext();
    }

    public IEnumerator OnFinishReviewList()
    {
        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenReviewBonus(Clone)") == false)
            yield return null;

        ShowNext();
    }

    public IEnumerator OnFinishReviewBonus()
    {
        // Set when the bonus screen's callback raises no to 12 and shows the final hint.
        bool lastHintShown = false;
        DelegateList.OnFinish onFinishConfirmBonusReview = () =>
        {
            System.Action func = () =>
            {
                onFinish();
                SingletonMonoBehaviour<EffectManager>.Instance.Dismiss(effectTutorial);
            };

            no++;
            lastHintShown = true;
            effectTutorial.SetActive(true);
            effectTutorial.GetComponent<EffectTutorialController>().Set(list[no], func);

            // Expects the bonus screen to be first in nowShownScreen, and deactivates it only
            // after the final hint is set.
            SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenReviewBonusController>().gameObject.SetActive(false);
        };

        SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenReviewBonusController>().onFinish = onFinishConfirmBonusReview;

        while (SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenReviewBonus(Clone)"))
            yield return null;

        // Hides the overlay while the bonus screen is closing, unless the onFinish callback above
        // has already turned it back on for the last hint.
        if (!lastHintShown)
            effectTutorial.SetActive(false);
    }

    /// <summary>
    /// Interface members with no behaviour here. The coroutines below end after one frame.
    /// </summary>
    public void GameOver()
    {
    }

    public void Win(CardOnHand cardonHand)
    {
    }

    public IEnumerator SelectAttribute()
    {
        yield return null;
    }

    public IEnumerator OnRecieveResult()
    {
        yield return null;
    }

    public IEnumerator Next()
    {
        yield return null;
    }

    IEnumerator OnFinishEnemyAttack()
    {
        yield return null;
    }
}
