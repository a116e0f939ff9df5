/*
 * Shows the results screen after a tag battle and grants the rewards. Show computes experience and
 * gold from the share of enemies defeated, the star conditions and purchase flags, stores them and
 * dropped cards through the DAOs, records stamp progress, and starts the DesplayText coroutine.
 * DesplayText counts up the bonus gold, stage gold and experience, pops in the earned star stamps,
 * waits for any level-up dialog that ShowLevelUp prepared, and then reveals the cards. VideoButton
 * and VideoResult grant the gold a second time after a rewarded video, and ButtonOk moves on
 * through an optional clear reward to the review list or quest screen.
 */
using Firebase.Analytics;
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ScreenTagTrophyController : MonoBehaviour
{
    public TextMesh getExText;
    public TextMesh getGoldText;
    public TextMesh no1AnswerBonusGoldText;
    public CardGroupController cardGroupController;

    public GameObject header;

    Stage stage;

    public GameObject star1Stamp;
    public GameObject star2Stamp;
    public GameObject star3Stamp;
    public TextMesh star3Text;

    public TextMesh turnText;
    public GameObject expGage;

    public GameObject okButton;

    /// <summary>
    /// Defeated and total enemy counts from Show; the two being equal is what counts as a full
    /// clear here and in ButtonOk.
    /// </summary>
    float defeatEnemy;
    float enemyAmount;

    public GameObject videoGroup;

    /// <summary>
    /// The caller's list itself, not a copy; VideoResult appends the bonus card to it before
    /// redisplaying.
    /// </summary>
    List<CardOnHand> getCardList;

    private int stageGold;
    private int fastestGold;

    /// <summary>
    /// Set by ShowLevelUp while the level-up dialog is pending and cleared by its finish callback;
    /// DesplayText polls it to know when to continue.
    /// </summary>
    private GameObject lvUpPrefab;

    private void Start()
    {
        // The OK button stays hidden until ShowOkButton is invoked from Show or from the level-up
        // callback.
        okButton.SetActive(false);
    }

    public void VideoButton()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmVideoReward", true).GetComponent<ConfirmVideoRewardController>();
        // The note about a random bonus card is shown only when something dropped, matching the
        // card branch in VideoResult.
        if (getCardList.Count > 0)
        {
            confirm.SetNote("※ドロップしたキャラの中から\nランダムで１枚プレゼント！");
        }
        else
        {
            confirm.SetNote(string.Empty);
        }

        // Confirming hides the video offer and plays the video, whose outcome arrives in
        // VideoResult.
        confirm.SetTitle("動画を最後まで\n見てゴールド２倍に！", "Tag", delegate {
            videoGroup.SetActive(false);
            SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo(VideoResult);
        });
    }

    private void VideoResult(bool result)
    {
        if (result)
        {
            videoGroup.SetActive(false);
            if (getCardList.Count > 0)
            {
                // The integer overload of Random.Range excludes its upper bound, so any existing
                // index can be picked.
                var popCard = getCardList[UnityEngine.Random.Range(0, getCardList.Count)];
                var newPopCard = new CardOnHand(popCard.cardId, popCard.level, popCard.ex);
                // The copy gets a fresh id from the DAO, so the gift is stored as a separate card
                // from the one it was copied from.
                newPopCard.id = CardOnHandDao.GetInst().GetNewCard(popCard.cardId, popCard.level, popCard.ex);
                getCardList.Add(newPopCard);
                // With more than six cards the group is shifted to x = 12 before the list is shown
                // again.
                if (getCardList.Count > 6)
                {
                    cardGroupController.transform.SetLocalPositionX(12);
                }
                cardGroupController.ShowGetCard(getCardList);
                StartCoroutine(cardGroupController.ShowStart());
            }
            // The counters show double the amounts while only one more stageGold + fastestGold is
            // granted, because Show already granted the first half; e.g. 600 + 180 shows 1200 and
            // 360 with 780 added.
            StartCoroutine(ShowGold(stageGold * 2));
            StartCoroutine(ShowFastGold(fastestGold * 2));
            UserInfoDao.GetInst().ObtainGold(stageGold + fastestGold);
            AchievementStateDao.GetInst().CountUp(14, stageGold + fastestGold);
        }
        else
        {
            // On failure the video offer is shown again so the player can retry.
            videoGroup.SetActive(true);
        }
        SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete("tagtrophy", result);
    }

    private IEnumerator ShowGold(int gold)
    {
        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            // Fifteen steps of 0.03 s each; for 100 gold the step is ceil(100 / 15) = 7, the raw
            // sum reaches 105, and Min clamps the text to 100.
            int increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingGold += increaseAmount;
                getGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        // Sets the exact total, which also covers zero gold, where the loop is skipped.
        getGoldText.text = gold.ToString();
    }

    private IEnumerator ShowFastGold(int gold)
    {
        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            int increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingGold += increaseAmount;
                no1AnswerBonusGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        no1AnswerBonusGoldText.text = gold.ToString();
    }

    public void Show(Stage stage, List<CardOnHand> getCardList, float defeatEnemy, float enemyAmount, bool fastest)
    {
        this.getCardList = getCardList;
        this.enemyAmount = enemyAmount;
        this.defeatEnemy = defeatEnemy;

        // Full clears give 2, plus 1 for each star 2 or star 3 condition met, so up to 4; partial
        // clears give the defeated share, e.g. 3 of 5 gives 0.6.
        float clearRate;
        if (defeatEnemy == enemyAmount)
        {
            clearRate = 2;
            if (GameResultLogic.CanGetStar2())
            {
                clearRate++;
            }
            if (GameResultLogic.CanGetStar3(stage))
            {
                clearRate++;
            }
        }
        else
        {
            clearRate = defeatEnemy / enemyAmount;
        }

        this.stage = stage;

        var averageLevel = LevelManager.GetAverageLevel();
        var buff = averageLevel * 0.1f + 1f;
        // Example: average level 10 gives a buff of 2, so stage.exp 50 with clearRate 4 gives 400,
        // and the purchase flag raises it to 600.
        var exp = (int)(stage.exp * buff * clearRate);
        if (GameFlagDao.GetInst().boughtShrineMoreEx50)
        {
            exp = (int)(exp * 1.5);
        }
        // Read before ObtainEx so DesplayText can draw the gauge from the pre-reward values.
        int maxEx = UserInfoDao.GetInst().maxEx;
        int nowEx = UserInfoDao.GetInst().nowEx;
        UserInfoDao.GetInst().ObtainEx(exp);
        this.stageGold = (int)(stage.gold * clearRate);
        if (GameFlagDao.GetInst().boughtShrineMoreGold50)
        {
            this.stageGold = (int)(this.stageGold * 1.5);
        }
        this.fastestGold = 0;
        if (fastest)
        {
            // The fastest-answer bonus is 30% of the already multiplied stage gold, e.g. 600 gives
            // 180.
            this.fastestGold = (int)(this.stageGold * 0.3f);
        }
        UserInfoDao.GetInst().ObtainGold(this.stageGold + this.fastestGold);
        AchievementStateDao.GetInst().CountUp(14, this.stageGold + this.fastestGold);
        // Analytics receives the base stage.gold, not the multiplied amount granted above.
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("StageClear", stage.id + "_" + stage.nameJp, stage.gold);

        cardGroupController.ShowGetCard(getCardList);

        turnText.text = TestStateHolder.GetQuestionStateList().Count + string.Empty;

        // Only the DAO records are created here; the list items themselves get no new ids.
        foreach (var data in getCardList)
        {
            CardOnHandDao.GetInst().GetNewCard(data.cardId, data.level, data.ex);
        }
        bool stamp1 = false;
        bool stamp2 = false;
        bool stamp3 = false;
        Queue<Action> actionList = new Queue<Action>();

        star1Stamp.SetActive(false);
        // Read before the ClearStamp calls, so state reflects progress from before this result.
        StageState state = StageStateDao.GetInst().GetClearState(stage);
        if (defeatEnemy == enemyAmount)
        {
            AchievementUtil.ClearTagPlay();
            stamp1 = true;

            if (!state.stamp1)
            {
                star1Stamp.SetActive(false);
                StageStateDao.GetInst().ClearStamp1(stage);
            }
        }
        else
        {
            star1Stamp.SetActive(false);
        }

        star2Stamp.SetActive(false);
        if (GameResultLogic.CanGetStar2() && defeatEnemy == enemyAmount)
        {
            stamp2 = true;

            if (!state.stamp2)
            {
                star2Stamp.SetActive(false);
                StageStateDao.GetInst().ClearStamp2(stage);
            }
        }
        else
        {
            star2Stamp.SetActive(false);
        }

        star3Text.text = string.Format("{0}ターン以内にクリア", stage.targetTurn);
        star3Stamp.SetActive(false);
        if (GameResultLogic.CanGetStar3(stage) && defeatEnemy == enemyAmount)
        {
            stamp3 = true;

            if (!state.stamp3)
            {
                star3Stamp.SetActive(false);
                StageStateDao.GetInst().ClearStamp3(stage);
            }
        }
        else
        {
            star3Stamp.SetActive(false);
        }

        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageClear", stage.id + "_" + stage.nameJp, -stage.ap);

        // With a level-up, the OK button waits for the level-up dialog to finish; otherwise it
        // appears after 0.2 s.
        if (UserInfoDao.GetInst().isLevelUp())
        {
            ShowLevelUp(actionList);
        }
        else
        {
            Invoke("ShowOkButton", 0.2f);

            if (actionList.Count != 0)
            {
                var nextAction = actionList.Dequeue();
                nextAction();
            }
        }

        // The stamp flags mark every star condition met this time, whether or not it was already
        // recorded.
        StartCoroutine(DesplayText(this.stageGold, exp, this.fastestGold, maxEx, nowEx, stamp1, stamp2, stamp3));

        header.GetPartCompornent<PartExploreHeaderController>().ShowStage(stage);
        header.GetPartCompornent<PartExploreHeaderController>().ShowGage(defeatEnemy / enemyAmount);
        // Header colliders are disabled so the header cannot be tapped on this screen.
        header.SetAllChildColiderEnable(false);

        SingletonMonoBehaviour<LoadManager>.Instance.UnLockSpritesTag(stage);
    }

    private void ShowLevelUp(Queue<Action> actionList)
    {
        DelegateList.OnFinish lvUpCallback = delegate
        {
            Invoke("ShowOkButton", 0.2f);

            if (actionList.Count != 0)
            {
                var nextAction = actionList.Dequeue();
                nextAction();
            }
            lvUpPrefab = null;
        };
        lvUpPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLevelUp", false);
        lvUpPrefab.GetComponent<ConfirmLevelUpController>().onFinish = lvUpCallback;
        lvUpPrefab.SetActive(false);
    }

    public void ShowOkButton()
    {
        okButton.SetActive(true);
    }

    /// <summary>
    /// Runs the steps in sequence: bonus gold, stage gold, experience with the gauge, stamps, the
    /// level-up wait, then cards.
    /// </summary>
    private IEnumerator DesplayText(int gold, int exp, int chain, int maxEx, int nowEx, bool newStamp1, bool newStamp2, bool newStamp3)
    {
        // A gauge x scale of 200 means full; e.g. 30 of 60 gives 100.
        expGage.transform.SetLocalScaleX(Mathf.Min((float)nowEx / maxEx * 200, 200));

        if (chain != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            int increaseAmount = Mathf.CeilToInt(chain / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingGold += increaseAmount;
                no1AnswerBonusGoldText.text = Mathf.Min(increasingGold, chain).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        no1AnswerBonusGoldText.text = chain.ToString();

        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            int increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingGold += increaseAmount;
                getGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        getGoldText.text = gold.ToString();

        if (exp != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingExp = 0;
            int increaseAmount = Mathf.CeilToInt(exp / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingExp += increaseAmount;
                getExText.text = Mathf.Min(increasingExp, exp).ToString();

                // The gauge grows with the counter and caps at 200 once the gain passes maxEx,
                // e.g. 50 + 20 out of 60 stops at full.
                var gageXScale = (nowEx + increasingExp) * 200f / maxEx;
                if (gageXScale > 200)
                {
                    gageXScale = 200;
                }
                expGage.transform.SetLocalScaleX(gageXScale);

                yield return new WaitForSeconds(0.03f);
            }
        }
        getExText.text = exp.ToString();


        if (newStamp1)
        {
            star1Stamp.SetActive(true);
            // Each stamp scales from 0 to 0.3 over eleven frames spaced 0.03 s apart, and its
            // sound plays on landing.
            for (int i = 0; i <= 10; i++)
            {
                star1Stamp.transform.SetLocalScaleX(0.03f * i);
                star1Stamp.transform.SetLocalScaleY(0.03f * i);
                yield return new WaitForSeconds(0.03f);
            }
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
        }
        if (newStamp2)
        {
            star2Stamp.SetActive(true);
            for (int i = 0; i <= 10; i++)
            {
                star2Stamp.transform.SetLocalScaleX(0.03f * i);
                star2Stamp.transform.SetLocalScaleY(0.03f * i);
                yield return new WaitForSeconds(0.03f);
            }
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
        }
        if (newStamp3)
        {
            star3Stamp.SetActive(true);
            for (int i = 0; i <= 10; i++)
            {
                star3Stamp.transform.SetLocalScaleX(0.03f * i);
                star3Stamp.transform.SetLocalScaleY(0.03f * i);
                yield return new WaitForSeconds(0.03f);
            }
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
        }

        // The dialog made hidden by ShowLevelUp is revealed here and the coroutine waits until its
        // finish callback clears lvUpPrefab.
        if (lvUpPrefab != null)
        {
            lvUpPrefab.SetActive(true);
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowBlackOutHalfPublic();
            while (lvUpPrefab != null)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
        }

        // Cards are revealed last, after every counter, stamp and level-up step.
        StartCoroutine(cardGroupController.ShowStart());
    }

    public void ButtonOk()
    {
        if (stage == null)
        {
            Debug.LogError("stage is null");
            return;
        }

        // Stages that count as cleared skip the clear reward confirm and go straight on.
        if (StageStateDao.GetInst().IsClear(stage.id))
        {
            OnFinishTrophy();
        }
        else
        {
            // Only a full clear opens the clear reward dialog, which calls OnFinishTrophy when
            // done.
            if (defeatEnemy == enemyAmount)
            {
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("1_Stage_" + stage.id + "_" + stage.name);
                var prefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmClearReward", true);
                prefab.GetComponent<ConfirmClearReward>().SetStage(stage, OnFinishTrophy);
            }
            else
            {
                OnFinishTrophy();
            }
        }

        FirebaseAnalyticsWrapper101.EventCustomSet("EventBattleTag", "stage", stage.id);
    }

    public void OnFinishTrophy()
    {
        ShowTestResult();
    }

    private void ShowTestResult()
    {
        // With no recorded question states there is nothing to review, so the quest screen opens
        // directly.
        if (TestStateHolder.GetQuestionStateList().Count == 0)
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
            return;
        }
        DelegateList.OnFinish finishReview = delegate
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
        };
        // Otherwise the review list opens first and returns to the quest screen when it finishes.
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", screen =>
        {
            screen.GetComponent<ScreenReviewListController>().onFinish = finishReview;
        }, false);
    }

    public void ButtonTwitter()
    {
        EasyShare.Tweet(stage.nameJp + "をクリア！ #英語物語 ", true, "TagTrophy", "");
    }
}
