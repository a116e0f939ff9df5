// J77-J91 (main menu and its settings, stories, ads, notifications, server notices, village, share, quit and
// rating, coupons); then the rules they rest on (MyNotificationManager's delays, AdmobFacade's day gates,
// StoryProsess's skip rule, ServerNotificationManager's new-id checks).
using System.Text;
using Xunit;

/// <summary>
/// Each test drives the menus from PlayedToday or a fresh save. It then checks the printed screens,
/// the host's log lines and the prefs written to the save.
/// </summary>
public class MenuTests
{
    const string Pref = "EnglishRPGPref.bytes";
    /// <summary>
    /// Unlike ToMap in GachaTests, this needs no clicks for the login bonus or notice, because
    /// PlayedToday has already settled both for the day.
    /// </summary>
    const string Map = "click ScreenTopStart\nwait 3\n";

    /// <summary>A played save whose day's configuration (login bonus) and server notice are already had.</summary>
    static GameRun PlayedToday()
    {
        var game = new GameRun();
        game.PlayedSave();
        // One hour ahead in unix milliseconds marks the day's configuration as already fetched.
        long soon = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;
        // Ticks(0), i.e. now, marks the server notice as already had.
        Strings(game, ("PRE_KEY_SUCCESS_TIME", soon.ToString()), ("P_K_SERVER_NOTIFICATION_TIMESTAMP", Ticks(0)));
        return game;
    }

    /// <summary>
    /// Local-time DateTime ticks for the given number of days ago; Ticks(1.01) is a little over a
    /// day ago.
    /// </summary>
    static string Ticks(double daysAgo) => DateTime.Now.AddDays(-daysAgo).Ticks.ToString();

    static void Ints(GameRun game, params (string Key, int Value)[] prefs)
    {
        // Joins the pairs into one statement; ("A", 1), ("B", 2) gives values ('A', 1), ('B', 2).
        game.Sql(Pref, "insert or replace into IntPref(key, value) values " + string.Join(", ", prefs.Select(p => "('" + p.Key + "', " + p.Value + ")")));
    }

    static void Strings(GameRun game, params (string Key, string Value)[] prefs)
    {
        // Values are quoted but not escaped, so none may contain a single quote.
        game.Sql(Pref, "insert or replace into StringPref(key, value) values " + string.Join(", ", prefs.Select(p => "('" + p.Key + "', '" + p.Value + "')")));
    }

    /// <summary>What the host printed for these commands (without the closing "quit").</summary>
    static string Run(GameRun game, string commands)
    {
        string output = game.Run(commands);
        // The host echoes each command as "> command". Cutting the trailing "> quit\n" (7
        // characters) lets tests call EndsWith on the last real output.
        return output.EndsWith("> quit\n") ? output.Substring(0, output.Length - 7) : output;
    }

    /// <summary>What the n-th "show" printed.</summary>
    static string Shown(string output, int n)
    {
        // Element 0 is everything before the first show, so n counts shows from 1.
        string shown = output.Split("> show\n")[n];
        int end = shown.IndexOf("> ");
        // A show's text runs to the next echoed command, or to the end when none follows.
        return end < 0 ? shown : shown.Substring(0, end);
    }

    /// <summary>
    /// A missing key prints nothing, so it reads as an empty string.
    /// </summary>
    static string Get(GameRun game, string table, string key) => game.Sql(Pref, "select value from " + table + " where key = '" + key + "'");

    /// <summary>Runs the game on a copy of the master data with this change (the other databases are the save's own).</summary>
    static void Master(GameRun game, string sql)
    {
        // The copy sits inside the test's data folder, so Dispose deletes it with the rest.
        string assets = Path.Combine(game.DataDir, "assets");
        Directory.CreateDirectory(assets);
        string file = Path.Combine(assets, "EnglishRPGStatic.bytes");
        // The shipped master database is copied fresh, overwriting any earlier copy, so only this
        // call's sql applies.
        File.Copy(Path.Combine(AppContext.BaseDirectory, "StreamingAssets", "EnglishRPGStatic.bytes"), file, true);
        // The sql may hold several statements separated by semicolons, as the stage-story test
        // uses.
        using var sqlite = System.Diagnostics.Process.Start("sqlite3", new[] { file, sql });
        sqlite.WaitForExit();
        // Settings is read when the host starts, so Master must come before Run.
        game.Settings["GAME_STREAMING_ASSETS"] = assets;
    }

    [Fact]
    public void J77_MainMenuOpensItsSubMenusPagesAndTheQuitConfirm()
    {
        using var game = PlayedToday();
        string output = Run(game, Map + "click ButtonMenu\nshow\nclick ButtonSound\nshow\nclick Close\nclick ButtonStory\nshow\nclick Close\n"
            + "click ButtonNotification\nshow\nclick Close\nclick ButtonEnglish\nshow\nclick Close\nclick ButtonHelp\nwait 3\ngui CloseOff\n"
            + "click ButtonTerm\nwait 3\ngui CloseOff\nclick ButtonReview\nclick ButtonSurvey\nclick ButtonSpeak\nshow\nclick CloseButton\n"
            + "click ButtonMenu\nclick ButtonQuit\nshow");
        // The trailing newline stops PopUpMenu from matching inside PopUpMenuSound and the other
        // sub-menu names.
        foreach (var popUp in new[] { "PopUpMenu", "PopUpMenuSound", "PopUpMenuStory", "PopUpMenuNotification", "PopUpMenuEnglish", "PopUpMenuTTS" })
        {
            Assert.Contains("PopUp: " + popUp + "\n", output);
        }
        Assert.Contains("[WebView] shown http://redirect.example/redirect/URLManager?code=englishstory_help", output);
        Assert.Contains("[WebView] shown http://story-app.example/?p=615", output);
        Assert.Contains("OpenURL: http://market.android.com/details?id=com.ixdalix.englishstory", output);
        Assert.Contains("OpenURL: https://docs.google.com/forms/d/SURVEY_FORM_ID/viewform?entry.1986490942=Android(Google+Play)&", output);
        // The run must end with the quit confirm over the main menu.
        Assert.EndsWith("PopUp: PopUpMenu\nConfirm: ConfirmFinish\n  Title: アプリを終了しますか？\n", output);
    }

    [Fact]
    public void J78_SoundMenuSavesTogglesVolumesAndResolution()
    {
        using var game = PlayedToday();
        // After these clicks both sliders read 0.5, resolution reads 2 and FPS reads 1.
        Run(game, Map + "click ButtonMenu\nclick ButtonSound\nclick ToggleBGM\nclick ToggleSFX\nclick SliderBGM\nclick SliderSFX\n"
            + "click RadioResolution/Radio2\nclick RadioFPS/Radio1\nclick Close\nwait 1");
        // Ordered by key: CurrentToggleBGM, CurrentToggleSFX, FPSSettingMap,
        // ResolutionSettingBattle. So "0|0|1|2" means both toggles off, FPS 1 and resolution 2.
        Assert.Equal("0|0|1|2", game.Sql(Pref, "select group_concat(value, '|') from (select value from IntPref where key in "
            + "('CurrentToggleBGM', 'CurrentToggleSFX', 'ResolutionSettingBattle', 'FPSSettingMap') order by key)"));
        // Both volumes are 0.5, so the order of the two values doesn't matter.
        Assert.Equal("0.5|0.5", game.Sql(Pref, "select group_concat(value, '|') from FloatPref where key in ('CurrentBGMVol', 'CurrentSFXVol')"));
    }

    [Fact]
    public void J79_StoryMenuSavesTheSettingsAndSkippingTakesTheProvinceStoryAway()
    {
        using var game = PlayedToday();
        // PlayedSave has already marked story 9100 read. With the story setting changed, entering
        // Tokyo must go straight to the stage popup.
        Master(game, "update Province set beforeStory = 9100 where id = 1");
        string output = Run(game, Map + "click ButtonMenu\nclick ButtonStory\nclick RadioStory/Radio2\nclick RadioLanguage/Radio1\n"
            + "click RadioSpeak/Radio2\nclick Close\nclick Close\nclick Kanto\nwait 2\nclick Tokyo\nwait 1\nshow");
        // Descending key order is StorySpeakSetting, StorySetting, StoryLanguageSetting: speak 2,
        // story 2, language 1.
        Assert.Equal("2|2|1", game.Sql(Pref, "select group_concat(value, '|') from (select value from IntPref where key in "
            + "('StorySetting', 'StoryLanguageSetting', 'StorySpeakSetting') order by key desc)"));
        Assert.Contains("PopUp: PopUpStage\n", output);
        Assert.DoesNotContain("PopUpStory", output);
    }

    [Fact]
    public void J80_SpeechMenuSavesItsSettingsSpeaksAndPicksTheEngine()
    {
        using var game = PlayedToday();
        // Dragging the speed slider onto ToggleVolume leaves speed at 1.0.
        string output = Run(game, Map + "click ButtonMenu\nclick ButtonSpeak\nshow\nclick TrySelect\nclick ToggleVolume\nclick SliderVolume\n"
            + "drag SliderSpeed ToggleVolume\nclick RadioLang/Radio2\nclick ButtonSelect\nshow\nclick Record1");
        Assert.Contains("PopUp: PopUpMenuTTS\n  EngineName: Device TTS\n", output);
        Assert.Contains("[TTS] Water Water Water Water This is sample for text to speech function.\n", output);
        Assert.Contains("Confirm: ConfirmSelectTTSEngine\n  Text: Device TTS\n", output);
        Assert.Contains("[TTS] initialize en-AU local.device.tts", output);
        // In key order: TTS_ENABLE 0, then TTS_LANG 2.
        Assert.Equal("0|2", game.Sql(Pref, "select group_concat(value, '|') from (select value from IntPref where key in ('TTS_ENABLE', 'TTS_LANG') order by key)"));
        // Descending puts TTS_VOLUME before TTS_SPEED: volume 0.5, speed 1.0.
        Assert.Equal("0.5|1.0", game.Sql(Pref, "select group_concat(value, '|') from (select value from FloatPref where key in ('TTS_VOLUME', 'TTS_SPEED') order by key desc)"));
        Assert.Equal("local.device.tts", Get(game, "StringPref", "PREF_SELECTING_TTS_ENGINE_PKG"));

        // A saved engine package the device lacks must be logged as an error, and the popup must
        // fall back to the device engine.
        Strings(game, ("PREF_SELECTING_TTS_ENGINE_PKG", "gone.engine"));
        output = Run(game, Map + "click ButtonMenu\nclick ButtonSpeak\nshow");
        Assert.Contains("[Error] not engingPkg:gone.engine", output);
        Assert.Contains("PopUp: PopUpMenuTTS\n  EngineName: Device TTS\n", output);
    }

    [Fact]
    public void J81_StudyplusIsConnectedThroughTheConfirmAndTurnedOffAtOnce()
    {
        using var game = PlayedToday();
        // Turning the toggle on asks first, and the confirm's yes sets the flag to 1.
        string output = Run(game, Map + "click ButtonMenu\nclick ButtonEnglish\nclick StudyplusToggleButton\nshow\nclick PopUpCommonYesOff");
        Assert.Contains("Confirm: ConfirmConnectStudyplus\n", output);
        Assert.Contains("[Android] Studyplus initialize", output);
        Assert.Equal("1", Get(game, "IntPref", "GameFlagDaoonStudyplus"));

        // Turning it off needs no confirm: one click sets the flag to 0.
        Run(game, Map + "click ButtonMenu\nclick ButtonEnglish\nclick StudyplusToggleButton");
        Assert.Equal("0", Get(game, "IntPref", "GameFlagDaoonStudyplus"));
    }

    [Fact]
    public void J82_NotificationMenuSavesItsToggles()
    {
        using var game = PlayedToday();
        Run(game, Map + "click ButtonMenu\nclick ButtonNotification\nclick ToggleNotification1\nclick ToggleNotification2\n"
            + "click ToggleNotification3\nclick RadioNotification4/Radio3\nclick Close");
        // The underscore matches exactly one character, so this reads SettingNotification1-4 in
        // order. Toggle 1 reads 0, toggles 2 and 3 read 1, and radio 4 reads 3.
        Assert.Equal("0|1|1|3", game.Sql(Pref, "select group_concat(value, '|') from (select value from IntPref where key like 'SettingNotification_' order by key)"));
    }

    [Fact]
    public void J83_ProvinceStoryIsReadAndReplayedFromTheIntroButton()
    {
        using var game = PlayedToday();
        // Province 1 opened with story 9100 unread, so entering Tokyo plays the intro.
        Ints(game, ("Province1", 1), ("Story9100", 0));
        string output = Run(game, Map + "click Kanto\nwait 2\nclick Tokyo\nwait 2\nshow\nclick ButtonStoryNext\nwait 2\nclick ButtonTrans\nwait 2\nshow\n"
            + "click ButtonStoryNext\nwait 2\nshow\nclick ButtonStoryBack\nwait 2\nclick ButtonSpeak\nclick PopUpStory\nwait 2\nclick ButtonStoryNext\nwait 1\nshow\n"
            + "click ButtonIntro\nwait 1\nshow\nclick ButtonStorySkip\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpStory\n  TextGJ: ゆる村に朝が来た。\n", output);
        Assert.Contains("PopUp: PopUpStory\n  TextGJ: おはよう、エイコ！\n  EnglishText: Good morning, Eiko! \n", output);
        Assert.Contains("PopUp: PopUpStory\n  TextGJ: 二人は旅に出た。\n> click ButtonStoryBack", output);
        // Pieces minus one counts occurrences: the English line is spoken three times.
        Assert.Equal(3, output.Split("[TTS] Good morning, Eiko!").Length - 1);
        Assert.Equal("1|1", game.Sql(Pref, "select group_concat(value, '|') from IntPref where key in ('Story9100', 'StoryLanguageSetting')"));
        // After the skip, the run ends on the stage popup.
        Assert.EndsWith("PopUp: PopUpStage\n  Title: かえで町\n  NeedAp: 0\n  NeedAp: 3\n  StageTitle: かえで道 1\n", output);
        // The first line appears twice: once on entering Tokyo and once when the intro button
        // replays the story.
        Assert.Equal(2, output.Split("  TextGJ: ゆる村に朝が来た。").Length - 1);
    }

    [Theory]
    [InlineData(3, "1")]
    [InlineData(4, "")]
    public void J83_TheLastStoryEndsWithTheCreditsAtTheChosenSpeed(int speedyClicks, string end)
    {
        using var game = PlayedToday();
        Master(game, "update Province set beforeStory = 1088 where id = 1");
        // With three speedy clicks, the credits finish within wait 12: PK_END reads 1 and the
        // stage popup follows. With four, PK_END stays unset and the run doesn't end on that
        // popup.
        string output = Run(game, Map + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick ButtonStorySkip\nwait 5\nshow\n"
            + string.Concat(Enumerable.Repeat("click ButtonSpeedy\n", speedyClicks)) + "wait 12\nshow");
        Assert.Contains("> wait 5\n> show\nPopUp: PopUpStory\n", output);
        Assert.Equal("1", Get(game, "IntPref", "Story1088"));
        Assert.Equal(end, Get(game, "IntPref", "PK_END"));
        Assert.Equal(end == "1", output.EndsWith("PopUp: PopUpStage\n  Title: かえで町\n  NeedAp: 3\n  StageTitle: かえで道 1\n"));
    }

    [Fact]
    public void J84_BannerAndInterstitialShowOnTheMapFromDayTen()
    {
        using var game = PlayedToday();
        // A start day 10.01 days ago is past the interstitial's day gate; every ad test sets
        // PRE_KEY_ADDSETTING to 1.
        Strings(game, ("PRE_KEY_STORT_DAY", Ticks(10.01)));
        Ints(game, ("PRE_KEY_ADDSETTING", 1));
        string output = Run(game, Map + "click ButtonVillage\nwait 2\nclick ButtonMapBack\nwait 2");
        // The banner is hidden on reaching the map and again on entering the village.
        Assert.Contains("> click ScreenTopStart\n> wait 3\n[Log] [Ad] banner hidden\n> click ButtonVillage\n[Log] [Ad] banner hidden\n", output);
        // Returning from the village shows the interstitial first; the banner comes back only
        // after the ad closes.
        Assert.Contains("> click ButtonMapBack\n[Log] [Ad] interstitial shown\n[Log] Gong_HandleAdClosed\n[Log] [Ad] banner shown\n", output);
    }

    [Fact]
    public void J85_AWatchedVideoDoublesTheLoginBonus()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // A fresh PlayedSave, not PlayedToday, so the login bonus with its video button appears.
        string output = Run(game, "click ScreenTopStart\nwait 3\nclick VideoButton\nshow\nclick ButtonOk\nwait 3\nshow\nclick OkButton\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmVideoReward\n  Title: 動画を最後まで\\n見てボーナス２倍に！\n", output);
        Assert.Contains("[Ad] interstitial shown", output);
        Assert.Contains("Confirm: ConfirmCommon\n  Title: ご視聴ありがとうございます！\n", output);
        Assert.Contains("  ContinuousAmount: 600\n", output);
        // The presents read 600 then 200, matching the doubled 600 the screen shows.
        Assert.Equal("600\n200", game.Sql("EnglishRPGDynamic.bytes", "select presentAmount from Present order by id"));
    }

    /// <summary>Seconds from now to 23:59:59 Japan time, as MyNotificationManager counts them.</summary>
    static int SecondsToJstMidnight()
    {
        // UTC plus 9 hours is Japan time. The count runs to 86399 s past that day's midnight, i.e.
        // 23:59:59; at 23:00:00 it gives 3599.
        DateTime now = DateTime.UtcNow.AddHours(9);
        return (int)(now.Date.AddSeconds(86399) - now).TotalSeconds;
    }

    static int Delay(string output, int code)
    {
        // Reads the seconds from a log line such as "[Android] notify 1 in 3000 s".
        var match = System.Text.RegularExpressions.Regex.Match(output, @"\[Android\] notify " + code + @" in (\d+) s");
        // Fails with the code named when that notice wasn't scheduled.
        Assert.True(match.Success, "notify " + code);
        return int.Parse(match.Groups[1].Value);
    }

    [Fact]
    public void J86_PausingSchedulesTheNoticesAndResumingCancelsThem()
    {
        using var game = PlayedToday();
        Ints(game, ("UserInfoDaonowAp", 10), ("SettingNotification3", 1), ("SettingNotification4", 2));
        Strings(game, ("RecoverAp.timestamp", "99999999999"));
        int before = SecondsToJstMidnight();
        string output = Run(game, Map + "pause true\npause false");
        int after = SecondsToJstMidnight();
        // 10 AP short of 20 at 300 s each: (20 - 10) × 300 = 3000 s.
        Assert.Equal(3000, Delay(output, 1));
        // Notice 3 is due at 23:59:59 Japan time, so its delay must lie between the counts taken
        // after and before the run.
        Assert.InRange(Delay(output, 3), after, before);
        // Notice 4 comes 7200 s earlier than that, never below 0.
        Assert.InRange(Delay(output, 4), Math.Max(after - 7200, 0), Math.Max(before - 7200, 0));
        Assert.Contains("[Android] notify 5 in 79200 s: 英語物語で成績が上がった人は結構いるよ！\n[Log] [Android] notify 6 in 169200 s: 復習すべき問題が0問あるよ！\n"
            + "[Log] [Android] notify 7 in 255600 s: 成績表が届いてるよ！\n", output);
        Assert.Contains("[Android] notify 10 in 860400 s: 久々に英語にふれてみない？", output);
        // Resuming cancels notices 1 and 3 to 10, in that order.
        Assert.EndsWith("> pause false\n[Log] NotifyForeGround\n" + string.Concat(new[] { 1, 3, 4, 5, 6, 7, 8, 9, 10 }.Select(c => "[Log] [Android] cancel " + c + "\n")), output);
    }

    [Fact]
    public void J87_TheServerNoticeIsShownOnceForItsId()
    {
        using var game = PlayedToday();
        // A timestamp just over a day old lets the notice be fetched again.
        Strings(game, ("P_K_SERVER_NOTIFICATION_TIMESTAMP", Ticks(1.01)));
        string output = Run(game, Map + "show");
        Assert.Contains("Confirm: ConfirmCommonServerNotification\n  Title: お知らせ\n  Note: いつも遊んでくれてありがとう！\n", output);
        // The shown notice's id is saved as "1".
        Assert.Equal("1", Get(game, "StringPref", "P_K_SERVER_POPUP_ID"));

        // Only the timestamp is reset, so the fetch repeats, but id 1 is already saved and must
        // not show twice.
        Strings(game, ("P_K_SERVER_NOTIFICATION_TIMESTAMP", Ticks(1.01)));
        output = Run(game, Map + "show");
        Assert.DoesNotContain("Confirm:", output);
        // Even without a popup, the timestamp is renewed to within the last five minutes.
        Assert.True(long.Parse(Get(game, "StringPref", "P_K_SERVER_NOTIFICATION_TIMESTAMP")) > DateTime.Now.AddMinutes(-5).Ticks);
    }

    [Fact]
    public void J87_TheServerNoticeIsAlsoShownAfterTheClockWasSetBack()
    {
        using var game = PlayedToday();
        // The configuration was last had two days "ahead" of the device clock.
        long ahead = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 2 * 86400000L;
        // The day-old notice timestamp still brings the notice, despite the success time lying
        // ahead.
        Strings(game, ("PRE_KEY_SUCCESS_TIME", ahead.ToString()), ("P_K_SERVER_NOTIFICATION_TIMESTAMP", Ticks(1.01)));
        string output = Run(game, Map + "show");
        Assert.Contains("Confirm: ConfirmCommonServerNotification\n  Title: お知らせ\n", output);
    }

    [Fact]
    public void J88_VillageOpensTheCommunityAndPostPages()
    {
        using var game = PlayedToday();
        Ints(game, ("Province1", 1));
        string output = Run(game, Map + "click ButtonVillage\nwait 1\nshow\nclick ButtonFriendSquare\nshow\nclick ButtonLobi\nclick ButtonStudyplusGroup\n"
            + "click ButtonDevTwitter\nclick ButtonGallery\nclick ButtonClose\nclick ButtonPost\nwait 2\nshow\nclick ButtonAsk\nclick ButtonQuestion\n"
            + "click ButtonSurvey\nclick ButtonReview\nclick CloseButton\nwait 1\nclick ButtonMapBack\nwait 1\nshow");
        // The support mail's body must carry this save's user id.
        string userId = Get(game, "StringPref", "UserInfoDaouserId");
        Assert.Contains("Screen: ScreenVillage\n  Label: 限定パック追加!\n", output);
        Assert.Contains("Screen: ScreenVillage\n  Label: 限定パック追加!\nPopUp: PopUpCommunity\n", output);
        Assert.Contains("Screen: ScreenVillage\n  Label: 限定パック追加!\nPopUp: PopUpPost\n", output);
        Assert.Contains("OpenURL: https://web.lobi.co/game/englishstory", output);
        Assert.Contains("OpenURL: http://gallery.example/archives/4122", output);
        Assert.Contains("OpenURL: mailto:support@mail.example?subject=inquery%20of%20English%20Story&body=userId_" + userId + "OS_", output);
        // The form link carries the first province's name, percent-escaped.
        Assert.Contains("&entry.2042258807=1&entry.1442310161=" + Uri.EscapeDataString("かえで町"), output);
        // The last Level line must directly follow Screen: ScreenQuest, so the way back from the
        // village leads to the quest screen.
        Assert.EndsWith("Screen: ScreenQuest\n", output.Substring(0, output.LastIndexOf("  Level:")));
    }

    [Fact]
    public void J89_VillageShareSendsTextUrlAndScreenshot()
    {
        using var game = PlayedToday();
        string output = Run(game, Map + "click ButtonVillage\nwait 1\nclick ButtonShare");
        // The share text, the link and the screenshot's path under the data folder's persistent
        // folder come in one log line.
        Assert.Contains("[Log] CaptureScreenshot: shareimage.png\n[Log] [Share] ゆる村 #英語物語 http://m.onelink.me/YOUR_ONELINK_ID "
            + Path.Combine(game.DataDir, "persistent") + "/shareimage.png\n", output);
    }

    [Fact]
    public void J89_LibraryShareSendsTheCardCount()
    {
        using var game = PlayedToday();
        string output = Run(game, Map + "click ButtonTeam\nwait 1\nclick Button5Library\nwait 1\nclick ButtonTwitter");
        Assert.Contains("[Log] [Share] ゆるキャラGet数 0/4 #英語物語  http://m.onelink.me/YOUR_ONELINK_ID", output);
    }

    [Fact]
    public void J90_BackKeyAsksToQuitOnTheBareMapAndTheTwentiethVisitAsksForAReview()
    {
        using var game = PlayedToday();
        // The sequence checks five steps. Back with the menu open closes it. Back on the bare map
        // asks to quit, and No keeps playing. With the help web view open, back closes only the
        // view. The final back and Yes quit.
        string output = Run(game, Map + "click ButtonMenu\nback\nshow\nclick Close\nback\nshow\nclick PopUpCommonNoOff\nwait 1\nshow\n"
            + "click ButtonMenu\nclick ButtonHelp\nwait 3\nback\nshow\nclick Close\nback\nclick PopUpCommonYesOff");
        Assert.EndsWith("PopUp: PopUpMenu\n", Shown(output, 1));
        Assert.EndsWith("Confirm: ConfirmFinish\n  Title: アプリを終了しますか？\n", Shown(output, 2));
        Assert.DoesNotContain("Confirm:", Shown(output, 3));
        Assert.EndsWith("PopUp: PopUpMenu\n", Shown(output, 4)); // the back key closed the web view
        Assert.DoesNotContain("[Error]", output);
        Assert.Contains("[Log] Quit\n", output);

        // With 19 stored, this run's visit is the twentieth, which asks for a review.
        Ints(game, ("PREF_KEY_COUNT_OPEN_QUEST", 19));
        output = Run(game, Map + "show\nclick PopUpCommonYesOff");
        Assert.Contains("Confirm: ConfirmReview\n", output);
        Assert.Contains("OpenURL: http://market.android.com/details?id=com.ixdalix.englishstory", output);
        // The review asked at twenty is recorded as 1.
        Assert.Equal("1", Get(game, "IntPref", "SatisfyState20"));
    }

    [Fact]
    public void J91_PrizeButtonOpensAndClosesTheCouponList()
    {
        using var game = PlayedToday();
        string output = Run(game, Map + "click ButtonVillage\nwait 1\nclick PartPrize/Button\nshow\nclick OkButton\nshow");
        // OK on the coupon list returns straight to the village screen.
        Assert.Contains("PopUp: PopUpCouponList\n  Title: クーポン一覧\n> click OkButton\n> show\nScreen: ScreenVillage\n  Label: 限定パック追加!\n", output);
    }

    [Theory]
    [InlineData(20, 0, null)]
    [InlineData(10, 1, 1500)]
    [InlineData(19, 0, 300)]
    public void ApFullNoticeWaitsForTheMissingAp(int nowAp, int apTwice, int? seconds)
    {
        using var game = PlayedToday();
        Ints(game, ("UserInfoDaonowAp", nowAp), ("GameFlagDaoboughtShrineApTwice", apTwice));
        Strings(game, ("RecoverAp.timestamp", "99999999999"));
        string output = Run(game, Map + "pause true");
        // null stands for "notice 1 not scheduled", which the full-AP row expects.
        Assert.Equal(seconds, output.Contains("notify 1 in") ? Delay(output, 1) : null);
    }

    [Theory]
    [InlineData(4.99, 0, false, false)]
    [InlineData(5.01, 0, true, false)]
    [InlineData(9.99, 0, true, false)]
    [InlineData(10.01, 1, false, false)]
    public void AdsWaitForTheirDayAndStayOffWithTheNoAdsPerk(double days, int noAds, bool banner, bool interstitial)
    {
        using var game = PlayedToday();
        Strings(game, ("PRE_KEY_STORT_DAY", Ticks(days)));
        Ints(game, ("PRE_KEY_ADDSETTING", 1), ("GameFlagDaoboughtShrineDeleteAd", noAds));
        string output = Run(game, Map + "click ButtonVillage\nwait 2\nclick ButtonMapBack\nwait 2");
        Assert.Equal(banner, output.Contains("[Ad] banner shown"));
        Assert.Equal(interstitial, output.Contains("[Ad] interstitial shown"));
    }

    [Theory]
    [InlineData(0, 0, true)]
    [InlineData(0, 1, false)]
    [InlineData(1, 1, true)]
    [InlineData(2, 0, false)]
    public void StageStoryFollowsTheStorySetting(int setting, int seen, bool shown)
    {
        using var game = PlayedToday();
        Ints(game, ("StorySetting", setting), ("Story9100", seen));
        // The story moves from the province to stage 1, so only entering the stage can show it.
        Master(game, "update Stage set beforeStory = 9100 where id = 1; update Province set beforeStory = 0 where id = 1");
        string output = Run(game, Map + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\n"
            + "click PopUpCommonYesOff\nwait 4\nshow");
        Assert.Contains("Screen: ScreenExplore\n", output);
        Assert.Equal(shown, output.Contains("PopUp: PopUpStory\n  TextGJ: ゆる村に朝が来た。"));
    }

    [Fact]
    public void AnUnknownStoryFinishesAtOnce()
    {
        using var game = PlayedToday();
        Ints(game, ("Province1", 1));
        // Story 9199 has no row in the Story table.
        Master(game, "update Province set beforeStory = 9199 where id = 1");
        string output = Run(game, Map + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick ButtonIntro\nshow");
        // Both attempts to play the story log the missing id, so the line appears twice.
        Assert.Equal(2, output.Split("[Log] there is no id in Story DB.storyId:9199").Length - 1);
        // After the intro button, the stage popup follows with no story shown in between.
        Assert.Matches("> click ButtonIntro\n(.*\n)+PopUp: PopUpStage\n", output);
    }


    /// <summary>
    /// Every value is a JSON string. The banner's action opens PopUpCommunity; the popup has no
    /// action.
    /// </summary>
    static string Notice(string bannerId, string popUpId) => "{\"bannerId\": \"" + bannerId + "\", \"bannerUrl\": \"http://server.example/img/Banner" + bannerId
        + ".png\", \"bannerActionId\": \"2\", \"bannerAction\": \"PopUpCommunity\", \"popUpId\": \"" + popUpId
        + "\", \"popUpTitle\": \"新しいお知らせ\", \"popUpNote\": \"村に行こう！\", \"popUpActionId\": \"0\", \"popUpAction\": \"\"}";

    /// <summary>Answers ServerNotification with this reply; the rest comes from the server stand-in.</summary>
    static Func<string, byte[], byte[]> Notice(string reply) =>
        (path, body) => path.EndsWith("/ServerNotification") ? Encoding.UTF8.GetBytes(reply) : body;

    [Theory]
    [InlineData("5", "0", "", "5")]
    [InlineData("0", "7", "7", "")]
    [InlineData("0", "3", "", "")]
    public void ServerNoticeTakesOnlyNewIds(string bannerId, string popUpId, string shownPopUp, string savedBanner)
    {
        using var game = PlayedToday();
        Strings(game, ("P_K_SERVER_NOTIFICATION_TIMESTAMP", Ticks(1.01)), ("P_K_SERVER_POPUP_ID", "3"));
        // The proxy forwards every request to the game's server and swaps only the
        // ServerNotification reply.
        using var server = new ProxyServer(game.ServerUrl, Notice(Notice(bannerId, popUpId)));
        // ServerUrl is read when the host starts, so it is changed before Run.
        game.ServerUrl = server.Url;
        // Clicking TitleLogo acts on the banner, which opens the community popup only when the
        // banner id isn't 0.
        string output = Run(game, Map + "show\nclick TitleLogo\nwait 1\nshow");
        Assert.Equal(shownPopUp != "", output.Contains("Confirm: ConfirmCommonServerNotification\n  Title: 新しいお知らせ\n  Note: 村に行こう！\n"));
        Assert.Equal(shownPopUp != "" ? shownPopUp : "3", Get(game, "StringPref", "P_K_SERVER_POPUP_ID"));
        Assert.Equal(savedBanner, Get(game, "StringPref", "P_K_SERVER_BANNER_ID"));
        Assert.Equal(bannerId != "0", output.EndsWith("PopUp: PopUpCommunity\n"));
    }

    [Fact]
    public void AMalformedServerNoticeOnlyClosesTheLoading()
    {
        using var game = PlayedToday();
        string dayOld = Ticks(1.01);
        Strings(game, ("P_K_SERVER_NOTIFICATION_TIMESTAMP", dayOld));
        // An HTML page comes back in place of the notice JSON.
        using var server = new ProxyServer(game.ServerUrl, Notice("<html>busy</html>"));
        game.ServerUrl = server.Url;
        string output = Run(game, Map + "show\nclick ButtonMenu\nshow");
        Assert.DoesNotContain("[Error]", output);
        Assert.DoesNotContain("Confirm:", output);
        Assert.EndsWith("PopUp: PopUpMenu\n", output);
        // The failed reply leaves the day-old timestamp untouched, so the notice stays due for the
        // next start.
        Assert.Equal(dayOld, Get(game, "StringPref", "P_K_SERVER_NOTIFICATION_TIMESTAMP"));
    }
}
