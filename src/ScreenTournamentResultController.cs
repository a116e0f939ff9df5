/*
 * Tournament result screen. Show takes the cleared stage and dropped cards, records the run,
 * requests both ranks and grants a one-time chocolate for a first place. It then grants
 * experience, gold and cards and starts DesplayText to count the numbers up. DesplayText then
 * reveals any level-up dialog and the card drops. The OK button appears 0.2 s after that dialog
 * finishes, or after Show if there is none. ButtonOk shows pending reward dialogs one at a time
 * before moving to the review list, and the video button can double the gold.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ScreenTournamentResultController : MonoBehaviour
{
    public TextMesh course;

    private Stage stage;

    // 基本的な報酬
    public TextMesh getExText;

    public TextMesh getGoldText;

    public TextMesh turnText; // 問数の表示

    public GameObject expGage;

    // ドロップしたカード
    public CardGroupController cardGroupController;

    // 順位の表示
    public TextMesh deckCostText;

    public TextMesh turnRankText;

    public TextMesh deckCostRankText;

    // 追加報酬
    private bool gotTurnReward = false;
    private bool gotDeckCostReward = false;

    public GameObject okButton;

    // チャレンジならボタンを非表示にする
    public GameObject videoGroup;

    private List<CardOnHand> getCardList;

    /// <summary>
    /// Gold granted by Show after skill and shrine adjustments; VideoResult grants the same amount
    /// again for the doubled reward.
    /// </summary>
    private int stageGold;

    private void Start()
    {
        this.okButton.SetActive(false);
    }

    public void VideoButton()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        ConfirmVideoRewardController confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmVideoReward", true).GetComponent<ConfirmVideoRewardController>();

        // The bonus-card note appears only when cards dropped, matching VideoResult, which adds a
        // card only for a non-empty list.
        if (this.getCardList.Count > 0)
        {
            confirm.SetNote("※ドロップしたキャラの中から\nランダムで１枚プレゼント！");
        }
        else
        {
            confirm.SetNote(string.Empty);
        }

        confirm.SetTitle("動画を最後まで\n見てゴールド２倍に！", "Tournament", () =>
        {
            this.videoGroup.SetActive(false);

            // 動画再生
            SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo(this.VideoResult);
        });
    }

    /**
    * 動画広告の結果
    */
    private void VideoResult(bool result)
    {
        // Show already granted stageGold once, so on success only stageGold more is added while
        // ShowGold counts up to the doubled total; 240 granted in Show becomes 480 shown. On
        // failure the video group is shown again.
        if (result)
        {
            this.videoGroup.SetActive(false);

            // ドロップカードが2枚になる

            if (getCardList.Count > 0)
            {
                // 抽選して
                CardOnHand base1 = this.getCardList[UnityEngine.Random.Range(0, this.getCardList.Count)];

                // 新しいカードを生成して
                CardOnHand newCard = new CardOnHand(base1.cardId, base1.level, base1.ex);
                // Random.Range with int bounds excludes Count, so any drop can be picked. Its copy
                // is stored through GetNewCard, and the returned id is given to the new card.
                newCard.id = CardOnHandDao.GetInst().GetNewCard(base1.cardId, base1.level, base1.ex);

                // リストに追加
                this.getCardList.Add(newCard);

                // 6枚以上なら位置をずらす
                if (this.getCardList.Count > 6)
                {
                    // With more than 6 cards the group is moved to local x 12 before the display
                    // is rebuilt and the drop animation restarts.
                    this.cardGroupController.transform.SetLocalPositionX(12f);
                }

                this.cardGroupController.ShowGetCard(this.getCardList);
                StartCoroutine(this.cardGroupController.ShowStart());
            }

            // 　発生するｺﾞｰﾙﾄﾞ２倍
            StartCoroutine(this.ShowGold(this.stageGold * 2));

            // 差分を追加で加算
            UserInfoDao.GetInst().ObtainGold(this.stageGold);
        }
        else
        {
            this.videoGroup.SetActive(true);
        }

        // Completion is reported for both outcomes, with the result flag.
        SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete("tournamenttrophy", result);
    }

    /// <summary>
    /// Counts the gold label up in 15 steps of ceil(gold / 15), 0.03 s apart, clamping each shown
    /// value to gold and ending on gold itself; 0 gold skips the sound and animation.
    /// </summary>
    private IEnumerator ShowGold(int gold)
    {
        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            int increasingGold = 0;
            int increaseAmount = Mathf.CeilToInt(gold / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingGold += increaseAmount;
                getGoldText.text = Mathf.Min(increasingGold, gold).ToString();
                yield return new WaitForSeconds(0.03f);
            }
        }

        getGoldText.text = gold.ToString();
    }

    public void ButtonTwitter()
    {
        EasyShare.Tweet("ゆる山ハイキング #英語物語", true, "ScreenTournamentResult", string.Empty);
    }

    public void Show(Stage stage, List<CardOnHand> getCardList)
    {
        // 報酬を付与して表示する

        // 結果を保存
        this.stage = stage;
        this.getCardList = getCardList;

        #region 特別報酬

        // //////////////////////////////////////////
        // ユーザーの戦績を保存する
        TournamentRecordModel record = new TournamentRecordModel();
        // The record takes stored counters, the current deck's cost, the leader card from index 1
        // of that deck, the name saved by the tournament name popup and the number of answered
        // questions.
        record.countChallenge = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTCHALLENGE", 0);
        record.countRace = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTRACE", 0);
        record.courseId = this.stage.province;
        int deckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
        record.deckCost = DeckInfoArrayDao.GetInst().GetCost(deckId);
        record.leaderCardId = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(deckId, 1)).cardId;
        record.name = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        record.turn = TestStateHolder.GetQuestionStateList().Count;
        record.userLevel = UserInfoDao.GetInst().lv;

        // 達成度：トーナメントバトル回数の加算
        AchievementStateDao.GetInst().CountUp(13, 1);

        // The record is sent to the server and saved locally before the ranks are requested.
        TournamentLogic.SendInfoToServer(record);

        // 情報を保存して
        IxdaLixUtil.SaveModelToPlayerPrefs(record);

        // //////////////////////////////////////////
        // 特殊報酬がある場合加算する
        this.course.text = stage.nameJp;
        this.turnText.text = record.turn + string.Empty;
        // The rank arrives through a callback. On rank 1 the label turns dark red. Unless the
        // stored turn-reward flag is already true, the win count goes up, one chocolate is granted
        // and the flag is set, so no repeat grant happens while the flag stays true.
        TournamentLogic.GetTurnRank((int rank) =>
            {
                this.turnRankText.text = rank + "着";

                // 仮に1着になった場合は設定する
                if (rank == 1)
                {
                    this.turnRankText.color = new Color(152.0f / 255.0f, 6.0f / 255.0f, 6.0f / 255.0f);

                    // まだ報酬をもらってないなら追加する
                    bool gotReward = IxdaLixUtil.GetBool("PREF_KEY_GET_TURN_RANK_REWARD", false);
                    if (!gotReward)
                    {
                        int got = IxdaLixPlayerPrefs.GetInt("PRE_KEY_TOURNAMENT_FAST", 0);
                        got++;
                        IxdaLixPlayerPrefs.SetInt("PRE_KEY_TOURNAMENT_FAST", got);

                        UserInfoDao.GetInst().ObtainChocolate(1);
                        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("TournamentTurnRank", stage.nameJp, 1);

                        // 獲得ダイアログを表示するトリガー
                        this.gotTurnReward = true;
                        IxdaLixUtil.SetBool("PREF_KEY_GET_TURN_RANK_REWARD", true);
                    }
                }
            });

        this.deckCostText.text = record.deckCost + string.Empty;
        // Same handling for deck cost, with its own win counter and flag, so one run can earn both
        // rewards.
        TournamentLogic.GetDeckCostRank((int rank) =>
            {
                this.deckCostRankText.text = rank + "位";

                // 仮に1着になった場合は設定する
                if (rank == 1)
                {
                    this.deckCostRankText.color = new Color(152.0f / 255.0f, 6.0f / 255.0f, 6.0f / 255.0f);

                    // まだ報酬をもらってないなら追加する
                    bool gotReward = IxdaLixUtil.GetBool("PREF_KEY_GET_DECKCOST_RANK_REWARD", false);
                    if (!gotReward)
                    {
                        int got = IxdaLixPlayerPrefs.GetInt("PRE_KEY_TOURNAMENT_LOWCOST", 0);
                        got++;
                        IxdaLixPlayerPrefs.SetInt("PRE_KEY_TOURNAMENT_LOWCOST", got);

                        UserInfoDao.GetInst().ObtainChocolate(1);
                        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("TournamentDeckCostRank", stage.nameJp, 1);

                        // 獲得ダイアログを表示するトリガー
                        this.gotDeckCostReward = true;
                        IxdaLixUtil.SetBool("PREF_KEY_GET_DECKCOST_RANK_REWARD", true);
                    }
                }
            });
        #endregion
        #region 基本報酬

        // 経験値と獲得ゴールドを反映する
        float exAjust = SkillManager.GetExAjust();
        // Experience is the stage value times the skill factor and 1 + 0.1 per average level, then
        // 1.5 times with the shrine flag. Exp 100, factor 1.0 and average level 5 give 150, or 225
        // with the flag; the int casts drop fractions.
        float levelAdjust = (LevelManager.GetAverageLevel() * 0.1f) + 1f;
        int exValue = (int)(stage.exp * exAjust * levelAdjust);
        if (GameFlagDao.GetInst().boughtShrineMoreEx50)
        {
            exValue = (int)(exValue * 1.5);
        }

        // 限度を計算する
        int max = UserInfoDao.GetInst().maxEx;
        // maxEx and nowEx are read before ObtainEx so DesplayText can start the gauge from the old
        // amount.
        int before = UserInfoDao.GetInst().nowEx;
        UserInfoDao.GetInst().ObtainEx(exValue);

        // 獲得ゴールドを反映する
        float goldAjust = SkillManager.GetGoldAjust();
        // Gold follows the same pattern without the level factor: gold 200 with factor 1.2 gives
        // 240, or 360 with the shrine flag.
        this.stageGold = (int)(stage.gold * goldAjust);
        if (GameFlagDao.GetInst().boughtShrineMoreGold50)
        {
            this.stageGold = (int)(this.stageGold * 1.5);
        }

        UserInfoDao.GetInst().ObtainGold(this.stageGold);

        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("StageClear", stage.id + "_" + stage.nameJp, this.stageGold);

        // 表示する
        this.cardGroupController.ShowGetCard(getCardList);

        // データベースに反映する
        foreach (CardOnHand card in getCardList)
        {
            // The drops are displayed first and each is then stored as a new card; their reveal
            // animation starts only at the end of DesplayText.
            CardOnHandDao.GetInst().GetNewCard(card.cardId, card.level, card.ex);
        }

        // レベルアップを反映する
        GameObject confirmLevelUp = null;
        // A level-up dialog is created inactive and passed to DesplayText, which activates it
        // after the counters; its onFinish shows the OK button 0.2 s later. Without a level-up,
        // the OK button is scheduled here, 0.2 s after Show.
        if (UserInfoDao.GetInst().isLevelUp())
        {
            DelegateList.OnFinish onFinishLevelUp = () => this.Invoke("ShowOkButton", 0.2f);
            confirmLevelUp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLevelUp", false);
            confirmLevelUp.GetComponent<ConfirmLevelUpController>().onFinish = onFinishLevelUp;

            // 最初はアクティブ状態をfalseにしておく
            confirmLevelUp.SetActive(false);
        }
        else
        {
            this.Invoke("ShowOkButton", 0.2f);
        }

        // The stage's stamina cost is consumed after the rewards, and analytics logs it as a
        // negative amount.
        UserInfoDao.GetInst().ConsumeAp(stage.ap);
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageClear", stage.id + "_" + stage.nameJp, -stage.ap);

        // 獲得経験値とゴールドを表示する
        StartCoroutine(this.DesplayText(this.stageGold, exValue, confirmLevelUp, max, before, exValue));

        // ステージのスプライトのロックを解除する
        SingletonMonoBehaviour<LoadManager>.Instance.UnLockSpritesByStage(stage);
        #endregion
    }

    public void ShowOkButton()
    {
        this.okButton.SetActive(true);
    }

    private IEnumerator DesplayText(int gold, int exp, GameObject lvUp, int maxEx, int nowEx, int ex)
    {
        // The gauge is 200 units wide at full experience and starts at nowEx / maxEx of that
        // width.
        this.expGage.transform.SetLocalScaleX((nowEx / (float)maxEx) * 200f);

        if (gold != 0)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
            int increasingGold = 0;
            // Gold counts up in 15 steps of ceil(gold / 15) every 0.03 s: 100 gold steps by 7,
            // showing 7, 14, ... 98 and then 100, because 105 is clamped.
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
            int increasingExp = 0;
            // Experience counts the same way while the gauge grows to (nowEx + counted) * 200 /
            // maxEx, capped at 200. With nowEx 80, maxEx 100 and 50 exp, it steps by 4 and reaches
            // the cap after 5 steps.
            int increaseAmount = Mathf.CeilToInt(exp / 15f);
            for (int i = 0; i < 15; i++)
            {
                increasingExp += increaseAmount;
                getExText.text = Mathf.Min(increasingExp, exp).ToString();

                // ゲージを伸ばす
                float gageXScale = ((float)(nowEx + increasingExp) * 200f) / maxEx;
                if (gageXScale > 200f)
                {
                    gageXScale = 200f;
                }

                this.expGage.transform.SetLocalScaleX(gageXScale);

                yield return new WaitForSeconds(0.03f);
            }
        }

        getExText.text = exp.ToString();

        // レベルアップがある場合
        if (lvUp)
        {
            lvUp.SetActive(true);
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowBlackOutHalfPublic();
            // A destroyed Unity object compares as false, so this loop waits frame by frame until
            // the level-up dialog is destroyed; only then are the card drops shown.
            while (lvUp)
            {
                yield return null;
            }

            yield return new WaitForSeconds(0.1f);
        }

        // カードドロップを表示する
        StartCoroutine(this.cardGroupController.ShowStart());
    }

    /**
    * OKボタンを押した場合は出撃画面にもどります
    */
    public void ButtonOk()
    {
        if (this.stage == null)
        {
            Debug.LogError("stage is null");
            return;
        }

        // 報酬を取得している場合は報酬獲得ダイアログを表示する
        if (this.gotTurnReward)
        {
            // Each reward dialog calls ButtonOk again when closed, and its flag is cleared before
            // that, so the chain runs turn reward, deck-cost reward, then review list. With both
            // rewards, the OK action runs three times.
            ConfirmTournamentRewardController confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTournamentReward", true).GetComponent<ConfirmTournamentRewardController>();
            confirm.ShowTurnReward();
            confirm.callback = new Action(this.ButtonOk);
            this.gotTurnReward = false;

            // ターン数報酬を獲得した場合うぃ加算
            AchievementStateDao.GetInst().CountUp(19, 1);

            return;
        }

        if (this.gotDeckCostReward)
        {
            ConfirmTournamentRewardController confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTournamentReward", true).GetComponent<ConfirmTournamentRewardController>();
            confirm.ShowDeckCostReward();
            confirm.callback = new Action(this.ButtonOk);
            this.gotDeckCostReward = false;
            AchievementStateDao.GetInst().CountUp(20, 1);
            return;
        }

        // Only after every pending reward dialog has been shown does the screen move on and log
        // the battle event for the stage.
        this.ShowScreenReviewList();

        FirebaseAnalyticsWrapper101.EventCustomSet("EventBattleTournament", "stage", this.stage.id);
    }

    private void ShowScreenReviewList()
    {
        // The review list is shown first; when it finishes, the tournament screen is opened with a
        // loading display.
        ScreenManager.OnShowFinish onFinishShowScreenReviewList = delegate (GameObject screen)
        {
            screen.GetComponent<ScreenReviewListController>().onFinish = delegate ()
            {
                SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenTournament", null);
            };
        };

        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", onFinishShowScreenReviewList, false);
    }
}
