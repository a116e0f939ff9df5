/*
 * Shows the result screen after a TG event stage and credits its rewards. Show works out
 * experience and gold from the share of enemies defeated, the completion flag, the correct-answer
 * ratio, shrine purchases and the room flag. It credits them to the user, saves newly met stamp
 * conditions, and starts DesplayText to animate the numbers. DesplayText counts up the bonus gold,
 * stage gold and experience in turn, pops each earned stamp, then reveals the level-up dialog that
 * ShowLevelUp prepared hidden. It waits until that dialog's finish callback clears lvUpPrefab. The
 * OK button appears 0.2 seconds after either that callback or, with no level-up, right after Show.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using static DelegateList;
using UnityEngine;

public class ScreenTGEventTrophyController : MonoBehaviour
{
    public TextMesh getExText;
    public TextMesh getGoldText;
    public TextMesh no1AnswerBonusGoldText;
    public GameObject header;
    /// <summary>
    /// Kept from Show so ButtonOk and ButtonTwitter can report and name the cleared stage.
    /// </summary>
    Stage stage;
    public GameObject star1Stamp;
    public GameObject star2Stamp;
    public GameObject star3Stamp;
    public TextMesh star3Text;
    public TextMesh turnText;
    public GameObject expGage;
    public GameObject okButton;
    public GameObject videoGroup;
    /// <summary>
    /// Set by each Show call: stageGold is the stage reward after all multipliers, and fastestGold
    /// is the extra bonus on top of it.
    /// </summary>
    int stageGold;
    int fastestGold;
    public SpriteRenderer sRoomLabel;
    /// <summary>
    /// Room label sprites, indexed by sFlag 0, 1 or 2 in Show.
    /// </summary>
    public Sprite[] sRoomLabelArray;

    void Start()
    {
        // Hidden until the reward sequence ends; ShowOkButton reveals it.
        okButton.SetActive(false);
    }

    /// <summary>
    /// Counts getGoldText up to gold in 15 steps of 0.03 seconds, using the same stepping as
    /// DesplayText. Zero skips the sound and count and just shows 0.
    /// </summary>
    IEnumerator ShowGold(int gold)
    {
        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            var increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (var i = 0; i < 15; i ++)
            {
                increasingGold += increaseAmount;
                getGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        getGoldText.text = gold.ToString();
    }

    /// <summary>
    /// Same count-up as ShowGold, but on the fastest-answer bonus text.
    /// </summary>
    IEnumerator ShowFastGold(int gold)
    {
        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            var increasingGold = 0;
            var increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (var i = 0; i < 15; i ++)
            {
                increasingGold += increaseAmount;
                no1AnswerBonusGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        no1AnswerBonusGoldText.text = gold.ToString();
    }

    /// <summary>
    /// Every call credits experience and gold and saves stamps at once, so calling it twice grants
    /// the rewards twice.
    /// </summary>
    public void Show(Stage stage, float defeatEnemy, float enemyAmount, bool fastest, bool isComp, bool beforeDevide, int sFlag)
    {
        float correctRacio = TestStateHolder.GetCorrectRacio();

        // Multiplier from the battle result. Full clear: 2, plus 1 for isComp, plus 1 for a
        // perfect ratio, so 2 to 4. Partial clear: 1 plus the defeated share, plus 1 if perfect.
        // For example, 3 of 5 defeated without a perfect ratio gives 1.6.
        float area;
        if (defeatEnemy == enemyAmount)
        {
            area = 2;
            if(isComp){
                area++;
            }
            if(correctRacio == 1f){
                area++;
            }
        }
        else
        {
            area = 1 + (defeatEnemy / enemyAmount);
            if(correctRacio == 1f){
                area++;
            }
        }

        // Scales by enemy count over 5: 4 with 5 enemies stays 4, and 4 with 10 enemies becomes 8.
        // When both counts are 0, the full-clear branch is taken and this makes area 0.
        area = area * enemyAmount / 5;

        this.stage = stage;

        // An average level of 10 gives 2, so stage.exp 100 with area 4 gives 800 experience, or
        // 1200 with the shrine bonus below.
        var avgLv = LevelManager.GetAverageLevel() * 0.1f + 1;
        var ex = (int)(stage.exp * avgLv * area);
        if (GameFlagDao.GetInst().boughtShrineMoreEx50)
        {
            ex = (int)(ex * 1.5);
        }
        // Read before ObtainEx below, so the gauge animation starts from the level the player had
        // before this reward.
        var maxEx = UserInfoDao.GetInst().maxEx;
        var nowEx = UserInfoDao.GetInst().nowEx;
        stageGold = (int)(stage.gold * area);
        if (GameFlagDao.GetInst().boughtShrineMoreGold50)
        {
            stageGold = (int)(stageGold * 1.5);
        }
        // The label and the room multiplier apply only when beforeDevide is false. Flag 2 triples
        // and flag 1 doubles both gold and experience, after the shrine bonus.
        if(beforeDevide){
            sRoomLabel.gameObject.SetActive (false);
        }else{
            sRoomLabel.gameObject.SetActive(true);
            switch(sFlag){
                case 2:
                    stageGold *= 3;
                    ex *= 3;
                    sRoomLabel.sprite = sRoomLabelArray[2];
                    break;
                case 1:
                    stageGold *= 2;
                    ex *= 2;
                    sRoomLabel.sprite = sRoomLabelArray[1];
                    break;
                case 0:
                    sRoomLabel.sprite = sRoomLabelArray[0];
                    break;
                // Any other flag is logged and leaves the rewards unmultiplied and the label
                // sprite unchanged.
                default:
                    Debug.LogError("sFlag" + sFlag);
                    break;
            }
        }
        UserInfoDao.GetInst().ObtainEx(ex);

        fastestGold = 0;
        
        // Bonus is 30% of stage gold scaled by the correct ratio: 1000 gold at 0.8 gives 240,
        // credited together with stageGold.
        if (fastest)
        {
            fastestGold = (int)(stageGold * 0.3f * correctRacio);
        }
        UserInfoDao.GetInst().ObtainGold(stageGold + fastestGold);
        // Achievement counter 14 grows by the same total gold just credited.
        AchievementStateDao.GetInst().CountUp(14, stageGold + fastestGold);
            // Reports the stage's base gold, not the multiplied amount credited above.
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("StageClear", stage.id + "_" + stage.nameJp, stage.gold);

        // Shows the correct ratio as a whole-number percentage, for example 0.85 as 85%.
        turnText.text = correctRacio.ToString("P0");

        // These become true whenever a condition is met in this run, even if it was met before.
        // Only the saving below depends on the earlier clear state. DesplayText pops a stamp for
        // each one that is true.
        var stamp1 = false;
        var stamp2 = false;
        var stamp3 = false;
        var actionList = new Queue<Action>();

        star1Stamp.SetActive(false);

        // Read once before any ClearStamp call, so each check compares against the state from
        // before this run.
        var clearState = StageStateDao.GetInst().GetClearState(stage);
        if (defeatEnemy == enemyAmount)
        {
            stamp1 = true;

            if (!clearState.stamp1)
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
        if (isComp)
        {
            stamp2 = true;

            if (!clearState.stamp2)
            {
                star2Stamp.SetActive(false);

                StageStateDao.GetInst().ClearStamp2(stage);
            }
        }
        else
        {
            star2Stamp.SetActive(false);
        }

        // Fixed caption for the third star, which needs a 100% correct ratio to match the check
        // below.
        star3Text.text = "正解率100%でクリア";
        star3Stamp.SetActive(false);
        if (correctRacio == 1f)
        {
            stamp3 = true;

            if (!clearState.stamp3)
            {
                star3Stamp.SetActive(false);

                StageStateDao.GetInst().ClearStamp3(stage);
            }
        }
        else
        {
            star3Stamp.SetActive(false);
        }

        // Reports the stage's action points as a negative amount.
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageClear", stage.id + "_" + stage.nameJp, -stage.ap);

        // With a level-up, showing the OK button is handed to the dialog's finish callback.
        // Without one, it is scheduled right away.
        if (UserInfoDao.GetInst().isLevelUp())
        {
            ShowLevelUp(actionList);
        }
        else
        {
            Invoke("ShowOkButton", 0.2f);

            if (actionList.Count != 0)
            {
                var action = actionList.Dequeue();
                action();
            }
        }

        // Started after ShowLevelUp so that lvUpPrefab is already set. If all amounts are zero and
        // no stamp is earned, the coroutine runs to its end within this call without yielding.
        StartCoroutine(DesplayText(stageGold, ex, fastestGold, maxEx, nowEx, stamp1, stamp2, stamp3));

        header.GetPartCompornent<PartExploreHeaderController>().ShowStage(stage);
        // Fills the header gauge with the defeated share, for example 3 of 5 as 0.6.
        header.GetPartCompornent<PartExploreHeaderController>().ShowGage(defeatEnemy / enemyAmount);
        // Header colliders are turned off so the header cannot be tapped behind the result screen.
        header.SetAllChildColiderEnable(false);                
    }

    /// <summary>
    /// Creates the level-up dialog hidden so it does not cover the count-up. DesplayText shows it
    /// later, and the callback shows the OK button.
    /// </summary>
    void ShowLevelUp(Queue<Action> actionList)
    {
        OnFinish onFinish = delegate()
        {
            Invoke("ShowOkButton", 0.2f);

            if (actionList.Count != 0)
            {
                var action = actionList.Dequeue();
                action();
            }

            // Clearing the field is what ends DesplayText's wait loop.
            lvUpPrefab = null;
        };

        lvUpPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLevelUp", false);
        lvUpPrefab.GetComponent<ConfirmLevelUpController>().onFinish = onFinish;
        lvUpPrefab.SetActive(false);
    }

    public void ShowOkButton()
    {
        okButton.SetActive(true);
    }

    /// <summary>
    /// chain is the fastest-answer bonus gold. The new-stamp flags choose which stamps pop, in
    /// order 1, 2, 3.
    /// </summary>
    IEnumerator DesplayText(int gold, int exp, int chain, int maxEx, int nowEx, bool newStamp1, bool newStamp2, bool newStamp3)
    {
        // Gauge width is 200 at full: nowEx 50 of maxEx 100 starts it at 100. The cap holds it at
        // 200 when nowEx exceeds maxEx.
        expGage.transform.SetLocalScaleX(Mathf.Min((float)nowEx / (float)maxEx * 200, 200));

        if (chain != 0){
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");

            var increasingChain = 0;
            // Steps by ceil(chain / 15): 100 steps by 7, and Min caps the fifteenth step (105) at
            // 100.
            var increaseAmount = Mathf.CeilToInt(chain / 15f);

            for (var i = 0; i < 15; i ++)
            {
                increasingChain += increaseAmount;
                no1AnswerBonusGoldText.text = Mathf.Min(increasingChain, chain).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }
        // Sets the exact final value, which also shows 0 when the count was skipped.
        no1AnswerBonusGoldText.text = chain.ToString();

        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");

            var increasingGold = 0;
            var increaseAmount = Mathf.CeilToInt(gold / 15f);

            for (var i = 0; i < 15; i ++)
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
            var increaseAmount = Mathf.CeilToInt(exp / 15f);

            for (var i = 0; i < 15; i ++)
            {
                increasingExp += increaseAmount;
                getExText.text = Mathf.Min(increasingExp, exp).ToString();
                // Grows the gauge with the counted experience: nowEx 50 plus 30 of maxEx 100 gives
                // 160, capped at 200 when the level overflows.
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

            // Grows the stamp from scale 0 to 0.3 over 11 frames of 0.03 seconds, then plays the
            // stamp sound.
            for (var i = 0; i < 11; i ++)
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

            for (var i = 0; i < 11; i ++)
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

            for (var i = 0; i < 11; i ++)
            {
                star3Stamp.transform.SetLocalScaleX(0.03f * i);
                star3Stamp.transform.SetLocalScaleY(0.03f * i);
                yield return new WaitForSeconds(0.03f);
            }

            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
        }

        if (lvUpPrefab != null)
        {
            lvUpPrefab.SetActive(true);
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowBlackOutHalfPublic();
            // Waits frame by frame until the dialog's onFinish sets lvUpPrefab to null, then waits
            // 0.1 seconds more.
            while (lvUpPrefab != null)
            {
                yield return null;
            }
            yield return new WaitForSeconds(0.1f);
        }
    }

    /// <summary>
    /// Level-up dialog shared by ShowLevelUp, its finish callback and DesplayText; null means none
    /// is pending.
    /// </summary>
    GameObject lvUpPrefab;

    public void ButtonOk()
    {

        // With no recorded questions, it disconnects at once and skips the review list and the
        // analytics event below. Otherwise it disconnects without quest first, and the full
        // Disconnect runs when the review list finishes.
        if (TestStateHolder.GetQuestionStateList().Count == 0)
        {
            TGEventUtil.Disconnect();
            return;
        }
        OnFinish onFinish = delegate()
        {
            TGEventUtil.Disconnect();
        };
        TGEventUtil.DisconnectWithoutQuest();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", delegate(GameObject screen)
        {
            screen.GetComponent<ScreenReviewListController>().onFinish = onFinish;
        }, false);
        // Logs the cleared stage id only on the review-list path.
        FirebaseAnalyticsWrapper101.EventCustomSet("EventBattleEvent","stage",stage.id);
    }

    public void ButtonTwitter()
    {
        // Posts the stage's Japanese name with a fixed clear message and hashtag.
        EasyShare.Tweet(stage.nameJp + "をクリア！ #英語物語 ", true, "TGEventTrophy", string.Empty);
    }
}
