// J3 content download, J4 first-run setup, J5 opening battle, J7 repair; the level lowering of the opening.
using System.Diagnostics;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using Xunit;

public class FirstRunTests
{
    // From a fresh save to the first question of the opening at level 'level' (stories skipped, or read: the first is shown, then skipped).
    static string ToOpening(int level, bool read = false) => "click ScreenTopStart\nclick ButtonStart\nwait 3\nclick "
        + (read ? "ShowStoryButton" : "SkipStoryButton") + "\nclick Level" + level + "\nwait 5\n" + (read ? "show\nclick ButtonStorySkip\nwait 2\n" : "")
        + "click OkButton\nwait 1\nclick OkButton\nwait 1\nclick Tap\nwait 1\n" + Genre + "click OkButton\nwait 2";

    /// <summary>
    /// A genre pick followed by a two-second wait. The miss tests send it again to start each
    /// following question.
    /// </summary>
    const string Genre = "click Genre1/PartGenre/PartGenruBack\nwait 2\n";

    [Fact]
    public void ContentDownloadsAndAFailedDownloadIsRetriedAfterClearingTheCache()
    {
        // Each test gets a fresh GameRun, which is disposed at the end of the test.
        using var game = new GameRun();
        string output = game.Run("click ScreenTopStart\nclick ButtonStart\nwait 3\nshow");
        Assert.Contains("Screen: ScreenFirstSlide", output);
        Assert.Contains("Confirm: ConfirmFirstSetting", output);
        // The full content set unpacks into 51 files under files/sprite.
        Assert.Equal(51, SpriteFiles(game).Length);
        Assert.True(File.Exists(Path.Combine(game.DataDir, "files/sprite/storyback/scenebackend")));

        // A lost marker queues its zip again; with the server down the download fails.
        File.Delete(Path.Combine(game.DataDir, "files/sprite/card/card41"));
        // Binding to port 0 lets the OS pick a free loopback port. Stopping the listener leaves
        // that port closed, so the game's requests fail until the GameServer is started on the
        // same port further down.
        var probe = new TcpListener(IPAddress.Loopback, 0);
        probe.Start();
        int port = ((IPEndPoint)probe.LocalEndpoint).Port;
        probe.Stop();
        game.ServerUrl = "http://127.0.0.1:" + port;
        // A started process keeps its state between Send calls, so the failed download and its
        // retry happen in one running game.
        using var host = game.Start();
        // ButtonDelete on the failure confirm clears the downloaded content, which the
        // Assert.Empty below checks.
        output = host.Send("click ScreenTopStart\nclick ButtonStart\nwait 2\nshow\nclick ButtonDelete");
        Assert.Contains("Confirm: ConfirmFailDownLoadAll", output);
        Assert.Empty(SpriteFiles(game));

        var server = new GameServer.Server();
        server.Start(port);
        // The finally block stops the server even when Send or the wait throws.
        try
        {
            // Answering yes retries the download, now against the running server.
            output = host.Send("click PopUpCommonYesOff\nwait 3\nshow");
        }
        finally
        {
            server.Stop();
        }
        Assert.Contains("Confirm: ConfirmFirstSetting", output);
        // The retry restores all 51 files.
        Assert.Equal(51, SpriteFiles(game).Length);
    }

    [Fact]
    public void FirstRunSetupShowsTheSlidesAndStoresTheChosenLevel()
    {
        using var game = new GameRun();
        // Next on the last slide before the download ends stays there and shows how far it is; after it, Next ends the slides.
        string output = game.Run("click ScreenTopStart\nshow\nclick ButtonStart\nclick Next\nclick Next\nclick Next\nclick Back\n"
            + "click Next\nclick Next\nclick Next\nshow\nwait 2\nshow\nclick Next\nwait 1\nclick ShowStoryButton\nshow\nclick Level7\nwait 5\nshow");
        Assert.Contains("Confirm: ConfirmNeedRepair", output);
        // The pattern accepts a percentage from 1.0 to 99.9 with one decimal, for example "12.5%".
        // The prompt ">" must follow on the next line, so the slide screen shows nothing else
        // while the download runs.
        Assert.Matches("Screen: ScreenFirstSlide\n  PercentText: 素材をダウンロード中... [1-9][0-9]?\\.[0-9]%\n>", output);
        Assert.Contains("PercentText: ダウンロードは完了しました。", output);
        Assert.Contains("On Finish Slide !", output);
        Assert.Contains("Confirm: ConfirmFirstSetting", output);
        Assert.Contains("Screen: ScreenFirstWordLevelSetting", output);
        Assert.Contains("Screen: ScreenOpening2", output);
        // Rows come back ordered by key, one per line, with columns joined by "|". Level7 stores 7
        // as both the word and the grammar level.
        Assert.Equal("CATEGORY_SETTING_ANTO|1\nCATEGORY_SETTING_ENDE|1\nCATEGORY_SETTING_SYNO|1\nGrammerLevelSetting|7\nPRE_KEY_DONE_LEVELSETTING|1\n"
            + "PRE_KEY_DONE_SLIDESHOW|1\nStoryLanguageSetting|1\nStorySetting|0\nWordLevelSetting|7",
            game.Sql("EnglishRPGPref.bytes", "select key, value from IntPref where key in ('CATEGORY_SETTING_ANTO', 'CATEGORY_SETTING_ENDE', "
                + "'CATEGORY_SETTING_SYNO', 'GrammerLevelSetting', 'PRE_KEY_DONE_LEVELSETTING', 'PRE_KEY_DONE_SLIDESHOW', 'StoryLanguageSetting', "
                + "'StorySetting', 'WordLevelSetting') order by key"));
    }

    [Fact]
    public void OpeningWonGrantsTheStageRewardsAndOpensTheMap()
    {
        using var game = new GameRun();
        using var host = game.Start();
        // Level 2 with the story read, so the first story text can be asserted next.
        string output = host.Send(ToOpening(2, true));
        Assert.Contains("PopUp: PopUpStory\n  TextGJ: ある日、町に小さな冒険者がやってきた。", output);
        output = Answer(host, game, true) + host.Send("wait 8\nclick OkButton\nwait 2\nshow\nclick ButtonStoryNext\nclick ButtonStoryNext\nclick ButtonStoryNext\n"
            + "click ButtonStoryNext\nwait 3\nshow\nwait 2\nclick ButtonOk\nwait 2\nshow\nclick ReviewStartButton\nwait 1\nshow\nclick ButtonOk\nwait 3\nshow");
        Assert.Contains("PopUp: PopUpStory\n  TextGJ: 道の先で何かが待っている。", output);
        // GetEx 12 is the exp worked out in the comment above the preference query below.
        Assert.Contains("Screen: ScreenTrophy\n  Percent: 100\n  NeedAp: 0\n  StageTitle: はじまり\n  GetEx: 12\n  GetGold: 100", output);
        Assert.Contains("Screen: ScreenReviewList", output);
        Assert.Contains("Confirm: ConfirmBonusAllCorrect", output);
        Assert.Contains("Screen: ScreenQuest", output);
        // The opening stage 9999 has exactly one StageState row, and that row is marked cleared.
        Assert.Equal("1|1", game.Sql("EnglishRPGDynamic.bytes", "select isClear, count(*) from StageState where stageId = 9999"));
        // exp 10 * (1 + average English level 2 * 0.1)
        Assert.Equal("1|100|12|2|0|1|1", game.Sql("EnglishRPGPref.bytes", "select (select value from IntPref where key = 'GameFlagDaodoneOpening'), "
            + "(select value from IntPref where key = 'UserInfoDaogold'), (select value from IntPref where key = 'UserInfoDaonowEx'), "
            + "(select value from IntPref where key = 'WordLevelSetting'), (select value from IntPref where key = 'StorySetting'), "
            + "(select value from IntPref where key = 'Story736'), (select value from IntPref where key = 'Story737')"));
    }

    [Fact]
    public void OpeningMissesLowerTheLevelsDownToZeroAndALossGoesBackToTheTitle()
    {
        using var game = new GameRun();
        using var host = game.Start();
        // Starting at level 1, a single miss takes both levels to 0.
        host.Send(ToOpening(1));
        Answer(host, game, false);
        host.Send("wait 8");
        Assert.Equal("0|0", Levels(game));
        host.Send(Genre);
        Answer(host, game, false);
        host.Send("wait 8\n" + Genre);
        Answer(host, game, false);
        // After the third miss the game offers ConfirmContinue. Answering no returns to the title
        // screen.
        string output = host.Send("wait 10\nshow\nclick PopUpCommonNoOff\nwait 3\nshow");
        // Further misses leave the levels at 0 and never take them below zero.
        Assert.Equal("0|0", Levels(game));
        Assert.Contains("Confirm: ConfirmContinue", output);
        Assert.EndsWith("Screen: ScreenTop\n  Version: Ver.100\n", output);
        // A lost opening leaves GameFlagDaodoneOpening unset.
        Assert.Equal("0", game.Sql("EnglishRPGPref.bytes", "select count(*) from IntPref where key = 'GameFlagDaodoneOpening' and value = 1"));
    }

    [Fact]
    public void RepairOffersStartTransferAndBackupRestore()
    {
        using var game = new GameRun();
        string output = game.Run("click ScreenTopStart\nshow\nclick ButtonTransfer\nshow\nclick ButtonClose\nclick ScreenTopStart\n"
            + "click ButtonBackUp\nshow\nclick PopUpCommonYesOff\nwait 1\nclick ScreenTopStart\nclick ButtonStart\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmNeedRepair", output);
        Assert.Contains("Confirm: ConfirmTransferEnterId", output);
        // ButtonBackUp opens a yes/no confirm titled with the restore message, and answering yes
        // triggers the "[GPG] sign-in" asserted next.
        Assert.Contains("Confirm: ConfirmCommonYesNo\n  Title: バックアップから復元します。", output);
        Assert.Contains("[GPG] sign-in", output);
        Assert.Contains("Screen: ScreenFirstSlide", output);
    }

    // The levels after a miss, a pass or a time-over: each level above 0 goes down by one, a right answer keeps them.
    [Theory]
    [InlineData("pass", 0, 2, "0|1")]
    [InlineData("timeover", 3, 0, "2|0")]
    [InlineData("right", 3, 2, "3|2")]
    public void OpeningLowersEachLevelAboveZeroOnAMissPassOrTimeOver(string answer, int word, int grammer, string levels)
    {
        using var game = new GameRun();
        // The first run creates the save files, so the preference rows can be written before the
        // next start.
        game.Run("wait 1");
        // Marking the slideshow and the level setting as done lets ButtonStart lead straight into
        // the opening, with no slide, story or level clicks in the script below.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('PRE_KEY_DONE_SLIDESHOW', 1), "
            + "('PRE_KEY_DONE_LEVELSETTING', 1), ('StorySetting', 2), ('WordLevelSetting', " + word + "), ('GrammerLevelSetting', " + grammer + ")");
        using var host = game.Start();
        host.Send("click ScreenTopStart\nclick ButtonStart\nwait 5\nclick OkButton\nwait 1\nclick OkButton\nwait 1\nclick Tap\nwait 1\n"
            + Genre + "click OkButton\nwait 2");
        if (answer == "pass")
        {
            host.Send("click ButtonPass");
        }
        else if (answer == "timeover")
        {
            // Waiting 35 seconds lets the question's timer run out with no answer given.
            host.Send("wait 35");
        }
        else
        {
            Answer(host, game, true);
        }
        // The extra wait gives the game time to store the changed levels before they are read.
        host.Send("wait 3");
        Assert.Equal(levels, Levels(game));
    }

    /// <summary>
    /// The result has the form "word|grammer", for example "2|0".
    /// </summary>
    static string Levels(GameRun game) => game.Sql("EnglishRPGPref.bytes",
        "select (select value from IntPref where key = 'WordLevelSetting'), (select value from IntPref where key = 'GrammerLevelSetting')");

    static string[] SpriteFiles(GameRun game)
    {
        string dir = Path.Combine(game.DataDir, "files/sprite");
        // Returning an empty array when the folder is missing lets Assert.Empty pass on a cleared
        // cache.
        return Directory.Exists(dir) ? Directory.GetFiles(dir, "*", SearchOption.AllDirectories) : new string[0];
    }

    /// <summary>Clicks the right (or a wrong) choice of the shown word or grammar question, found in the master data.</summary>
    static string Answer(GameProcess host, GameRun game, bool right)
    {
        string shown = host.Send("wait 3\nshow");
        // Literal "\n" escapes in the shown question are removed, so it can match the master data
        // text.
        string question = Regex.Match(shown, "  Question: (.*)").Groups[1].Value.Replace("\\n", "").Trim();
        // Each row is a pair: answer with answerJp, or answer with question. A row whose cells
        // include the shown question yields its other cell. For example, the row "cat|ねこ" with the
        // question "ねこ" yields "cat".
        var answers = game.Sql("EnglishRPGStatic.bytes", "select answer, answerJp from WordTest union all select answer, question from GrammerTest")
            .Split('\n').Select(row => row.Split('|')).Where(row => row.Contains(question)).Select(row => row[0] == question ? row[1] : row[0]).ToList();
        // If no row matches, the shown screen becomes the failure message.
        Assert.True(answers.Count > 0, shown);
        var choices = Regex.Matches(shown, "  SelectionText: (.*)").Select(m => m.Groups[1].Value.Trim()).ToList();
        // For right, this finds the first choice that is among the answers; otherwise the first
        // choice that is not.
        int index = choices.FindIndex(c => answers.Contains(c) == right);
        // Selections are numbered from 1, hence index + 1.
        return shown + host.Send("click Selection" + (index + 1) + "/PartSelection/SelectionButton");
    }
}
