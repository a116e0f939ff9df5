// J42-J48 gacha: cookie, chocolate, province, clear-special, lottery, tag-event and TG-ticket draws; then the
// rules they rest on (GachaLogic pools and rates, IxdaLixUtil.EncountArray/Encount, prices, pity counters).
using Xunit;

/// <summary>
/// Each test boots a fresh game through GameRun and seeds currency and progress into the save's
/// sqlite files. It then drives the screens with host commands and checks two things: the printed
/// screens and the rows the draws wrote.
/// </summary>
public class GachaTests
{
    // From the title to the map (the login bonus and the server notice come first), then the gacha screen.
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    /// <summary>
    /// Tests whose draw starts somewhere other than the gacha screen (local, lottery, tag and
    /// ticket draws) use ToMap alone.
    /// </summary>
    const string ToGacha = ToMap + "click ButtonGacha\nwait 1\n";

    // The pools GachaLogic and CardDao draw from, as conditions on the Card row.
    const string CookiePool = "rank in (1, 2) and incidence != 0";
    /// <summary>
    /// Two parts: ranks 4 to 7 with rarity 2 to 4, or any rarity-5 card. Cards whose incidence is 0
    /// are left out of both parts.
    /// </summary>
    const string ChocolatePool = "(rank between 4 and 7 and incidence != 0 and rare between 2 and 4) or (rare = 5 and incidence != 0)";
    /// <summary>
    /// Unlike the chocolate pool, this one puts no bound on rarity.
    /// </summary>
    const string ClearSpecialPool = "rank between 4 and 7 and incidence != 0";

    /// <summary>
    /// values is a ready SQL values list such as ('UserInfoDaocookie', 39). Insert or replace
    /// overwrites an existing key, so a second call sets the amount rather than adding to it.
    /// </summary>
    static void Prefs(GameRun game, string values)
    {
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref(key, value) values " + values);
    }

    static int Pref(GameRun game, string key)
    {
        // Coalesce makes a key with no row read as 0, so a pref the game never wrote doesn't hand
        // int.Parse an empty string.
        return int.Parse(game.Sql("EnglishRPGPref.bytes", "select coalesce((select value from IntPref where key = '" + key + "'), 0)"));
    }

    /// <summary>The card ids added to CardOnHand after the save's starter deck (rows 1-5), in order.</summary>
    static List<int> Drawn(GameRun game)
    {
        // Rows 1-5 are the starter deck, so id > 5 keeps only cards added during the run. Ordering
        // by id keeps draw order, which the tests use to tell the first draw from later ones.
        string rows = game.Sql("EnglishRPGDynamic.bytes", "select cardId from CardOnHand where id > 5 order by id");
        // sqlite3 prints nothing for no rows, and splitting an empty string gives one empty
        // element that int.Parse would reject, hence the explicit empty list.
        return rows.Length == 0 ? new List<int>() : rows.Split('\n').Select(int.Parse).ToList();
    }

    static bool In(GameRun game, int cardId, string pool)
    {
        // The id picks at most one row, so the count is "1" only when the card exists and meets
        // the pool's condition.
        return game.Sql("EnglishRPGStatic.bytes", "select count(*) from Card where id = " + cardId + " and (" + pool + ")") == "1";
    }

    static int Achievement(GameRun game, int id)
    {
        // An achievement with no state row reads 0.
        return int.Parse(game.Sql("EnglishRPGDynamic.bytes", "select coalesce((select onceCount from AchievementState where id = " + id + "), 0)"));
    }

    static void AssertRecorded(GameRun game, IEnumerable<int> cardIds)
    {
        // A ten-draw can give the same card twice, so duplicates are dropped; each card id must
        // still have exactly one GetCardRecord row.
        foreach (int id in cardIds.Distinct())
        {
            Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from GetCardRecord where cardId = " + id));
        }
    }

    [Fact]
    public void J42_CookieAndSuperCookieDrawsSpendCookies()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // 39 cookies cover the normal and super draws with 4 left over (39 - 35 = 4). That is too
        // few for the third cookie draw, which must then show the lack confirm.
        Prefs(game, "('UserInfoDaocookie', 39)");
        string output = game.Run(ToGacha + "click ButtonCookieGacha\nclick PopUpCommonYesOff\nwait 1\nshow\nclick StorySkip\nwait 1\nclick Close\nwait 1\n"
            + "click ButtonSuperCookieGacha\nclick PopUpCommonYesOff\nwait 1\nshow\nclick Close\nwait 1\nclick ButtonCookieGacha\nclick PopUpCommonYesOff\nshow");
        Assert.Contains("Screen: ScreenGachaAnim", output);
        Assert.Contains("Screen: ScreenGachaCookieSuper", output);
        Assert.Contains("Confirm: ConfirmLackOfCookie", output);
        Assert.Equal(4, Pref(game, "UserInfoDaocookie"));
        var drawn = Drawn(game);
        // Only two cards, because the third draw was refused.
        Assert.Equal(2, drawn.Count);
        Assert.True(In(game, drawn[0], CookiePool));
        Assert.True(In(game, drawn[1], "superCookie = 1"));
        AssertRecorded(game, drawn);
        // Achievements 8 and 10 must each be counted exactly once after the two cookie draws.
        Assert.Equal(1, Achievement(game, 8));
        Assert.Equal(1, Achievement(game, 10));
    }

    [Fact]
    public void J43_ChocolateSingleAndTenDrawsSpendChocolate()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // 59 chocolate pays 5 for the single draw and 50 for the ten-draw: 59 - 5 - 50 = 4. That
        // is short of the last single draw.
        Prefs(game, "('UserInfoDaochocolate', 59)");
        // Once10Button first offers a paid ten-draw, which is cancelled because --billing-paid
        // isn't passed. The chocolate ten-draw then follows. The second PopUpCommonYesOff, on the
        // lack confirm, opens the shop.
        string output = game.Run(ToGacha + "show\nclick ButtonChocolateGacha\nclick PopUpCommonYesOff\nwait 1\nshow\nclick Close\nwait 1\n"
            + "click ButtonChocolateGacha10\nclick Once10Button\nwait 2\nclick PopUpCommonYesOff\nwait 6\nshow\nclick Tap\nwait 2\nclick Close\nwait 1\n"
            + "click ButtonChocolateGacha\nclick PopUpCommonYesOff\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("[Billing] purchase cancelled: tengachabuy", output);
        Assert.Contains("Screen: ScreenGachaChoco5", output);
        Assert.Contains("Screen: ScreenGachaChoco10", output);
        Assert.Contains("Confirm: ConfirmLackOfChocolate", output);
        Assert.Contains("PopUp: PopUpShop", output);
        Assert.Equal(4, Pref(game, "UserInfoDaochocolate"));
        var drawn = Drawn(game);
        // 11 = 1 single draw + 10 from the ten-draw.
        Assert.Equal(11, drawn.Count);
        // The featured card is the one whose stats ScreenGacha shows.
        var stats = System.Text.RegularExpressions.Regex.Match(output, @"Hp: (\d+)\n  HpShadow: \d+\n  Str: (\d+)");
        // The screen shows the featured card's stats, not its id, so the card is matched by its
        // max hp and strength.
        string featured = "hpMax = " + stats.Groups[1].Value + " and strMax = " + stats.Groups[2].Value;
        // The single draw may give the featured card or any chocolate-pool card.
        Assert.True(In(game, drawn[0], featured + " or " + ChocolatePool));
        // The ten-draw's first card is either the featured card or a rank-7, first-form card.
        Assert.True(In(game, drawn[1], featured + " or (rank = 7 and nowForm = 1 and incidence != 0)"));
        // The other nine cards of the ten-draw come from the plain chocolate pool.
        Assert.All(drawn.Skip(2), id => Assert.True(In(game, id, ChocolatePool)));
        AssertRecorded(game, drawn);
        Assert.Equal(1, Achievement(game, 9));
        Assert.Equal(1, Achievement(game, 18));
    }

    [Fact]
    public void J44_LocalGachaGivesTheProvinceCardNotYetOwned()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // 5 chocolate pays for exactly one local draw.
        Prefs(game, "('UserInfoDaochocolate', 5)");
        // Cards 1 and 2 are marked owned, leaving 3 as the only unowned card of the province.
        game.Sql("EnglishRPGDynamic.bytes", "insert into GetCardRecord(cardId, shownNew) values (1, 0), (2, 0)");
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick LocalGachaBack\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Screen: ScreenGachaLocal", output);
        Assert.Equal(0, Pref(game, "UserInfoDaochocolate"));
        // With 1 and 2 owned, the draw must give exactly the missing card.
        Assert.Equal(new List<int> { 3 }, Drawn(game));
        Assert.Equal(1, Achievement(game, 9));
    }

    // The debug menu's "Skip buttle" clears the started stage with no battle (J92).
    static readonly string[] SkipBattle = { "--add", "IxdaLixDebugObject", "debugMenu=Prefab/IxdaLixDebugMenu" };
    /// <summary>
    /// The debug menu is opened and Skip buttle pressed at the title, before ToMap. The run then
    /// ends on the stage clear's ButtonOk, where each test continues from the clear-special offer.
    /// </summary>
    const string ClearStage5 = "gui ShowDebug\ngui Skip buttle\n" + ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\n"
        + "click Stage5/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8\nclick ButtonOk\nwait 2\n";

    /// <summary>A played save with stages 1-4 of province 1 cleared, so its last stage (5) can be played.</summary>
    static GameRun Stage5Save(int chocolate)
    {
        var game = new GameRun();
        game.PlayedSave();
        // Rows for stages 1-4 of province 1 make stage 5 the next one to play.
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (1,1,0,0,0),(2,1,0,0,0),(3,1,0,0,0),(4,1,0,0,0)");
        // The chocolate amount decides how the clear-special draw can be paid: J45 passes 5 and
        // pays with chocolate, while the money test passes 0.
        Prefs(game, "('UserInfoDaochocolate', " + chocolate + ")");
        return game;
    }

    [Fact]
    public void J45_ClearSpecialGachaAfterTheProvincesLastStage()
    {
        using var game = Stage5Save(5);
        // MoneyButton tries the paid route first, which is cancelled without --billing-paid.
        // ChocoButton then pays with the 5 chocolate.
        string output = game.Run(ClearStage5 + "show\nclick MoneyButton\nwait 2\nclick ChocoButton\nwait 1\nshow\nclick StorySkip\nwait 2\nclick Close\nwait 2\nshow", SkipBattle);
        Assert.Contains("PopUp: ConfirmClearSpecialGacha\n  Price: 特別価格¥100でガチャる", output);
        Assert.Contains("[Billing] purchase cancelled: gacha_clear", output);
        Assert.Contains("Screen: ScreenGachaClearSpecial", output);
        Assert.Contains("Screen: ScreenReviewList", output);
        Assert.Equal(0, Pref(game, "UserInfoDaochocolate"));
        // After the draw, the province-1 special-gacha pref reads 1.
        Assert.Equal(1, Pref(game, "Province_SpecialGacha1"));
        var drawn = Drawn(game);
        Assert.Single(drawn);
        Assert.True(In(game, drawn[0], ClearSpecialPool));
        AssertRecorded(game, drawn);
        Assert.Equal(1, Achievement(game, 9));
    }

    [Fact]
    public void J46_LotteryDrawSpendsFiveTicketsForACardOfTheTiers()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // 4 tickets are short of a draw, so the first ButtonDraw shows the not-enough title. The
        // one bought ticket makes 5, and the second draw spends them all (4 + 1 - 5 = 0).
        Prefs(game, "('UserInfoDaolotteryTicket', 4)");
        string output = game.Run(ToMap + "click ButtonFukubiki\nwait 1\nclick ButtonDraw\nshow\nclick OkButton\nclick ButtonBuy\nclick PopUpCommonYesOff\nwait 2\n"
            + "show\nclick ButtonOk\nclick ButtonDraw\nclick PopUpCommonYesOff\nwait 1\nshow", "--billing-paid", "lottery_ticket");
        Assert.Contains("Title: 福引券が足りません。", output);
        Assert.Contains("Confirm: ConfirmBoughtLotteryTicket", output);
        Assert.Contains("Screen: ScreenGachaLottery", output);
        Assert.Equal(0, Pref(game, "UserInfoDaolotteryTicket"));
        var drawn = Drawn(game);
        Assert.Single(drawn);
        // A valid result is any pick-up card or one of the tier ids listed here.
        var tiers = GachaProsess.lotteryPicUpCardList.Concat(new[] { 794, 795, 796, 877, 878, 879, 1220, 1221, 1222, 1223, 1224, 1225,
            344, 345, 346, 347, 134, 133, 152, 153, 154, 155 });
        Assert.Contains(drawn[0], tiers);
    }

    [Fact]
    public void J47_TagEventGachaCountsDrawsAndGivesTheTagCardOnTheTenth()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The counter at 8 leaves the tenth draw two draws away, and card 21 is the tag card that
        // draw must give. 14 chocolate pays two draws at 5 each with 4 left: 14 - 10 = 4.
        Prefs(game, "('UserInfoDaochocolate', 14), ('T_CARDID', 21), ('T_GACHACOUNT', 8)");
        // One complete tag draw: confirm it, close the result, then print the screen.
        string draw = "click ButtonGacha\nclick PopUpCommonYesOff\nwait 1\nclick Close\nwait 1\nshow\n";
        string output = game.Run(ToMap + "click ButtonTag\nwait 1\n" + draw + draw + "click ButtonGacha\nclick PopUpCommonYesOff\nshow");
        Assert.Contains("UntilFixedGacha: 次のガチャが本限定キャラ確定！", output);
        Assert.Contains("Confirm: ConfirmLackOfChocolate", output);
        // The counter goes 8 → 9 → 10; the third draw was refused and doesn't count.
        Assert.Equal(10, Pref(game, "T_GACHACOUNT"));
        Assert.Equal(4, Pref(game, "UserInfoDaochocolate"));
        var drawn = Drawn(game);
        Assert.Equal(2, drawn.Count);
        // The ninth draw may give any card of the tag pool this condition spells out.
        Assert.True(In(game, drawn[0], "id = 21 or stageId = -8 or (incidence != 0 and (rank = 7 and rare in (4, 5) or rank in (5, 6)))"));
        // The tenth draw gives the tag card itself.
        Assert.Equal(21, drawn[1]);
    }

    [Fact]
    public void J48_TicketGachaSpendsTicketsAndGivesARare4Or5AtTheFixedTry()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Stage 5 cleared shows the event button; the event (id 1) was entered before, nine tries ago.
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (5,1,0,0,0)");
        // 49 tickets with 9 tries made: the next try is a fixed one.
        Prefs(game, "('PK_TG_EVENTID', 1), ('PK_TGE_NOWTICKET', 49), ('PK_TGE_GACHATRY', 9)");
        string output = game.Run(ToMap + "wait 2\nclick ButtonSpecial\nwait 5\nclick ButtonGacha\nwait 1\nshow\nclick Button1\nclick PopUpCommonYesOff\nwait 1\nshow\n"
            + "click Close\nwait 1\nclick Button10\nclick PopUpCommonYesOff\nwait 1\nshow\nclick Close\nwait 1\nclick Button1\nclick PopUpCommonYesOff\nshow");
        // The popup's rate, its one-try countdown and the 49 tickets are printed before any draw.
        Assert.Contains("PopUp: PopUpTGEventGacha\n  MonzetRatio: 10\\n%\n  UntilFixedGacha: 1\\n回\n  Ticket: 49", output);
        Assert.Contains("Screen: ScreenGachaChoco5", output);
        Assert.Contains("Screen: ScreenGachaChoco10", output);
        Assert.Contains("Confirm: ConfirmLackOfTicket", output);
        Assert.DoesNotContain("[Error]", output);
        // The single and the ten-draw spend 45 of the 49 tickets. The last single draw is refused
        // with 4 left.
        Assert.Equal(4, Pref(game, "PK_TGE_NOWTICKET"));
        // Tries go 9 → 10 after the single draw and → 20 after the ten.
        Assert.Equal(20, Pref(game, "PK_TGE_GACHATRY"));
        // PK_TGE_GACHA counts the 11 cards drawn.
        Assert.Equal(11, Pref(game, "PK_TGE_GACHA"));
        var drawn = Drawn(game);
        Assert.Equal(11, drawn.Count);
        // The event's own cards (stageId = the server's theme, 1) or the common event cards (a province of area 12).
        const string EventPool = "stageId = 1 or stageId in (select id from Province where area = 12)";
        Assert.All(drawn, id => Assert.True(In(game, id, EventPool)));
        // Tries 9 and 19 are the fixed ones: the single draw and the last of the ten.
        Assert.True(In(game, drawn[0], "rare in (4, 5)"));
        Assert.True(In(game, drawn[10], "rare in (4, 5)"));
        // PK_TGE_MONZETSU must equal the number of rarity-5 cards among the eleven.
        Assert.Equal(drawn.Count(id => In(game, id, "rare = 5")), Pref(game, "PK_TGE_MONZETSU"));
    }

    /// <summary>
    /// Each row seeds one currency at an amount its draw is expected to lack: cookies for the super
    /// draw, chocolate for the chocolate ten-draw, tickets for the ten-ticket draw.
    /// </summary>
    [Theory]
    [InlineData("UserInfoDaocookie", 29, "click ButtonGacha\nwait 1\nclick ButtonSuperCookieGacha", "ConfirmLackOfCookie")]
    [InlineData("UserInfoDaochocolate", 49, "click ButtonGacha\nwait 1\nclick ButtonChocolateGacha10", "ConfirmLackOfChocolate")]
    [InlineData("PK_TGE_NOWTICKET", 39, "wait 2\nclick ButtonSpecial\nwait 5\nclick ButtonGacha\nwait 1\nclick Button10", "ConfirmLackOfTicket")]
    public void DrawsShortOfTheirPriceShowTheLackConfirmAndSpendNothing(string currency, int amount, string draw, string confirm)
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Every row seeds stage 5 and event 1 so the ticket row's event button exists; the other
        // rows simply don't use them.
        game.Sql("EnglishRPGDynamic.bytes", "insert into StageState values (5,1,0,0,0)");
        Prefs(game, "('PK_TG_EVENTID', 1), ('" + currency + "', " + amount + ")");
        string output = game.Run(ToMap + draw + "\nclick PopUpCommonYesOff\nshow");
        Assert.Contains("Confirm: " + confirm, output);
        // Neither the balance nor the hand may change.
        Assert.Equal(amount, Pref(game, currency));
        Assert.Empty(Drawn(game));
    }

    [Fact]
    public void TenDrawBoughtOnceGivesTenCardsFreeAndHidesItsButton()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // --billing-paid tengachabuy lets the one-time ten-draw purchase succeed. The second
        // Once10Button click then finds the button gone.
        string output = game.Run(ToGacha + "click ButtonChocolateGacha10\nclick Once10Button\nwait 2\nshow\nclick Close\nwait 1\n"
            + "click ButtonChocolateGacha10\nclick Once10Button", "--billing-paid", "tengachabuy");
        Assert.Contains("Screen: ScreenGachaChoco10", output);
        Assert.Contains("no active object: Once10Button", output);
        Assert.Equal(1, Pref(game, "tengachabuy"));
        // No chocolate was seeded, and the ten cards cost none.
        Assert.Equal(0, Pref(game, "UserInfoDaochocolate"));
        var drawn = Drawn(game);
        Assert.Equal(10, drawn.Count);
        // The first card of a ten-draw can come from another pool (see J43), so only the other
        // nine are held to the chocolate pool.
        Assert.All(drawn.Skip(1), id => Assert.True(In(game, id, ChocolatePool)));
    }

    [Fact]
    public void ClearSpecialGachaPaidWithMoneyGivesItsCardWithoutChocolate()
    {
        using var game = Stage5Save(0);
        // Appending --billing-paid gacha_clear to the debug arguments makes MoneyButton's purchase
        // succeed, so the draw needs no chocolate.
        string output = game.Run(ClearStage5 + "click MoneyButton\nwait 2\nshow", SkipBattle.Append("--billing-paid").Append("gacha_clear").ToArray());
        Assert.Contains("Screen: ScreenGachaClearSpecial", output);
        Assert.Equal(0, Pref(game, "UserInfoDaochocolate"));
        var drawn = Drawn(game);
        Assert.Single(drawn);
        Assert.True(In(game, drawn[0], ClearSpecialPool));
    }

    [Fact]
    public void LocalGachaWithEveryProvinceCardOwnedGivesAnyOfThem()
    {
        using var game = new GameRun();
        game.PlayedSave();
        Prefs(game, "('UserInfoDaochocolate', 5)");
        // With cards 1, 2 and 3 all owned, there is no missing card to give, and any of the three
        // is accepted.
        game.Sql("EnglishRPGDynamic.bytes", "insert into GetCardRecord(cardId, shownNew) values (1, 0), (2, 0), (3, 0)");
        game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick LocalGachaBack\nclick PopUpCommonYesOff\nwait 1");
        var drawn = Drawn(game);
        Assert.Single(drawn);
        Assert.Contains(drawn[0], new[] { 1, 2, 3 });
    }

    [Theory]
    [InlineData(new float[] { 60, 40, 0, 0, 0, 0, 0 })]
    [InlineData(new float[] { 0, 0, 0, 10, 20, 30, 40 })]
    [InlineData(new float[] { 0, 0, 0, 36, 32, 24, 8 })]
    [InlineData(new float[] { 1, 10, 20, 69 })]
    [InlineData(new float[] { 0, 0, 0, 90, 10 })]
    [InlineData(new float[] { 10, 20 })]
    public void EncountArrayPicksIndexesByTheirWeightAndLeavesTheRestToTheLast(float[] weights)
    {
        // 200000 draws keep each percentage's sampling error to about a tenth of a point, well
        // inside the half-point tolerance.
        const int draws = 200000;
        var counts = new int[weights.Length];
        for (int i = 0; i < draws; i++)
        {
            // EncountArray returns an index into weights; counts tallies how often each index was
            // picked.
            counts[IxdaLixUtil.EncountArray(weights)]++;
        }
        for (int i = 0; i < weights.Length; i++)
        {
            // Weights are percents. Each index but the last gets its own weight, and the last gets
            // what remains of 100. For { 10, 20 }, index 0 expects 10% and index 1 expects 100 -
            // 10 = 90%, so the last weight itself is ignored.
            float expected = i < weights.Length - 1 ? weights[i] : 100 - weights.Take(weights.Length - 1).Sum();
            // A zero-weight index must never be picked, not merely rarely. For { 60, 40, 0, ... }
            // the last index expects 100 - 100 = 0.
            if (expected == 0)
            {
                Assert.Equal(0, counts[i]);
            }
            // Every index, zero or not, must land within half a point of its expected percent.
            Assert.InRange(100.0 * counts[i] / draws, expected - 0.5, expected + 0.5);
        }
    }

    [Theory]
    [InlineData(0f)]
    [InlineData(5f)]
    [InlineData(8f)]
    [InlineData(50f)]
    [InlineData(100f)]
    public void EncountHitsAtItsPercent(float percent)
    {
        const int draws = 200000;
        // Encount is one yes/no roll. The hit rate over all draws must sit within half a point of
        // percent, which leaves the ends 0 and 100 only half a point of slack.
        int hits = Enumerable.Range(0, draws).Count(_ => IxdaLixUtil.Encount(percent));
        Assert.InRange(100.0 * hits / draws, percent - 0.5, percent + 0.5);
    }
}
