// J54-J57 (achievement book, present box, login bonus, daily report card); then the rules they rest on
// (AchievementStateDao.CountUpDel, AchievementUtil.UpdateAchievementState and GetReward, the period resets,
// ReportCardController.isNewDate and its level index, the ReportModel rows a report writes).
using System.Globalization;
using System.Text;
using System.Text.Json.Nodes;
using Xunit;

/// <summary>
/// Drives the game through scripted runs (clicks, waits and `show` dumps), with saves set up by
/// writing straight into the two SQLite files. Each test then checks both the dumped screen text
/// and the rows left behind, so a test passes only if the screen and the stored state agree.
/// </summary>
public class RewardTests
{
    /// <summary>
    /// Settings file: every key/value pref lives in its IntPref or StringPref table, which the
    /// helpers below read and write.
    /// </summary>
    const string Pref = "EnglishRPGPref.bytes";
    /// <summary>
    /// Game data file: achievement counts and goal states, presents, cards on hand and report rows.
    /// </summary>
    const string Dynamic = "EnglishRPGDynamic.bytes";
    // The first map of the day (login bonus, then the server notice) and a later one.
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    /// <summary>
    /// Only taps start, with no dismissals, so it is used after the day's bonus and notice are
    /// already stored (see PlayedToday); otherwise popups would stay open over the map.
    /// </summary>
    const string Map = "click ScreenTopStart\nwait 3\n";
    /// <summary>
    /// Path prefix of the first row in the achievement book; tests add GetView/ButtonGet to claim
    /// it or DetailView/ButtonDetail to open its detail.
    /// </summary>
    const string Record1 = "Record1/PartAchievementRecord/";

    /// <summary>A played save whose day's configuration (login bonus) and server notice are already had.</summary>
    static GameRun PlayedToday()
    {
        var game = new GameRun();
        game.PlayedSave();
        // One hour ahead, in Unix milliseconds (3600000 ms), whereas the notice timestamp beside
        // it is in DateTime ticks: the two keys take different units.
        long soon = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;
        Strings(game, ("PRE_KEY_SUCCESS_TIME", soon.ToString()), ("P_K_SERVER_NOTIFICATION_TIMESTAMP", DateTime.Now.Ticks.ToString()));
        return game;
    }

    /// <summary>Achievement deadlines (ticks of Japan time) this many days from now: daily, weekly, monthly.</summary>
    static void Deadlines(GameRun game, double daily, double weekly, double monthly)
    {
        // Each deadline is stored as text ticks; a negative day count puts it in the past, which
        // ANewDayResetsTheDailyCountsAndGoalsOnly uses to force the daily reset.
        Strings(game, ("PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE", Jst(daily)), ("PRE_KEY_ACHIEVEMENT_WEEKLYDEADLINE", Jst(weekly)),
            ("PRE_KEY_ACHIEVEMENT_MONTHLYDEADLINE", Jst(monthly)));
    }

    /// <summary>
    /// UTC shifted by nine hours, then by the day count; for example, Jst(1) is this same
    /// Japan-time moment tomorrow.
    /// </summary>
    static string Jst(double days) => DateTime.UtcNow.AddHours(9).AddDays(days).Ticks.ToString();

    /// <summary>
    /// Local date as eight digits, e.g. Day(1) is yesterday; tests parse it to an int for
    /// PRE_KEY_LAST_DAY and compare it with ReportModel.date.
    /// </summary>
    static string Day(int daysAgo) => DateTime.Now.AddDays(-daysAgo).ToString("yyyyMMdd");

    static void Ints(GameRun game, params (string Key, int Value)[] prefs)
    {
        // One multi-row "insert or replace", so keys already in the save are overwritten; values
        // go in unquoted as integers, and at least one pair is needed for the statement to have a
        // row.
        game.Sql(Pref, "insert or replace into IntPref(key, value) values " + string.Join(", ", prefs.Select(p => "('" + p.Key + "', " + p.Value + ")")));
    }

    static void Strings(GameRun game, params (string Key, string Value)[] prefs)
    {
        // Same as Ints but with the value quoted as text; the deadline and time helpers pass tick
        // strings through here.
        game.Sql(Pref, "insert or replace into StringPref(key, value) values " + string.Join(", ", prefs.Select(p => "('" + p.Key + "', '" + p.Value + "')")));
    }

    /// <summary>
    /// Returns the raw text from game.Sql; a key that is not there reads as an empty string, which
    /// the last test relies on.
    /// </summary>
    static string Int(GameRun game, string key) => game.Sql(Pref, "select value from IntPref where key = '" + key + "'");

    static string States(GameRun game) => game.Sql(Dynamic, "select group_concat(id || ':' || state, ' ') from AchievementListState");

    /// <summary>
    /// Fields come out as daily|weekly|monthly|once for the given achievement id.
    /// </summary>
    static string Counts(GameRun game, int id) =>
        game.Sql(Dynamic, "select daylyCount || '|' || weeklyCount || '|' || monthlyCount || '|' || onceCount from AchievementState where id = " + id);

    [Fact]
    public void J54_ACookieGachaMeetsTheDailyGoalWhoseClaimPaysChocolateAndOpensTheNext()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The first run takes the day's popups and draws one cookie gacha. The second run opens
        // the book, claims, tries to claim again, then opens the detail of the next goal.
        game.Run(ToMap + "click ButtonGacha\nwait 1\nclick ButtonCookieGacha\nclick PopUpCommonYesOff\nwait 1");
        string output = game.Run(Map + "click ButtonAchievement\nwait 3\nshow\nclick " + Record1 + "GetView/ButtonGet\nwait 1\nshow\n"
            + "click " + Record1 + "GetView/ButtonGet\nclick " + Record1 + "DetailView/ButtonDetail\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        // One draw meets the one-draw goal. After the claim, the next goal counts that same draw:
        // 1 of 3 shows as 33%.
        Assert.Contains("Screen: ScreenAchievement\n  Count: 1\n  Title: クッキーガチャを1回引こう\n  Reward: 【報酬】チョコ1こ\n  State: 達成度：100%\n", output);
        Assert.Contains("  Title: クッキーガチャを3回引こう\n  Reward: 【報酬】クッキー3こ\n  State: 達成度：33%\n", output);
        Assert.Contains("  LeftBulkAmount: 9\n", output);
        Assert.Contains("no active object: " + Record1 + "GetView/ButtonGet", output); // the claimed row is gone: no second claim
        Assert.Contains("Confirm: ConfirmAchievementDetail\n  Title: クッキーガチャを3回引こう\n  Note: クッキーガチャを3回引くと達成！\n  Text: ガチャを開く\n", output);
        // Cuts the dump at its last Hp line; the screen just before it shows that the detail's
        // confirm button leads to the gacha screen.
        Assert.EndsWith("Screen: ScreenGacha", output.Substring(0, output.LastIndexOf("\n  Hp:")));
        // Achievement 8 was counted once in each of its four counts by the single draw.
        Assert.Equal("1|1|1|1", Counts(game, 8));
        // Only the claimed goal, 11001, is at state 2; the goals after it stay at 0.
        Assert.Equal("11001:2 11002:0 11003:0 11004:0 11005:0", States(game));
        Assert.Equal("1|1", Int(game, "UserInfoDaochocolate") + "|" + Int(game, "PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT"));
    }

    [Fact]
    public void J54_OfflineTheBookShowsTheNetworkErrorAndGoesBackToTheMap()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Run(ToMap);
        // The first run stored a daily deadline; it is removed before the server is pointed at a
        // closed loopback port.
        game.Sql(Pref, "delete from StringPref where key = 'PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE'");
        game.ServerUrl = "http://127.0.0.1:1";
        string output = game.Run(Map + "click ButtonAchievement\nwait 3\nshow\nclick OkButton\nwait 2\nshow");
        Assert.Contains("Screen: ScreenAchievement\nConfirm: ConfirmNetworkError\n", output);
        // Only the text after the last `show` is checked, so the first dump's book screen cannot
        // satisfy it.
        Assert.Contains("Screen: ScreenQuest\n", output.Substring(output.LastIndexOf("> show")));
    }

    [Fact]
    public void J55_PresentsArePaidOneOrAllAndDeleted()
    {
        using var game = PlayedToday();
        // Five presents. Type 4 carries a card id and a level (104 becomes card 1 at level 5); the
        // type 3 rows are gold, shown as "10G".
        game.Sql(Dynamic, "insert into Present values (101, 1, 3, 'test', 1), (102, 2, 4, 'test', 1), (103, 3, 101, 'test', 1), (104, 4, 1, 'test', 5), (105, 3, 10, 'test', 1)");
        // With this flag, gold presents pay half again: 10 pays 15 and 101 pays 151, so once the
        // first claim has left Gold at 15, collecting the rest reaches 166.
        Ints(game, ("GameFlagDaoboughtShrineMoreGold50", 1));
        string output = game.Run(Map + "click ButtonPresent\nwait 1\nshow\nclick Present1/PopupPresentList/ButtonGet\nwait 1\nshow\n"
            + "click ButtonGetAll\nwait 1\nshow\nclick PartClose/Button\nwait 1\nshow");
        Assert.Contains("PopUp: PopupPresents\n  Amount: 10G\\nお金が届いてるよ！\n  NewLabel: New!\n  Amount: はっぱのこ(lv:5)\\nのカードが届いてるよ！\n", output);
        // Five rows give two pages and four give one (below), so a page holds four.
        Assert.Contains("  CurrentPage: 1\n  TotalPage: 2\n", output);
        Assert.Contains("  Gold: 15\n", output); // 10 G with the shrine's half again
        Assert.Contains("  Amount: 3こ\\nチョコレートが届いてるよ！\n  NewLabel: New!\n  CurrentPage: 1\n  TotalPage: 1\n", output);
        Assert.Contains("PopUp: PopupPresents\n  CurrentPage: 1\n  TotalPage: 1\n", output);
        Assert.DoesNotContain("PopUp:", output.Substring(output.LastIndexOf("> show")));
        Assert.Equal("", game.Sql(Dynamic, "select * from Present"));
        // The card present adds one new CardOnHand row after the five ids the save holds.
        Assert.Equal("1|5", game.Sql(Dynamic, "select cardId || '|' || level from CardOnHand where id > 5"));
        Assert.Equal("3|9|166", Int(game, "UserInfoDaochocolate") + "|" + Int(game, "UserInfoDaocookie") + "|" + Int(game, "UserInfoDaogold"));
    }

    [Fact]
    public void J55_ACardPresentOverTheCardLimitStaysAndShowsConfirmMaxCard()
    {
        using var game = PlayedToday();
        game.Sql(Dynamic, "insert into Present values (101, 1, 3, 'test', 1), (104, 4, 1, 'test', 5)");
        // A limit of 4 with five cards already held: the card present cannot be paid, while the
        // chocolate one is.
        Ints(game, ("UserInfoDaolimitCard", 4));
        string output = game.Run(Map + "click ButtonPresent\nwait 1\nclick ButtonGetAll\nwait 1\nshow\nclick ButtonOk\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmMaxCard\n  Title: ゆるキャラがいっぱいです\n", output);
        Assert.DoesNotContain("Confirm:", output.Substring(output.LastIndexOf("> show")));
        // The unpaid card present stays in the box; the paid one is deleted.
        Assert.Equal("104", game.Sql(Dynamic, "select id from Present"));
        Assert.Equal("5|3", game.Sql(Dynamic, "select count(*) from CardOnHand") + "|" + Int(game, "UserInfoDaochocolate"));
    }

    [Fact]
    public void J56_TheLoginBonusStoresBothPresentsTheVideoDoublesThemAndTheAdBonusGivesATicket()
    {
        using var game = new GameRun();
        game.PlayedSave();
        Strings(game, ("PRE_KEY_STORT_DAY", DateTime.Now.AddDays(-11).Ticks.ToString())); // ads are asked about from day 10
        // The start day is eleven days back, so ConfirmAdSetting is asked about. ButtonYes turns
        // ads on, and the video doubles both bonuses before the ad bonus confirm.
        string output = game.Run("click ScreenTopStart\nwait 3\nshow\nclick ButtonYes\nwait 1\nclick VideoButton\nwait 1\n"
            + "click ConfirmVideoReward/ButtonOk\nwait 3\nclick OkButton\nwait 1\nshow\nclick PopUpLoginBonus/ButtonOk\nwait 1\nshow\nclick OkButton\nwait 2");
        Assert.Contains("PopUp: PopUpLoginBonus\n  ContinuousDay: 1\n  ContinuousType: お金\n  ContinuousAmount: 300\n  ContinuousUnit: G ゲット!\n"
            + "  TotalDay: 1\n  TotalType: お金\n  TotalAmount: 100\n  TotalUnit: G ゲット!\nConfirm: ConfirmAdSetting\n", output);
        // After the video, 300 G is doubled to 600.
        Assert.Contains("  ContinuousAmount: 600\n", output);
        Assert.Contains("  TotalAmount: 200\n  TotalUnit: G ゲット!\n  Text: 広告ボーナス設定（現在の状態:On)\n", output);
        Assert.Contains("Confirm: ConfirmAdBonus\n", output);
        // Both doubled amounts are stored as presents, not paid at once, each with its own reason
        // text.
        Assert.Equal("3|600|連続ログインボーナス 3|200|通算ログインボーナス", game.Sql(Dynamic, "select group_concat(presentType || '|' || presentAmount || '|' || reason, ' ') from Present"));
        // The ticket comes from the ad bonus, and the setting flag from the Yes answer.
        Assert.Equal("1|1|1", Int(game, "PK_CONNO") + "|" + Int(game, "UserInfoDaolotteryTicket") + "|" + Int(game, "PRE_KEY_ADDSETTING"));

        // The same day again: the configuration is asked anew, but the day's bonus was had.
        game.Sql(Pref, "delete from StringPref where key = 'PRE_KEY_SUCCESS_TIME'");
        // The configuration log shows the fetch happened, yet the bonus popup and presents are not
        // repeated, and the counter and ticket keep their values.
        output = game.Run(Map + "show");
        Assert.Contains("[Log] result:{", output);
        Assert.DoesNotContain("PopUp: PopUpLoginBonus", output);
        Assert.Equal("2", game.Sql(Dynamic, "select count(*) from Present"));
        Assert.Equal("1|1", Int(game, "PK_CONNO") + "|" + Int(game, "UserInfoDaolotteryTicket"));
    }

    [Fact]
    public void J56_NewsOpensInTheWebViewBeforeTheLoginBonusOnceForItsId()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Proxies the real server and only rewrites the Configuration response, giving it a news
        // id and URL.
        using var server = new ProxyServer(game.ServerUrl, (path, body) =>
        {
            if (!path.EndsWith("/Configuration")) { return body; }
            JsonNode configuration = JsonNode.Parse(body);
            configuration["id"] = 5;
            configuration["url"] = "http://news.example/5";
            return Encoding.UTF8.GetBytes(configuration.ToJsonString());
        });
        game.ServerUrl = server.Url;
        // The web view opens at start, and the login bonus appears only once it is closed with gui
        // CloseOff.
        string output = game.Run("click ScreenTopStart\nwait 3\nshow\ngui CloseOff\nwait 1\nshow");
        Assert.Contains("[WebView] load http://news.example/5", output);
        Assert.DoesNotContain("PopUp: PopUpLoginBonus", output.Substring(0, output.IndexOf("> gui CloseOff")));
        Assert.Contains("PopUp: PopUpLoginBonus", output.Substring(output.IndexOf("> gui CloseOff")));
        // The news id is kept, so in the next run the same id does not open the web view again.
        Assert.Equal("5", Int(game, "PRE_KEY_CONFIGURATION_ID"));

        game.Sql(Pref, "delete from StringPref where key = 'PRE_KEY_SUCCESS_TIME'");
        output = game.Run(Map + "show");
        Assert.Contains("[Log] result:{", output);
        Assert.DoesNotContain("[WebView] load", output);
    }

    [Fact]
    public void J56_ADayWithoutAContinuousPresentStillStoresTheTotalOne()
    {
        using var game = new GameRun();
        game.PlayedSave();
        using var server = new ProxyServer(game.ServerUrl, (path, body) =>
        {
            if (!path.EndsWith("/Configuration")) { return body; }
            JsonNode configuration = JsonNode.Parse(body);
            // The continuous bonus is set to type 0 and amount 0, so only the total bonus remains.
            configuration["login"]["continuousLoginPresentType"] = 0;
            configuration["login"]["continuousLoginPresentAmount"] = 0;
            return Encoding.UTF8.GetBytes(configuration.ToJsonString());
        });
        game.ServerUrl = server.Url;
        string output = game.Run("click ScreenTopStart\nwait 3\nshow");
        Assert.Contains("PopUp: PopUpLoginBonus\n", output);
        // Only the total present row is stored.
        Assert.Equal("3|100|通算ログインボーナス", game.Sql(Dynamic, "select group_concat(presentType || '|' || presentAmount || '|' || reason, ' ') from Present"));
    }

    [Fact]
    public void J57_TheReportCardShowsYesterdayOnceADayAndFromTheStudyScreen()
    {
        using var game = PlayedToday();
        // Last report day two days back makes the report show at start; PK_CONNO starts at 4.
        Ints(game, ("PRE_KEY_LAST_DAY", int.Parse(Day(2))), ("PK_CONNO", 4), ("Province1", 1));
        // Yesterday's row has -1 in its last two columns; an older row is also present and is not
        // the one reported.
        game.Sql(Dynamic, "insert into ReportModel values (" + Day(1) + ", 12, 3, 2, -1, -1), (" + Day(3) + ", 30, 0, 0, 5, 15)");
        // Waits out the report, shares it and dismisses the result; the score posted is
        // yesterday's 12.
        string output = game.Run("wait 8\nclick ShareButton\nclick OkButton\nwait 1");
        Assert.Contains("[Log] [Analytics] Firebase event post_score score=12\n", output);
        Assert.Contains("[Log] [Share] きのうもよくがんばったっぴよ！ #英語物語 ", output); // PiyoComment 10-49
        // The report fills yesterday's -1 columns with the level indexes, 5 each with no level
        // settings in the save.
        Assert.Equal(Day(1) + "|12|3|2|5|5", game.Sql(Dynamic, "select * from ReportModel where date = " + Day(1)));
        // The counter moves from 4 to 5, and the last report day becomes yesterday, so the report
        // does not show again today.
        Assert.Equal("5|" + Day(1), Int(game, "PK_CONNO") + "|" + Int(game, "PRE_KEY_LAST_DAY"));

        // The second run opens the report from the study screen's log. It must not post before the
        // button is pressed, and the share still works after it.
        output = game.Run(Map + "click ButtonLog\nwait 1\nclick ReportButton\nwait 8\nclick ShareButton\nclick OkButton\nwait 1");
        int button = output.IndexOf("> click ReportButton");
        Assert.DoesNotContain("post_score", output.Substring(0, button));
        Assert.Contains("[Log] [Share] きのうもよくがんばったっぴよ！ #英語物語 ", output.Substring(button));
        // Opening the report from the button leaves the counter at 5.
        Assert.Equal("5", Int(game, "PK_CONNO"));
    }

    [Fact]
    public void CountingAddsTheAmountToEachPeriodAndToTheAllTimeCount()
    {
        using var game = PlayedToday();
        // Two extra cards, 6 and 7, to sell; achievement 4 starts at 3 in each period and 7 in
        // all.
        game.Sql(Dynamic, "insert into CardOnHand(id, cardId, level, ex, exceedLimit, locked) values (6, 7003, 1, 0, 0, 0), (7, 7004, 1, 0, 0, 0); "
            + "insert into AchievementState values (4, 3, 3, 3, 7)");
        Ints(game, ("CardOnHand", 7));
        // Deadlines one day ahead keep the periods from resetting during the run.
        Deadlines(game, 1, 1, 1);
        game.Run(Map + "click ButtonTeam\nwait 1\nclick Button4Sell\nwait 1\ndrag AnchorIcon06/PartIconOnHand Sell1/PartDeleteIcon\nwait 1\n"
            + "drag AnchorIcon07/PartIconOnHand Sell2/PartDeleteIcon\nwait 1\nclick PartOkButton\nwait 1");
        Assert.Equal("5", game.Sql(Dynamic, "select count(*) from CardOnHand"));
        // Selling two cards adds 2 to each of the four counts: 3 becomes 5 and 7 becomes 9.
        Assert.Equal("5|5|5|9", Counts(game, 4));
    }

    [Fact]
    public void AGoalClearsWhenItsCountIsMetAndItsNeedIsClaimed()
    {
        using var game = PlayedToday();
        // The current tick count divided by a million, written into each QuestionState row below.
        long time = DateTime.Now.Ticks / 1000000;
        game.Sql(Dynamic, "insert into AchievementState values (8, 3, 3, 3, 3); insert into QuestionState values "
            + string.Join(", ", new[] { "1_1_1", "1_1_2", "1_2_1" }.Select(id => "('" + id + "',1,1,1," + time + ",0,0,0,0,0,0,0,0,0,1,0,1,0,0,0)")));
        Deadlines(game, 1, 1, 1);
        game.Run(Map + "click ButtonAchievement\nwait 2");
        // 11002 (3 cookie gachas) waits for 11001; 11006 (3 right words, once) counts the answers.
        Assert.Equal("11001:1 11006:1", States(game));
        // Claiming 11001 releases 11002, whose count, already met (3 draws on achievement 8),
        // makes it claimable at once.
        game.Run(Map + "click ButtonAchievement\nwait 2\nclick " + Record1 + "GetView/ButtonGet\nwait 1");
        Assert.Equal("11001:2 11002:1 11006:1", States(game));
    }

    [Fact]
    public void EveryTenthClaimAlsoGivesALotteryTicket()
    {
        using var game = PlayedToday();
        game.Sql(Dynamic, "insert into AchievementState values (5, 3, 3, 3, 3)");
        // At 9 claims, this claim is the tenth.
        Ints(game, ("PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT", 9));
        Deadlines(game, 1, 1, 1);
        // Tab1 is opened before claiming; the goal claimed there is 11004.
        string output = game.Run(Map + "click ButtonAchievement\nwait 2\nclick Tab1\nwait 1\nclick " + Record1 + "GetView/ButtonGet\nwait 1\nshow");
        Assert.Contains("  LeftBulkAmount: 10\n", output);
        Assert.Contains("Confirm: ConfirmCommon\n  Title: 福引券ゲット！\n", output);
        Assert.Equal("11004:2", game.Sql(Dynamic, "select id || ':' || state from AchievementListState where id = 11004"));
        // One ticket is the goal's present, one the tenth claim's.
        Assert.Equal("2|10|1", Int(game, "UserInfoDaolotteryTicket") + "|" + Int(game, "PRE_KEY_ACHIEVEMENT_TOTAL_GET_AMOUNT") + "|"
            + Int(game, "PRE_KEY_ACHIEVEMENT_TOTAL_BULK_REACH_AMOUNT"));
    }

    [Fact]
    public void ANewDayResetsTheDailyCountsAndGoalsOnly()
    {
        using var game = PlayedToday();
        game.Sql(Dynamic, "insert into AchievementState values (8, 2, 2, 2, 2); insert into AchievementListState values (11001, 2), (11004, 2)");
        // Only the daily deadline is in the past; the weekly and monthly ones lie ahead.
        Deadlines(game, -1, 1, 1);
        game.Run(Map);
        // Only the daily count is zeroed; the other three keep 2.
        Assert.Equal("0|2|2|2", Counts(game, 8));
        // Daily goals 11001–11003 go back to 0, while 11004 keeps its claimed state 2.
        Assert.Equal("11001:0 11002:0 11003:0 11004:2", States(game));
        DateTime jst = DateTime.UtcNow.AddHours(9);
        // The new daily deadline is the next Japan-time midnight, written as ticks.
        Assert.Equal(jst.Date.AddDays(1).Ticks.ToString(), game.Sql(Pref, "select value from StringPref where key = 'PRE_KEY_ACHIEVEMENT_DAYLYDEADLINE'"));
    }

    [Theory]
    [InlineData(false, "2030-03-12", "2030-03-18")] // a Tuesday: the week ends with Sunday 17 March
    [InlineData(false, "2030-03-17", "2030-03-18")] // a Sunday: that night
    [InlineData(true, "2030-12-31", "2031-01-01")] // the month ends with the year
    public void WeeksEndOnSundayAndMonthsOnTheirLastDay(bool monthly, string day, string end)
    {
        // The date is moved into the afternoon to check that the deadline is still the midnight
        // that ends the period.
        DateTime date = DateTime.Parse(day, CultureInfo.InvariantCulture).AddHours(15);
        DateTime deadline = monthly ? AchievementUtil.GetMonthlyDeadLine(date) : AchievementUtil.GetWeeklyDeadLine(date);
        Assert.Equal(DateTime.Parse(end, CultureInfo.InvariantCulture), deadline);
    }

    [Theory]
    [InlineData(-1, false)] // first run: today is taken as the last report day
    [InlineData(1, false)]
    [InlineData(2, true)]
    public void TheReportShowsWhenTheLastReportDayIsBeforeYesterday(int daysAgo, bool shown)
    {
        using var game = PlayedToday();
        // -1 stands for no report day yet. Otherwise the last report day is set that many days
        // back.
        Ints(game, ("PRE_KEY_LAST_DAY", daysAgo < 0 ? -1 : int.Parse(Day(daysAgo))), ("Province1", 1));
        string output = game.Run("wait 3");
        Assert.Equal(shown, output.Contains("post_score"));
        // Whether or not the report shows, the last day becomes yesterday, except on a first run,
        // where it becomes today.
        Assert.Equal(daysAgo < 0 ? Day(0) : Day(1), Int(game, "PRE_KEY_LAST_DAY"));
    }

    [Fact]
    public void TheLevelIndexIsTheSettingTimesTenPlusTheAccuracyStepCappedAt79()
    {
        using var game = PlayedToday();
        // Word level 2 with accuracy count 13, and grammar level 7 with count 12; the grammar
        // result goes over the cap.
        Ints(game, ("PRE_KEY_LAST_DAY", int.Parse(Day(2))), ("Province1", 1), ("WordLevelSetting", 2), ("PREF_KEY_WORD_ACCURACY_COUNT", 13),
            ("GrammerLevelSetting", 7), ("PREF_KEY_GRAMMER_ACCURACY_COUNT", 12));
        game.Run("wait 3");
        // Word gives 35; grammar, at seven tens, passes the cap and stores 79.
        Assert.Equal("35|79", game.Sql(Dynamic, "select wlNo || '|' || glNo from ReportModel where date = " + Day(1)));
    }

    [Fact]
    public void AReportBeforeTheDayCounterMovesThePastLoginDaysIntoRows()
    {
        using var game = PlayedToday();
        // The per-day keys end in the date as MM/dd/yyyy; invariant culture keeps the slashes
        // whatever the local culture.
        string yesterday = DateTime.Now.AddDays(-1).ToString("MM/dd/yyyy", CultureInfo.InvariantCulture);
        Ints(game, ("PRE_KEY_LAST_DAY", int.Parse(Day(2))), ("Province1", 1), ("LoginInfototalLoginDay", 2),
            ("PRE_KEY_ANSWERAMOUNT" + yesterday, 7), ("PRF_KEY_FOCTORY_AMOUNT" + yesterday, 2));
        string output = game.Run("wait 3");
        // The day before yesterday gets an empty row (0, 0 and -1s). Yesterday's row takes the 7
        // answers and 2 snacks from the dated keys, plus the level indexes.
        Assert.Equal(Day(2) + "|0|0|-1|-1|-1\n" + Day(1) + "|7|2|-1|5|5", game.Sql(Dynamic, "select * from ReportModel order by date"));
        Assert.Contains("EventYesterdayQuestion value=7\n", output);
        Assert.Contains("EventYesterdaySnack value=2\n", output);
        Assert.Contains("EventYesterdayReview value=0\n", output); // -1: not counted
        // The counter becomes 3 from two login days. The two dated keys are gone afterwards, so
        // they read as empty.
        Assert.Equal("3||", Int(game, "PK_CONNO") + "|" + Int(game, "PRE_KEY_ANSWERAMOUNT" + yesterday) + "|" + Int(game, "PRF_KEY_FOCTORY_AMOUNT" + yesterday));
    }
}
