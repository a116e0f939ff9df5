// J67 co-op tag play, J68 key rooms, J69 TG team event, J70 TG ranking, J71 daily tournament; then their rules.
using System.Text.RegularExpressions;
using Xunit;

public class TagPlayTests
{
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    const string ToTagConfirm = ToMap + "click ButtonTag\nwait 3\nclick Record1/PartTagStageRecord/BackSprite\nwait 1\n";
    const string ToTagWait = ToTagConfirm + "click PopUpCommonYesOff\nwait 3\n";

    /// <summary>The number (1-4) of the selection that answers the shown question, from the master data.</summary>
    static int Answer(GameRun game, string shown)
    {
        string question = Regex.Match(shown, "  Question: (.*)").Groups[1].Value.Trim();
        string answers = game.Sql("EnglishRPGStatic.bytes", "select answerJp from WordTest where answer = '" + question.Replace("'", "''")
            + "' union select answer from WordTest where answerJp = '" + question.Replace("'", "''")
            + "' union select answer from GrammerTest where question = '" + question.Replace("'", "''") + "'");
        var lines = shown.Split('\n').SkipWhile(l => !l.StartsWith("  Question: "));
        var selections = lines.Where(l => l.StartsWith("  Text: ")).Take(4).Select(l => l.Substring(8).Trim()).ToList();
        return selections.FindIndex(s => answers.Split('\n').Contains(s)) + 1;
    }

    /// <summary>Plays the shown tag battles to their result (every host answers right), then opens the trophy.</summary>
    static string[] PlayTagBattle(params (GameRun Game, GameProcess Host)[] players)
    {
        for (int turn = 0; turn < 20; turn++)
        {
            string[] shown = GameProcess.Together(players.Select(p => (p.Host, "wait 1\nshow")).ToArray());
            if (shown.All(s => s.Contains("Screen: ScreenTagPlayResult"))) { break; }
            if (!shown.All(s => s.Contains("Question:"))) { continue; }
            GameProcess.Together(players.Select((p, i) => (p.Host, "click Selection" + Answer(p.Game, shown[i]) + "/PartSelection/SelectionButton\nwait 5")).ToArray());
        }
        return GameProcess.Together(players.Select(p => (p.Host, "show\nclick ButtonOk\nwait 6\nshow")).ToArray());
    }

    static int Pref(GameRun game, string key)
    {
        return int.Parse(game.Sql("EnglishRPGPref.bytes", "select ifnull(max(value), 0) from IntPref where key = '" + key + "'"));
    }

    [Fact]
    public void J67_TagPlayAloneGoesOfflineAndStoresTheRewards()
    {
        using var game = new GameRun();
        game.PlayedSave();
        using var host = game.Start();
        string waiting = host.Send(ToTagWait + "show");
        Assert.Contains("Screen: ScreenTagPlayWait\n  StageName: はじめての協力\n  Note: あと1人「準備OK!」を押すとスタート！", waiting);
        int gold = Pref(game, "UserInfoDaogold");

        host.Send("click ButtonOk\nwait 15");
        string trophy = PlayTagBattle((game, host))[0];
        host.Quit();

        Assert.Contains("Screen: ScreenTagPlayResult\n  PlayerName: unknown\n  Racio: 100\n  Fastest: 1\n  DefeatAmount: 1\n  EnemyAmount: 1", trophy);
        // Full clear: gold 100 x (2 + star 2 + star 3) and the fastest bonus of 30 %; exp 50 x 4.
        Assert.Contains("Screen: ScreenTagTrophy\n  GetEx: 200\n  GetGold: 400\n  No1AnswerBonusGold: 120", trophy);
        Assert.Equal(gold + 520, Pref(game, "UserInfoDaogold"));
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand where cardId = 1"));
        Assert.Equal("1|1|1", game.Sql("EnglishRPGDynamic.bytes", "select stamp1, stamp2, stamp3 from StageState where stageId = 50001"));
    }

    [Fact]
    public void J67_TwoPlayersJoinOneRoomAndBothGetTheResult()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        first.PlayedSave();
        second.PlayedSave();
        using var a = first.Start();
        using var b = second.Start();
        a.Send(ToTagWait);
        string[] waiting = GameProcess.Together((a, "wait 16\nshow"), (b, ToTagWait + "show"));
        Assert.Equal(2, Regex.Matches(waiting[0], "  PlayerName: unknown").Count);
        Assert.Equal(2, Regex.Matches(waiting[1], "  PlayerName: unknown").Count);

        // One ready player of two is not more than half: the master waits for the second.
        string[] ready = GameProcess.Together((a, "click ButtonOk\nwait 2\nshow"), (b, "wait 2.5\nshow"));
        Assert.Contains("Note: あと1人「準備OK!」を押すとスタート！", ready[1]);
        GameProcess.Together((a, "wait 12"), (b, "click ButtonOk\nwait 12"));

        string[] trophy = PlayTagBattle((first, a), (second, b));
        foreach (string shown in trophy)
        {
            Assert.Contains("Screen: ScreenTagPlayResult", shown);
            Assert.Equal(2, Regex.Matches(shown, "  PlayerName: unknown").Count);
            Assert.Contains("Screen: ScreenTagTrophy\n  GetEx: 200\n  GetGold: 400", shown);
        }
        // The first right answer to arrive wins the fastest bonus: one player of the two.
        Assert.Single(trophy, s => s.Contains("No1AnswerBonusGold: 120"));
        Assert.Equal("1|1|1", second.Sql("EnglishRPGDynamic.bytes", "select stamp1, stamp2, stamp3 from StageState where stageId = 50001"));
    }

    [Fact]
    public void J67_ADeckOverTheStageCostIsRefused()
    {
        using var game = new GameRun();
        game.PlayedSave();
        string output = game.Run(ToMap + "click ButtonTag\nwait 3\nclick Record2/PartTagStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmCommon\n  Title: 上限コストを超えています。", output);
        Assert.DoesNotContain("ScreenTagPlayWait", output);
    }

    [Fact]
    public void J68_ASecondPlayerJoinsTheKeyRoomByTheFirstPlayersId()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        first.PlayedSave();
        second.PlayedSave();
        using var a = first.Start();
        using var b = second.Start();
        string created = a.Send(ToTagConfirm + "click ButtonKey\nwait 1\nshow\nclick ButtonCreate\nwait 3\nshow");
        string key = Regex.Match(created, "Confirm: ConfirmTagKeyRoom\n  UserId: (\\d+)").Groups[1].Value;
        Assert.Contains("Screen: ScreenTagPlayWait\n  StageName: はじめての協力\n  Note: あと1人", created);

        string[] joined = GameProcess.Together((a, "wait 16\nshow"),
            (b, ToTagConfirm + "click ButtonKey\nwait 1\nclick ButtonEnter\nwait 1\ntype " + key + "\nclick ButtonOk\nwait 3\nshow"));
        Assert.Equal(2, Regex.Matches(joined[0], "  PlayerName: unknown").Count);
        Assert.Equal(2, Regex.Matches(joined[1], "  PlayerName: unknown").Count);
    }

    [Fact]
    public void J68_AnUnknownKeyFailsToJoinAndAnEmptyKeyDoesNothing()
    {
        using var game = new GameRun();
        game.PlayedSave();
        string output = game.Run(ToTagConfirm + "click ButtonKey\nwait 1\nclick ButtonEnter\nwait 1\nclick ButtonOk\nwait 1\nshow\n"
            + "type 999\nclick ButtonOk\nwait 3\nshow");
        Assert.Contains("Confirm: ConfirmTagKeyRoomInput\n> type 999", output);
        Assert.Contains("Confirm: ConfirmCommon\n  Title: 入室に失敗しました。", output);
        Assert.Equal("999", game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'T_ROOM_KEY_CACHE'"));
    }
}
