// J58-J60 (the chocolate shop, the shrine perks, the TG ticket shop): the billing stand-in answers every purchase
// unpaid; a test's own host option --billing-paid PRODUCTID makes that product's purchase succeed. Then the rules they
// rest on: PurchaseManager's grants and the once-only pack, ShrineLogic.Pray/IsPrayed, the 31-day expiry in
// TournamentLogic.ConfirmDate.
using Xunit;

/// <summary>
/// Each test drives the game through GameRun with a script of click, wait and show commands, then
/// reads the Pref database with SQL to check what a purchase or prayer granted. Save builds the
/// played save with IntPref values; Strings writes StringPref rows; Int reads an IntPref value;
/// Shown cuts a run's output into the text of each show. Most tests run the same GameRun twice. The
/// first run is unpaid, and the second passes --billing-paid for one product. Because both runs
/// share the save, the second sees the first's state, and the final asserts read what both runs
/// left behind.
/// </summary>
public class ShopTests
{
    /// <summary>
    /// The Pref database file that every SQL helper in this class reads and writes.
    /// </summary>
    const string Pref = "EnglishRPGPref.bytes";
    /// <summary>
    /// Every route starts on the title screen and waits for the map to open.
    /// </summary>
    const string Map = "click ScreenTopStart\nwait 3\n";
    const string ToShop = Map + "click ButtonVillage\nwait 1\nclick ButtonChocoShop\nwait 1\n";
    const string ToShrine = Map + "click ButtonVillage\nwait 1\nclick ButtonShrine\nwait 1\nclick ButtonPray\nwait 1\n";
    /// <summary>
    /// This route only works once stage 5 is cleared, which J60 inserts before it runs.
    /// </summary>
    const string ToTicketShop = Map + "wait 2\nclick ButtonSpecial\nwait 5\nclick ButtonGacha\nwait 1\nclick ButtonTicket\nwait 1\n";
    /// <summary>
    /// The buy button whose purchase the billing log names chocolate6, as J58's asserts show.
    /// </summary>
    const string Pack6 = "Record4/PopUpPurchase/BuyChoco";

    /// <summary>
    /// A played save whose day's configuration, server notice and AP recovery are already had, with these IntPref values.
    /// </summary>
    static GameRun Save(params (string Key, int Value)[] prefs)
    {
        var game = new GameRun();
        game.PlayedSave();
        // The time is in Unix milliseconds, one hour (3,600,000 ms) after now.
        long soon = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds() + 3600000;
        // The notice timestamp is written as 0. The AP recovery stamp is whole seconds taken from
        // local DateTime ticks, so it counts seconds since year 1, not since the Unix epoch.
        Strings(game, ("PRE_KEY_SUCCESS_TIME", soon.ToString()), ("P_K_SERVER_NOTIFICATION_TIMESTAMP", "0"),
            ("RecoverAp.timestamp", (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString()));
        foreach (var pref in prefs)
        {
            // Using "insert or replace" means a key the save already has is overwritten. The value
            // goes into the SQL unquoted, as an integer.
            game.Sql(Pref, $"insert or replace into IntPref(key, value) values ('{pref.Key}', {pref.Value})");
        }
        return game;
    }

    static void Strings(GameRun game, params (string Key, string Value)[] prefs)
    {
        foreach (var pref in prefs)
        {
            // String values are quoted, so a value containing a quote would break the statement.
            game.Sql(Pref, $"insert or replace into StringPref(key, value) values ('{pref.Key}', '{pref.Value}')");
        }
    }

    /// <summary>
    /// The coalesce turns a missing key into 0, so a product that granted nothing reads as 0
    /// instead of an empty result that int.Parse would reject.
    /// </summary>
    static int Int(GameRun game, string key) => int.Parse(game.Sql(Pref, $"select coalesce((select value from IntPref where key = '{key}'), 0)"));

    /// <summary>What the n-th "show" printed.</summary>
    static string Shown(string output, int n)
    {
        // Piece 0 is the text before the first show, so n counts shows from 1. For example, "a>
        // show\nX> click" splits into "a" and "X> click".
        string shown = output.Split("> show\n")[n];
        // The text is cut at the next prompt. With no later prompt, the whole rest of the output
        // is returned.
        int end = shown.IndexOf("> ");
        return end < 0 ? shown : shown.Substring(0, end);
    }

    [Fact]
    public void J58_ChocolatePacksUnpaidGrantNothingAndAPaidPackAddsItsChocolate()
    {
        using var game = Save();
        // The unpaid run lists page 1, turns the page and lists page 2, turns again and taps the
        // pack, then leaves and reopens the shop from the menu.
        string unpaid = game.Run(ToShop + "show\nclick Navi/ButtonNext\nshow\nclick Navi/ButtonNext\nclick " + Pack6 + "\nwait 2\nshow\nclick Close\nclick ButtonMapBack\nwait 1\nclick ButtonMenu\nclick ButtonShop\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpShop\n  Title: チョコ15個+福引券10枚\n  Description: １回限定パック\n  Price: ¥120\n  Title: チョコ85個\n  Price: ¥1800\n"
            + "  Title: チョコ1個\n  Price: ¥100\n  Title: チョコ6個\n  Price: ¥300\n  Title: チョコ12個\n  Price: ¥500\n  Title: チョコ30個\n  Price: ¥1000\n"
            + "  NowPage: 1\n  LastPage: 2\n", Shown(unpaid, 1));
        Assert.EndsWith("PopUp: PopUpShop\n  Title: チョコ60個\n  Price: ¥1500\n  NowPage: 2\n  LastPage: 2\n", Shown(unpaid, 2));
        Assert.Contains("[Billing] purchase cancelled: chocolate6", unpaid);
        // The cancelled purchase opens no confirm.
        Assert.DoesNotContain("Confirm:", Shown(unpaid, 3));
        Assert.Equal(0, Int(game, "UserInfoDaochocolate"));
        // The once-only pack is still offered at the head of the list, because nothing was bought.
        Assert.Contains("PopUp: PopUpShop\n  Title: チョコ15個+福引券10枚\n", Shown(unpaid, 4));

        // Only chocolate6 is paid in this run, on the save left by the unpaid run.
        string paid = game.Run(ToShop + "click " + Pack6 + "\nwait 2\nshow", "--billing-paid", "chocolate6");
        Assert.EndsWith("Confirm: ConfirmBoughtChocolate\n  Title: チョコレートを6こ\n  Note: ご購入ありがとうございました！\n", Shown(paid, 1));
        // The save held 0 chocolate after the unpaid run, so a single grant of 6 gives 6.
        Assert.Equal(6, Int(game, "UserInfoDaochocolate"));
    }

    [Fact]
    public void FirstBuyGrantsChocolateTicketsAndItsFlagAndThenLeavesTheShop()
    {
        using var game = Save();
        // After the Ok, the run leaves the shop and walks back to it, so the second show is a
        // freshly opened shop.
        string output = game.Run(ToShop + "click Record1/PopUpPurchase/BuyChoco\nwait 2\nshow\nclick ButtonOk\nclick Close\nclick ButtonMapBack\nwait 1\n"
            + "click ButtonVillage\nwait 1\nclick ButtonChocoShop\nwait 1\nshow", "--billing-paid", "firstbuy");
        Assert.Contains("Confirm: ConfirmBoughtChocolate\n  Title: チョコを15個と福引券10枚\n", Shown(output, 1));
        Assert.Equal(new[] { 15, 10, 1 }, new[] { Int(game, "UserInfoDaochocolate"), Int(game, "UserInfoDaolotteryTicket"), Int(game, "firstbuy") });
        // The once-only pack is gone. The seven remaining products show with no NowPage or
        // LastPage lines, as the exact match requires.
        Assert.Equal("Screen: ScreenVillage\n  Label: 割引販売中!\nPopUp: PopUpShop\n  Title: チョコ85個\n  Price: ¥1800\n  Title: チョコ1個\n  Price: ¥100\n"
            + "  Title: チョコ6個\n  Price: ¥300\n  Title: チョコ12個\n  Price: ¥500\n  Title: チョコ30個\n  Price: ¥1000\n  Title: チョコ60個\n  Price: ¥1500\n",
            Shown(output, 2));
    }

    [Fact]
    public void J59_AShrinePerkUnpaidSetsNoFlagAndAPaidOneRaisesTheCardLimitOnce()
    {
        using var game = Save();
        // Row 1 on the shrine list's second page.
        const string buy = "click Navi/ButtonNext\nclick Record1/PartPurchaseShrine/BuyShrineItem\nwait 2\n";
        string unpaid = game.Run(ToShrine + buy + "show");
        Assert.Contains("[Billing] purchase cancelled: maxcard_add50", unpaid);
        Assert.DoesNotContain("Confirm:", Shown(unpaid, 1));
        // An empty result means no shrine flag was set to 1.
        Assert.Equal("", game.Sql(Pref, "select key from IntPref where key like 'GameFlagDaoboughtShrine%' and value = 1"));

        // The same row is tapped a second time after the Ok, to check that a bought perk cannot be
        // bought again.
        string paid = game.Run(ToShrine + buy + "show\nclick ButtonOk\nclick Record1/PartPurchaseShrine/BuyShrineItem\nwait 2\nshow", "--billing-paid", "maxcard_add50");
        Assert.Contains("  Title: 家内拡張　　　　　　 \n  Description: ゆるキャラ上限が50増加します。\n  Price: ¥300\n  BoughtLabel: 購入済\n", Shown(paid, 1));
        Assert.EndsWith("Confirm: ConfirmBoughtPray\n  Explain: 願いが聞き届けられ、\r\\nゆるキャラ上限が50増加しました。\n", Shown(paid, 1));
        Assert.EndsWith("Confirm: ConfirmAlreadyPurchased\n  Title: 購入済みです\n", Shown(paid, 2));
        // The limit and the flag reflect a single purchase, because the second tap only opened
        // ConfirmAlreadyPurchased.
        Assert.Equal(new[] { 80, 1 }, new[] { Int(game, "UserInfoDaolimitCard"), Int(game, "GameFlagDaoboughtShrineMaxCardAdd50") });
    }

    [Fact]
    public void J60_TicketsCostChocolateOrAPaidPackAndUnpaidPacksGrantNothing()
    {
        // Starting with 10 chocolate is enough for the chocolate price behind Button5 (8) but not
        // enough for Button6 afterwards.
        using var game = Save(("UserInfoDaochocolate", 10));
        // Input made for the TG event: stage 5 cleared, so the map shows the event button.
        game.Sql("EnglishRPGDynamic.bytes", "insert or replace into StageState(stageId, isClear, stamp1, stamp2, stamp3) values (5, 1, 0, 0, 0)");
        // The shows, in order, are: the shop; Button5's purchase; Button6 with too little
        // chocolate; the chocolate shop its Yes opens; the ticket shop after the unpaid Button1
        // pack; and the gacha screen after closing.
        string output = game.Run(ToTicketShop + "show\nclick Button5\nclick PopUpCommonYesOff\nwait 1\nshow\nclick OkButton\n"
            + "click Button6\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\nclick Close\nwait 1\nclick Button1\nwait 2\nshow\nclick ButtonClose\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpTicketShop\n  Ticket: 0\n  Choco: 10\n  Price: ¥4800\n  Price: ¥1200\n  Price: ¥120\n", Shown(output, 1));
        // 10 chocolate less 8 leaves 2, and the 2 tickets bought are the whole ticket count.
        Assert.EndsWith("Confirm: ConfirmCommon\n  Title: チケット2枚を購入しました。\n  Note: チョコ8個を消費しました。\n", Shown(output, 2));
        Assert.Contains("  Ticket: 2\n  Choco: 2\n", Shown(output, 2));
        Assert.EndsWith("Confirm: ConfirmLackOfChocolate\n", Shown(output, 3));
        Assert.Contains("PopUp: PopUpShop\n", Shown(output, 4));
        Assert.Contains("[Billing] purchase cancelled: ticket_high", output);
        Assert.Contains("PopUp: PopUpTicketShop\n  Ticket: 2\n  Choco: 2\n", Shown(output, 5));
        Assert.EndsWith("PopUp: PopUpTGEventGacha\n  MonzetRatio: 1\\n%\n  UntilFixedGacha: 10\\n回\n  Ticket: 2\n", Shown(output, 6));
        // Neither the refused Button6 nor the unpaid pack changed the tickets or the chocolate.
        Assert.Equal(new[] { 2, 2 }, new[] { Int(game, "PK_TGE_NOWTICKET"), Int(game, "UserInfoDaochocolate") });

        // On the same save, paying for ticket_high adds 53 tickets to the 2 already held, making
        // 55.
        string paid = game.Run(ToTicketShop + "click Button1\nwait 2\nshow", "--billing-paid", "ticket_high");
        Assert.EndsWith("  Ticket: 55\n  Choco: 2\n  Price: ¥4800\n  Price: ¥1200\n  Price: ¥120\n"
            + "Confirm: ConfirmCommon\n  Title: チケット53枚を購入しました。\n  Note: ご購入ありがとうございました！\n", Shown(paid, 1));
        Assert.Equal(55, Int(game, "PK_TGE_NOWTICKET"));
    }

    [Theory]
    [InlineData("deckcost_add25", "Record4", "UserInfoDaodeckCost", 55)]
    [InlineData("ap_unlimited", "Navi/ButtonNext\nclick Record4", "UserInfoDaonowAp", 20)]
    public void PrayingAPerkAppliesItsEffect(string perk, string row, string key, int value)
    {
        // AP starts at 3, so the ap_unlimited case can show it rise to 20.
        using var game = Save(("UserInfoDaonowAp", 3));
        // The stored start is compared on a clock nine hours ahead of UTC. The window allows two
        // seconds of slack before the run began.
        DateTime before = DateTime.UtcNow.AddHours(9);
        string output = game.Run(ToShrine + "click " + row + "/PartPurchaseShrine/BuyShrineItem\nwait 2\nshow", "--billing-paid", perk);
        Assert.Contains("Confirm: ConfirmBoughtPray", output);
        Assert.Equal(value, Int(game, key));
        if (perk == "ap_unlimited")
        {
            // The start is stored as a DateTime tick count in StringPref.
            var start = new DateTime(long.Parse(game.Sql(Pref, "select value from StringPref where key = 'PRE_KEY_AP_UNLIMITD_TIME'")));
            Assert.InRange(start, before.AddSeconds(-2), DateTime.UtcNow.AddHours(9));
            // The perk's title shows its end, 31 days after the start, in MM/dd/yyyy.
            Assert.Contains("  Title: 気力無限※" + start.AddDays(31).ToString("MM/dd/yyyy") + "まで\n", output);
        }
    }

    [Fact]
    public void APrayedPerkShowsBoughtAndTheTwentyDecksPerkFollowsTheTenDecksOne()
    {
        // The ten-deck perk is marked as bought, so its row shows BoughtLabel and the twenty-deck
        // row follows it.
        using var game = Save(("GameFlagDaoboughtShrineDeckAdd5", 1));
        // The first show is page 2 and the second is page 3, the last page.
        string output = game.Run(ToShrine + "click Navi/ButtonNext\nshow\nclick Navi/ButtonNext\nshow");
        Assert.Contains("  Title: 編成多様　　　　　　 \n  Description: デッキが10個まで選択できます。\n  Price: ¥200\n  BoughtLabel: 購入済\n"
            + "  Title: 編成自在　　　　　　 \n  Description: デッキが20個まで選択できます。\n  Price: ¥480\n", Shown(output, 1));
        Assert.Contains("  Title: １等祈願　　　　　　 \n  Description: 31日間福引の１等確率が２倍に。\n  Price: ¥960\n  NowPage: 3\n  LastPage: 3\n", Shown(output, 2));
    }

    [Theory]
    [InlineData("ApUnlimited", "PRE_KEY_AP_UNLIMITD_TIME", 31.01, "気力無限の効果がきれました。")]
    [InlineData("LetteryLucky", "PRE_KEY_LUCKY_TIME", 31.01, "１等祈願の効果がきれました。")]
    [InlineData("ApUnlimited", "PRE_KEY_AP_UNLIMITD_TIME", 30.99, null)]
    public void TimedPerksEndThirtyOneDaysAfterTheirStartOnTheServersDate(string flag, string startKey, double daysAgo, string notice)
    {
        using var game = Save(("GameFlagDaoboughtShrine" + flag, 1), ("UserInfoDaonowAp", 3));
        // The start is written daysAgo days before now, on the UTC+9 clock. At 31.01 days the perk
        // is past its 31 days; at 30.99 days it is not.
        Strings(game, (startKey, DateTime.UtcNow.AddHours(9).AddDays(-daysAgo).Ticks.ToString()));
        string output = game.Run(Map + "click ButtonVillage\nwait 1\nclick ButtonMapBack\nwait 2\nshow");
        // An expired perk's flag is cleared to 0. An unexpired one keeps 1.
        Assert.Equal(notice == null ? 1 : 0, Int(game, "GameFlagDaoboughtShrine" + flag));
        if (notice == null)
        {
            Assert.DoesNotContain("Confirm:", Shown(output, 1));
            return;
        }
        Assert.EndsWith("Confirm: ConfirmCommon\n  Title: " + notice + "\n  Note: ご購入ありがとうございました！\n", Shown(output, 1));
        // Ending ApUnlimited leaves AP at 20 rather than the preset 3. Ending LetteryLucky leaves
        // AP untouched.
        Assert.Equal(flag == "ApUnlimited" ? 20 : 3, Int(game, "UserInfoDaonowAp"));
    }
}
