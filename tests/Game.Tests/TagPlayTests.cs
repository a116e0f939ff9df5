// J67 co-op tag play, J68 key rooms, J69 TG team event, J70 TG ranking, J71 daily tournament; then their rules.
using System.Text.RegularExpressions;
using Xunit;

/// <summary>
/// The tests play the co-op, event and tournament flows with one or two GameRun processes, using
/// GameProcess.Together to send scripts to both at once; the class also holds unit checks of the
/// RPC parameter encoding and the tournament ranking.
/// </summary>
public class TagPlayTests
{
    /// <summary>
    /// ToTagConfirm builds on this by opening the tag stage list and the first stage's confirm, and
    /// ToTagWait then accepts it and waits in the room.
    /// </summary>
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    const string ToTagConfirm = ToMap + "click ButtonTag\nwait 3\nclick Record1/PartTagStageRecord/BackSprite\nwait 1\n";
    const string ToTagWait = ToTagConfirm + "click PopUpCommonYesOff\nwait 3\n";

    /// <summary>The number (1-4) of the selection that answers the shown question, from the master data.</summary>
    static int Answer(GameRun game, string shown)
    {
        // This takes the question text after "  Question: " up to the line's end, trimmed.
        string question = Regex.Match(shown, "  Question: (.*)").Groups[1].Value.Trim();
        // Quotes are doubled to keep the text a valid SQL literal. The union gathers every
        // accepted answer, one per line: the Japanese for an English word, the English for a
        // Japanese one, or a grammar question's answer.
        string answers = game.Sql("EnglishRPGStatic.bytes", "select answerJp from WordTest where answer = '" + question.Replace("'", "''")
            + "' union select answer from WordTest where answerJp = '" + question.Replace("'", "''")
            + "' union select answer from GrammerTest where question = '" + question.Replace("'", "''") + "'");
        // Only selections that come after the question count, so any SelectionText lines before it
        // are skipped.
        var lines = shown.Split('\n').SkipWhile(l => !l.StartsWith("  Question: "));
        // Substring(17) drops the prefix: two spaces, "SelectionText:" and one space make 17
        // characters.
        var selections = lines.Where(l => l.StartsWith("  SelectionText: ")).Take(4).Select(l => l.Substring(17).Trim()).ToList();
        // FindIndex is zero-based, so a match at the third selection returns 3, and no match
        // returns -1 + 1 = 0.
        return selections.FindIndex(s => answers.Split('\n').Contains(s)) + 1;
    }

    /// <summary>Plays the shown tag battles to their result (the first host answers right, any other wrong), then opens the trophy.</summary>
    static string[] PlayTagBattle(params (GameRun Game, GameProcess Host)[] players)
    {
        // There are at most twenty rounds, each made of a one-second show and, when answering,
        // five more seconds.
        for (int turn = 0; turn < 20; turn++)
        {
            string[] shown = GameProcess.Together(players.Select(p => (p.Host, "wait 1\nshow")).ToArray());
            // Every player must be showing the result before the loop ends.
            if (shown.All(s => s.Contains("Screen: ScreenTagPlayResult"))) { break; }
            // In a round where any player lacks a question, the loop only waits.
            if (!shown.All(s => s.Contains("Question:"))) { continue; }
            // The first player clicks the right number and each other player clicks the next one
            // round, for example 4 → 1 and 2 → 3, which is wrong whenever Answer found 1-4.
            GameProcess.Together(players.Select((p, i) => (p.Host, "click Selection" + (i == 0 ? Answer(p.Game, shown[i]) : Answer(p.Game, shown[i]) % 4 + 1)
                + "/PartSelection/SelectionButton\nwait 5")).ToArray());
        }
        // This returns one string per player, in the order the players were passed: the result
        // screen, then the trophy after ButtonOk.
        return GameProcess.Together(players.Select(p => (p.Host, "show\nclick ButtonOk\nwait 6\nshow")).ToArray());
    }

    static int Pref(GameRun game, string key)
    {
        // max over no rows is NULL, so ifnull makes a missing key read as 0.
        return int.Parse(game.Sql("EnglishRPGPref.bytes", "select ifnull(max(value), 0) from IntPref where key = '" + key + "'"));
    }

    [Fact]
    public void J67_TagPlayAloneGoesOfflineAndStoresTheRewards()
    {
        using var game = new GameRun();
        game.PlayedSave();
        using var host = game.Start();
        // The room's note says one more ready press is needed before the start.
        string waiting = host.Send(ToTagWait + "show");
        Assert.Contains("Screen: ScreenTagPlayWait\n  StageName: はじめての協力\n  Note: あと1人「準備OK!」を押すとスタート！", waiting);
        // The gold before the battle is kept to check the difference afterwards.
        int gold = Pref(game, "UserInfoDaogold");

        // The first question is left unanswered until its time is up (15 s, 30 s for grammar), the next one answered.
        host.Send("click ButtonOk\nwait 15\nwait 35");
        // Index 0 is the only player's output.
        string trophy = PlayTagBattle((game, host))[0];
        host.Quit();

        // Racio 50 means one right answer out of the two questions.
        Assert.Contains("Screen: ScreenTagPlayResult\n  PlayerName: unknown\n  Racio: 50\n  Fastest: 1\n  DefeatAmount: 1\n  EnemyAmount: 1", trophy);
        // Full clear: gold 100 x (2 + star 2 + star 3) and the fastest bonus of 30 %; exp 50 x 4.
        Assert.Contains("Screen: ScreenTagTrophy\n  GetEx: 200\n  GetGold: 400\n  No1AnswerBonusGold: 120", trophy);
        // The gold rises by 520: 400 from the clear plus the 120 bonus.
        Assert.Equal(gold + 520, Pref(game, "UserInfoDaogold"));
        // The reward card 1 sits in the hand exactly once.
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand where cardId = 1"));
        // All three stamps of stage 50001 are set.
        Assert.Equal("1|1|1", game.Sql("EnglishRPGDynamic.bytes", "select stamp1, stamp2, stamp3 from StageState where stageId = 50001"));
    }

    [Fact]
    public void J67_ALongPressOnACardShowsItsSkill()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // A drag from the card back onto itself, with 0.5 as its last argument, is the long press
        // here.
        string output = game.Run(ToTagWait + "click ButtonOk\nwait 15\ndrag Ally1/PartTagAlly/Target Ally1/PartTagAlly/Target 0.5\nshow");
        Assert.Contains("Confirm: ConfirmCharaSkillOverlap\n  Title: はじめの一撃\n  Detail: 1ターンの間、味方全員の攻撃力を50%アップ \n  Count: 3\n", output);
        Assert.DoesNotContain("[Error]", output);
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
        // The first player enters the room alone, and the second joins while the first waits
        // sixteen seconds.
        a.Send(ToTagWait);
        // Together sends both scripts at once and returns each player's output in argument order.
        string[] waiting = GameProcess.Together((a, "wait 16\nshow"), (b, ToTagWait + "show"));
        Assert.Equal(2, Regex.Matches(waiting[0], "  PlayerName: unknown").Count);
        Assert.Equal(2, Regex.Matches(waiting[1], "  PlayerName: unknown").Count);

        // One ready player of two is not more than half: the master waits for the second. A comment reaches both.
        string[] ready = GameProcess.Together((a, "click ButtonOk\nwait 1\nclick PartTagComment/Record4/PartTagCommentRecord\nwait 2\nshow"), (b, "wait 3.5\nshow"));
        Assert.Contains("Note: あと1人「準備OK!」を押すとスタート！", ready[1]);
        Assert.All(ready, shown => Assert.Contains("  Text: Ready?\n", shown));
        // The second player's ready press starts the battle for both players.
        GameProcess.Together((a, "wait 12"), (b, "click ButtonOk\nwait 12"));
        // In the battle the message button's pop-up offers the stage's comments: a picked one reaches both.
        string[] said = GameProcess.Together((a, "click ButtonMessage\nwait 1\nclick PopupTagComment/Record2/PartTagCommentRecord\nwait 2\nshow"), (b, "wait 3.5\nshow"));
        Assert.All(said, shown => Assert.Contains("  Text: Yeah!\n", shown));

        // The first player answers right (its card beats the enemy), the second wrong: both win, one ratio is 0.
        string[] trophy = PlayTagBattle((first, a), (second, b));
        foreach (string shown in trophy)
        {
            Assert.Contains("Screen: ScreenTagPlayResult", shown);
            Assert.Contains("  PlayerName: unknown\n  Racio: 100\n  Fastest: 1\n", shown);
            // Both players' rows, the right answerer at 100 and the wrong one at 0, appear in each
            // output.
            Assert.Contains("  PlayerName: unknown\n  Racio: 0\n  Fastest: 0\n", shown);
            Assert.Contains("Screen: ScreenTagTrophy\n  GetEx: 200\n  GetGold: 400", shown);
        }
        // Only the first player, who answered right, gets the fastest answer bonus.
        Assert.Contains("No1AnswerBonusGold: 120", trophy[0]);
        Assert.Contains("No1AnswerBonusGold: 0", trophy[1]);
        // The second player gets the full stamps as well, despite the wrong answers.
        Assert.Equal("1|1|1", second.Sql("EnglishRPGDynamic.bytes", "select stamp1, stamp2, stamp3 from StageState where stageId = 50001"));
    }

    [Fact]
    public void J67_ADeckOverTheStageCostIsRefused()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The second tag stage's cost limit is below the save's deck cost, so accepting its
        // confirm is refused.
        string output = game.Run(ToMap + "click ButtonTag\nwait 3\nclick Record2/PartTagStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmCommon\n  Title: 上限コストを超えています。", output);
        Assert.DoesNotContain("ScreenTagPlayWait", output);
    }

    [Fact]
    public void J67_EmptyingTheChosenDeckInTheEditorLeavesTheFirstDeckChosen()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The second deck holds one card and is the chosen one: page 2 of the confirm.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('DECK_1_1', 2), ('PREF_KEY_NOW_DECKID', 1)");
        // Dragging the leader onto ColliderDown empties the chosen second deck, and PartBack
        // returns to the confirm.
        string output = game.Run(ToTagConfirm + "click DeckEditButton\nwait 1\ndrag AnchorLeaderCard/PartAlliesCard ColliderDown\nwait 1\n"
            + "click PartBack/Button\nwait 1\nshow");
        Assert.DoesNotContain("[Error]", output);
        // Only the last show is checked, and it must show the tag confirm again.
        Assert.Contains("Confirm: ConfirmTagChallenge\n", output.Substring(output.LastIndexOf("> show")));
        // The chosen deck reverts to 0, the first deck.
        Assert.Equal(0, Pref(game, "PREF_KEY_NOW_DECKID"));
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
        // ButtonCreate makes a key room, and the key confirm is shown before the waiting room.
        string created = a.Send(ToTagConfirm + "click ButtonKey\nwait 1\nshow\nclick ButtonCreate\nwait 3\nshow");
        // The key is the digits shown as the first player's UserId.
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
        // ButtonOk is pressed first with nothing typed, then again after typing 999.
        string output = game.Run(ToTagConfirm + "click ButtonKey\nwait 1\nclick ButtonEnter\nwait 1\nclick ButtonOk\nwait 1\nshow\n"
            + "type 999\nclick ButtonOk\nwait 3\nshow");
        // The input confirm is still the last thing shown when "> type 999" is echoed, which means
        // the empty key left it open.
        Assert.Contains("Confirm: ConfirmTagKeyRoomInput\n> type 999", output);
        Assert.Contains("Confirm: ConfirmCommon\n  Title: 入室に失敗しました。", output);
        // The typed key is cached even though joining the room failed.
        Assert.Equal("999", game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'T_ROOM_KEY_CACHE'"));
    }

    /// <summary>
    /// This opens the event, presses its entry and accepts the yes, then waits for matching.
    /// </summary>
    const string ToMatching = ToMap + "wait 2\nclick ButtonSpecial\nwait 5\nclick ButtonEntry\nwait 1\nclick PopUpCommonYesOff\nwait 4\n";

    /// <summary>A played save that may enter the TG event (stage 5 cleared, so the map shows the event button).</summary>
    static void EventSave(GameRun game)
    {
        game.PlayedSave();
        // Stage 5 is marked cleared, with no stamps.
        game.Sql("EnglishRPGDynamic.bytes", "insert or replace into StageState(stageId, isClear, stamp1, stamp2, stamp3) values (5, 1, 0, 0, 0)");
    }

    static string Post(GameRun game, string endpoint, Dictionary<string, string> form)
    {
        using var client = new HttpClient();
        // The call blocks on Result and returns the reply body as text; the URL is the GameRun's
        // server.
        return client.PostAsync(game.ServerUrl + "/" + endpoint, new FormUrlEncodedContent(form)).Result.Content.ReadAsStringAsync().Result;
    }

    [Fact]
    public void J69_TwoPlayersMakeAnEvenRoomAndTheWinnerGainsRankAndATicket()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        EventSave(first);
        EventSave(second);
        // Input made for a short battle: the first player's cards at level 10, the second's deck of one card.
        first.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set level = 10");
        // Emptying slots 2-5 leaves the second player's deck with its one card.
        second.Sql("EnglishRPGPref.bytes", "update IntPref set value = 0 where key in ('DECK_0_2', 'DECK_0_3', 'DECK_0_4', 'DECK_0_5')");
        using var a = first.Start();
        using var b = second.Start();
        // On its own, the first player waits for the member count to become even.
        Assert.Contains("LeftTime: メンバーが偶数になるまで待機中", a.Send(ToMatching + "wait 8\nshow"));

        // The second player's entry completes the pair.
        GameProcess.Together((a, "wait 25"), (b, ToMatching + "wait 10"));
        // The message button's pop-up offers the event's comments; a picked one shows on the player's own panel.
        string said = GameProcess.Together((a, "click ButtonMessage\nwait 1\nclick PopupTagComment/Record2/PartTagCommentRecord\nwait 2\nshow"), (b, "wait 3.5"))[0];
        Assert.Contains("PopUp: PopupTagComment\n  Comment: C'mon!\n  Comment: Yeah!\n  Comment: Game!\n", said);
        Assert.Contains("  Text: Yeah!\n", said);
        string[] result = null;
        // There are at most forty rounds, and result stays null if the event result never shows
        // for both players.
        for (int turn = 0; turn < 40; turn++)
        {
            string[] shown = GameProcess.Together((a, "wait 1\nshow"), (b, "wait 1\nshow"));
            if (shown.All(s => s.Contains("Screen: ScreenTGEventResult"))) { result = shown; break; }
            if (!shown.All(s => s.Contains("Question:"))) { continue; }
            // The first player clicks the answer found in the master data, and the second clicks
            // the selection after it.
            int right = Answer(first, shown[0]);
            int wrong = Answer(second, shown[1]) % 4 + 1;
            GameProcess.Together((a, "click Selection" + right + "/PartSelection/SelectionButton\nwait 5"), (b, "click Selection" + wrong + "/PartSelection/SelectionButton\nwait 5"));
        }
        Assert.NotNull(result);
        // Only the winner's script has the extra OkButton, which closes the ticket confirm.
        string[] trophy = GameProcess.Together((a, "wait 6\nshow\nclick ButtonOk\nwait 3\nshow\nclick OkButton\nwait 5\nshow"), (b, "wait 6\nshow\nclick ButtonOk\nwait 3\nshow"));
        Assert.Contains("  Victory: 1\n", trophy[0]);
        Assert.Contains("  Victory: 0\n", trophy[1]);
        Assert.Contains("Confirm: ConfirmCommon\n  Title: チケットを1枚ゲットしたよ！", trophy[0]);
        Assert.Contains("Screen: ScreenTGEventTrophy", trophy[0]);
        Assert.Contains("Screen: ScreenTGEventTrophy", trophy[1]);

        // The winner: a win, a streak, rank 1 + 6 (a complete win at rank D) and the first win's ticket; the loser: a loss
        // and the event's AP (10, capped at a fifth of max AP).
        Assert.Equal(new[] { 1, 1, 7, 1 }, new[] { "PK_TGE_TWIN", "PK_TGE_CWIN", "PK_TGE_RANK", "PK_TGE_NOWTICKET" }.Select(k => Pref(first, k)));
        Assert.Equal(new[] { 0, 1, 1, 16 }, new[] { "PK_TGE_TWIN", "PK_TGE_LOSE", "PK_TGE_RANK", "UserInfoDaonowAp" }.Select(k => Pref(second, k)));
        // The ranking is fetched with userId 0 for event 1, and its "all1" field is itself a JSON
        // string.
        string ranking = Post(first, "TGEventRanking", new Dictionary<string, string> { ["userId"] = "0", ["eventId"] = "1" });
        string userId = first.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'UserInfoDaouserId'");
        string registered = System.Text.Json.Nodes.JsonNode.Parse(ranking)["all1"].GetValue<string>();
        // The winner's record appears in that list under its user id.
        Assert.Contains("\"userId\":\"" + userId + "\"", registered);
    }

    [Fact]
    public void J69_TheLeaderLeavingMidBattleEndsItWithNoLossAndTheApBack()
    {
        using var first = new GameRun();
        using var second = new GameRun();
        EventSave(first);
        EventSave(second);
        using var a = first.Start();
        using var b = second.Start();
        // The first player waits alone before the second enters.
        a.Send(ToMatching + "wait 8");
        GameProcess.Together((a, "wait 25"), (b, ToMatching + "wait 10"));
        // The battle has started for the second player.
        Assert.Contains("Screen: ScreenTGEventBattle", b.Send("wait 1\nshow"));
        // The first player, the room's leader here, quits in the middle of the battle.
        a.Quit();
        // The relay's notice comes in real time; on a busy machine it can take more than the first 3 s.
        string output = b.Send("wait 3\nshow");
        // The loop polls up to ten more times, one second each, for the error.
        for (int tries = 0; tries < 10 && !output.Contains("Confirm: ConfirmNetworkError2"); tries++) { output += b.Send("wait 1\nshow"); }
        output += b.Send("click OkButton\nwait 2\nshow");
        Assert.Contains("Confirm: ConfirmNetworkError2\n  Title: 通信障害が発生しました。", output);
        Assert.DoesNotContain("[Error]", output);
        // Cut before the last "  Level:", the output must end on the ScreenQuest line, so after
        // the error's OkButton the player is back on ScreenQuest.
        Assert.EndsWith("Screen: ScreenQuest\n", output.Substring(0, output.LastIndexOf("  Level:")));
        // No loss is counted, and AP reads 20.
        Assert.Equal(new[] { 0, 20 }, new[] { "PK_TGE_LOSE", "UserInfoDaonowAp" }.Select(k => Pref(second, k)));
    }

    [Fact]
    public void J70_TheRankingListsTheRegisteredRecordsTiesSharingAPlaceAndTheOwnRowFromPrefs()
    {
        using var game = new GameRun();
        EventSave(game);
        const string ToEvent = ToMap + "wait 2\nclick ButtonSpecial\nwait 5\n";
        // A first visit to the event makes the save hold its user id, which is read just below.
        game.Run(ToEvent);
        string userId = game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'UserInfoDaouserId'");
        // The local streak is set to 4.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('PK_TGE_CWIN', 4)");
        game.Sql("EnglishRPGPref.bytes", "insert or replace into StringPref(key, value) values ('PRE_KEY_USERNAME', 'じぶん')");
        // Two other players are registered at a streak of 5, and this player's own server record
        // at 9.
        foreach (var (id, name, streak) in new[] { ("900001", "ななみ", 5), ("900002", "けんた", 5), (userId, "じぶん", 9) })
        {
            Post(game, "TGEventRankingRegister", new Dictionary<string, string>
            {
                ["userId"] = id, ["eventId"] = "1", ["name"] = name, ["cardId"] = "1", ["rensho"] = streak.ToString(), ["shori"] = "0", ["rank"] = "1",
            });
        }
        string output = game.Run(ToEvent + "click ButtonRanking\nwait 3\nshow\nclick ButtonBack\nwait 1\nshow");
        // The server's own record (9) is replaced by the local one (4); equal streaks share a place.
        Assert.Contains("Canvas: CanvasTGEventRanking\n  Title: 連勝数ランキング\n  No: 1\n  Name: ななみ\n  Score: 5<size=30>連勝</size>\n"
            + "  No: 1\n  Name: けんた\n  Score: 5<size=30>連勝</size>\n  No: 3\n  Name: じぶん\n  Score: 4<size=30>連勝</size>\n", output);
        // ButtonBack closes the ranking, so the second show no longer lists it.
        Assert.Single(Regex.Matches(output, "Canvas: CanvasTGEventRanking"));
    }

    [Fact]
    public void AnEmptyRankingReplyClosesTheRanking()
    {
        using var game = new GameRun();
        EventSave(game);
        bool asked = false;
        // The proxy passes every reply through except TGEventRanking's, which it replaces with an
        // empty body.
        using var server = new ProxyServer(game.ServerUrl, (path, body) =>
        {
            if (!path.EndsWith("/TGEventRanking")) { return body; }
            asked = true;
            return new byte[0];
        });
        game.ServerUrl = server.Url;
        string output = game.Run(ToMap + "wait 2\nclick ButtonSpecial\nwait 5\nclick ButtonRanking\nwait 3\nshow");
        // This confirms the ranking request was actually made.
        Assert.True(asked);
        Assert.DoesNotContain("CanvasTGEventRanking", output);
        // The event's top pop-up stays open.
        Assert.Contains("PopUp: PopUpTGEventTop", output);
    }

    [Fact]
    public void AnOlderBuildThanTheServersMinimumIsAskedToUpdate()
    {
        var server = new GameServer.Server();
        server.Data["minVersionCode"] = 101;
        // Start returns the port the server listens on, which the run's server URL then uses.
        int port = server.Start(0);
        try
        {
            using var game = new GameRun { ServerUrl = "http://127.0.0.1:" + port };
            EventSave(game);
            // (The event's tag card makes the tag button open the tag gacha first; its ButtonStage opens the stages.)
            string output = game.Run(ToMap + "wait 2\nclick ButtonSpecial\nwait 5\nshow\nclick PopUpCommonNoOff\nwait 1\n"
                + "click ButtonTag\nwait 2\nclick ButtonStage\nwait 3\nshow");
            Assert.Contains("Confirm: ConfirmCommonYesNo\n  Title: バージョンアップしてね！\n  Note: イベントに参加するには", output);
            Assert.Contains("Confirm: ConfirmCommonYesNo\n  Title: バージョンアップしてね！\n  Note: 協力プレイをするには", output);
        }
        finally
        {
            // The server is stopped even when an assertion fails.
            server.Stop();
        }
    }

    const string ToTournament = ToMap + "click ButtonTournament\nwait 4\n";

    [Fact]
    public void J71_ATournamentRunIsRecordedAndFirstPlaceGetsBothRewards()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Input made for a short run: the deck's cards at level 10; a slower, heavier opponent on both courses.
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set level = 10");
        // One opponent record, with 40 turns and deck cost 40, is placed on each of the two
        // courses, so whichever course is drawn has one.
        foreach (int courseId in new[] { 1, 4001 })
        {
            Post(game, "RegisterTournamentRecord", new Dictionary<string, string>
            {
                ["userId"] = "900101",
                ["json"] = "{\"name\":\"やまびこ\",\"deckCost\":40,\"courseId\":" + courseId + ",\"turn\":40,\"leaderCardId\":1,\"countRace\":1,\"countChallenge\":1,\"userLevel\":1}",
            });
        }
        using var host = game.Start();
        // The name is typed when the tournament first opens, and the rule pop-up is opened and
        // closed before ButtonEnter.
        string top = host.Send(ToTournament + "type たろう\nclick ButtonOk\nwait 1\nshow\nclick ButtonRule\nwait 1\nshow\n"
            + "click PartBackAnchor/PartBack/Button\nwait 1\nclick ButtonEnter\nwait 1\nshow\nclick ButtonYes\nwait 8");
        Assert.Contains("Screen: ScreenTournament\n", top);
        Assert.Contains("  UserRank: このレースはまだ走破してないよ", top);
        Assert.Contains("PopUp: PopUpTournamentRule\n  Title: 〜ルールその１〜", top);
        // The day's first run is free and its course stays hidden.
        Assert.Contains("Confirm: ConfirmTournamentChallenge\n  DeckCost: 15\n  Ap: 0\n  Course: ?", top);

        string result = null;
        // There are at most 150 steps, each answering a question, picking the first genre, or
        // waiting.
        for (int step = 0; step < 150 && result == null; step++)
        {
            string shown = host.Send("show");
            // Once the result screen shows, three more seconds pass before its output is kept.
            if (shown.Contains("Screen: ScreenTournamentResult")) { result = host.Send("wait 3\nshow"); }
            else if (shown.Contains("Question:")) { host.Send("click Selection" + Answer(game, shown) + "/PartSelection/SelectionButton\nwait 4"); }
            else if (shown.Contains("GenreType:")) { host.Send("click Genre1/PartGenre/PartGenruBack\nwait 2"); }
            else { host.Send("wait 2"); }
        }
        host.Quit();

        // Stage 20000's gold and exp at level 1: 100 x 1.1 x 2 and 50 x 1.1.
        Assert.Contains("  GetEx: 55\n  GetGold: 220\n", result);
        // A deck cost of 15 against the opponent's 40 ranks first by cost, and fewer turns than
        // the opponent's 40 ranks first by speed.
        Assert.Contains("  DeckCost: 15\n  TurnRank: 1着\n  DeckCostRank: 1位\n", result);
        // Both first places are recorded, the chocolates now stand at 2, and the deck cost of 15
        // is stored.
        Assert.Equal(new[] { 1, 1, 2, 15 }, new[] { "PRE_KEY_TOURNAMENT_FAST", "PRE_KEY_TOURNAMENT_LOWCOST", "UserInfoDaochocolate", "TournamentRecordModeldeckCost" }
            .Select(k => Pref(game, k)));
        string course = game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key = 'TournamentRecordModelcourseId'");
        // Asked for as the opponent's user on the same course, the server lists this run under
        // たろう.
        string opponents = Post(game, "GetTournamentOpponentsList", new Dictionary<string, string> { ["userId"] = "900101", ["userLevel"] = "1", ["courseId"] = course });
        Assert.Contains("\"name\":\"たろう\"", opponents);
    }

    [Fact]
    public void AnotherTournamentCourseCostsAChocolate()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // With no chocolate, the other race is refused.
        string output = game.Run(ToTournament + "type たろう\nclick ButtonOk\nwait 1\nclick ButtonOtherRace\nwait 1\nclick ButtonYes\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmLackOfChocolate", output);

        // One chocolate is enough for one other race.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values ('UserInfoDaochocolate', 1)");
        game.Run(ToTournament + "click ButtonOtherRace\nwait 1\nclick ButtonYes\nwait 3");
        // A new race with new opponents; its course is drawn again from every course (the current one included).
        Assert.Equal(new[] { 0, 2 }, new[] { "UserInfoDaochocolate", "PREF_KEY_COUNTRACE" }.Select(k => Pref(game, k)));
        // The course is one of the two registered, 1 or 4001.
        Assert.Contains(Pref(game, "PREF_KEY_TARGET_PROVINCE"), new[] { 1, 4001 });
    }

    [Fact]
    public void TheTournamentNeedsTheServersDateOrOneCachedBefore()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // This run never opens the tournament, so no day is cached when the server is gone.
        game.Run(ToMap);
        game.ServerUrl = "http://127.0.0.1:1";
        Assert.Contains("Confirm: ConfirmNetworkError", game.Run(ToTournament + "show"));
    }

    [Theory]
    [InlineData("{\"message\":\"OK!\"}")]
    [InlineData("{\"stage\":\"はじめての協力\",\"playerId\":\"2\"}")]
    public void MoRpcParamsAreTheLengthAndBZip2OfAsciiJsonInBase64(string json)
    {
        // The game serializes with MiniJSON (non-ASCII as \\u escapes) before sending.
        string param = MiniJSON.Json.Serialize(MiniJSON.Json.Deserialize(json));
        string sent = IxdaLixUtil.Base64FromStringComp(param);
        byte[] bytes = Convert.FromBase64String(sent);
        // The first four bytes hold the JSON's length, which BitConverter reads in the machine's
        // byte order; param is ASCII, so its length in characters equals its length in bytes.
        Assert.Equal(param.Length, BitConverter.ToInt32(bytes, 0));
        // The bytes that follow open with "BZh", the bzip2 stream marker.
        Assert.Equal("BZh", System.Text.Encoding.ASCII.GetString(bytes, 4, 3));
        Assert.Equal(MiniJSON.Json.Serialize(MiniJSON.Json.Deserialize(json)), IxdaLixUtil.StringFromBase64Comp(sent));
        Assert.Equal(((IDictionary<string, object>)MiniJSON.Json.Deserialize(json)).Values, ((IDictionary<string, object>)MiniJSON.Json.Deserialize(IxdaLixUtil.StringFromBase64Comp(sent))).Values);
    }

    [Theory]
    [InlineData(new[] { 9, 5, 7, 7 }, new[] { 1, 2, 2, 4 })]
    [InlineData(new[] { 3, 3, 3 }, new[] { 1, 1, 1 })]
    public void TournamentRanksSortAscendingAndTiesShareAPlace(int[] values, int[] ranks)
    {
        // Sorted, 5, 7, 7, 9 get ranks 1, 2, 2 and 4, and three equal values all get 1.
        var byTurn = values.Select(v => new TournamentRecordModel { turn = v }).ToList();
        TournamentLogic.SortAndPutRankByTurn(byTurn);
        Assert.Equal(ranks, byTurn.Select(r => r.rank));
        var byCost = values.Select(v => new TournamentRecordModel { deckCost = v }).ToList();
        TournamentLogic.SortAndPutRankByDeckCost(byCost);
        Assert.Equal(ranks, byCost.Select(r => r.rank));
        // The deck cost list is sorted ascending in place.
        Assert.Equal(values.OrderBy(v => v), byCost.Select(r => r.deckCost));
    }

    [Fact]
    public void WithoutTheServerTheTournamentUsesTheCachedDayAndSaysSo()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // This run caches the server's day under PREF_KEY_TARGET_DAY.
        game.Run(ToTournament + "type たろう\nclick ButtonOk\nwait 1");
        string day = game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'PREF_KEY_TARGET_DAY'");
        game.ServerUrl = "http://127.0.0.1:1";
        // With the server gone, the tournament opens on the cached day and shows 通信エラー in its info
        // line.
        string output = game.Run(ToTournament + "wait 2\nshow");
        Assert.Contains("Screen: ScreenTournament\n  Info: 通信エラー", output);
        Assert.DoesNotContain("ConfirmNetworkError", output);
        // The cached day is left unchanged.
        Assert.Equal(day, game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'PREF_KEY_TARGET_DAY'"));
    }
}
