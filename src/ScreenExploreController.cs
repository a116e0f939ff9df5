/*
 * Drives one stage run: a progress value climbs from 0 toward 1, a battle starts each time it
 * reaches the next encounter point, and the boss follows the last one. SetStage must run before
 * Start, since Start and the story callbacks read stage; it builds the encounter points, enemies,
 * allies and skills. Start plays the opening story, whose callback starts the StartGame loop; that
 * loop hands off to BattleEnemies or BattleBoss and stops. ShowBattle counts every battle in
 * nowCount, and Win then either restarts the loop through RestartQuest or, once the boss is
 * beaten, goes to the clear story and trophy screen. Retire and GameOver charge the stage AP and
 * leave the stage.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class ScreenExploreController : MonoBehaviour, IRecieveBattleResult, ISkipableAnimation, INaviButton {
    public GameObject partExploreHeaderAnchor;
    public GameObject tweetAnchor;
    public GameObject animationAnchor;
    public GameObject naviAnchor;
    public GameObject battleAnchor;

    protected Stage stage;
    protected int nowCount;
    private int maxCount;
    private int exploreCount;
    /// <summary>
    /// Progress values at which regular battles start, one per encounter, filled in by SetStage.
    /// </summary>
    private float[] encountPoints;
    private float percent;
    private EnemyGroup bossEnemy;
    protected List<EnemyGroup> zakoEnemy;
    private AllyGroup allyGroup;
    public GameObject encountBoss;

    public float speed = 0.2f;

    /// <summary>
    /// Collects each reward card passed to Win, for the trophy screen.
    /// </summary>
    public List<CardOnHand> getCardList = new List<CardOnHand>();

    public PartExploreNavi navi;

    bool isFirstBattle = true;

    bool needExplore;

    public bool isExplore = false;

    void Start() {
        PerformanceManager.ChangeHighPerformance();

        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
        StoryProsess.StartStage(stage, OnFinishBeforeStory);

        // Looks the navigator up by its clone name, so that object must already exist when Start
        // runs or GetComponent is called on null.
        navi = GameObject.Find("PartExploreNavi(Clone)").GetComponent<PartExploreNavi>();

        this.partExploreHeaderAnchor.GetPart().GetComponent<PartExploreHeaderController>().ShowStage(stage);
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + stage.id + "_" + stage.name, "1_Start");

        // カードオーバーしてて
        if (CardOnHandDao.GetInst().HasMaxCard()) {
            GetCardLogic.overLimitCard = true;
        }
        else {
            GetCardLogic.overLimitCard = false;
        }

    }

    /// <summary>
    /// Static, so it stays set across stage runs. When true, the opening story goes straight to the
    /// boss sequence, and AfterBeforeBossStory clears the stage without a battle.
    /// </summary>
    public static bool skipButtle = false;

    /// <summary>
    /// Moves progress to the next encounter point, or to 1.0 when none remain, and shows the tweet
    /// at once. While StartGame is running, its next step then meets its trigger: a point at 0.4
    /// becomes 0.41 and the battle starts.
    /// </summary>
    public void SkipAnimation() {
        if (this.nowCount < this.maxCount) {
            this.percent = this.encountPoints[this.nowCount];
        }
        else {
            this.percent = 1.0f;
        }

        this.tweetAnchor.GetPartCompornent<TweetController>().ShowTweetAtWance();
    }

    private void OnFinishBeforeStory() {
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();

        if (skipButtle) {
            StartCoroutine(BattleBoss());
            return;
        }

        StartCoroutine(StartGame());
        this.animationAnchor.GetPartCompornent<PartExploreAnimationController>().ShowStage(stage);

        if (needExplore) {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Explore");
        }

        this.tweetAnchor.GetPartCompornent<TweetController>().SetRandomTweetOneTime(this.stage.tweetId, 1f, 0.04f);

    }

    public void Retire() {
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + stage.id + "_" + stage.name, "Retire");
        GameObject go = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmRetire", true);
        ConfirmCommon confirm = go.GetComponent<ConfirmCommon>();

        // Progress is truncated to a whole percent; the 0.99 boss-approach value shows as 99. AP
        // is consumed only in onYes.
        confirm.SetNote("~ 進行度: " + (int)(this.percent * 100f) + "％ ~");

        confirm.onYes = delegate() {
            UserInfoDao.GetInst().ConsumeAp(stage.ap);

            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageRitire", stage.id + "_" + stage.nameJp, -stage.ap);
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxRetire");

            SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm(delegate() {
                GameObject confirmAfter = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCanChangeLevel", true);
            });

            // Without any recorded answers the player returns to the quest screen; otherwise the
            // review list opens with canGetBonus off, as in BackToQuest.
            if (TestStateHolder.GetQuestionStateList().Count == 0) {
                SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
            } else {
                ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen) {
                    screen.GetComponent<ScreenReviewListController>().canGetBonus = false;
                };
                SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", onShowFinish);
            }
        };
    }

    /// <summary>
    /// Resets the shared holders for the new stage, then spreads maxCount encounter points evenly
    /// up to 0.8, leaving 0.8 to 1.0 before the boss. With enemyAmount 4 the points are 0.2, 0.4,
    /// 0.6 and 0.8; with 0 the array is empty and progress runs straight to the boss. hpTimes and
    /// strTimes go to the builders of both regular and boss groups.
    /// </summary>
    public void SetStage(Stage stage, float hpTimes = 1f, float strTimes = 1f) {
        this.stage = stage;

        ChainHolder.Clear();
        TestStateHolder.Clear(stage);
        HelperHolder.SetHelper();


        this.nowCount = 0;
        this.exploreCount = IxdaLixUtil.GetAutoIncrementNo("MyConst.autoIncrementKeyForTestCount");
        this.maxCount = stage.enemyAmount; //遭遇戦の数

        this.percent = 0.0f;

        this.encountPoints = new float[this.maxCount];

        for (int i = 0; i < this.encountPoints.Length; i++) {
            this.encountPoints[i] = 0.8f / this.maxCount * (i + 1);
        }

        this.zakoEnemy = EnemyBuilder.buildGroupList(stage.enemy, hpTimes, strTimes);
        this.bossEnemy = EnemyBuilder.buildGroup(stage.boss, hpTimes, strTimes);
        this.bossEnemy.SetBossFlag();

        this.allyGroup = new AllyGroup();
        this.allyGroup.Init();

        SkillManager.Clear();
        SkillManager.SetAllyGroup(this.allyGroup);
        SkillManager.AddLeaderSkill(this.allyGroup.Get(0).card, this.allyGroup.Get(0).cardOnHandId);

        this.allyGroup.UpdateHp();

        // Runs last so it can override the 0.0 progress set above.
        ChangeExploreSetting();

    }

    // 探索スピードの設定値をみて、探索するかしないか
    public void ChangeExploreSetting() {
        needExplore = true;

        // 以前クリアしていて、なおかつスピードアップが設定されている場合、ショートカットで進む
        if (GameFlagDao.GetInst().GetFlag("SkillExploreSetting", false)
            && StageStateDao.GetInst().IsClear(stage.id)) {
            // With progress at 1.0, the first StartGame step still snaps back to the first
            // encounter point. Regular battles therefore still happen; only the waits, fades and
            // explore music are dropped.
            this.percent = 1.0f;
            needExplore = false;
        }
    }

    /// <summary>
    /// Stops once isExplore is cleared. Each pass adds 0.01 to progress, first waiting speed *
    /// encounter count / 100 seconds when exploring; speed 0.2 with 4 encounters gives 0.008 s per
    /// step. Reaching the next point snaps progress to it, waits for the tweet, starts
    /// BattleEnemies and ends the loop. Reaching 1.0 with no encounters left holds the gauge at
    /// 0.99 and starts BattleBoss instead. When needExplore is false no pass yields, so the trigger
    /// is reached within one frame.
    /// </summary>
    public IEnumerator StartGame() { //ステージ開始直後

        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();

        isExplore = true;

        PartExploreHeaderController header = this.partExploreHeaderAnchor.GetPartCompornent<PartExploreHeaderController>();

        while (true) {
            //ステージ開始直後

            if (!isExplore) {
                break;
            }

            // 探索が省略される場合、すぐに終了
            if (needExplore) {
                yield return new WaitForSeconds(speed * encountPoints.Length / 100.0f);
            }

            this.percent = this.percent + 0.01f;

            //タッチしてないで進むと、またたくまに進む             
            if (nowCount < maxCount && this.percent >= this.encountPoints[nowCount]) {
                //炎の23%とかでの処理

                percent = encountPoints[nowCount];


                header.ShowGage(percent);


                if (needExplore) {
                    while (!this.tweetAnchor.GetPartCompornent<TweetController>().IsTweetFinished()) {
                        yield return new WaitForSeconds(1.0f); //１秒まってくれ、タップがここで消える
                    }
                }


                StartCoroutine(this.BattleEnemies());
                break;
            }
            else if (this.percent >= 1.0f) {
                //ボス直前の話に行くとき
                percent = 0.99f;
                header.ShowGage(percent);

                if (needExplore) {
                    while (!this.tweetAnchor.GetPartCompornent<TweetController>().IsTweetFinished()) {
                        yield return new WaitForSeconds(this.speed * this.encountPoints.Length / 100.0f);
                    }

                    yield return new WaitForSeconds(1.0f);

                }

                StartCoroutine(this.BattleBoss());
                break;
            }

            header.ShowGage(percent);
        }

        yield return null;

    }

    # region 遭遇戦

    public IEnumerator BattleEnemies() {

        this.animationAnchor.GetPartCompornent<PartExploreAnimationController>().StopAnimation();
        if (needExplore) {
            yield return new WaitForSeconds(0.5f);
            SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.5f, delegate() { });

            yield return new WaitForSeconds(0.5f);
        }

        HideQuest();
        EnemyGroup zakoGroup = GetZakoEnemy();
        zakoGroup.InitAll();

        //バトルできる
        ShowBattle(zakoGroup);
        this.isExplore = false;
    }

    /// <summary>
    /// Stage 30008 takes groups in list order by nowCount, so its list needs at least maxCount
    /// groups. Every other stage picks a random group, which needs a non-empty list. Subclasses can
    /// override the choice.
    /// </summary>
    protected virtual EnemyGroup GetZakoEnemy() {
        if (stage.id  == 30008)	{
			return zakoEnemy[nowCount];
		}

		return zakoEnemy[new System.Random().Next(zakoEnemy.Count)];
    }

    # endregion

    #region ボス戦

    /// <summary>
    /// Reached from StartGame, or directly from OnFinishBeforeStory when skipButtle is set. The
    /// boss battle starts only after the pre-boss story calls AfterBeforeBossStory.
    /// </summary>
    public IEnumerator BattleBoss()//ボス入る直前
    {
        this.animationAnchor.GetPartCompornent<PartExploreAnimationController>().StopAnimation();

        SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectEncountBoss", encountBoss);


        if (needExplore) {
            yield return new WaitForSeconds(0.5f);
            SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.5f, delegate() { });
            yield return new WaitForSeconds(0.5f);
        }

        HideQuest();

        SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + stage.id + "_" + stage.name, "3_FinishZakoBattle");
        StoryProsess.BeforeBoss(stage, AfterBeforeBossStory);
        this.isExplore = false;
    }

    private void AfterBeforeBossStory() {
        if (skipButtle) {
            StageClear();

            return;
        }

        bossEnemy.InitAll();

        //バトルできる
        ShowBattle(bossEnemy, true);

        SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectEncounterEnemyBoss", 1);
    }
    #endregion

    # region Common

    void HideQuest() {
        this.partExploreHeaderAnchor.SetActive(false);
        this.animationAnchor.SetAllChildRendererEnable(false);
        this.animationAnchor.SetAllChildColiderEnable(false);
        this.tweetAnchor.SetActive(false);
    }

    /// <summary>
    /// Every battle, regular or boss, increments nowCount. That count selects the next encounter
    /// point and lets Win recognise the boss fight: with 3 encounters it is 3 after the last
    /// regular battle and 4 after the boss.
    /// </summary>
    void ShowBattle(EnemyGroup enemyGroup, bool isBoss = false) {
        this.battleAnchor.GetComponent<IxdaLixPart>().CreatePart();
        this.battleAnchor.GetPartCompornent<BattleController>().Init(enemyGroup, this.allyGroup, this.exploreCount, this.isFirstBattle, this.stage, true);
        this.isFirstBattle = false;
        this.nowCount++;
    }



    void RestartQuest() {

        // Picks a new tweet only when nowCount is even, that is after every second battle.
        if (this.nowCount % 2 == 0) {
            this.tweetAnchor.GetPartCompornent<TweetController>().SetRandomTweetOneTime(this.stage.tweetId, 1f, 0.04f);
        }

        this.partExploreHeaderAnchor.SetActive(true);
        this.animationAnchor.SetAllChildRendererEnable(true);
        this.animationAnchor.SetAllChildColiderEnable(true);
        this.animationAnchor.GetPartCompornent<PartExploreAnimationController>().RestartAnimation();
        this.tweetAnchor.SetActive(true);
        this.StartCoroutine(this.StartGame());
    }

    public void GameOver() {
        GameObject go = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectGameover", 1);
        EffectController controller = go.GetComponent<EffectController>();
        // BackToQuest runs as the finish callback of the game-over effect.
        controller.SetOnFinish(BackToQuest);
    }

    public void BackToQuest() {
        // Charges the stage AP as a retire does and opens the review list with canGetBonus off.
        UserInfoDao.GetInst().ConsumeAp(stage.ap);
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageGameOver", stage.id + "_" + stage.nameJp, -stage.ap);

        ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen) {
            screen.GetComponent<ScreenReviewListController>().canGetBonus = false;
        };

        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", onShowFinish);
    }

    // cardOnHand はない場合が存在する, 存在したらCardOnHandが渡ってくる
    public void Win(CardOnHand cardonHand) {

        if (navi != null) {
            navi.DisablePlayerSkill();
            navi.EnableRecord();
        }


        //報酬のカード
        if (cardonHand != null) {
            this.animationAnchor.GetPart().GetComponent<PartExploreAnimationController>().GetCard();
            this.getCardList.Add(cardonHand);
            this.naviAnchor.GetPartCompornent<PartExploreNavi>().GetNewCard();
        }

        // nowCount exceeds maxCount only after the boss battle, because ShowBattle has already
        // counted it; otherwise a fade leads back into exploring.
        if (this.nowCount > this.maxCount) {
            //ボス撃破
            GameObject go = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectClear", 1);
            EffectController controller = go.GetComponent<EffectController>();
            controller.SetOnFinish(StageClear);
        } else {
            //ボス出る前かつザコ倒した
            SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.3f, delegate() { 
                if (needExplore) {
                    SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Explore");
                }

                this.RestartQuest();
            });
        }
    }

    /// <summary>
    /// Runs the finishing story and then AfterClear, which subclasses can override. Also entered
    /// from AfterBeforeBossStory, without any boss battle, when skipButtle is set.
    /// </summary>
    void StageClear() {
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        StoryProsess.FinishStage(stage, AfterClear);
    }


    protected virtual void AfterClear() {
        ScreenManager.OnShowFinish onShowFinish = delegate(GameObject screen) {
            screen.GetComponent<ScreenTrophyController>().Show(stage, getCardList);
        };

        // Empties the list of shown popups before switching to the trophy screen, which receives
        // the stage and every collected card.
        SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTrophy", onShowFinish);  
    }
    #endregion

    public void SelectAttribute() {
    }

    public void OnRecieveResult(EnumQuizeResult result) { //ちゃれんじ探索

        // ちゃれんじの方はレベル変化しないようにする
        if (!GameFlagDao.GetInst().needTutorial) {
            // Results change levels only while needTutorial is true; otherwise they are ignored
            // here.
            return;
        }

        // 間違える回数が一定以上なら問題のレベルを少し下げる
        if (result == EnumQuizeResult.Wrong
                || result == EnumQuizeResult.TimeOver
                || result == EnumQuizeResult.Pass) {
            Debug.Log("ChangeLevel");
            int wordLevel = GameFlagDao.GetInst().GetInt("WordLevelSetting", 0);
            int grammarLevel = GameFlagDao.GetInst().GetInt("GrammerLevelSetting", 0);

            // Each level drops by one only when above zero, independently of the other: word 2 and
            // grammar 0 become word 1 and grammar 0. When both are already 0, nothing is rebuilt.
            if (wordLevel <= 0 && grammarLevel <= 0) {
                return;
            }

            if (wordLevel > 0) {
                --wordLevel;
                GameFlagDao.GetInst().SetInt("WordLevelSetting", wordLevel);

            }
            if (grammarLevel > 0) {
                --grammarLevel;
                GameFlagDao.GetInst().SetInt("GrammerLevelSetting", grammarLevel);
            }

            QuestionHolder.PrepareQuestion(EnumEvent.All); //course,subjectがallをいれても、全部取ってくる訳ではない
            // All four genre parts of the child quiz controller then rebuild their questions from
            // the freshly prepared set.
            GroupQuizeController quizController = GetComponentInChildren<GroupQuizeController>();


            quizController.genre1.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
            quizController.genre2.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
            quizController.genre3.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();
            quizController.genre4.GetPartCompornent<PartGenreController>().genre.ReCreateQuestion();


        }
    }

    public void Next() {


    }

    public void PlayerSkill() {
        this.battleAnchor.GetPartCompornent<BattleController>().PlayerSkill();
    }
}
