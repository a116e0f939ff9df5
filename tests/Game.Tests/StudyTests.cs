// J9-J19 study and quiz: the study hub, categories, paid packs, level check, preview, history, review, the
// quiz in a stage, the post-stage review and bonus, word lookup; then the rules they rest on.
using System.Diagnostics;
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// Tests of the study screens and of the quiz inside battles. A test uses a single game.Run or,
/// when a later click depends on what was shown, a host process from game.Start with Send. A right
/// answer is found by reading the shown question, looking up its answer in the static WordTest
/// table and finding that answer's place among the SelectionText lines; place % 4 + 1 gives a
/// different place, and so a wrong answer. Tests seed QuestionState and IntPref rows before
/// running, to set up due reviews, study levels and category flags. Results are read back from the
/// Pref and Dynamic databases.
/// </summary>
public class StudyTests
{
    /// <summary>
    /// From the title screen to the study hub.
    /// </summary>
    const string ToStudy = "click ScreenTopStart\nwait 2\nclick ButtonLog\nwait 1\n";
    // From the title into the first stage's first battle (the login bonus and the server notice come first on the map).
    const string ToBattle = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\n"
        + "click Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8\n";
    /// <summary>
    /// Retires from the battle through its confirm, which lands on the review list.
    /// </summary>
    const string Retire = "wait 8\nclick PartExploreNaviRetire\nwait 1\nclick PopUpCommonYesOff\nwait 3\n";

    /// <summary>
    /// Returns an empty string when the key is absent, and several asserts compare against that.
    /// </summary>
    static string Pref(GameRun game, string key)
    {
        return game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key='" + key + "'");
    }

    static int Chocolate(GameRun game)
    {
        string value = Pref(game, "UserInfoDaochocolate");
        // A missing chocolate value counts as 0.
        return value == "" ? 0 : int.Parse(value);
    }

    static string Dynamic(GameRun game, string query)
    {
        return game.Sql("EnglishRPGDynamic.bytes", query);
    }

    /// <summary>A missed word (apple, form 1) and a missed grammar question, both due for the same-day review.</summary>
    static void TwoDueReviews(GameRun game)
    {
        // Times are stored as ticks divided by 1,000,000. Ticks are 100 ns, so the unit is 0.1 s,
        // and this value is one hour before now.
        long past = (DateTime.Now.Ticks - TimeSpan.TicksPerHour) / 1000000;
        // A positional insert into all twenty columns. Each row's first four values repeat the
        // parts of its id, and the grammar row's second time is one unit earlier.
        Dynamic(game, "insert into QuestionState values ('1_1_1',1,1,1," + past + ",0,0,0,1," + past + ",0,0,0,0,3,0,0,1,0,0), "
            + "('2_6001_2',2,6001,2," + past + ",0,0,0,1," + (past - 1) + ",0,0,0,0,3,0,0,1,0,0)");
    }

    /// <summary>Quiz questions from words only, in form 1 (the Japanese meaning asks for the English word).</summary>
    static void WordsInFormOne(GameRun game)
    {
        // Both keys are overwritten with 0.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('CategoryEnable2', 0), ('CATEGORY_SETTING_JPEN', 0)");
    }

    /// <summary>The place of the right choice of the shown form-1 word question.</summary>
    static int RightPlace(GameRun game, string shown, string screen = "ScreenExplore")
    {
        // The question line is trimmed before it is used in the lookup. "limit 1" takes the first
        // word when several share a meaning.
        string question = Regex.Match(shown, "^  Question: (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim();
        // If no word matches, the answer is empty and Place returns 0.
        string answer = game.Sql("EnglishRPGStatic.bytes", "select answer from WordTest where answerJp = '" + question + "' limit 1");
        // The choices are searched from the last section of the given screen in the output.
        return Place(shown, "Screen: " + screen, answer);
    }

    /// <summary>Wins the first stage answering right (the first question wrong when asked) and goes on from the trophy to the review list.</summary>
    static string WinTheFirstStage(GameProcess host, GameRun game, bool firstWrong)
    {
        string shown = host.Send(ToBattle);
        // At most 40 rounds. A round with no question shown just waits, so a stage that never
        // reaches the trophy ends the loop with shown still on the battle.
        for (int turn = 0; turn < 40 && !shown.Contains("Screen: ScreenTrophy"); turn++)
        {
            shown = host.Send("click Genre1/PartGenre/PartGenruBack\nwait 2\nshow");
            if (!shown.Contains("  Question: ")) { shown = host.Send("wait 5\nshow"); continue; }
            int place = RightPlace(game, shown);
            // With four choices, place % 4 + 1 maps 1 to 2, 2 to 3, 3 to 4 and 4 to 1, so it never
            // lands on the right place.
            shown = host.Send("click Selection" + (firstWrong ? place % 4 + 1 : place) + "/PartSelection/SelectionButton\nwait 10\nshow");
            // Only the first answered question can be the wrong one.
            firstWrong = false;
        }
        return host.Send("wait 10\nclick ButtonOk\nwait 5\nshow");
    }

    static int Cookie(GameRun game)
    {
        return int.Parse(Pref(game, "UserInfoDaocookie"));
    }

    /// <summary>The 1-based place of the choice with that text among the choices (SelectionText lines) of the shown section.</summary>
    static int Place(string shown, string section, string choice)
    {
        // LastIndexOf picks the latest copy of the section when the output shows it more than
        // once. A missing section gives -1, and Substring then throws.
        string part = shown.Substring(shown.LastIndexOf(section, StringComparison.Ordinal));
        var texts = Regex.Matches(part, "^  SelectionText: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        // Missing text gives -1 + 1 = 0. A repeated text gives its first place.
        return texts.IndexOf(choice) + 1;
    }

    [Fact]
    public void J9_StudyHubOpensEachStudyScreen()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Each sub-screen is opened and closed in turn, back to the hub, before the share button
        // is tapped.
        string output = game.Run(ToStudy + "show\nclick SelectCategoryButton\nwait 1\nshow\nclick CloseButton\nclick LevelSettingButton\nwait 1\nshow\n"
            + "click BackButton\nclick PreparationButton\nwait 1\nshow\nclick CloseButton\nclick ReviewButton\nwait 3\nshow\nclick CloseButton\n"
            + "click RecordButton\nwait 1\nshow\nclick CloseButton\nclick ButtonTwitter");
        Assert.Contains("Screen: ScreenStudy\n", output);
        foreach (var screen in new[] { "ScreenSelectCategory", "ScreenStudyLevelSetting", "ScreenStudyPreparation", "ScreenStudyReview", "ScreenStudyLog" })
        {
            Assert.Contains("Screen: " + screen + "\n", output);
        }
        Assert.Contains("[Share] 本日の学習状況 #英語物語", output);
        Assert.DoesNotContain("[Error]", output);
    }

    [Fact]
    public void J10_CategoryTogglesAndWordFormsAreSaved()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Record2's toggle turns category 2 off. Record1's detail turns off both of its word
        // forms.
        game.Run(ToStudy + "click SelectCategoryButton\nwait 1\nclick Record2/PartSelectCategoryRecord/ToggleButton\n"
            + "click Record1/PartSelectCategoryRecord/DetailButton\nclick ToggleEnjp\nclick ToggleJpen\nclick ButtonOk");
        Assert.Equal("0", Pref(game, "CategoryEnable2"));
        Assert.Equal("0|0", Pref(game, "CATEGORY_SETTING_ENJP") + "|" + Pref(game, "CATEGORY_SETTING_JPEN"));
        // With both of its forms off, category 1 is stored as disabled too.
        Assert.Equal("0", Pref(game, "CategoryEnable1"));
    }

    [Theory]
    [InlineData("toiec_word", "", "5", 50)]
    [InlineData("rk_pronunciation", "click Navi/ButtonNext\n", "3", 15)]
    public void J11_APackIsBoughtOnlyWhenTheTestPaysAndGrantsChocolateOnce(string product, string toRow, string flag, int chocolate)
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The flag "5" product sits in row 0 of the first page; the other product is in row 1
        // after turning the page.
        string open = ToStudy + "click SelectCategoryButton\nwait 1\n" + toRow + "click Record" + (flag == "5" ? "0" : "1")
            + "/PartSelectCategoryRecord/ToggleButton\nwait 1\nclick PurchaseButton\nwait 2\n";
        string unpaid = game.Run(open);
        Assert.Contains("[Billing] purchase cancelled: " + product, unpaid);
        // An empty result means no purchase flag was written.
        Assert.Equal("", Pref(game, "CategoryPurChase" + flag));
        int before = Chocolate(game);

        // The paid run buys, then uses Restore on the same row.
        string paid = game.Run(open + "show\nclick ButtonOk\nclick Record" + (flag == "5" ? "0" : "1") + "/PartSelectCategoryRecord/DetailButton\n"
            + "click ButtonRestore\nclick PopUpCommonYesOff\nwait 1", "--billing-paid", product);
        Assert.Contains("Confirm: ConfirmPurchaseFinished", paid);
        Assert.Equal("1", Pref(game, "CategoryPurChase" + flag));
        // The chocolate rises by the pack's amount only once, even after the Restore.
        Assert.Equal(before + chocolate, Chocolate(game));
    }

    [Fact]
    public void J11_TheThirtiethMapVisitRecommendsTheToeicPack()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The first run goes through the map once before the visit count is set.
        game.Run("click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1");
        // Setting the count to 29 makes the next map visit the thirtieth.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('PREF_KEY_COUNT_OPEN_QUEST', 29)");
        string output = game.Run("click ScreenTopStart\nwait 3\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmReccomendToeic\n", output);
        Assert.Contains("PopUp: PopUpCategoryDetailToeicWord\n", output);
        Assert.NotEqual("", game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'PRE_KEY_TOEIC_RC_DATE'"));
    }

    [Fact]
    public void J12_LevelCheckGoesUpOnThreeKnownAndStopsOnAMiss()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Five Knows and then an Unknow end at level 1. Three in a row raise the level once, and
        // the two after it fall short of another three before the miss stops the check.
        string output = game.Run(ToStudy + "click LevelSettingButton\nwait 1\nclick WordCheckBack\nwait 1\n"
            + "click KnowButton\nclick KnowButton\nclick KnowButton\nclick KnowButton\nclick KnowButton\nclick UnknowButton\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpResultCheckWord\n  LevelText: 中学１年生レベル！", output);
        Assert.Equal("1", Pref(game, "WordLevelSetting"));
    }

    [Theory]
    [InlineData("Word", 0, "UU", 0, "小学生レベル！")]
    [InlineData("Word", 0, "KKKUU", 1, "中学１年生レベル！")]
    [InlineData("Word", 1, "UUKKK", 0, "小学生レベル！")]
    [InlineData("Grammer", 1, "UKUKKK", 0, "小学生レベル！")]
    public void LevelCheckNeverGoesBelowZeroNorTurnsBack(string check, int start, string answers, int level, string text)
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Each case sets its own starting level before the check runs.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('" + check + "LevelSetting', " + start + ")");
        // K clicks Know and any other letter clicks Unknow. For example, "KKKUU" from level 0
        // rises to 1; "UU" stays at 0, the floor; "UUKKK" from level 1 drops to 0 and does not
        // climb back.
        string clicks = string.Concat(answers.Select(a => a == 'K' ? "click KnowButton\n" : "click UnknowButton\n"));
        string output = game.Run(ToStudy + "click LevelSettingButton\nwait 1\nclick " + check + "CheckBack\nwait 1\n" + clicks + "wait 1\nshow");
        Assert.Contains("PopUp: PopUpResultCheck" + check + "\n  LevelText: " + text, output);
        Assert.Equal(level.ToString(), Pref(game, check + "LevelSetting"));
    }

    [Fact]
    public void J13_PreviewCountsEachViewAndMarksKnownWords()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Opens the word category's preview and its first word, then marks it Know and the next
        // one Unknow before returning.
        string output = game.Run(ToStudy + "click PreparationButton\nwait 1\nclick CategoryGroup/Record1/PartPreparationSelectRecord/Back\nwait 1\n"
            + "click WordRecordGroup/Record0/PartSegmentRecord/Back\nwait 1\nshow\nclick KnowButton\nclick UnknowButton\nclick ReturnButton");
        Assert.Contains("PopUp: PopUpDetailSegment\n  CategoryText: 単語\n", output);
        Assert.Contains("  TimeText: -\n  ShowCountText: 0\n", output);
        // Three segment rows, each viewed once, with one of them marked as known.
        Assert.Equal("3|3|1", Dynamic(game, "select count(*), sum(showCount), sum(masterFlag) from SegmentState"));
        string known = game.Sql("EnglishRPGStatic.bytes", "select answer from WordTest where segmentId = "
            + Dynamic(game, "select segmentId from SegmentState where masterFlag = 1"));
        Assert.Contains("ShowCountText: 0\n  Label: Auto:Off\n  Title: " + known + "\n", output);
    }

    [Fact]
    public void J14_HistorySortsAnsweredQuestionsAndSavesTheToggles()
    {
        using var game = new GameRun();
        game.PlayedSave();
        TwoDueReviews(game);
        // Four correct answers put the grammar row first when sorting by most.
        Dynamic(game, "update QuestionState set correctCount = 4 where id = '2_6001_2'");
        string output = game.Run(ToStudy + "click RecordButton\nwait 1\nclick CategoryGroup/Record0/PartPreparationSelectRecord/Back\nclick Sort2Back\nshow\n"
            + "click WordRecordGroup/Record0/PartLogSelectRecord/Back\nwait 1\nclick StarToggle\nclick MasterToggle\nclick ReviewToggle\n"
            + "click QuestionDetailButtonExplanation\nwait 1\nshow");
        // The grammar question comes first, then two lines of its data, then the word row.
        Assert.Matches("Sort2Text: 多いのから\n  Sort3Text: -\n  Title: be動詞の現在形\n  CorrectCount: 4\n  WrongCount: 1\n.*\n.*\n  Title: りんご\n", output);
        Assert.Contains("Confirm: ConfirmExplanation\n  Explanation: 主語が I のときは am。", output);
        // The toggles turn star and master on and review off.
        Assert.Equal("1|1|0", Dynamic(game, "select starFlag, masterFlag, reviewFlag from QuestionState where id = '2_6001_2'"));
    }

    [Fact]
    public void J14_TheMarkPickerReachesItsFifthMarkOnThePageAfterFour()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // すべて (all categories) has no types; the five marks still take two pages of four.
        string output = game.Run(ToStudy + "click RecordButton\nwait 1\nclick CategoryGroup/Record0/PartPreparationSelectRecord/Back\nwait 1\n"
            + "click Select4Back\nwait 1\nclick MarkGroup/Navi/ButtonNext\nwait 1\nshow");
        // This mark is reached only on the second page.
        Assert.Contains("  Title: 覚えてない\n", output);
    }

    [Fact]
    public void J15_ReviewMarksARightAnswerDoneResetsAWrongOneAndPaysGold()
    {
        using var game = new GameRun();
        game.PlayedSave();
        TwoDueReviews(game);
        // Due at the one-week stage (missed two days ago, same-day stage done) and at the one-month stage (eight days ago).
        long day = TimeSpan.TicksPerDay / 1000000, now = DateTime.Now.Ticks / 1000000;
        Dynamic(game, "insert into QuestionState values ('1_2_1',1,2,1," + (now - 2 * day) + ",0,0,0,1," + (now - 2 * day) + ",1,0,0,0,3,0,0,1,0,0), "
            + "('1_3_1',1,3,1," + (now - 8 * day) + ",0,0,0,1," + (now - 8 * day) + ",1,1,0,0,3,0,0,1,0,0)");
        string output;
        using (var host = game.Start())
        {
            string shown = host.Send(ToStudy + "click ReviewButton\nwait 3\nshow\nclick OneMonthBack\nshow\nclick OneDayBack\nclick StartButton\nwait 1\nshow");
            // The counts are the two same-day rows from TwoDueReviews and one row each for the
            // week and the month.
            Assert.Contains("Count: (2)\n  Count: (1)\n  Count: (1)\n", shown);
            Assert.Contains("  No: 1\n  Title: run\n", shown);
            // The grammar question is answered right by finding "am" among its choices.
            host.Send("click Selection" + Place(shown, "PopUp: PopUpQuestionDetailForReview", "am") + "/SelectionButton\nclick ButtonNext\nwait 1");
            shown = host.Send("show");
            int right = Place(shown, "PopUp: PopUpQuestionDetailForReview", "apple");
            // The word question is answered wrong with right % 4 + 1.
            output = host.Send("click Selection" + (right % 4 + 1) + "/SelectionButton\nclick ButtonNext\nwait 1\nshow\nclick OkButton\nwait 1\nshow");
        }
        Assert.Contains("PopUp: ConfirmReviewQuestionSuccess\n  Title: 500Gゲット！\n  Note: あと9問で復習ボーナスゲット！", output);
        Assert.Contains("Screen: ScreenStudyReview\n", output);
        Assert.Equal("500", Pref(game, "UserInfoDaogold"));
        // The grammar row has its stage done and one correct answer; subtracting 1 shows its wrong
        // count is still 1.
        Assert.Equal("1|1|0", Dynamic(game, "select review0, correctCount, wrongCount - 1 from QuestionState where id = '2_6001_2'"));
        // The missed word's stage is reset, its wrong count is 2, and its review time moves past
        // its answer time.
        Assert.Equal("0|0|2|1", Dynamic(game, "select review0, correctCount, wrongCount, reviewTime > time from QuestionState where id = '1_1_1'"));
    }

    [Fact]
    public void J15_TheTenthReviewOfTheDayGivesAChocolate()
    {
        using var game = new GameRun();
        game.PlayedSave();
        TwoDueReviews(game);
        // One earlier visit to the review screen before the success count is preset.
        game.Run(ToStudy + "click ReviewButton\nwait 3");
        // Nine earlier successes make the next right review the tenth of the day.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('PREF_KEY_REVIEW_SUCCESS_COUNT', 9)");
        int before = Chocolate(game);
        string output;
        using (var host = game.Start())
        {
            string shown = host.Send(ToStudy + "click ReviewButton\nwait 3\nclick StartButton\nwait 1\nshow");
            output = host.Send("click Selection" + Place(shown, "PopUp: PopUpQuestionDetailForReview", "am") + "/SelectionButton\nclick ButtonNext\n"
                + "wait 1\nclick Selection1/SelectionButton\nclick ButtonNext\nwait 1\nclick OkButton\nwait 1\nshow");
        }
        Assert.Contains("Confirm: ConfirmReviewReward", output);
        Assert.Contains("UntilText: 今日も復習お疲れさま！", output);
        Assert.Equal(before + 1, Chocolate(game));
        // After the reward, the flag is set and the success count goes back to 0.
        Assert.Equal("1|0", Pref(game, "PREF_KEY_GET_REVIEW_REWARD") + "|" + Pref(game, "PREF_KEY_REVIEW_SUCCESS_COUNT"));
    }

    [Fact]
    public void J15_ReviewOfflineShowsTheNetworkError()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Run(ToStudy);
        // A closed local port, so the review screen's request fails.
        game.ServerUrl = "http://127.0.0.1:1";
        string output = game.Run(ToStudy + "click ReviewButton\nwait 3\nshow");
        Assert.Contains("TimeText: 通信エラー", output);
    }

    [Fact]
    public void J19_TappingAStoryWordShowsTheDictionaryMeaning()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Input: the first province opens with story 736, whose second English line starts with a word the dictionary has.
        game.Sql("EnglishRPGStatic.bytes", "update Province set beforeStory = 736 where id = 1; update Story set tweetEn = 'School is open today.' where no = 2");
        string assets = Path.Combine(game.DataDir, "assets");
        Directory.CreateDirectory(assets);
        // Single() throws unless exactly one static database is found. The copy carries the edits
        // above into the folder that GAME_STREAMING_ASSETS points to.
        File.Copy(Directory.GetFiles(game.DataDir, "EnglishRPGStatic.bytes", SearchOption.AllDirectories).Single(), Path.Combine(assets, "EnglishRPGStatic.bytes"));
        game.Settings["GAME_STREAMING_ASSETS"] = assets;
        string output = game.Run("click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\n"
            + "click ButtonTrans\nwait 3\nclick EnglishText\nwait 2\nshow\nclick CloseButton\nclick PopUpStory\nwait 3\nclick EnglishText\nwait 2\nshow");
        // The tapped first word is shown in red.
        Assert.Contains("EnglishText: <color=red>One</color> day, a small adventurer came to town.", output);
        Assert.Contains("Confirm: ConfirmStoryWordInfo\n  Word: One\n  Meaning: 登録されていない単語です。", output);
        Assert.Contains("Confirm: ConfirmStoryWordInfo\n  Word: School\n  Meaning: 学校", output);
        // The known word is also spoken through the TTS log.
        Assert.Contains("[Log] [TTS] School\n", output);
    }

    [Theory]
    [InlineData(true, true, "ConfirmReviewQuestionSuccess", 750)]
    [InlineData(false, false, "ConfirmReviewQuestionFail", 0)]
    public void ReviewGoldIsHalfAgainWithTheShrinePerkAndNoneWithoutARightAnswer(bool perk, bool right, string confirm, int gold)
    {
        using var game = new GameRun();
        game.PlayedSave();
        long past = (DateTime.Now.Ticks - TimeSpan.TicksPerHour) / 1000000;
        // Only the grammar question is due.
        Dynamic(game, "insert into QuestionState values ('2_6001_2',2,6001,2," + past + ",0,0,0,1," + past + ",0,0,0,0,3,0,0,1,0,0)");
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('GameFlagDaoboughtShrineMoreEx50', " + (perk ? 1 : 0) + ")");
        string output;
        using (var host = game.Start())
        {
            int place = Place(host.Send(ToStudy + "click ReviewButton\nwait 3\nclick StartButton\nwait 1\nshow"), "PopUp: PopUpQuestionDetailForReview", "am");
            output = host.Send("click Selection" + (right ? place : place % 4 + 1) + "/SelectionButton\nclick ButtonNext\nwait 1\nshow");
        }
        Assert.Contains("PopUp: " + confirm + "\n", output);
        // With the perk, 500 becomes 500 × 1.5 = 750. A wrong answer writes no gold key, so the
        // read is empty.
        Assert.Equal(gold == 0 ? "" : gold.ToString(), Pref(game, "UserInfoDaogold"));
    }

    [Fact]
    public void J16_AQuickRightAnswerIsRecordedAsADoubleCircle()
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        string output;
        using (var host = game.Start())
        {
            string shown = host.Send(ToBattle + "click Genre1/PartGenre/PartGenruBack\nwait 2\nshow");
            Assert.Contains("  QuestionTitle: 日本語と同様の適切な語句を選びなさい。\n", shown);
            int right = RightPlace(game, shown);
            string selection = "click Selection" + right + "/PartSelection/SelectionButton\n";
            // The right choice is clicked twice. The second click is refused, and the quiz logs
            // that it is already in ShowSelection.
            output = host.Send(selection + selection + Retire + "show");
        }
        Assert.Contains(" but from is ShowSelection\n", output);
        Assert.Contains("Screen: ScreenReviewList\n", output);
        Assert.Contains("  Result: 1問中1問正解\n  ResultDouble: 1\n", output);
        // A quick right answer stores state 1, one speedy count, selection 0 and no review flag.
        Assert.Equal("1|1|0|0", Dynamic(game, "select state, speedyCount, selection, reviewFlag from QuestionState"));
        Assert.Equal("1", Dynamic(game, "select questionNo from ReportModel"));
    }

    [Theory]
    [InlineData("wait 6\nclick Selection{right}", 2, 0, 0)]
    [InlineData("click Selection{other}", 3, -3, 1)]
    [InlineData("click ButtonPass", 4, -2, 1)]
    [InlineData("wait 40", 5, -1, 1)]
    public void SaveResultRecordsTheResultAndTheChoiceAndSendsMissesToReview(string answer, int state, int selection, int review)
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        using (var host = game.Start())
        {
            int right = RightPlace(game, host.Send(ToBattle + "click Genre1/PartGenre/PartGenruBack\nwait 2\nshow"));
            int other = right % 4 + 1;
            // {right} and {other} are filled in with the choice paths. The pass and timeout cases
            // ignore both.
            host.Send(answer.Replace("{right}", right + "/PartSelection/SelectionButton").Replace("{other}", other + "/PartSelection/SelectionButton") + "\n" + Retire);
            // A wrong choice below the answer is stored as its place, above it as its place less one.
            if (selection == -3) { selection = other > right ? other - 1 : other; }
        }
        // Exactly one of the five counters rises, whichever the result. For example, right 2 and
        // other 3 expect 2; right 4 and other 1 expect 1.
        Assert.Equal(state + "|" + selection + "|" + review + "|1", Dynamic(game,
            "select state, selection, reviewFlag, speedyCount + correctCount + wrongCount + passCount + timeoverCount from QuestionState"));
    }

    /// <summary>Answers the first question of the first battle right or wrong, retires and goes back to the map from the review list.</summary>
    static string OneAnswerThenBackToTheMap(GameRun game, bool right)
    {
        using var host = game.Start();
        int place = RightPlace(game, host.Send(ToBattle + "click Genre1/PartGenre/PartGenruBack\nwait 2\nshow"));
        // From the review list, ReviewStartButton and Ok go back to the map, where a level-change
        // confirm would show.
        return host.Send("click Selection" + (right ? place : place % 4 + 1) + "/PartSelection/SelectionButton\n" + Retire
            + "show\nclick ReviewStartButton\nwait 5\nclick ButtonOk\nwait 1\nshow");
    }

    [Fact]
    public void J17_TheFifthStageAboveNinetyPercentRaisesTheWordLevel()
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        // Four earlier stages make this the fifth in a row.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('PREF_KEY_WORD_ACCURACY_COUNT', 4)");
        string output = OneAnswerThenBackToTheMap(game, true);
        Assert.Contains("Screen: ScreenReviewList\n", output);
        Assert.Contains("Confirm: ConfirmChangeStudyLevelUp\n  Title: 単語のレベルが「中１」に上がりました！", output);
        // The level rises to 1, the counter resets to 0, and the one answer is still stored.
        Assert.Equal("1|0", Pref(game, "WordLevelSetting") + "|" + Pref(game, "PREF_KEY_WORD_ACCURACY_COUNT"));
        Assert.Equal("1", Dynamic(game, "select count(*) from QuestionState"));
    }

    [Theory]
    [InlineData(-4, 2, false, 1, 0, "ConfirmChangeStudyLevelDown\n  Title: 単語のレベルを「中１」に下げました。")]
    [InlineData(4, 7, true, 7, 4, null)]
    [InlineData(-4, 0, false, 0, -4, null)]
    [InlineData(0, 0, true, 0, 1, null)]
    public void AutoLevelMovesOnlyAfterFiveStagesInARowAndStopsAtTheEnds(int count, int level, bool right, int newLevel, int newCount, string confirm)
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        // The cases: at -4 a miss drops level 2 to 1 and resets the counter; at level 7 with a
        // count of 4, a right answer changes neither; at level 0 with -4, a miss changes neither;
        // from 0, a right answer counts up to 1.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('PREF_KEY_WORD_ACCURACY_COUNT', " + count + "), ('WordLevelSetting', " + level + ")");
        string output = OneAnswerThenBackToTheMap(game, right);
        if (confirm != null) { Assert.Contains("Confirm: " + confirm, output); }
        else { Assert.DoesNotContain("ConfirmChangeStudyLevel", output); }
        Assert.Equal(newLevel + "|" + newCount, Pref(game, "WordLevelSetting") + "|" + Pref(game, "PREF_KEY_WORD_ACCURACY_COUNT"));
    }

    [Theory]
    [InlineData(5)]
    [InlineData(4)]
    [InlineData(3)]
    public void APassedQuestionOfAnEnabledCategoryGoesToReview(int category)
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Only the category under test is on, with 1 and 2 turned off explicitly.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('CategoryEnable1', 0), ('CategoryEnable2', 0), ('CategoryEnable" + category + "', 1)");
        using (var host = game.Start())
        {
            host.Send(ToBattle + "click Genre1/PartGenre/PartGenruBack\nwait 2\nclick ButtonPass\n" + Retire);
        }
        // A pass gives state 4 and a review flag.
        Assert.Equal(category + "|4|1", Dynamic(game, "select category, state, reviewFlag from QuestionState"));
    }

    [Theory]
    [InlineData(true, "ConfirmBonusReviewCorrect", 2)]
    [InlineData(false, "ConfirmBonusReviewFail", 0)]
    public void J18_TheMissedQuestionAgainGivesTwoCookiesWhenRight(bool right, string confirm, int cookies)
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        string output;
        int before;
        using (var host = game.Start())
        {
            // The first question is answered wrong, so the bonus review has a missed question to
            // ask.
            Assert.Contains("  Result: ", WinTheFirstStage(host, game, true));
            string shown = host.Send("click ReviewStartButton\nwait 2\nshow");
            Assert.Contains("Screen: ScreenReviewBonus\n", shown);
            before = Cookie(game);
            // The choices are read from the bonus screen's section, not the battle's.
            int place = RightPlace(game, shown, "ScreenReviewBonus");
            output = host.Send("click Selection" + (right ? place : place % 4 + 1) + "/PartSelection/SelectionButton\nwait 3\nshow");
        }
        Assert.Contains("Confirm: " + confirm + "\n", output);
        Assert.Equal(before + cookies, Cookie(game));
    }

    [Fact]
    public void J18_AllRightGivesFiveCookies()
    {
        using var game = new GameRun();
        game.PlayedSave();
        WordsInFormOne(game);
        string output;
        int before;
        using (var host = game.Start())
        {
            // All answers are right, so the review start gives the all-correct bonus straight
            // away.
            Assert.Contains("問正解\n", WinTheFirstStage(host, game, false));
            before = Cookie(game);
            output = host.Send("click ReviewStartButton\nwait 2\nshow");
        }
        Assert.Contains("Confirm: ConfirmBonusAllCorrect\n", output);
        Assert.Equal(before + 5, Cookie(game));
    }

    [Theory]
    [InlineData("1", 7, "名詞|動詞|形容詞|副詞他")]
    [InlineData("", 0, "名詞|動詞|形容詞|副詞他|文法|センター")]
    [InlineData("4", 0, "センター")]
    [InlineData("5", 0, "TOEIC\\\\n単語")]
    public void QuestionsComeFromTheEnabledCategoriesAndTheWordLevelWindow(string enabled, int wordLevel, string genres)
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Category n is on only when its digit appears in the enabled string. With none on, the
        // tiles may come from any of the six genres.
        string flags = string.Join(", ", Enumerable.Range(1, 5).Select(n => "('CategoryEnable" + n + "', " + (enabled.Contains(n.ToString()) ? 1 : 0) + ")"));
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values " + flags + ", ('WordLevelSetting', " + wordLevel + "), ('CATEGORY_SETTING_JPEN', 0)");
        string shown;
        using (var host = game.Start())
        {
            shown = host.Send(ToBattle + "show\nclick Genre1/PartGenre/PartGenruBack\nwait 2\nshow");
        }
        var tiles = Regex.Matches(shown, "^  GenreType: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(4, tiles.Count);
        // The genres are joined into a regex alternation. The TOEIC entry's doubled backslash
        // matches a literal backslash-n in the tile text.
        Assert.All(tiles, tile => Assert.Matches("^(" + genres + ")$", tile));
        if (wordLevel != 0)
        {
            // The window is the four levels up to the setting's level (WordLevelSetting + 1).
            string question = Regex.Match(shown, "^  Question: (.*)$", RegexOptions.Multiline).Groups[1].Value.Trim();
            int level = int.Parse(game.Sql("EnglishRPGStatic.bytes", "select levelId from WordTest where answerJp = '" + question + "' limit 1"));
            // For example, setting 7 allows levels 5 to 8.
            Assert.InRange(level, wordLevel - 2, wordLevel + 1);
        }
    }

    [Fact]
    public void WordFormsWithoutQuestionsLeaveTheQuizToTheOtherCategories()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Words and grammar on; of the word forms only the English definition, which no word has.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('CategoryEnable1', 1), ('CategoryEnable2', 1), ('CategoryEnable3', 0), "
            + "('CategoryEnable4', 0), ('CategoryEnable5', 0), ('CATEGORY_SETTING_ENJP', 0), ('CATEGORY_SETTING_JPEN', 0), ('CATEGORY_SETTING_SYNO', 0), "
            + "('CATEGORY_SETTING_ANTO', 0), ('CATEGORY_SETTING_ENDE', 1)");
        // The word list comes back empty instead of searching ever higher levels, and the battle asks grammar only.
        using var host = game.Start();
        var tiles = Regex.Matches(host.Send(ToBattle + "show"), "^  GenreType: (.*)$", RegexOptions.Multiline).Select(m => m.Groups[1].Value).ToList();
        Assert.Equal(4, tiles.Count);
        // All four tiles are grammar.
        Assert.All(tiles, tile => Assert.Equal("文法", tile));
    }
}
