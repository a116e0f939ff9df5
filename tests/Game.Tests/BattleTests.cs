// J22-J25: battles played through the host, then the rules they rest on (WarLogic, the models' stats and
// GameResultLogic stars in-process where pure).
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Each battle test starts from game.PlayedSave() and edits the save's databases with game.Sql.
/// Then it either drives a running host with newline-separated click, wait and show commands and
/// checks the printed screens and stored values, or it calls the rule classes directly.
/// </summary>
public class BattleTests
{
    /// <summary>
    /// Script that goes from the MapTests.ToMap path into Kanto, then Tokyo, taps stage N's record,
    /// accepts the popup and waits for the battle; ToStage(2) taps
    /// Stage2/PartStageRecord/BackSprite.
    /// </summary>
    static string ToStage(int stage) => MapTests.ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage" + stage
        + "/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8";

    [Fact]
    public void RightAnswersWinAndTheSkillsAct()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The CardOnHand row with id 2 gets card 2001 before the host is started.
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set cardId = 2001 where id = 2");
        using var host = game.Start();
        host.Send(ToStage(1));
        // Uses the player skill and confirms it, then taps the button again: that second tap must
        // report no active object, so the button is gone after one use.
        string output = host.Send("click PartExploreNaviPlayerSkill\nwait 1\nshow\nclick YesButton\nwait 3\nclick PartExploreNaviPlayerSkill");
        Assert.Contains("Confirm: ConfirmPlayerSkill", output);
        Assert.Contains("no active object: PartExploreNaviPlayerSkill", output);
        Answer(game, host, true);
        Answer(game, host, true);
        // Polls one second at a time, with no count limit, until genre choices are back on the
        // screen.
        while (!host.Send("wait 1\nshow").Contains("GenreType")) { }
        // Uses Ally2's skill; its confirm must carry the 30% heal note for the whole party.
        output = host.Send("click Ally2/PartAlly/Target\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 3");
        Assert.Contains("Confirm: ConfirmUseSkill\n  Note: 味方全員のHPを30%回復", output);
        output = Play(game, host, true);
        Assert.Contains("Screen: ScreenTrophy", output);
        Assert.DoesNotContain("[Error]", output);
        // The clear is stored: stamp1 of stage 1 in StageState becomes 1.
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select stamp1 from StageState where stageId = 1"));
    }

    [Fact]
    public void TimedSkillsMarkTheirTurnsAndRaiseTheEnemiesCount()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // As in the first test, the hand row with id 2 gets a different card, here 2003, before
        // Start.
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set cardId = 2003 where id = 2");
        using var host = game.Start();
        host.Send(ToStage(1));
        // Each answer waits for the genres (after a defeated enemy they come later).
        for (int i = 0; i < 3; i++)
        {
            while (!host.Send("wait 1\nshow").Contains("GenreType")) { }
            Answer(game, host, true);
        }
        // One more poll, so both skills below are used on a question screen after the three right
        // answers.
        while (!host.Send("wait 1\nshow").Contains("GenreType")) { }
        // The leader's attack up (id 1, 1 turn) gets a mark with its turns left; card 2003's count up (id 9) an effect on the enemies.
        string output = host.Send("click Ally2/PartAlly/Target\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 3\nclick Ally1/PartAlly/Target\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 3");
        Assert.Contains("Confirm: ConfirmUseSkill\n  Note: 敵全員の攻撃カウントを1増加させる。", output);
        Assert.Contains("Confirm: ConfirmUseSkill\n  Note: 1ターンの間、味方全員の攻撃力を50%アップ", output);
        // Appended so the error check below covers the skill steps as well as the rest of the
        // battle.
        output += Play(game, host, true);
        Assert.Contains("Screen: ScreenTrophy", output);
        Assert.DoesNotContain("[Error]", output);
    }

    /// <summary>
    /// Joins the IntPref values of the quoted keys with '|' in key order, not in the order given.
    /// For chocolate, gold, lv, nowEx and nowAp it returns chocolate|gold|lv|nowAp|nowEx, since 'A'
    /// sorts before 'E'.
    /// </summary>
    static string Prefs(GameRun game, string keys) => game.Sql("EnglishRPGPref.bytes",
        "select group_concat(value, '|') from (select value from IntPref where key in (" + keys + ") order by key)");

    [Fact]
    public void FeedingAnEnemyRaisesItsDropChance()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Stage 1 gets a StageState row with every column 1, as the later tests do for the stages
        // before the one they play.
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1)");
        // Starts with 2 chocolates and 1 cookie; insert or replace overwrites any value the played
        // save already had.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('UserInfoDaochocolate', 2), ('UserInfoDaocookie', 1)");
        string output;
        using (var host = game.Start())
        {
            host.Send(ToStage(2));
            // Taps the first enemy to open its food popup, gives one chocolate, then tries to give
            // a second one; show after each step puts every popup into output.
            output = host.Send("click Enemy1/PartEnemy/AnchorLineTarget\nwait 1\nshow\nclick ButtonGiveChocolate\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\n"
                + "click ButtonGiveChocolate\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
            // Worked numbers: the popup starts at 20% and one chocolate brings it to 30%. The
            // stored count ends at 1, and the second try gets the lack confirm instead.
            Assert.Contains("PopUp: PopUpGiveFood\n  Drop: 20%", output);
            Assert.Contains("Confirm: ConfirmGiveChocolate\n  Title: チョコを1個あげる？", output);
            Assert.Contains("PopUp: PopUpGiveFood\n  Drop: 30%", output);
            Assert.Contains("Confirm: ConfirmLackOfChocolate", output);
            Assert.Equal("1", Prefs(game, "'UserInfoDaochocolate'"));
        }
        // The host is disposed first; game.Run plays a new session from the title screen
        // (ScreenTopStart) back to stage 2 to feed the one cookie.
        output = game.Run("click ScreenTopStart\nwait 3\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage2/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8\n"
            + "click Enemy1/PartEnemy/AnchorLineTarget\nwait 1\nclick ButtonGaveCookie\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\nclick ButtonGaveCookie\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmGiveCookie\n  Title: クッキーを1個あげる？", output);
        // 22% is the 20% start plus 2 from the cookie; the count then goes from 1 to 0, and the
        // second try gets the lack confirm.
        Assert.Contains("PopUp: PopUpGiveFood\n  Drop: 22%", output);
        Assert.Contains("Confirm: ConfirmLackOfCookie", output);
        Assert.Equal("0", Prefs(game, "'UserInfoDaocookie'"));
    }

    [Fact]
    public void ContinueCostsAChocolateAndGameOverOrRetireSpendsAp()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1),(2,1,1,1,1),(3,1,1,1,1),(4,1,1,1,1),(5,1,1,1,1),(2481,1,1,1,1),"
            + "(141,1,1,1,1),(142,1,1,1,1),(143,1,1,1,1),(144,1,1,1,1),(145,1,1,1,1),(146,1,1,1,1),(147,1,1,1,1)");
        // Province30 is set, and there is one chocolate, enough for one continue only; DECK_0_2 to
        // DECK_0_5 are set to 0.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Province30', 1), ('UserInfoDaochocolate', 1), ('DECK_0_2', 0), ('DECK_0_3', 0), ('DECK_0_4', 0), ('DECK_0_5', 0)");
        using (var host = game.Start())
        {
            // Enters a stage from Ogasawara's weekly list (tile UraBack) instead of through
            // ToStage.
            host.Send(MapTests.ToMap + "click Ogasawara\nwait 2\nclick ButtonWeekly\nwait 3\nclick UraBack\nwait 1\nclick PopUpCommonYesOff\nwait 8");
            // Answers wrong until the continue confirm appears, where Play stops because of its
            // until text.
            Assert.Contains("Confirm: ConfirmContinue", Play(game, host, false, "ConfirmContinue"));
            host.Send("click PopUpCommonYesOff\nwait 2");
            // Accepting the continue spent the only chocolate.
            Assert.Equal("0", Prefs(game, "'UserInfoDaochocolate'"));
            // After a second defeat the continue is offered again, though no chocolate is left;
            // declining it leads to the review list with nowAp at 10.
            Assert.Contains("Confirm: ConfirmContinue", Play(game, host, false, "ConfirmContinue"));
            Assert.Contains("Screen: ScreenReviewList", host.Send("click PopUpCommonNoOff\nwait 4\nshow"));
            Assert.Equal("10", Prefs(game, "'UserInfoDaonowAp'"));
        }
        // A new session that retires from Tokyo's stage 1: it must show the retire confirm with a
        // progress percent, then ConfirmCanChangeLevel, and nowAp must drop from 10 to 7.
        string output = game.Run("click ScreenTopStart\nwait 3\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\n"
            + "click PopUpCommonYesOff\nwait 3\nclick PartExploreNaviRetire\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 3\nshow");
        Assert.Matches("Confirm: ConfirmRetire\n  Note: ~ 進行度: [0-9]+％ ~", output);
        Assert.Contains("Confirm: ConfirmCanChangeLevel", output);
        Assert.Equal("7", Prefs(game, "'UserInfoDaonowAp'"));
    }

    [Fact]
    public void FirstClearGivesTheRewardsAndASecondClearNoClearReward()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1),(2,1,1,1,1),(3,1,1,1,1),(4,1,1,1,1),(5,1,1,1,1)");
        // Province1 is set and experience is 25, so the 15 from this clear makes 40 and brings
        // level 2.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Province1', 1), ('UserInfoDaonowEx', 25)");
        // Saitama's stage 1, which the asserts below find in StageState as stageId 2201.
        const string oakPath = "click Kanto\nwait 2\nclick Saitama\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8";
        // Closes the results: waits for the trophy screen, shows it, then presses ButtonOk three
        // times with waits between.
        const string done = "wait 6\nshow\nclick ButtonOk\nwait 2\nclick ButtonOk\nwait 2\nshow\nclick ButtonOk\nwait 2";
        using (var host = game.Start())
        {
            host.Send(MapTests.ToMap + oakPath);
            Play(game, host, true);
            string output = host.Send(done);
            // Any number of other trophy lines may come before GetEx and GetGold.
            Assert.Matches("Screen: ScreenTrophy\n(  .*\n)*  GetEx: 15\n  GetGold: 150\n", output);
            Assert.Contains("Confirm: ConfirmLevelUp\n  BeforeLevel: 1\n  BeforeDc: 30\n  BeforeAp: 20\n  BeforeFr: 5\n  AfterLevel: 2\n  AfterDc: 32\n  AfterAp: 21", output);
            Assert.Contains("Confirm: ConfirmClearReward\n  Title: かしの道初クリア報酬！\n  Present: チョコレートを2こゲット！", output);
            // In key order: 2 chocolates from the clear reward and gold 150. Level is 2, and nowAp
            // is 21, the AfterAp of the level-up. nowEx is 10: 25 + 15 = 40 before the level-up,
            // so the level took 30.
            Assert.Equal("2|150|2|21|10", Prefs(game, "'UserInfoDaochocolate', 'UserInfoDaogold', 'UserInfoDaolv', 'UserInfoDaonowEx', 'UserInfoDaonowAp'"));
            Assert.Equal("1|1", game.Sql("EnglishRPGDynamic.bytes", "select isClear, stamp1 from StageState where stageId = 2201"));
            // Returns through the review list and the main menu's explore button, then plays the
            // same stage again.
            host.Send("click ReviewStartButton\nwait 2\nclick ButtonOk\nwait 4\nclick OkButton\nwait 2\nclick PartMainMenu/ButtonExplore\nwait 3");
            host.Send("click Kanto\nwait 2\nclick Saitama\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8");
            Play(game, host, true);
            Assert.DoesNotContain("ConfirmClearReward", host.Send(done));
        }
        // After both clears, gold is 150 + 150 = 300 and chocolates are still 2, because the clear
        // reward is paid only the first time.
        Assert.Equal("2|300|16", Prefs(game, "'UserInfoDaochocolate', 'UserInfoDaogold', 'UserInfoDaonowAp'"));
    }

    [Fact]
    public void MonthlyStageRewardsScaleWithThePlayerLevel()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1),(2,1,1,1,1),(3,1,1,1,1),(4,1,1,1,1),(5,1,1,1,1),(2101,1,1,1,1)");
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('UserInfoDaolv', 3), ('UserInfoDaomaxEx', 80)");
        // The month at UTC+9 picks which MonthN tile is tapped.
        int month = DateTime.UtcNow.AddHours(9).Month;
        using var host = game.Start();
        string output = host.Send(MapTests.ToMap + "click Ogasawara\nwait 2\nclick ButtonMonthly\nwait 3\nclick Month" + month
            + "/PartStageMonthlyRecord/BackSprite\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 8");
        Assert.Contains("Confirm: ConfirmChallengeMonthly\n  NeedAp: 10", output);
        Play(game, host, true);
        // gold 500 + 10 * lv, exp 30 + 2 * lv, AP maxAp / 2
        Assert.Matches("  GetEx: 36\n  GetGold: 530\n", host.Send("wait 6\nshow"));
        // With lv 3 the formula gives gold 500 + 30 = 530 and exp 30 + 6 = 36. In key order the
        // values are gold, nowAp, nowEx, so nowAp is 10.
        Assert.Equal("530|10|36", Prefs(game, "'UserInfoDaogold', 'UserInfoDaonowAp', 'UserInfoDaonowEx'"));
    }

    [Fact]
    public void BossWithAFixedProbabilityDropsAtThatRate()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,1,1,1),(2,1,1,1,1),(3,1,1,1,1),(4,1,1,1,1),(5,1,1,1,1),(2201,1,1,1,1)");
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('Province1', 1)");
        using var host = game.Start();
        host.Send(MapTests.ToMap + "click Kanto\nwait 2\nclick Saitama\nwait 1\nclick Stage2/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8");
        string output = "";
        // At most 20 rounds. Each round opens the current enemy's popup and closes it; a 20% popup
        // is a zako, so one right answer is given before the next round. The loop stops once the
        // boss popup with 12% is shown, and the assert fails if it never is.
        for (int i = 0; i < 20 && !output.Contains("Drop: 12%"); i++)
        {
            output = host.Send("wait 2\nclick Enemy1/PartEnemy/AnchorLineTarget\nwait 1\nshow\nclick PartClose/Button");
            if (output.Contains("Drop: 20%")) { Answer(game, host, true); }
        }
        // The boss entry [21, 6, 1, 1, 12] gives 12% instead of the rank table; its zako (card 3, rare 1, rank 1) 20%.
        Assert.Contains("Drop: 12%\n  BossLabel: ボス戦では第１進化形態がドロップします。\n  CardName: いしのばん", output);
    }

    /// <summary>
    /// For single elements, the favoured pair gives 1.5, the reverse 0.5 and the same element 1;
    /// the mixed attributes must give exactly the listed values, such as 0.875.
    /// </summary>
    [Theory]
    [InlineData(EnumAttribute.Fire, EnumAttribute.Wind, 1.5f)]
    [InlineData(EnumAttribute.Wind, EnumAttribute.Fire, 0.5f)]
    [InlineData(EnumAttribute.Water, EnumAttribute.Fire, 1.5f)]
    [InlineData(EnumAttribute.Wind, EnumAttribute.Wind, 1f)]
    [InlineData(EnumAttribute.FireWater, EnumAttribute.WaterWind, 0.875f)]
    [InlineData(EnumAttribute.WindFire, EnumAttribute.Water, 1f)]
    [InlineData(EnumAttribute.FireWaterWind, EnumAttribute.Water, 1f)]
    public void AttributeEffectFollowsTheCycle(EnumAttribute from, EnumAttribute to, float effect)
    {
        Assert.Equal(effect, WarLogic.GetAttributeEffect(from, to));
    }

    /// <summary>
    /// A single-element attacker keeps its own element: Water against Fire stays Water.
    /// </summary>
    [Theory]
    [InlineData(EnumAttribute.FireWater, EnumAttribute.Fire, EnumAttribute.Wind)]
    [InlineData(EnumAttribute.FireWaterWind, EnumAttribute.WaterWind, EnumAttribute.Fire)]
    [InlineData(EnumAttribute.Water, EnumAttribute.Fire, EnumAttribute.Water)]
    public void DualAttackersUseTheOtherElement(EnumAttribute attacker, EnumAttribute target, EnumAttribute chosen)
    {
        Assert.Equal(chosen, WarLogic.ChooseAttribute(attacker, target));
    }

    /// <summary>
    /// Worked numbers: str 100 halves to 50, and Fire against Wind gives 1.5, so 75. A random
    /// factor from 0.9 to 1.1 makes 67.5 to 82.5, and speed ×1.2 makes 81 to 99. There are 20 draws
    /// to cover that randomness, and the 0.01 margin absorbs float error.
    /// </summary>
    [Fact]
    public void DamageIsHalfTheStrengthTimesEffectAndSpeed()
    {
        var attacker = new CharactorBaseModel { str = 100, attribute = EnumAttribute.Fire };
        var target = new CharactorBaseModel { attribute = EnumAttribute.Wind };
        for (int i = 0; i < 20; i++)
        {
            float speedy = WarLogic.CaluculateAllyDamege(target, attacker, true);
            Assert.InRange(speedy, 50 * 1.5f * 0.9f * 1.2f - 0.01f, 50 * 1.5f * 1.1f * 1.2f + 0.01f);
            float normal = WarLogic.CaluculateAllyDamege(target, attacker, false);
            Assert.InRange(normal, 50 * 1.5f * 0.9f - 0.01f, 50 * 1.5f * 1.1f + 0.01f);
        }
    }

    /// <summary>
    /// Linear from the base at level 1 to the max at lvMax 11. For level 6, hp is 100 + 100 × 5/10
    /// = 150 and str is 20 + 10 × 5/10 = 25. The level is CardOnHand's second argument, and
    /// attribute 2 must map to Water.
    /// </summary>
    [Theory]
    [InlineData(1, 100, 20)]
    [InlineData(6, 150, 25)]
    [InlineData(11, 200, 30)]
    public void AllyStatsRiseLinearlyWithLevel(int level, float hp, float str)
    {
        var card = new Card { hpBase = 100, hpMax = 200, strBase = 20, strMax = 30, lvMax = 11, attribute = 2 };
        var ally = new AllyModel(new CardOnHand(1, level, 0), card);
        Assert.Equal(hp, ally.maxHp);
        Assert.Equal(str, ally.str);
        Assert.Equal(EnumAttribute.Water, ally.attribute);
    }

    /// <summary>
    /// The Clear calls reset the static holders so state from other tests cannot leak in.
    /// </summary>
    [Fact]
    public void StarsNeedNoContinueNoDeathAndFewTurns()
    {
        var stage = new Stage { targetTurn = 2 };
        ChainHolder.Clear();
        TestStateHolder.Clear(stage);
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "a" }, null);
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "b" }, null);
        // With two questions against targetTurn 2, no continue and no death, all three stars are
        // earned.
        Assert.True(GameResultLogic.CanGetStar1() && GameResultLogic.CanGetStar2() && GameResultLogic.CanGetStar3(stage));
        // A third question, a continue and a death are all added before the second check, and then
        // no star may be earned.
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "c" }, null);
        ChainHolder.DoContine();
        ChainHolder.SetDied();
        Assert.False(GameResultLogic.CanGetStar1() || GameResultLogic.CanGetStar2() || GameResultLogic.CanGetStar3(stage));
    }

    /// <summary>Picks the first word genre shown, then its right (or a wrong) choice, found in the master data.</summary>
    public static string Answer(GameRun game, GameProcess host, bool right)
    {
        string shown = host.Send("show");
        var genres = Regex.Matches(shown, "  GenreType: (.*)").Select(m => m.Groups[1].Value).ToList();
        // Picks the first genre other than 文法, 1-based. For [文法, X] FindIndex gives 1, so Genre2
        // is tapped; when every genre is 文法 (or none is shown), -1 becomes 0 and Genre1 is tapped.
        int genre = Math.Max(genres.FindIndex(g => g != "文法"), 0) + 1;
        shown = host.Send("click Genre" + genre + "/PartGenre/PartGenruBack\nwait 3\nshow");
        string question = Regex.Match(shown, "  Question: (.*)").Groups[1].Value.Trim();
        // Each Sql row is split on '|' into cells. The rows kept are those where a cell equals the
        // question exactly. A row's right answer is its first cell, or its second cell when the
        // question is the first cell itself; grammar rows put the question in the second cell.
        var answers = game.Sql("EnglishRPGStatic.bytes", "select answer, answerJp, synonym, antonym from WordTest union all select answer, question, '', '' from GrammerTest").Split('\n')
            .Select(row => row.Split('|')).Where(row => row.Contains(question)).Select(row => row[0] == question ? row[1] : row[0]).ToList();
        var choices = Regex.Matches(shown, "  SelectionText: (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
        // Chooses the first choice that is a right answer when right is true, or the first one
        // that is not when it is false; if none matches, -1 leads to a tap on Selection0.
        int index = choices.FindIndex(c => answers.Contains(c) == right);
        // Selection names are 1-based, hence index + 1; the result holds the question screen
        // followed by the output of the tap.
        return shown + host.Send("click Selection" + (index + 1) + "/PartSelection/SelectionButton\nwait 6");
    }

    /// <summary>
    /// Answers until the battle screen is gone (or a confirm stops it); returns all that was printed. In a guided
    /// tutorial it also taps the tutorial's messages and goes on through the trophy to the review list.
    /// </summary>
    public static string Play(GameRun game, GameProcess host, bool right, string until = "Screen: ScreenTrophy", bool tutorial = false)
    {
        var all = new StringBuilder();
        // At most 80 rounds of a two-second wait and show; after that it returns what it has
        // without failing.
        for (int i = 0; i < 80; i++)
        {
            string shown = host.Send("wait 2\nshow");
            all.Append(shown);
            // The until text always ends the loop. Outside a tutorial, leaving ScreenExplore ends
            // it too; in a tutorial only the until text does. The check comes before the tutorial
            // taps, so with the trophy screen as until, ButtonOk is not pressed there.
            if (shown.Contains(until) || !tutorial && !shown.Contains("Screen: ScreenExplore")) { break; }
            // Taps the tutorial's message and OK button each round, and also ButtonOk on the
            // trophy screen.
            if (tutorial) { host.Send("click EffectTutorial/Tap\nclick EffectTutorial/OkButton" + (shown.Contains("Screen: ScreenTrophy") ? "\nclick ButtonOk" : "")); }
            // Answers only when genre choices are on the screen.
            if (shown.Contains("GenreType")) { all.Append(Answer(game, host, right)); }
        }
        return all.ToString();
    }
}
