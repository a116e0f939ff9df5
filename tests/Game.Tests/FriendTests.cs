// J61-J66 (friends: profile, requests, cheers, invite, friend limit, helpers); then the rules they rest on (the name
// and comment filters, the cheer cookie thresholds, the free-slot count, the server-list merge in
// ScreenFriendController, the helper list's cache, failed requests).
using System.Diagnostics;
using Xunit;

public class FriendTests
{
    const string Pref = "EnglishRPGPref.bytes";
    const string Dynamic = "EnglishRPGDynamic.bytes";
    /// <summary>
    /// From the title screen to the map, passing the ButtonOk and yes pop-ups on the way.
    /// </summary>
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    const string ToFriend = ToMap + "click ButtonFriend\nwait 3\n";
    // Leaving the friend hub registers the profile with the server.
    const string Leave = "click ButtonExplore\nwait 1\n";
    /// <summary>
    /// Opens the first record of the list that is currently shown.
    /// </summary>
    const string Record1 = "click Record1/PartFriendRecord/Back\nwait 1\n";
    /// <summary>
    /// Goes from the map to the challenge of stage 1 in Tokyo.
    /// </summary>
    const string ToChallenge = "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\n";

    /// <summary>
    /// A server stand-in of the test's own (its saves get user ids 100001, 100002 ... in the order they first reach the
    /// map) and the other players on it, whose part the test plays through the server's endpoints.
    /// </summary>
    sealed class Players : IDisposable
    {
        /// <summary>
        /// A single HttpClient is shared by all Players instances.
        /// </summary>
        static readonly HttpClient Http = new HttpClient();
        readonly GameServer.Server server = new GameServer.Server();
        public readonly string Url;

        public Players()
        {
            // Start(0) returns the port the server bound to, and that port goes into the URL.
            Url = "http://127.0.0.1:" + server.Start(0);
        }

        public GameRun Save()
        {
            // Each save is pointed at this server, so its user id comes from the order described
            // in the summary above.
            var game = new GameRun { ServerUrl = Url };
            game.PlayedSave();
            return game;
        }

        public string Post(string endpoint, params (string Key, string Value)[] form)
        {
            var content = new FormUrlEncodedContent(form.Select(f => new KeyValuePair<string, string>(f.Key, f.Value)));
            // Blocks on the request and returns the response body as text.
            return Http.PostAsync(Url + "/" + endpoint, content).Result.Content.ReadAsStringAsync().Result;
        }

        /// <summary>Another player's profile (leader card 9999, named P{id}).</summary>
        public void Register(int id, int yesterdayAnswer = 0)
        {
            // yesterdayAnswer is the count that the cheer tests use to decide the cookie reward.
            Post("FriendDetailRegister", ("fromId", id.ToString()), ("detail", "{\"fromId\":" + id + ",\"leaderIcon\":9999,\"leaderLevel\":1,"
                + "\"playerName\":\"P" + id + "\",\"playerLevel\":1,\"cardAmount\":1,\"stageProgress\":0,\"tournamentFast\":0,\"tournamentLowcost\":0,"
                + "\"uraClear\":0,\"friend\":0,\"messageText\":\"\",\"todayAnswer\":0,\"yesterdayAnswer\":" + yesterdayAnswer + ",\"untilLimit\":5}"));
        }

        public void Apply(int from, int to) => Post("FriendRelationApply", ("fromId", from.ToString()), ("toId", to.ToString()));

        /// <summary>
        /// toIdList is sent as a JSON array string holding the single id.
        /// </summary>
        public void Cheer(int from, int to) => Post("FriendRelationCheer", ("fromId", from.ToString()), ("toIdList", "[\"" + to + "\"]"));

        /// <summary>Moves the server's clock a day on.</summary>
        public void NextDay() => server.ClockOffset = TimeSpan.FromDays(1);

        public void Dispose() => server.Stop();
    }

    static string Apply(int id) => "type " + id + "\nclick OkButton\nwait 1\nclick OkButton\nwait 1\n";

    static string Int(GameRun game, string key) => game.Sql(Pref, "select value from IntPref where key = '" + key + "'");

    static string String(GameRun game, string key) => game.Sql(Pref, "select value from StringPref where key = '" + key + "'");

    /// <summary>
    /// Each relation is written as "fromId:isFriendapplying", separated by spaces. For example,
    /// "100001:01" means not yet a friend but a request is pending.
    /// </summary>
    static string Relations(GameRun game) => game.Sql(Dynamic, "select group_concat(fromId || ':' || isFriend || applying, ' ') from FriendRelationModel");

    /// <summary>
    /// Today's date at UTC+9 in the yyyyMMdd form stored in cheerDate.
    /// </summary>
    static string JapanToday() => DateTime.UtcNow.AddHours(9).ToString("yyyyMMdd");

    /// <summary>
    /// Splitting on the part yields one more piece than there are occurrences. For example, "a-b-c"
    /// split on "-" gives 3 pieces, so 2 occurrences.
    /// </summary>
    static int Count(string text, string part) => text.Split(part).Length - 1;

    [Fact]
    public void J61_TheProfileNameAndCommentAreFilteredSavedAndRegisteredOnLeaving()
    {
        using var players = new Players();
        using var game = players.Save();
        string comment = "0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLMNOPQRSTUVWXYZ";
        // The first name "!#%" loses every character to the filter, so the default name 名無し is
        // shown instead.
        string output = game.Run(ToFriend + "click EditNameButton\nwait 1\ntype !#%\nclick ButtonOk\nwait 1\nshow\n"
            + "click EditNameButton\nwait 1\ntype Ta ro!<>abcdefgh\nclick ButtonOk\nwait 1\nclick EditMessageButton\nwait 1\ntype " + comment
            + "\nclick ButtonOk\nwait 1\nshow\n" + Leave);
        Assert.Contains("PlayerName: 名無し\n", output);
        Assert.Contains("PlayerName: Taro\n", output);
        Assert.Equal(2, Count(output, "  Friend: 0/5\n")); // the own panel is redrawn with the friend limit
        // Cut to 50, the break after 25 counts in the next frame's cut: 49 characters stay.
        Assert.Contains("Message: 0123456789abcdefghijklmnopqrstuvwxyzABCDEFGHIJKLM", output);
        Assert.Equal("Taro", String(game, "PRE_KEY_USERNAME"));
        // The stored comment carries a line break after its 25th character.
        Assert.Equal("0123456789abcdefghijklmno\npqrstuvwxyzABCDEFGHIJKLM", String(game, "PRE_KEY_USECOMMENT"));
        // The profile only reaches the server on leaving the hub, so finding it in the helper list
        // shows the registration took place.
        string registered = players.Post("FriendGetHelper", ("fromId", "0"));
        Assert.Contains("\"fromId\":100001", registered);
        Assert.Contains("\"playerName\":\"Taro\"", registered);
        Assert.Contains("\"messageText\":\"0123456789abcdefghijklmno\\npqrstuvwxyzABCDEFGHIJKLM\"", registered);
    }

    [Fact]
    public void J62_ARequestIsSentAcceptedOrDeniedAndTheFriendDeleted()
    {
        using var players = new Players();
        // b reaches the map first, at the next Run, so b is 100001 and a is 100002.
        using var b = players.Save();
        using var a = players.Save();
        b.Run(ToFriend + Leave);
        // The id field is tried in turn with an empty field, a's own id 100002, the unknown 999
        // and then b's id 100001.
        string output = a.Run(ToFriend + "click ApplyButton\nwait 1\nclick OkButton\nwait 1\nshow\nclick OkButton\nwait 1\n"
            + "type 100002\nclick OkButton\nwait 1\nshow\nclick OkButton\nwait 1\ntype 999\nclick OkButton\nwait 1\nshow\nclick OkButton\nwait 1\n"
            + "type 100001\nclick OkButton\nwait 1\nshow\nclick OkButton\nwait 1\nshow\nclick BackButton\nwait 1\n" + Leave);
        Assert.Contains("Title: Idが誤ってます。", output);
        Assert.Contains("Title: 自分のIdは入力できません。", output);
        Assert.Contains("Confirm: ConfirmNoId", output);
        Assert.Contains("Confirm: ConfirmApplyDone", output);
        // One pending request leaves 4 of the 5 request slots.
        Assert.Contains("FriendApplyLimit: 申請上限まであと4人", output);
        Assert.Equal("100001:01", Relations(a));
        Assert.Equal("100001", a.Sql(Dynamic, "select fromId from FriendDetailModel"));

        // Another player asks B as well: B denies it and accepts A (the pop-up walks on to the next request).
        players.Register(13001);
        // Player 13001 applies to b before b opens the hub.
        players.Apply(13001, 100001);
        output = b.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + "show\nclick FriendDenyButton\nwait 1\nshow\nclick FriendAcceptButton\nwait 1\nshow");
        Assert.Contains("PlayerName: P13001", output);
        Assert.Contains("FriendLimit: フレンドの承認上限まであと4人", output);
        // After the deny and the accept, b holds only a as a friend.
        Assert.Equal("100002:10", Relations(b));

        output = a.Run(ToFriend + "click ListButton\nwait 1\n" + Record1 + "click DeleteFriendButton\nwait 1\nshow");
        Assert.Contains("FriendMax: 0/5", output);
        Assert.Equal("", Relations(a));
        // After the delete, the server lists no relations for b.
        Assert.Contains("\"relationList\":\"[]\"", players.Post("FriendGetRelation", ("fromId", "100001")));
    }

    [Fact]
    public void J62_AnIdTooLongForANumberIsRefusedAndTheFieldStaysUsable()
    {
        using var players = new Players();
        using var b = players.Save();
        using var a = players.Save();
        b.Run(ToFriend + Leave);
        string output = a.Run(ToFriend + "click ApplyButton\nwait 1\n"
            + "type 12345678901234567890\nclick OkButton\nwait 1\nshow\nclick OkButton\nwait 1\ntype 100001\nclick OkButton\nwait 1\nshow");
        Assert.Contains("Title: Idが誤ってます。", output);
        Assert.Contains("Confirm: ConfirmApplyDone", output);
    }

    [Fact]
    public void J63_ACheerPaysByTheFriendsAnswersYesterdayAndReachesTheFriend()
    {
        using var players = new Players();
        // a reaches the map first, at its Run below, so a is 100001.
        using var a = players.Save();
        using var b = players.Save();
        // b's report row for yesterday, local date, records 150 answers, which b's profile then
        // carries as its yesterday count.
        b.Sql(Dynamic, "insert into ReportModel values (" + DateTime.Now.AddDays(-1).ToString("yyyyMMdd") + ", 150, 0, 0, 0, 0)");
        a.Run(ToFriend + Leave);
        b.Run(ToFriend + "click ApplyButton\nwait 1\n" + Apply(100001) + "click BackButton\nwait 1\n" + Leave);
        int cookies = int.Parse(Int(a, "UserInfoDaocookie"));
        string output = a.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + "click FriendAcceptButton\nwait 1\nclick BackButton\nwait 1\n"
            + "click CheerButton\nwait 1\nshow\n" + Record1 + "click CheerNextButton\nwait 1\nshow");
        Assert.Contains("AnsweredYesterday: 150", output);
        // A friend with 150 answers yesterday pays 2 cookies, as the threshold test further down
        // also shows.
        Assert.Equal((cookies + 2).ToString(), Int(a, "UserInfoDaocookie"));
        Assert.Equal(JapanToday(), a.Sql(Dynamic, "select cheerDate from FriendRelationModel"));

        // The cheer reaches B today; it can be collected only the next day (the server keeps the real date).
        output = b.Run(ToFriend + "click GetCheerButton\nwait 1\nclick GetCheerAllButton");
        // b's relation row counts the cheer as today's, so none is waiting from yesterday yet.
        Assert.Equal("1|0", b.Sql(Dynamic, "select todayCheer, yesterdayCheer from FriendRelationModel"));
        Assert.Contains("no active object: GetCheerAllButton", output);
    }

    [Fact]
    public void J63_YesterdaysCheersAreCollectedOneByOneOrAllForACookieEach()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        for (int id = 13001; id <= 13002; id++)
        {
            players.Register(id);
            players.Apply(id, 100001);
        }
        // Each accept moves on to the next request in the pop-up.
        game.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + "click FriendAcceptButton\nwait 1\nclick FriendAcceptButton\nwait 1\n");
        players.Cheer(13001, 100001);
        players.Cheer(13002, 100001);
        players.NextDay();
        // The game's day is the server's "time", so the collected date is the server's (tomorrow in Japan).
        string day = DateTime.UtcNow.AddDays(1).AddHours(9).ToString("yyyyMMdd");
        int cookies = int.Parse(Int(game, "UserInfoDaocookie"));
        // Collecting a single cheer through the second record pays one cookie.
        game.Run(ToFriend + "click GetCheerButton\nwait 1\nclick Record2/PartFriendRecord/Back\nwait 1\nclick GetCheerNextButton\nwait 1\n");
        Assert.Equal((cookies + 1).ToString(), Int(game, "UserInfoDaocookie"));
        Assert.Equal("1", game.Sql(Dynamic, "select count(*) from FriendRelationModel where getCheerDate = '" + day + "'"));
        // Collect-all takes the one cheer still left, for one more cookie.
        game.Run(ToFriend + "click GetCheerButton\nwait 1\nclick GetCheerAllButton\nwait 1\n");
        Assert.Equal((cookies + 2).ToString(), Int(game, "UserInfoDaocookie"));
        Assert.Equal("2", game.Sql(Dynamic, "select count(*) from FriendRelationModel where getCheerDate = '" + day + "'"));
    }

    [Fact]
    public void J64_TheInviteSharesTheUserId()
    {
        using var players = new Players();
        using var game = players.Save();
        string output = game.Run(ToFriend + "click SendButton\nwait 1\nshow\nclick InviteButton\nwait 1");
        Assert.Contains("Screen: ScreenFriendInvite\n  UserId: 100001", output);
        // The share text contains the user id.
        Assert.Contains("[Share] 100001のidで友達申請！ #英語物語", output);
    }

    [Fact]
    public void J65_TenChocolatesRaiseTheFriendLimitByOne()
    {
        using var players = new Players();
        using var game = players.Save();
        // With 12 chocolates, one purchase of 10 succeeds and the second finds too few.
        game.Sql(Pref, "insert or replace into IntPref values ('UserInfoDaochocolate', 12)");
        string output = game.Run(ToFriend + "click ListButton\nwait 1\nclick ButtonBuyFriend\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\n"
            + "click ButtonBuyFriend\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Amount: 現在0人/Max5人", output);
        Assert.Contains("FriendMax: 0/6", output);
        Assert.Contains("Confirm: ConfirmLackOfChocolate", output);
        // The values come back in key order: the chocolate count first, then the extra friend
        // limit.
        Assert.Equal("2|1", game.Sql(Pref, "select group_concat(value, '|') from IntPref where key in ('UserInfoDaochocolate', 'UserInfoDaolimitFriend') order by key"));
    }

    [Fact]
    public void J65_TheOverLimitConfirmRaisesTheLimit()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        // Five incoming requests are enough to fill the default limit of 5 once all are accepted.
        for (int id = 13001; id <= 13005; id++)
        {
            players.Register(id);
            players.Apply(id, 100001);
        }
        game.Sql(Pref, "insert or replace into IntPref values ('UserInfoDaochocolate', 10)");
        string accept = "click FriendAcceptButton\nwait 1\n";
        // With the limit full, the OkButton on the apply screen opens ConfirmAddMaxFriend. Buying
        // there uses all 10 chocolates.
        string output = game.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + accept + accept + accept + accept + accept
            + "click BackButton\nwait 1\nclick ApplyButton\nwait 1\nclick OkButton\nwait 1\nclick ButtonBuyFriend\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmAddMaxFriend\n  Title: チョコ10個でフレンドの上限を1人増やします。\n  Amount: 現在5人/Max5人", output);
        Assert.DoesNotContain("Confirm:", output.Substring(output.LastIndexOf("> show"))); // the over-limit confirm closed
        Assert.Equal("0|1", game.Sql(Pref, "select group_concat(value, '|') from IntPref where key in ('UserInfoDaochocolate', 'UserInfoDaolimitFriend') order by key"));
    }

    [Fact]
    public void J66_AHelperFromTheServersListJoinsTheStage()
    {
        using var players = new Players();
        using var b = players.Save();
        using var a = players.Save();
        b.Run(ToFriend + Leave);
        // Rows for stages 1 to 4 are written straight into a's dynamic data.
        a.Sql(Dynamic, "insert or replace into StageState values (1, 1, 0, 0, 0), (2, 1, 0, 0, 0), (3, 1, 0, 0, 0), (4, 1, 0, 0, 0)");
        // A helper is picked first, then ButtonNoNeed removes it again.
        string output = a.Run(ToMap + ToChallenge + "click HelperButton\nwait 2\nshow\nclick Record1/PartHelperRecord/Back\nwait 1\nshow\n"
            + "click HelperButton\nwait 1\nclick ButtonNoNeed\nwait 1\nshow\n");
        Assert.Contains("PopUp: PopUpFriendCall\n  Level: 1\n  Name: unknown\n  PlayerLevel: 1", output);
        Assert.Equal(1, Count(output, "HelperSkill: 助っ人が設定されていません。"));
        Assert.Contains("HelperSkill: 火属性の味方全員のHPを10%アップ", output);
        // After ButtonNoNeed both helper preferences are 0.
        Assert.Equal("0|0", String(a, "PRF_KEY_HELPER_ID") + "|" + Int(a, "PRF_KEY_HELPER_CARDID"));

        // Confirming the pick starts the stage and stores b's id and leader card 9999 as the
        // helper.
        output = a.Run(ToMap + ToChallenge + "click HelperButton\nwait 1\nclick Record1/PartHelperRecord/Back\nwait 1\nclick PopUpCommonYesOff\nwait 4\nshow");
        Assert.Contains("Screen: ScreenExplore", output);
        Assert.Equal("100001|9999", String(a, "PRF_KEY_HELPER_ID") + "|" + Int(a, "PRF_KEY_HELPER_CARDID"));
    }

    [Fact]
    public void J66_AfterTheStageTheHelperIsOfferedAsAFriendAndYesSendsTheRequest()
    {
        using var players = new Players();
        using var game = players.Save();
        players.Register(13001);
        game.Sql(Dynamic, "insert or replace into StageState values (4, 1, 0, 0, 0)");
        // The debug menu's "Skip buttle" clears the stage with no battle (J92).
        string output = game.Run("gui ShowDebug\ngui Skip buttle\n" + ToMap + ToChallenge + "click HelperButton\nwait 2\nclick Record1/PartHelperRecord/Back\nwait 1\n"
            + "click PopUpCommonYesOff\nwait 8\nclick ButtonOk\nwait 2\nclick ReviewStartButton\nwait 2\nclick ButtonOk\nwait 2\nshow\n"
            + "click PopUpCommonYesOff\nwait 2\nclick OkButton\nwait 2\nshow", "--add", "IxdaLixDebugObject", "debugMenu=Prefab/IxdaLixDebugMenu");
        Assert.Contains("Confirm: ConfirmApplyFriend\n  Title: 助っ人にフレンド申請しますか？\n  Level: 1\n  Name: P13001\n", output);
        Assert.Contains("  FriendApplyLimit: 申請上限まであと5人\n", output);
        // Only the output after the last show is checked, so the earlier screens do not count.
        Assert.Contains("Screen: ScreenQuest", output.Substring(output.LastIndexOf("> show")));
        Assert.DoesNotContain("[Error]", output);
        Assert.Equal("13001:01", Relations(game));
        // The server's relation list for 13001 is a JSON string inside JSON, hence the escaped
        // quotes.
        Assert.Contains("\\\"fromId\\\":100001", players.Post("FriendGetRelation", ("fromId", "13001")));
    }

    [Theory]
    [InlineData("Ta ro", "Taro")]
    [InlineData("a　b\nc", "abc")]
    [InlineData("^\\\"!#%<>()&©'$-+|/", "")]
    [InlineData("a*b-c、Hi.?", "a*bc、Hi.?")]
    public void NamesAndCommentsLoseTheForbiddenCharacters(string input, string expected)
    {
        Assert.Equal(expected, PopUpTournamentNameController.CheckWord(input));
    }

    [Fact]
    public void CheerCookiesAreTwoOver100AndOneFrom10()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        // Each answer count maps to a reward: 101 pays 2, 100 and 10 pay 1 each, and 9 pays
        // nothing. That gives 4 cookies in total.
        int[] answers = { 101, 100, 10, 9 };
        for (int i = 0; i < answers.Length; i++)
        {
            players.Register(13001 + i, answers[i]);
            players.Apply(13001 + i, 100001);
        }
        int cookies = int.Parse(Int(game, "UserInfoDaocookie"));
        string accept = "click FriendAcceptButton\nwait 1\n";
        string output = game.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + accept + accept + accept + accept
            + "click BackButton\nwait 1\nclick CheerButton\nwait 1\nclick CheerAllButton\nwait 1");
        Assert.Equal((cookies + 4).ToString(), Int(game, "UserInfoDaocookie"));
        Assert.Equal(1, Count(output, "Cookie_Friend/CheerOver100"));
        // The 100 and the 10 each log a CheerOver9 effect.
        Assert.Equal(2, Count(output, "Cookie_Friend/CheerOver9"));
        // Every friend row, cheered or not, ends up with today's cheerDate.
        Assert.Equal("4|" + JapanToday(), game.Sql(Dynamic, "select count(*), cheerDate from FriendRelationModel where isFriend = 1 group by cheerDate"));
    }

    [Fact]
    public void FreeSlotsAreTheLimitLessFriendsAndPendingRequests()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        // Three players apply to the save, and four more only register, so the save can apply to
        // them.
        for (int id = 13001; id <= 13003; id++)
        {
            players.Register(id);
            players.Apply(id, 100001);
        }
        for (int id = 13011; id <= 13014; id++)
        {
            players.Register(id);
        }
        string accept = "click FriendAcceptButton\nwait 1\n";
        // Three outgoing requests leave 2 request slots. The same three pending requests also
        // leave only 2 accept slots, so the third accept hits ConfirmOverFriendLimit.
        string output = game.Run(ToFriend + "click ApplyButton\nwait 1\n" + Apply(13011) + Apply(13012) + Apply(13013) + "show\n"
            + "click BackButton\nwait 1\nclick AcceptButton\nwait 1\nshow\n" + Record1 + accept + accept + accept + "show\nclick OkButton\nwait 1\n"
            + "click ReturnButton\nwait 1\nshow\nclick BackButton\nwait 1\nclick ListButton\nwait 1\nshow\nclick BackButton\nwait 1\n"
            + "click ApplyButton\nwait 1\ntype 13014\nclick OkButton\nwait 1\nshow");
        Assert.Contains("FriendApplyLimit: 申請上限まであと2人", output);
        Assert.Contains("FriendLimit: フレンドの承認上限まであと2人", output);
        Assert.Contains("FriendLimit: フレンドの承認上限まであと0人", output);
        // With 2 friends, the list shows 3 free places.
        Assert.Contains("FriendLimit: フレンドの上限まであと3人\n  FriendMax: 2/5", output);
        Assert.Contains("FriendApplyLimit: 申請上限まであと0人\nConfirm: ConfirmOverFriendLimit", output);
        Assert.Equal(2, Count(output, "Confirm: ConfirmOverFriendLimit"));
        // Only two of the three incoming requests became friends. The unaccepted 13003 stays as
        // "00", and the three outgoing requests stay pending.
        Assert.Equal("13001:10 13002:10 13003:00 13011:01 13012:01 13013:01", Relations(game));
    }

    [Fact]
    public void TheServersListReplacesTheLocalFriendTables()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        players.Register(13004);
        players.Apply(13004, 100001);
        players.Register(13005);
        players.Apply(13005, 100001);
        // 13006 applies without a registered profile.
        players.Apply(13006, 100001);
        // Gone from the server: a relation (13001) and details of nobody (13002; 13003 is in the helper cache).
        string detail = ", 9999, 1, 'old', 1, 1, 0, 0, 0, 0, 0, '', '20000101000000', 0, 0, 5)";
        game.Sql(Dynamic, "insert into FriendRelationModel(fromId, todayCheer, yesterdayCheer, applying, isFriend, cheerDate, getCheerDate, date) values "
            + "(13001, 0, 0, 0, 1, '', '', ''), (13005, 0, 0, 0, 0, '20000101', '', '');"
            + "insert into FriendDetailModel values (13001" + detail + ", (13002" + detail + ", (13003" + detail + ", (13005" + detail);
        // The cached helper list names 13003, which keeps its detail row through the sync.
        game.Sql(Pref, "insert or replace into StringPref values ('PRE_KEY_FRIEND_CALL', '[{\"fromId\":13003}]')");
        game.Run(ToFriend);
        // The sync keeps only relations the server lists: 13001 is dropped, and 13006, which has
        // no profile, is not added.
        Assert.Equal("13004:00 13005:00", Relations(game));
        // 13005 keeps its local cheerDate, and its date is filled in from the server.
        Assert.Equal("20000101|1", game.Sql(Dynamic, "select cheerDate, date != '' from FriendRelationModel where fromId = 13005"));
        Assert.Equal("13003:old 13004:P13004 13005:P13005", game.Sql(Dynamic, "select group_concat(fromId || ':' || playerName, ' ') from FriendDetailModel"));
    }

    [Fact]
    public void TheHelperListIsKeptForAnHourAndAnEmptyOneIsAnError()
    {
        using var players = new Players();
        using var game = players.Save();
        game.Sql(Dynamic, "insert or replace into StageState values (4, 1, 0, 0, 0)");
        string helper = ToMap + ToChallenge + "click HelperButton\nwait 2\nshow\n";
        // No profile is registered on the server yet, so the helper list comes back empty. The
        // game shows a network error and caches nothing.
        string output = game.Run(helper + "click OkButton\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmNetworkError", output);
        Assert.Contains("HelperSkill: 助っ人が設定されていません。", output);
        Assert.Equal("", String(game, "PRE_KEY_FRIEND_CALL"));

        players.Register(13001);
        Assert.Contains("Name: P13001", game.Run(helper));
        players.Register(13002);
        // The cached list is reused, so 13002, registered after the first fetch, is not shown.
        output = game.Run(helper);
        Assert.Contains("Name: P13001", output);
        Assert.DoesNotContain("P13002", output);
        // Backdating the cache time makes the next visit fetch the list again.
        game.Sql(Pref, "update StringPref set value = '2000-01-01 00:00:00' where key = 'PRE_KEY_FRIEND_CALL_DATE'");
        Assert.Contains("Name: P13002", game.Run(helper));
    }

    [Fact]
    public void WithTheServerGoneACheerOrDeleteChangesNothing()
    {
        // No using here: the server is disposed in the middle of the test, while the game still
        // runs.
        var players = new Players();
        using var game = players.Save();
        game.Run(ToFriend + Leave);
        players.Register(13001, 150);
        players.Apply(13001, 100001);
        game.Run(ToFriend + "click AcceptButton\nwait 1\n" + Record1 + "click FriendAcceptButton\nwait 1\n");
        string cookies = Int(game, "UserInfoDaocookie");
        using var host = game.Start();
        host.Send(ToFriend + "click CheerButton\nwait 1\n");
        players.Dispose();
        string output = host.Send("click CheerAllButton\nwait 1\nshow\nclick OkButton\nwait 1\nclick BackButton\nwait 1\nclick ListButton\nwait 1\n"
            + Record1 + "click DeleteFriendButton\nwait 1\nshow");
        // The cheer and the delete each end in a network error.
        Assert.Equal(2, Count(output, "Confirm: ConfirmNetworkError"));
        Assert.Equal(cookies, Int(game, "UserInfoDaocookie"));
        // The friend relation remains, and its cheerDate stays empty.
        Assert.Equal("13001:10|", Relations(game) + "|" + game.Sql(Dynamic, "select cheerDate from FriendRelationModel"));
    }
}
