// J20-J29 (the map and its stage pop-ups) and J6/J8 (guided tutorials, unlock notices and tips).
using Xunit;

/// <summary>
/// Each test builds a save with GameRun, drives the game with a script of click, wait, drag, type
/// and show commands, and then checks two things: the text that show prints, and the rows left in
/// the EnglishRPGPref and EnglishRPGDynamic files, read back through SQL.
/// </summary>
public class MapTests
{
    // From the title to the map: the login bonus and the server notice come first.
    internal const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";

    [Fact]
    public void MapOpensAreasAndProvincesByTheirNeeds()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Kinki and Saitama are clicked while they are still locked, and the script reports "no
        // active object" for each and carries on, so a single run checks both the locked and the
        // open areas and provinces.
        string output = game.Run(ToMap + "click Kinki\nclick Kanto\nwait 2\nclick Saitama\nclick Tokyo\nwait 1\nshow");
        Assert.Contains("no active object: Kinki", output);
        Assert.Contains("no active object: Saitama", output);
        Assert.Contains("PopUp: PopUpStage\n  Title: かえで町\n  NeedAp: 3\n  StageTitle: かえで道 1", output);
        // All three expected values are 1, so the check holds in whatever order group_concat joins
        // the rows.
        Assert.Equal("1|1|1", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from IntPref where key in ('PREF_KEY_COUNT_OPEN_QUEST', 'PRE_KEY_AREANEWFLAG1', 'PRE_KEY_PROVINCENEWFLAG1')"));
        // Marking Area1 as open between the runs is what lets the next run's Kinki click reach
        // Osaka's stage pop-up.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Area1', 1)");
        // This run leaves out the ButtonOk and notice clicks of ToMap and still gets to the map.
        output = game.Run("click ScreenTopStart\nwait 3\nclick Kinki\nwait 2\nclick Osaka\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpStage\n  Title: あしの岸", output);
        // Two runs that each reached the map leave the counter at 2.
        Assert.Equal("2", game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key = 'PREF_KEY_COUNT_OPEN_QUEST'"));
    }

    /// <summary>
    /// Whole seconds of local time since DateTime's zero point, as text, computed as ticks /
    /// 10,000,000; for example, 638,000,000,000,000,000 ticks give "63800000000". It is written as
    /// the AP recovery timestamp, so the run sees the last recovery as happening at setup.
    /// </summary>
    static string NowSeconds() => (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString();

    [Fact]
    public void StageStartsAfterItsChallengeConfirm()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The first show captures the challenge confirm before it is accepted, and the second,
        // four seconds after the yes, captures the explore screen.
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nshow\n"
            + "click PopUpCommonYesOff\nwait 4\nshow");
        // The leader skill text keeps its trailing space before the line break, so the expected
        // string must keep it too.
        Assert.Contains("Confirm: ConfirmChallenge\n  NeedAp: 3\n  StageTitle: かえで道 1\n  LeaderSkill: 火属性の味方全員のHPを10%アップ \n"
            + "  HelperSkill: 助っ人が設定されていません。", output);
        Assert.Contains("Screen: ScreenExplore\n", output);
    }

    [Fact]
    public void LowApAndAFullCardBoxStopTheStart()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The save gets one AP, two chocolates and a card limit of 4, which is below the five
        // cards it holds, so the start runs into both checks in turn.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('UserInfoDaonowAp', 1), ('UserInfoDaochocolate', 2), ('UserInfoDaolimitCard', 4);"
            + "insert or replace into StringPref values ('RecoverAp.timestamp', '" + NowSeconds() + "')");
        // The card limit confirm comes first and ButtonContinue passes it; the lack of AP confirm
        // follows, and its yes spends a chocolate to refill AP.
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nshow\n"
            + "click ButtonContinue\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmOverCardLimit\n  Amount: 現在<color=red>5</color>体/Max4体", output);
        Assert.Contains("Confirm: ConfirmLackOfAp", output);
        Assert.Contains("Confirm: ConfirmRecoveriedAp", output);
        // The expected text lists the chocolate first and the AP second: one chocolate left of the
        // two (2 - 1), and AP refilled to 20.
        Assert.Equal("1|20", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from IntPref where key in ('UserInfoDaochocolate', 'UserInfoDaonowAp') order by key"));
    }

    /// <summary>A save with stages 1-5 cleared (the islands show) plus the given rows.</summary>
    static GameRun IslandSave(string stageStates = "", string prefs = "")
    {
        // The caller owns the returned GameRun and disposes it, as each test does with using.
        var game = new GameRun();
        game.PlayedSave();
        // Each row's five values are stageId, isClear, stamp1, stamp2 and stamp3. stageStates is
        // appended as it is, so it must start with a comma, as in ",(2101,1,0,0,0)".
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1),(2,1,1,1,1),(3,1,1,1,1),(4,1,1,1,1),(5,1,1,1,1)" + stageStates);
        // An empty prefs skips the insert, because "values " with nothing after it would not be
        // valid SQL.
        if (prefs != "") { game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values " + prefs); }
        return game;
    }

    [Fact]
    public void UraNeedsAllStampsThenBuildsItsStage()
    {
        // Province1 is marked cleared while stage 5 lacks its third stamp, so the ura entry is
        // refused.
        using var game = IslandSave(prefs: "('Province1', 1)");
        game.Sql("EnglishRPGDynamic.bytes", "update StageState set stamp3 = 0 where stageId = 5");
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick UraBack\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmNeedClearAllStamp", output);
        game.Sql("EnglishRPGDynamic.bytes", "update StageState set stamp3 = 1 where stageId = 5");
        // Once the stamp is restored, a new run from the title accepts the ura confirm, waits
        // eight seconds for the stage and taps the first enemy, which opens the feeding pop-up.
        output = game.Run("click ScreenTopStart\nwait 3\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\nclick UraBack\nwait 1\nshow\nclick ButtonYes\nwait 8\nclick Enemy1/PartEnemy/AnchorLineTarget\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmChallengeUra\n  Ap: 10\n  Province: かえで町\n  Drop: 2%", output);
        // The stage built for the ura challenge has id 30001.
        Assert.Contains("StageDetail/1_Stage_30001_/1_Start", output);
        // The drop rate varies, so it is matched as any decimal, while the card name must be one
        // of these five.
        Assert.Matches("PopUp: PopUpGiveFood\n  Drop: [0-9.]+%\n  CardName: (はっぱのこ|みずたまり|ひのこ|いしのばん|かえでのぬし)\n", output);
    }

    [Fact]
    public void UraDropRateCountsTheStagesWhoseCardsAreAllOwned()
    {
        using var game = IslandSave(prefs: "('Province1', 1)");
        // With cards 1, 2 and 3 recorded as got, the shown drop rises from the 2% of the test
        // above to 7%.
        game.Sql("EnglishRPGDynamic.bytes", "insert into GetCardRecord (cardId) values (1), (2), (3)");
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick UraBack\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmChallengeUra\n  Ap: 10\n  Province: かえで町\n  Drop: 7%", output);
    }

    [Fact]
    public void MonthlyOpensThisMonthAndSellsAnHourOfAnother()
    {
        // Stages 2101 and 2481 are cleared on top of the island save, and the three chocolates are
        // enough to open one other month.
        using var game = IslandSave(",(2101,1,0,0,0),(2481,1,0,0,0)", "('UserInfoDaochocolate', 3)");
        // This is the month after the current one in UTC+9, wrapping December to January: 12 % 12
        // + 1 = 1, and month 5 gives 6.
        int other = DateTime.UtcNow.AddHours(9).Month % 12 + 1;
        // The other month is clicked twice. The first click offers to open it for an hour; after
        // the yes, the second click shows its challenge confirm. PartBack then returns to the
        // islands so the weekly list can be opened.
        string output = game.Run(ToMap + "click Ogasawara\nwait 2\nclick ButtonMonthly\nwait 3\nshow\nclick Month" + other + "/PartStageMonthlyRecord/BackSprite\nwait 1\nshow\n"
            + "click PopUpCommonYesOff\nwait 3\nclick Month" + other + "/PartStageMonthlyRecord/BackSprite\nwait 1\nshow\nclick PartBack/Button\nwait 1\nclick ButtonWeekly\nwait 3\nshow");
        Assert.Contains("Time: 今月のみ", output);
        Assert.Contains("Title: " + other + "月のまつりを１時間限定で開く？", output);
        Assert.Contains("Confirm: ConfirmChallengeMonthly\n  NeedAp: 10\n  StageTitle: " + other + "月のまつり", output);
        Assert.Matches("PopUp: PopUpStageWeekly\n(  .*\n)*  Time: 本日のみ", output);
        // Opening the month spends all three chocolates and writes one StringPref row whose key
        // ends in the zero-based month; for example, other = 6 gives PREF_KEY_MONTHLY_STAGE5.
        Assert.Equal("0|1", game.Sql("EnglishRPGPref.bytes", "select (select value from IntPref where key = 'UserInfoDaochocolate'), "
            + "(select count(*) from StringPref where key = 'PREF_KEY_MONTHLY_STAGE" + (other - 1) + "')"));
        // The server address moves to port 1 on the loopback address, where the monthly list's
        // request is expected to fail; the twelve-second wait leaves room for the error to show.
        game.ServerUrl = "http://127.0.0.1:1";
        output = game.Run("click ScreenTopStart\nwait 3\nclick Ogasawara\nwait 2\nclick ButtonMonthly\nwait 12\nshow");
        Assert.Contains("Confirm: ConfirmNetworkError", output);
    }

    [Fact]
    public void PhoneticPagesFollowClearedProvincesAndWaitADay()
    {
        using var game = IslandSave(",(2481,1,0,0,0)");
        // The stamp is the current time in ticks, so the next page is a full day away, shown as 23
        // hours 59 minutes.
        game.Sql("EnglishRPGPref.bytes", "insert into StringPref values ('PHONETICSTAMP', '" + DateTime.Now.Ticks + "')");
        // Stage2 is not open yet, so clicking it brings the progress confirm instead of a stage.
        string output = game.Run(ToMap + "click Ogasawara\nwait 2\nclick ButtonPhonetic\nwait 2\nshow\nclick Stage2/PartPhoneticStageRecord/BackSprite\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpStagePhonetic\n  Title: 音の島1", output);
        Assert.Contains("State: 解放まで23時間59分", output);
        Assert.Contains("Confirm: ConfirmPhoneticProgress", output);
        // Clearing these provinces and stages moves the list forward: it now opens at 音の島5, and
        // NaviGroup/ButtonBack steps back to 音の島4.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Province48', 1), ('Province49', 1), ('Province51', 1), ('Province52', 1)");
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (247,1,0,0,0),(257,1,0,0,0),(262,1,0,0,0)");
        output = game.Run("click ScreenTopStart\nwait 3\nclick Ogasawara\nwait 2\nclick ButtonPhonetic\nwait 2\nshow\nclick NaviGroup/ButtonBack\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpStagePhonetic\n  Title: 音の島5", output);
        Assert.Contains("PopUp: PopUpStagePhonetic\n  Title: 音の島4", output);
    }

    [Fact]
    public void CategoryStageStartsItsEvent()
    {
        using var game = IslandSave();
        // The yes starts the stage; once it has loaded, the first genre is picked so that the
        // first question shows.
        string output = game.Run(ToMap + "click Ogasawara\nwait 2\nclick ButtonCategory\nwait 1\nclick EigoOnly/BackSprite\nwait 1\nshow\nclick ButtonYes\nwait 8\nclick Genre1/PartGenre/PartGenruBack\nwait 3\nshow");
        Assert.Contains("Confirm: ConfirmEventChallengeEnglishOnly\n  Ap: 5", output);
        Assert.Contains("StageDetail/1_Stage_172_Word Trial/1_Start", output);
        // English-only: an English question with English choices (forms 3-5), never the Japanese forms.
        Assert.Matches("  Question: [A-Za-z' -]+ \n  BeforeResult: New\n(  SelectionText: [A-Za-z' -]+\n){4}", output);
    }

    [Fact]
    public void CategoryStagePreparationStartsItsEvent()
    {
        using var game = IslandSave();
        // The preparation button is pressed instead of the yes, and the stage still starts.
        string output = game.Run(ToMap + "click Ogasawara\nwait 2\nclick ButtonCategory\nwait 1\nclick Center/BackSprite\nwait 1\nclick ButtonPreparation\nwait 8\nshow");
        // No prepared question names a segment, so the preparation screen has no group to show and starts the stage.
        Assert.Contains("StageDetail/1_Stage_171_Exam Trial/1_Start", output);
        Assert.Contains("Screen: ScreenExplore\n", output);
        Assert.DoesNotContain("[Error]", output);
    }

    [Fact]
    public void CategoryStageToeicBuildsItsScreenOnce()
    {
        using var game = IslandSave();
        string output = game.Run(ToMap + "click Ogasawara\nwait 2\nclick ButtonCategory\nwait 1\nclick ToeicOnly/BackSprite\nwait 1\nclick ButtonYes\nwait 8\nshow");
        Assert.Contains("StageDetail/1_Stage_203_Business Trial/1_Start", output);
        // The doubled backslash matches a literal backslash followed by n in the printed
        // GenreType, not a line break.
        Assert.Contains("Screen: ScreenExplore\n  GenreType: TOEIC\\n単語\n", output);
        // A second ScreenExplore would pool the stage's sounds again.
        Assert.DoesNotContain("is already Pooled", output);
    }

    [Fact]
    public void PhaseNoticeAfterItsStageAndTipsAfterLaterClears()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Province1 is open and AP stands at 120 of 120, which pays for the repeated stage starts
        // below.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Province1', 1), ('UserInfoDaomaxAp', 120), ('UserInfoDaonowAp', 120), ('UserInfoDaomaxEx', 100000)");
        // Start keeps one game process open, so each Send carries on from where the last one
        // stopped, unlike Run.
        using var host = game.Start();
        // These clicks pass the screens after a won battle up to the review start and one more ok,
        // and then show what is left.
        const string done = "wait 6\nclick ButtonOk\nwait 2\nclick ButtonOk\nwait 2\nclick ButtonOk\nwait 2\nclick ReviewStartButton\nwait 2\nclick ButtonOk\nwait 4\nshow";
        host.Send(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8");
        BattleTests.Play(game, host, true);
        host.Send(done + "\nclick PartBack/Button\nwait 1");
        // Opening explore after the first clear brings up the village's phase notice, and OkButton
        // closes it.
        string output = host.Send("click PartMainMenu/ButtonExplore\nwait 4\nshow\nclick OkButton\nwait 1");
        Assert.Contains("Confirm: ConfirmPhase\n  Title: ふれあい村がひらいた！\n  Note: 村でみんなとおしゃべりしよう。", output);
        // Tips come after about one clear in three of a stage with id 7 or more that is not its province's last.
        for (int i = 0; i < 20 && game.Sql("EnglishRPGDynamic.bytes", "select count(*) from TipsState") == "0"; i++)
        {
            host.Send("click Kanto\nwait 2\nclick Saitama\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8");
            BattleTests.Play(game, host, true);
            output = host.Send(done);
            host.Send("click PartBack/Button\nwait 2\nclick Button\nwait 1");
        }
        // Exactly one tip is recorded, and its id is 2001.
        Assert.Equal("2001", game.Sql("EnglishRPGDynamic.bytes", "select group_concat(id) from TipsState"));
        Assert.DoesNotContain("Screen:", output);
        // After OkButton closes the tip, a stage pop-up titled かしの丘 shows.
        Assert.Contains("PopUp: PopUpStage\n  Title: かしの丘", host.Send("click OkButton\nwait 2\nshow"));
    }

    [Fact]
    public void MonthlyAndWeeklyNoticesShowOnceEachAfterTheirIslandStages()
    {
        using var game = IslandSave();
        // This first run visits the islands before stage 2101 is recorded, so no notice is due in
        // it.
        game.Run(ToMap + "click Ogasawara\nwait 2");
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (2101,1,0,0,0)");
        const string islands = "click ScreenTopStart\nwait 3\nclick Ogasawara\nwait 2\nshow\nclick OkButton\nwait 1\n";
        // The islands are opened twice in one run, and the monthly notice still has to appear only
        // once.
        string output = game.Run(islands + "click PartBack/Button\nwait 2\nclick Ogasawara\nwait 2\nshow");
        // Splitting on the notice gives two parts exactly when it occurs once; for example, "xNy"
        // split on "N" gives "x" and "y".
        Assert.Equal(2, output.Split("Confirm: ConfirmPhase\n  Title: 月替わりステージがひらいた！").Length);
        Assert.DoesNotContain("曜日ステージ", output);
        // Clearing stage 2481 brings the weekly notice, and the monthly one must not come back.
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (2481,1,0,0,0)");
        output = game.Run(islands);
        Assert.Contains("Confirm: ConfirmPhase\n  Title: 曜日ステージがひらいた！", output);
        Assert.DoesNotContain("月替わりステージ", output);
    }

    [Fact]
    public void APhaseIdWithoutAPhaseRowShowsNothing()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The village's phase 2001 (stage 1) taken out of a copy of the master data.
        string assets = Path.Combine(game.DataDir, "assets");
        Directory.CreateDirectory(assets);
        string master = Path.Combine(assets, "EnglishRPGStatic.bytes");
        File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "EnglishRPGStatic.bytes"), master);
        // The sqlite3 command-line tool must be on the path, and WaitForExit makes the row removal
        // finish before the game reads the copy.
        System.Diagnostics.Process.Start("sqlite3", new[] { master, "delete from Phase where id = 2001" })!.WaitForExit();
        // GAME_STREAMING_ASSETS points the run at the edited copy.
        game.Settings["GAME_STREAMING_ASSETS"] = assets;
        // The first run reaches the map while stage 1 is not yet cleared; clearing it before the
        // second run is what would raise phase 2001.
        game.Run(ToMap);
        game.Sql("EnglishRPGDynamic.bytes", "insert or replace into StageState(stageId, isClear, stamp1, stamp2, stamp3) values (1, 1, 1, 1, 1)");
        string output = game.Run(ToMap + "show");
        // The map still opens as usual even though the phase row is gone.
        Assert.Contains("Screen: ScreenQuest", output);
        Assert.DoesNotContain("ConfirmPhase", output);
    }

    /// <summary>A save in the guided tutorial at the given progress, the stages before it cleared.</summary>
    static GameRun TutorialSave(int progress, int clearedStages)
    {
        // The caller disposes the returned GameRun.
        var game = new GameRun();
        game.PlayedSave();
        // PRE_KEY_TUTORIAL_PROGRESS sets the step, and GameFlagDaoneedTutorial = 1 keeps the
        // tutorial on.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('GameFlagDaoneedTutorial', 1), ('PRE_KEY_TUTORIAL_PROGRESS', " + progress + ")");
        // clearedStages = 0 inserts nothing, while 3 inserts stages 1-3 with all their stamps.
        for (int stage = 1; stage <= clearedStages; stage++) { game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (" + stage + ",1,1,1,1)"); }
        return game;
    }

    /// <summary>
    /// The result reads as "progress|flag"; for example, "9|0" once the tutorial has ended.
    /// </summary>
    static string Progress(GameRun game) => game.Sql("EnglishRPGPref.bytes",
        "select (select value from IntPref where key = 'PRE_KEY_TUTORIAL_PROGRESS') || '|' || (select value from IntPref where key = 'GameFlagDaoneedTutorial')");

    // The repair confirm (fewer than 8 cards seen) lets the start go on; the tutorial's first message starts the stage.
    const string TutorialStart = "click ScreenTopStart\nwait 3\nclick ButtonStart\nwait 4\nclick EffectTutorial/Tap\nwait 2";

    /// <summary>
    /// Each case starts at an even progress and ends one higher after its stage: 0 becomes 1 with
    /// stage 1, 2 becomes 3 with stage 2, and 4 becomes 5 with stage 3.
    /// </summary>
    [Theory]
    [InlineData(0, 0, "1|1")]
    [InlineData(2, 1, "3|1")]
    [InlineData(4, 2, "5|1")]
    public void TutorialStagesAdvanceTheProgress(int progress, int clearedStages, string after)
    {
        using var game = TutorialSave(progress, clearedStages);
        using var host = game.Start();
        host.Send(TutorialStart);
        BattleTests.Play(game, host, true, "Screen: ScreenReviewList", tutorial: true);
        Assert.Equal(after, Progress(game));
        // progress / 2 + 1 picks the stage that was played: 0 gives 1, 2 gives 2 and 4 gives 3.
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select isClear from StageState where stageId = " + (progress / 2 + 1)));
    }

    [Fact]
    public void TutorialSkillAndHelperStepsEndWithTheSpecialGacha()
    {
        // Progress 6 with stages 1-3 cleared is the skill step, which is played to its result and
        // ends at 7.
        using (var game = TutorialSave(6, 3))
        using (var host = game.Start())
        {
            // The step taps the leader's skill: card 9999's normal skill.
            string output = host.Send(TutorialStart + "\nwait 6\nclick EffectTutorial/OkButton\nwait 2\nclick Ally1/PartAlly/Target\nwait 1\nshow\nclick EffectTutorial/Tap\nwait 3\nclick EffectTutorial/OkButton");
            Assert.Contains("Confirm: ConfirmUseSkill\n  Note: 1ターンの間、味方全員の攻撃力を50%アップ", output);
            BattleTests.Play(game, host, true, "Screen: ScreenReviewList", tutorial: true);
            Assert.Equal("7|1", Progress(game));
        }
        // Progress 7 with stages 1-4 cleared is the helper step: its helper record opens the
        // friend call, and the step ends the tutorial with the special gacha.
        using (var game = TutorialSave(7, 4))
        using (var host = game.Start())
        {
            string output = host.Send(TutorialStart + "\nclick EffectTutorial/Tap\nwait 4\nshow\nclick Record1/PartHelperRecord/Back\nwait 2\nclick EffectTutorial/OkButton\nwait 8");
            Assert.Contains("PopUp: PopUpFriendCall", output);
            BattleTests.Play(game, host, true);
            // After the battle, the result ok, a tutorial message and the story skip lead to the
            // gacha.
            output = host.Send("wait 6\nclick ButtonOk\nwait 3\nshow\nclick EffectTutorial/OkButton\nwait 8\nclick StorySkip\nwait 3\nclick EffectTutorial/OkButton\nwait 2\nshow");
            Assert.Contains("PopUp: ConfirmClearSpecialGacha", output);
            Assert.Contains("Screen: ScreenGachaClearSpecial", output);
            // "9|0" means the progress moves past 8 and the tutorial flag is cleared.
            Assert.Equal("9|0", Progress(game));
            // The gacha's card goes into slot 3, new cards 1 and 2 into slots 4 and 5.
            string slots = game.Sql("EnglishRPGPref.bytes", "select group_concat(value) from (select value from IntPref where key in ('DECK_0_4', 'DECK_0_5') order by key)");
            // The cards are listed in CardOnHand id order, not slot order.
            Assert.Equal("1|2", game.Sql("EnglishRPGDynamic.bytes", "select group_concat(cardId, '|') from (select cardId from CardOnHand where id in (" + slots + ") order by id)"));
        }
    }

    // Deck edit (1): card 21 into slot 2; strengthen (3): card 153 (given) fed to card 21; evolve (5): card 21 at
    // level 10 evolves with cards 1, 2, 3 (given) into 22. Each ends on ScreenQuest with the next progress.
    [Theory]
    [InlineData(1, 1, "drag AnchorIcon02/PartIconOnHand AnchorAlliesCard2/PartAlliesCard\nwait 2\nclick EffectTutorial/Tap\nwait 2",
        "2|1 9999:1 21:1 21 0")]
    [InlineData(3, 2, "drag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 2\ndrag AnchorIcon03/PartIconOnHand Sacrifice1/PartDeleteIcon\n"
        + "wait 2\nclick PartOkButton\nwait 1\nclick PopUpCommonYesOff\nwait 6\nclick EffectTutorial/Tap\nwait 2", "4|1 9999:1 21:10 21 9660")]
    [InlineData(5, 3, "click EffectTutorial/Tap\nwait 2\ndrag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 2\n"
        + "click EffectTutorial/OkButton\nwait 2\nclick PartOkButton\nwait 2\nclick StorySkip\nwait 6\nclick EffectTutorial/Tap\nwait 2", "6|1 9999:1 22:1 22 9000")]
    public void TutorialCardStepsAdvanceTheProgress(int progress, int clearedStages, string input, string after)
    {
        using var game = TutorialSave(progress, clearedStages);
        // The hand after the deck edit step: the leader and card 21 (steps 1 and 5 rebuild it themselves); the
        // starter cards' records are gone as step 0 deletes them (more than 8 seen would end the tutorial).
        game.Sql("EnglishRPGDynamic.bytes", "delete from CardOnHand where id > 2; update CardOnHand set cardId = 21 where id = 2; "
            + "delete from GetCardRecord where cardId in (49, 112, 133, 146)");
        // After TutorialStart, each case's input carries its step through to ScreenQuest.
        string output = game.Run(TutorialStart + "\n" + input + "\nshow");
        // Only the output after the last echoed "> show" is checked, so an earlier screen cannot
        // satisfy the assertion.
        Assert.Contains("Screen: ScreenQuest", output.Substring(output.LastIndexOf("> show")));
        // DECK_0_2 holds the CardOnHand id that sits in deck slot 2.
        string slot2 = game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key = 'DECK_0_2'");
        // The four parts are the progress pair, the hand as cardId:level in id order, the card in
        // slot 2, and the gold (0 when unset); for example, the strengthen case expects "4|1
        // 9999:1 21:10 21 9660".
        Assert.Equal(after, Progress(game) + " " + game.Sql("EnglishRPGDynamic.bytes", "select group_concat(cardId || ':' || level, ' ') from (select * from CardOnHand order by id)")
            + " " + game.Sql("EnglishRPGDynamic.bytes", "select cardId from CardOnHand where id = " + slot2) + " " + game.Sql("EnglishRPGPref.bytes", "select ifnull((select value from IntPref where key = 'UserInfoDaogold'), 0)"));
    }

    [Fact]
    public void MoreThanEightCardsSeenEndsTheTutorial()
    {
        using var game = TutorialSave(2, 1);
        // Nine card ids are recorded as seen, and insert or ignore keeps any id the save already
        // holds only once.
        game.Sql("EnglishRPGDynamic.bytes", "insert or ignore into GetCardRecord (cardId) values (1), (2), (3), (21), (153), (1000), (4), (157), (158)");
        string output = game.Run("click ScreenTopStart\nwait 3\nshow");
        // The tutorial flag drops to 0 while the progress stays at 2.
        Assert.Equal("2|0", Progress(game));
        Assert.Contains("Screen: ScreenQuest", output);
        // The start then goes through the ordinary login bonus.
        Assert.Contains("PopUp: PopUpLoginBonus", output);
    }
}
