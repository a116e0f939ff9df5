// J30-J41 (the team menu and the card screens), then the rules they rest on. Cards are placed by dragging an
// icon of the hand list (Icon1-Icon15, sorted by CardOnHand.id: the starter deck is 1-5) onto a slot.
using Xunit;

public class CardTests
{
    // From the title to the map (past the login bonus and the server notice), then the team menu or the village.
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";
    /// <summary>
    /// ToTeam and ToLimitBreak both start from ToMap, so the title, login bonus and notice steps
    /// live in one place.
    /// </summary>
    const string ToTeam = ToMap + "click ButtonTeam\nwait 1\n";
    const string ToLimitBreak = ToMap + "click ButtonVillage\nwait 1\nclick ButtonExceedLimit\nwait 1\n";

    /// <summary>A played save holding the starter deck and then these cards ("cardId" or "cardId:level:ex:exceedLimit").</summary>
    static GameRun Save(params string[] cards)
    {
        // The GameRun is returned undisposed; every caller wraps it in using.
        var game = new GameRun();
        game.PlayedSave();
        // PlayedSave's starter deck holds ids 1-5, so the added cards take ids 6, 7 and so on,
        // matching Icon06 onward.
        int id = 5;
        foreach (var card in cards)
        {
            // Defaults are level 1, ex 0 and exceedLimit 0; the split parts overwrite the front,
            // so "7001:10" gives {7001, 10, 0, 0}. More than four parts makes CopyTo throw.
            string[] f = { "0", "1", "0", "0" };
            card.Split(':').CopyTo(f, 0);
            id++;
            // Recording the card in GetCardRecord as already shown marks it obtained; insert or
            // ignore keeps a duplicate cardId to one row.
            game.Sql("EnglishRPGDynamic.bytes", $"insert into CardOnHand(id, cardId, level, ex, exceedLimit, locked) values ({id}, {f[0]}, {f[1]}, {f[2]}, {f[3]}, 0); "
                + $"insert or ignore into GetCardRecord(cardId, shownNew) values ({f[0]}, 0)");
        }
        // The CardOnHand counter is set to the highest id used, for example 7 after Save("7003",
        // "7004"), or 5 when no cards are added.
        game.Sql("EnglishRPGPref.bytes", $"update IntPref set value = {id} where key = 'CardOnHand'");
        return game;
    }

    /// <summary>
    /// Writes an IntPref value, replacing any existing row.
    /// </summary>
    static void Pref(GameRun game, string key, int value)
    {
        game.Sql("EnglishRPGPref.bytes", $"insert or replace into IntPref(key, value) values ('{key}', {value})");
    }

    static string Pref(GameRun game, string key)
    {
        return game.Sql("EnglishRPGPref.bytes", $"select value from IntPref where key = '{key}'");
    }

    static string Cards(GameRun game)
    {
        // Each hand card becomes "id:cardId:level:ex:exceedLimit" and the cards are joined by
        // spaces; the expected strings list them in id order.
        return game.Sql("EnglishRPGDynamic.bytes", "select group_concat(id || ':' || cardId || ':' || level || ':' || ex || ':' || exceedLimit, ' ') from CardOnHand");
    }

    [Fact]
    public void TeamMenuShowsTheCardCountAndOpensEachScreen()
    {
        using var game = Save();
        string output = game.Run(ToTeam + "show\n"
            + "click Button1Edit\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click Button2Strengthen\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click Button3Progress\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click Button4Sell\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click ButtonCardShop\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click Button5Library\nwait 1\nshow\nclick CloseButton\nwait 1\n"
            + "click Button6AddLimit\nwait 1\nshow");
        // Five starter cards against the default cap of 30.
        Assert.Contains("PopUp: PopUpTeam\n  NowAmount: 現在5体/Max30体", output);
        foreach (var shown in new[] { "Screen: ScreenDeckEdit", "Screen: ScreenTeamStrengthen", "Screen: ScreenTeamProgress",
            "Screen: ScreenCardSell", "PopUp: PopUpCardShop", "Screen: ScreenLibrary", "Confirm: ConfirmAddMaxCard\n  Title: チョコ1個でゆるの上限を3体増やします。\n  Amount: 現在5体/Max30体" })
        {
            Assert.Contains(shown, output);
        }
    }

    [Fact]
    public void DeckEditPlacesCardsRefusesTheCostAndTheLeaderAndNamesTheDeck()
    {
        // Id 6 holds card 7005 and id 7 holds card 1, so Icon06 and Icon07 pick those two.
        using var game = Save("7005", "1");
        // Card 1 goes into slot 2; card 7005 in slot 3 is over the cost and refused; dragging the
        // leader out is refused; slot 5 is emptied; the typed name is cut to its first eight
        // characters.
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\n"
            + "drag AnchorIcon07/PartIconOnHand AnchorAlliesCard2/PartAlliesCard\nwait 1\n"
            + "drag AnchorIcon06/PartIconOnHand AnchorAlliesCard3/PartAlliesCard\nwait 1\nshow\nclick ButtonOk\n"
            + "drag AnchorLeaderCard/PartAlliesCard ColliderDown\nwait 1\nshow\nclick ButtonOk\n"
            + "drag AnchorAlliesCard5/PartAlliesCard ColliderDown\nwait 1\n"
            + "click TextDeckName\nwait 1\ntype ドラゴンのなかまたち\nclick ButtonOk\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmTeamOverDeckCost", output);
        Assert.Contains("Confirm: ConfirmNeedLeader", output);
        Assert.Contains("TextDeckName: ドラゴンのなかま\n  NowPage: 1\n  LastPage: 5\n  TeamCost: 11\n  TotalCost: 30", output);
        // The keys sort as DECK_0_0 (the leader) to DECK_0_4: slot 2 now holds id 7 and slot 5 is
        // empty (0).
        Assert.Equal("1|7|3|4|0", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from (select value from IntPref where key like 'DECK_0_%' order by key)"));
        Assert.Equal("ドラゴンのなかま", game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'PK_DN0'"));
    }

    [Fact]
    public void StrengthenFeedsTheSacrificesToTheLeaderForGold()
    {
        // Icon02 is the starter card 49 (id 2), fed the cards with ids 6 and 7.
        using var game = Save("7003", "7004");
        Pref(game, "UserInfoDaogold", 1000);
        string output = game.Run(ToTeam + "click Button2Strengthen\nwait 1\n"
            + "drag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "drag AnchorIcon06/PartIconOnHand Sacrifice1/PartDeleteIcon\nwait 1\ndrag AnchorIcon07/PartIconOnHand Sacrifice2/PartDeleteIcon\nwait 1\nshow\n"
            + "click PartOkButton\nwait 5\nshow\nclick AnchorOkButton\nwait 1\nshow");
        // 660 gold for 162 exp, checked against the 1000 held.
        Assert.Contains("GoldNeeded: 660\n  TotalGold: 1000\n  Exp: Exp: 162\\nMax:450", output);
        Assert.Contains("PopUp: PopupStrAnimationNew\n  Name: Lv.\n  Prev: 1\n  Now: 6", output);
        Assert.Contains("Next: Next: 48", output);
        Assert.Contains("Screen: ScreenTeamStrengthen", output.Substring(output.IndexOf("> click AnchorOkButton")));
        // Card 49 rises from level 1 to 6 with 12 exp left over, the two sacrifices are deleted,
        // and 1000 - 660 = 340 gold remains.
        Assert.Equal("1:9999:1:0:0 2:49:6:12:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0", Cards(game));
        Assert.Equal("340", Pref(game, "UserInfoDaogold"));
    }

    [Theory]
    [InlineData("[7003,7004]")]
    [InlineData("[7003,7004,0,0,0]")] // empty slots are padded with 0
    public void EvolveTurnsTheMaxLevelLeaderIntoItsNextFormUsingItsStocks(string stocks)
    {
        using var game = Save("7001:10", "7003", "7004");
        // The change goes into the static database copy that is then placed in an assets folder;
        // GAME_STREAMING_ASSETS makes the game load it from there.
        game.Sql("EnglishRPGStatic.bytes", "update Card set evolutionStocks = '" + stocks + "' where id = 7001");
        string assets = Path.Combine(game.DataDir, "assets");
        Directory.CreateDirectory(assets);
        // Single() requires exactly one EnglishRPGStatic.bytes under the data folder.
        File.Copy(Directory.GetFiles(game.DataDir, "EnglishRPGStatic.bytes", SearchOption.AllDirectories).Single(), Path.Combine(assets, "EnglishRPGStatic.bytes"));
        game.Settings["GAME_STREAMING_ASSETS"] = assets;
        Pref(game, "UserInfoDaogold", 1000);
        // Icon06 is card 7001 at level 10; its stocks 7003 and 7004 (ids 7 and 8) are used up by
        // the evolve.
        string output = game.Run(ToTeam + "click Button3Progress\nwait 1\n"
            + "drag AnchorIcon06/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\nshow\n"
            + "click PartOkButton\nwait 1\nclick StorySkip\nwait 1\nshow\nclick OkButton\nwait 1\nshow");
        Assert.Contains("Level: MAX\n  Cost: 5\n  GoldNeeded: 500\n  TotalGold: 1000", output);
        Assert.Contains("PopUp: PopupTeamProgressAnimation\n  Form: 進化段階： <color=red>2/2</color>\n  Level: 1\n  Next: 10\n  Hp: 300\n  Pow: 60", output);
        Assert.Contains("TextSorting: 入手順\n  TotalGold: 500", output.Substring(output.LastIndexOf("> show")));
        // Id 6 becomes card 7002 at level 1, ids 7 and 8 are gone, and 1000 - 500 = 500 gold
        // remains.
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 6:7002:1:0:0", Cards(game));
        Assert.Equal("500", Pref(game, "UserInfoDaogold"));
    }

    [Fact]
    public void LimitBreakRaisesTheCapOfAFinalFormCardWithACopy()
    {
        // Id 6 is card 7002 at level 10 and id 7 is a copy of it; the copy is consumed by the
        // limit break.
        using var game = Save("7002:10", "7002");
        Pref(game, "UserInfoDaogold", 300000);
        string output = game.Run(ToLimitBreak
            + "drag AnchorIcon06/PartIconOnHand Leader/PartLeaderImage\nwait 1\nshow\nclick PartOkButton\nwait 3\nshow\nclick OkButton\nwait 1\nshow\n"
            + "click PartBack/Button\nwait 1\nshow");
        Assert.Contains("GoldNeeded: 100000\n  TotalGold: 300000", output);
        Assert.Contains("Screen: ScreenVillage", output.Substring(output.LastIndexOf("> show")));
        Assert.Contains("PopUp: PopupTeamExceedLimitAnimation\n  Before: 10\n  After: 12\n  Before: +0\n  After: +1", output);
        Assert.Contains("Level: + 1\n  Info: Evolve", output);
        // The cap goes from 10 to 12 as exceedLimit goes from 0 to 1, and 300000 - 100000 = 200000
        // gold remains.
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 6:7002:10:0:1", Cards(game));
        Assert.Equal("200000", Pref(game, "UserInfoDaogold"));
    }

    [Fact]
    public void SellGivesTheSalePricesAndDeletesTheCards()
    {
        // Ids 6, 7 and 8 hold cards 7003, 7004 and 49; the third is dragged back out of its sell
        // slot, so only the first two are sold.
        using var game = Save("7003", "7004", "49");
        Pref(game, "UserInfoDaogold", 100);
        string output = game.Run(ToTeam + "click Button4Sell\nwait 1\n"
            + "drag AnchorIcon06/PartIconOnHand Sell1/PartDeleteIcon\nwait 1\ndrag AnchorIcon07/PartIconOnHand Sell2/PartDeleteIcon\nwait 1\n"
            + "drag AnchorIcon08/PartIconOnHand Sell3/PartDeleteIcon\nwait 1\ndrag Sell3/PartDeleteIcon ColliderDown\nwait 1\nshow\n"
            + "click PartOkButton\nwait 1\nshow");
        Assert.Contains("SellPrice: 20\n  TotalGold: 100", output);
        // After the sale the price resets to 0 and the 20 gold is added.
        Assert.Contains("SellPrice: 0\n  TotalGold: 120", output);
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 8:49:1:0:0", Cards(game));
        Assert.Equal("120", Pref(game, "UserInfoDaogold"));
    }

    [Fact]
    public void LibraryListsTheObtainedCardsAndMarksThemSeen()
    {
        // Card 1 is the only card owned in province 1, area 1 (1/4); 7003 belongs to the other
        // cards (stageId -1).
        using var game = Save("1", "7003");
        string output = game.Run(ToTeam + "click Button5Library\nwait 1\nshow\n"
            + "click Item1/PartLibraryItem/NotGetIconSprite\nwait 1\nshow\nclick CloseButton\nwait 1\nshow\n"
            + "click ButtonNextProvice\nwait 1\nclick CloseButton\nwait 1\nclick Button5Library\nwait 1\nshow\n"
            + "click ButtonNextArea\nwait 1\nshow\nclick ButtonNextArea\nwait 1\nshow\nclick CloseButton\nwait 1\nshow");
        Assert.Contains("Screen: ScreenLibrary\n  Amount: 1/4\n  StageName: かえで道 1\n  New: New!", output); // province 1 (area 1: 4 cards)
        Assert.Contains("PopUp: PopUpCharactorDetail\n  Name: はっぱのこ\n  Cost: 2\n  Level: 10/10", output);
        Assert.Contains("Screen: ScreenLibrary\n  Amount: 1/4\n  StageName: かえで道 1\n> click", output); // seen: no longer new
        Assert.Contains("Screen: ScreenLibrary\n  Amount: 1/4\n  StageName: かしの道\n> click", output); // closed on province 2, reopened there
        Assert.Contains("Screen: ScreenLibrary\n  Amount: 0/1\n  StageName: あしの道\n> click ButtonNextArea", output); // the last area (area 2)
        Assert.Contains("Screen: ScreenLibrary\n  Amount: 1/10\n  New: New!", output); // the other cards (stageId -1)
        Assert.Contains("PopUp: PopUpTeam", output.Substring(output.LastIndexOf("> show")));
        // Ordered by cardId, the shownNew values read card 1: 1 (opened in the library), 7003: 1
        // (seen on the other-cards page) and 9999: 0.
        Assert.Equal("1|1|0", game.Sql("EnglishRPGDynamic.bytes", "select group_concat(shownNew, '|') from (select shownNew from GetCardRecord where cardId in (1, 7003, 9999) order by cardId)"));
    }

    [Fact]
    public void CardDetailLocksTheCardWalksTheListAndReadsItInEnglish()
    {
        using var game = Save("7001");
        // Opens the detail of id 6 (card 7001), locks it, pages forward and back twice, then has
        // the card read in English and opens the large card view.
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\nclick AnchorIcon06/PartIconOnHand\nwait 1\nshow\n"
            + "click ButtonLock\nclick ButtonNext\nwait 1\nshow\nclick ButtonBack\nclick ButtonBack\nwait 1\nshow\n"
            + "click ButtonEnglish\nwait 1\nclick AnchorPartCard\nwait 1\nshow");
        Assert.Contains("[Log] [TTS] Always sleepy.", output);
        Assert.Contains("Tweet: Always sleepy.\nConfirm: ConfirmCardBig", output);
        Assert.Contains("PopUp: PopUpCharactorDetail\n  Name: ちびドラゴン\n  Cost: 5\n  Level: 1/10\n  Next: 10\n  Form: 1/2", output);
        Assert.Contains("Name: ルーキー", output);
        Assert.Contains("Name: ねむりびと", output.Substring(output.IndexOf("> click ButtonBack")));
        // The lock persists on id 6.
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select locked from CardOnHand where id = 6"));
    }

    [Fact]
    public void CameraShowsTheCardOverTheCameraAndSavesTheOrientation()
    {
        using var game = Save();
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\nclick AnchorIcon01/PartIconOnHand\nwait 1\n"
            + "click ButtonCamera\nwait 1\nclick ChangeOrientRightLeft\nclick ChangeOrientBackDown\nclick ChangeOrientBackDown\n"
            + "click ButtonGroup/ButtonBack\nwait 1\nclick CloseButton\nwait 1\nshow");
        // PK_CS_C0X ends at 1 after one RightLeft click; PK_CS_C0Y ends at 0 after two BackDown
        // clicks.
        Assert.Contains("[Log] isC0True", output);
        Assert.Contains("[Log] Camera", output);
        Assert.Contains("Screen: ScreenDeckEdit", output.Substring(output.LastIndexOf("> show")));
        Assert.Equal("1|0", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from (select value from IntPref where key in ('PK_CS_C0X', 'PK_CS_C0Y') order by key)"));
    }

    [Fact]
    public void CardShopSellsTheBundleForCookiesUntilTheyRunOut()
    {
        using var game = Save();
        // 40 cookies buy the 30-cookie bundle once; the second try, with 10 left, is refused.
        Pref(game, "UserInfoDaocookie", 40);
        string output = game.Run(ToTeam + "click ButtonCardShop\nwait 1\nshow\n"
            + "click Record1/PartCardShopRecord/BackSprite\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\nclick ButtonOk\n"
            + "click Record1/PartCardShopRecord/BackSprite\nclick PopUpCommonYesOff\nwait 1\nshow\nclick ButtonOk\n"
            + "click LabelSpriteTypeImageCookie\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpCardShop\n  Title: ４種のニート達 lv.4\n  Price: クッキー30こ\n  Title: ドラゴンのたまご lv.1\n  Price: クッキー3こ", output);
        Assert.Contains("Confirm: ConfirmBuyCard\n  Discription: ４種のニート達を\\nクッキー30こで購入します。", output);
        Assert.Contains("Confirm: ConfirmBoughtCard\n  Title: ４種のニート達", output);
        Assert.Contains("Confirm: ConfirmLackOfCookie", output);
        Assert.Contains("Title: ４種のネオニート達 lv.4\n  Price: チョコ5こ", output);
        // The bundle adds cards 1 to 4 at level 4 as ids 6 to 9.
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 6:1:4:0:0 7:2:4:0:0 8:3:4:0:0 9:4:4:0:0", Cards(game));
        Assert.Equal("10", Pref(game, "UserInfoDaocookie"));
    }

    [Fact]
    public void AddingCardSlotsCostsOneChocolate()
    {
        using var game = Save();
        // One chocolate pays for one raise of the cap, from 30 to 33; the second try is refused.
        Pref(game, "UserInfoDaochocolate", 1);
        string output = game.Run(ToTeam + "click Button6AddLimit\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow\n"
            + "click Button6AddLimit\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("PopUp: PopUpTeam\n  NowAmount: 現在5体/Max33体\n> click", output);
        Assert.Contains("Confirm: ConfirmLackOfChocolate", output);
        // Descending key order puts UserInfoDaolimitCard before UserInfoDaochocolate, giving
        // "33|0".
        Assert.Equal("33|0", game.Sql("EnglishRPGPref.bytes",
            "select group_concat(value, '|') from (select value from IntPref where key in ('UserInfoDaolimitCard', 'UserInfoDaochocolate') order by key desc)"));
    }

    [Fact]
    public void SortingOrdersAndFiltersTheListAndKeepsTheChoiceForTheScreen()
    {
        using var game = Save("7005", "7001");
        // After the sort and filter are set, the screen is left and reopened, to show that the
        // choice is kept.
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\nclick PartSortingButton\nwait 1\n"
            + "click Sort1\nclick ToggleFilter\nclick FilterFire\nclick AnchorClose\nwait 1\nshow\nclick PartBack/Button\nwait 1\n"
            + "click Button1Edit\nwait 1\nshow");
        var sorted = output.Substring(output.IndexOf("> click AnchorClose"));
        Assert.Contains("Level: Cost: 25\n  Level: Cost: 5\n  Level: Cost: 3\n  Info: Team\n  Level: Cost: 3\n  Info: Team\n  Level: Cost: 3\n  Info: Team\n  PageNumber: 1", sorted);
        Assert.Contains("TextSorting: コスト", output.Substring(output.LastIndexOf("> show")));
        // Descending key order reads DeckEdit_SortingOption, DeckEdit_PREF_KEY_ISFILTER,
        // DeckEdit_FilterFire: sort 1, filter on, FilterFire 0.
        Assert.Equal("1|1|0", game.Sql("EnglishRPGPref.bytes",
            "select group_concat(value, '|') from (select value from IntPref where key in ('DeckEdit_PREF_KEY_ISFILTER', 'DeckEdit_SortingOption', 'DeckEdit_FilterFire') order by key desc)"));
    }

    // The rules the jobs rest on.

    [Theory]
    [InlineData("7003", "7004:5", "GoldNeeded: 310\n  TotalGold: 0\n  Exp: Exp: 110")] // same attribute, level 5 counts 1/5
    [InlineData("7005:5", "49:10", "GoldNeeded: 907\n  TotalGold: 0\n  Exp: Exp: 120")] // rank 3 leader: 1.5 x gold
    [InlineData("7002:9", "7005", "GoldNeeded: 418\n  TotalGold: 0\n  Exp: Exp: 734")] // other attribute 0.8, rank 3 sacrifice 3 x
    public void StrengthenExpAndGoldFollowAttributeRankAndLevel(string leader, string sacrifice, string shown)
    {
        // No gold is set, so every case ends in ConfirmTeamLackOfMoney and the hand still holds 5
        // + 2 = 7 cards.
        using var game = Save(leader, sacrifice);
        string output = game.Run(ToTeam + "click Button2Strengthen\nwait 1\ndrag AnchorIcon06/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "drag AnchorIcon07/PartIconOnHand Sacrifice1/PartDeleteIcon\nwait 1\nshow\nclick PartOkButton\nwait 1\nshow");
        Assert.Contains(shown, output);
        Assert.Contains("Confirm: ConfirmTeamLackOfMoney", output); // no gold
        Assert.Equal("7", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand"));
    }

    [Theory]
    [InlineData("49:9", "2:49:10:828:0")]     // cap lvMax 10: the rest of the exp stays
    [InlineData("49:9:0:1", "2:49:12:618:1")] // one limit break: cap 12
    public void StrengthenStopsAtTheLevelCapAndThenDisablesTheLeader(string leader, string after)
    {
        using var game = Save(leader, "7005");
        Pref(game, "UserInfoDaogold", 1000);
        // The new leader takes id 2, in place of starter card 49, so the hand ids become 1-5 and
        // 7: Icon02 is the leader and Icon06 is the sacrifice 7005.
        game.Sql("EnglishRPGDynamic.bytes", "delete from CardOnHand where id = 2; update CardOnHand set id = 2 where id = 6");
        string output = game.Run(ToTeam + "click Button2Strengthen\nwait 1\ndrag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "drag AnchorIcon06/PartIconOnHand Sacrifice1/PartDeleteIcon\nwait 1\nclick PartOkButton\nwait 5\nshow\nclick AnchorOkButton\nwait 1\n"
            + "drag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\nshow");
        // At the level cap the exp still needed is shown as "-".
        Assert.Contains("Next: Next: -", output);
        // When the capped leader is dragged in again, it is marked Max and no leader is accepted.
        var reopened = output.Substring(output.LastIndexOf("> show"));
        Assert.Contains("Info: Max", reopened);
        Assert.Contains("NoEnhanceCard: 強化するゆるを選んでね", reopened);
        Assert.Contains(after, Cards(game));
    }

    [Theory]
    [InlineData("153", "※レアなゆるが含まれています。")]
    [InlineData("49:10", "※レベルMAXのキャラが含まれています。")]
    [InlineData("7003:1:0:1", "※限界突破済みのゆるが含まれています。")]
    [InlineData("7005", null)] // stageId -1: neither rare nor max level is asked about
    public void StrengthenAsksBeforeUsingAValuableSacrifice(string sacrifice, string note)
    {
        // The leader is 7003 (id 6) and the sacrifice is id 7; after the prompt is accepted, or
        // when none is shown, id 7 is consumed.
        using var game = Save("7003", sacrifice);
        Pref(game, "UserInfoDaogold", 1000);
        string output = game.Run(ToTeam + "click Button2Strengthen\nwait 1\ndrag AnchorIcon06/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "drag AnchorIcon07/PartIconOnHand Sacrifice1/PartDeleteIcon\nwait 1\nclick PartOkButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        if (note == null)
        {
            Assert.DoesNotContain("ConfirmStlengthenYesNo", output);
        }
        else
        {
            Assert.Contains("Confirm: ConfirmStlengthenYesNo\n  Title: よろしいですか？\n  Note: " + note, output);
        }
        Assert.Contains("PopUp: PopupStrAnimationNew", output);
        Assert.Equal("0", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand where id = 7"));
    }

    [Fact]
    public void EvolveNeedsTheLevelCapAndItsStocksWhichCanBeBought()
    {
        using var game = Save("7001:9", "7003");
        Pref(game, "UserInfoDaogold", 1000);
        Pref(game, "UserInfoDaocookie", 1500);
        // This flag halves the evolve price of card 7001: 250 here against 500 in the evolve test
        // above.
        Pref(game, "GameFlagDaoboughtShrineProgressHalf", 1);
        string output = game.Run(ToTeam + "click Button3Progress\nwait 1\ndrag AnchorIcon06/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "click PartOkButton\nwait 1\nshow");
        Assert.Contains("GoldNeeded: 250", output);
        Assert.Contains("Confirm: ConfirmTeamLackOfLevelMax", output);
        // At level 10 the level check passes, and the missing stocks are then bought with 1000
        // cookies.
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set level = 10 where id = 6");
        output = game.Run(ToTeam + "click Button3Progress\nwait 1\ndrag AnchorIcon06/PartIconOnHand AnchorLeaderCard/PartLeaderImage\nwait 1\n"
            + "click PartOkButton\nwait 1\nshow\nclick ButtonOk\nclick ButtonPop\nwait 1\nshow\nclick ButtonCookie\nclick PopUpCommonYesOff\nwait 1\n"
            + "click PartOkButton\nwait 1\nclick StorySkip\nclick OkButton\nwait 1");
        Assert.Contains("Confirm: ConfirmTeamLackOfSacrifice", output);
        Assert.Contains("PopUp: PopUpBuySacrifice\n  Title: 足りない生贄を一括召喚します！\n  Note: ドラゴンのうろこ\n  NoteChoco: 10 \n  NoteCookie: 1000 ", output);
        // Id 6 becomes 7002 and id 7 is no longer in the hand.
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 6:7002:1:0:0", Cards(game));
        // Descending key order gives gold then cookies: 1000 - 250 = 750 and 1500 - 1000 = 500.
        Assert.Equal("750|500", game.Sql("EnglishRPGPref.bytes",
            "select group_concat(value, '|') from (select value from IntPref where key in ('UserInfoDaogold', 'UserInfoDaocookie') order by key desc)"));
    }

    [Fact]
    public void LimitBreakIsCappedAtTheRankAndSpendsTheStoredExp()
    {
        // Id 6 is 7002 at level 10 with 250 stored exp and one break; id 7 is an already broken
        // copy, so the game asks first; id 8 is 7001.
        using var game = Save("7002:10:250:1", "7002:1:0:1", "7001");
        Pref(game, "UserInfoDaogold", 300000);
        string output = game.Run(ToLimitBreak + "show\n"
            + "drag AnchorIcon06/PartIconOnHand Leader/PartLeaderImage\nwait 1\nshow\nclick PartOkButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 3\nshow");
        Assert.Contains("Level: + 0\n  Info: Can't", output);
        Assert.Contains("GoldNeeded: 200000", output);
        Assert.Contains("Note: ※限界突破済みのゆるが含まれています。", output);
        Assert.Contains("PopUp: PopupTeamExceedLimitAnimation\n  Before: 12\n  After: 14\n  Before: +1\n  After: Max", output);
        // The second break takes the cap from 12 to 14 and marks it Max; the stored exp lifts the
        // level to 12 with 40 left; 300000 - 200000 = 100000 gold remains.
        Assert.Equal("1:9999:1:0:0 2:49:1:0:0 3:112:1:0:0 4:133:1:0:0 5:146:1:0:0 6:7002:12:40:2 8:7001:1:0:0", Cards(game));
        Assert.Equal("100000", Pref(game, "UserInfoDaogold"));
    }

    [Fact]
    public void SellTakesAtMostTenCardsAndAsksBeforeARareOne()
    {
        using var game = Save("153", "7003", "7003", "7003", "7003", "7003", "7003", "7003", "7003", "7003", "7003");
        // This flag supplies the 1.5 factor in the sale price.
        Pref(game, "GameFlagDaoboughtShrineMoreGold50", 1);
        // Range(6, 11) yields 6 to 16, formatted as Icon06 to Icon16: eleven drags, of which only
        // ten are taken, so id 16 stays in the hand.
        string drags = string.Concat(Enumerable.Range(6, 11).Select(i => $"drag AnchorIcon{i:00}/PartIconOnHand Sell1/PartDeleteIcon\nwait 1\n"));
        string output = game.Run(ToTeam + "click Button4Sell\nwait 1\n" + drags + "show\nclick PartOkButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1");
        Assert.Contains("SellPrice: 435\n  TotalGold: 0", output); // (200 + 9 x 10) x 1.5
        Assert.Contains("Note: ※レアなゆるが含まれています。", output);
        Assert.Equal("16:7003", game.Sql("EnglishRPGDynamic.bytes", "select id || ':' || cardId from CardOnHand where id > 5"));
        Assert.Equal("435", Pref(game, "UserInfoDaogold"));
    }

    [Theory]
    [InlineData(36, "Confirm: ConfirmTeamOverDeckCost", "1|2|3|4|5")]
    [InlineData(37, "TeamCost: 37\n  TotalCost: 37", "1|6|3|4|5")] // 15 - 3 (the card replaced) + 25
    public void DeckCostCountsTheNewCardInsteadOfTheReplacedOne(int deckCost, string shown, string deck)
    {
        using var game = Save("7005");
        // Starter deck cost 15 with the 3-cost card in slot 2 replaced by the 25-cost card: 36
        // refuses and leaves the deck unchanged, 37 accepts.
        Pref(game, "UserInfoDaodeckCost", deckCost);
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\ndrag AnchorIcon06/PartIconOnHand AnchorAlliesCard2/PartAlliesCard\nwait 1\nshow");
        Assert.Contains(shown, output);
        Assert.Equal(deck, game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from (select value from IntPref where key like 'DECK_0_%' order by key)"));
    }

    [Fact]
    public void DeckSlotsSwapOtherDecksMayBeLeftEmptyAndAnEmptyNameIsNamed()
    {
        using var game = Save();
        // The leader is swapped into slot 3. On deck 2 a card is placed as leader and removed
        // again, and Icon04 goes into slot 2; the empty name typed becomes the default.
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\ndrag AnchorLeaderCard/PartAlliesCard AnchorAlliesCard3/PartAlliesCard\nwait 1\n"
            + "click NaviGroup/ButtonNext\nwait 1\ndrag AnchorIcon02/PartIconOnHand AnchorLeaderCard/PartAlliesCard\nwait 1\ndrag AnchorLeaderCard/PartAlliesCard ColliderDown\nwait 1\n"
            + "drag AnchorIcon04/PartIconOnHand AnchorAlliesCard2/PartAlliesCard\nwait 1\nshow\nclick TextDeckName\nwait 1\ntype\nclick ButtonOk\nwait 1");
        Assert.DoesNotContain("ConfirmNeedLeader", output);
        Assert.Contains("TextDeckName: デッキ名2", output);
        Assert.Equal("名無し", game.Sql("EnglishRPGPref.bytes", "select value from StringPref where key = 'PK_DN1'"));
        // In key order: DECK_0_0-4 = 3|2|1|4|5 after the swap, DECK_1_0 = 0 (no leader), DECK_1_1
        // = 4, and PREF_KEY_NOW_DECKID = 1.
        Assert.Equal("3|2|1|4|5|0|4|1", game.Sql("EnglishRPGPref.bytes",
            "select group_concat(value, '|') from (select value from IntPref where key like 'DECK_0_%' or key like 'DECK_1_%' or key = 'PREF_KEY_NOW_DECKID' order by key)"));
    }

    [Theory]
    [InlineData("click Sort11\nclick Order1", "ノーマル|ノーマル|ノーマル|ノーマル|ノーマル|レア|超レア")] // rarity ascending
    [InlineData("click Sort6", "G: 300|G: 100|G: 50|G: 50|G: 50|G: 50|G: 0")] // sale price descending
    [InlineData("click Sort1\nclick ToggleFilter\nclick FilterForm1", "Cost: 8|Cost: 3|Cost: 3|Cost: 3|Cost: 3|Cost: 3")] // form 1 of 2 left out
    [InlineData("click Sort1\nclick ToggleFilter\nclick FilterUnLocked", "Cost: 3|Cost: 3|Cost: 3|Cost: 3|Cost: 3|Cost: 8|Cost: 5")] // none locked: all, unsorted
    public void SortingOrdersAndFiltersTheHandList(string clicks, string labels)
    {
        // The hand is the five starters plus 7002 (id 6), 153 (id 7, then changed to 7001) and
        // 7001.
        using var game = Save("7002", "153");
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set cardId = 7001 where id = 7");
        string output = game.Run(ToTeam + "click Button1Edit\nwait 1\nclick PartSortingButton\nwait 1\n" + clicks + "\nclick AnchorClose\nwait 1\nshow");
        // Only the "Level:" lines that carry the sort label are kept; lines starting "Level: 1"
        // and MAX lines are dropped.
        var shown = output.Substring(output.LastIndexOf("> show")).Split('\n').Where(l => l.StartsWith("  Level: ") && !l.StartsWith("  Level: 1") && !l.Contains("MAX"));
        Assert.Equal(labels, string.Join("|", shown.Select(l => l.Substring("  Level: ".Length))));
    }
}
