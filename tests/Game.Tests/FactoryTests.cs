// J49-J53 (the snack factory: ScreenQuest › ButtonVillage → ScreenVillage › ButtonFactory → ScreenFactory), then
// the rules they rest on. The right choice of a question is the one letter that is in the word; the word is looked
// up by the Japanese shown.
using System.Diagnostics;
using Xunit;

public class FactoryTests
{
    /// <summary>
    /// The route to the factory: start from the title, confirm, answer yes to the popup, then open
    /// the village and the factory.
    /// </summary>
    const string ToFactory = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n"
        + "click ButtonVillage\nwait 1\nclick ButtonFactory\nwait 2\n";

    /// <summary>
    /// A played save whose factory rule was read and whose sugar and magic were refilled the given hours ago (on UTC,
    /// the server's time), with these IntPref values ("key=value").
    /// </summary>
    static GameRun Save(double hoursSinceRefill, params string[] prefs)
    {
        var game = new GameRun();
        game.PlayedSave();
        // The caller's prefs are written first, then the factory-first flag, so the flag wins if a
        // caller passes the same key.
        Prefs(game, prefs);
        Prefs(game, "PRF_KEY_FOCTORY_FIRST=1");
        // The refill time is written as yyyyMMddHHmmss. For example, hoursSinceRefill 25 stores
        // the UTC time from 25 hours before now.
        game.Sql("EnglishRPGPref.bytes", "insert or replace into StringPref(key, value) values ('PRF_KEY_FOCTORY_LATEST_RECOVER_TIME', '"
            + DateTime.UtcNow.AddHours(-hoursSinceRefill).ToString("yyyyMMddHHmmss") + "')");
        return game;
    }

    static void Prefs(GameRun game, params string[] prefs)
    {
        foreach (var pref in prefs)
        {
            string[] kv = pref.Split('=');
            // The value is inserted unquoted, so each value must be a SQL number. Insert or
            // replace overwrites a key that is already set.
            game.Sql("EnglishRPGPref.bytes", $"insert or replace into IntPref(key, value) values ('{kv[0]}', {kv[1]})");
        }
    }

    static string Pref(GameRun game, string key)
    {
        return game.Sql("EnglishRPGPref.bytes", $"select value from IntPref where key = '{key}'");
    }

    static string Card(GameRun game, int id)
    {
        // This returns "level:ex", such as "3:20", or an empty string when there is no such card.
        return game.Sql("EnglishRPGDynamic.bytes", $"select level || ':' || ex from CardOnHand where id = {id}");
    }

    /// <summary>Adds CardOnHand rows ("id:cardId:level:ex:exceedLimit").</summary>
    static void Cards(GameRun game, params string[] cards)
    {
        foreach (var card in cards)
        {
            string[] f = card.Split(':');
            // Every added card starts unlocked; a test that needs a locked card updates it
            // afterwards.
            game.Sql("EnglishRPGDynamic.bytes", $"insert into CardOnHand(id, cardId, level, ex, exceedLimit, locked) values ({f[0]}, {f[1]}, {f[2]}, {f[3]}, {f[4]}, 0)");
        }
    }

    /// <summary>The value of the last printed line "  name: value".</summary>
    static string Shown(string output, string name)
    {
        int at = output.LastIndexOf("\n  " + name + ": ");
        // The offset skips the "\n", the two spaces, the name and ": " (name.Length + 5
        // characters). For "  Level1: Lv.  3 / 10", this returns "Lv.  3 / 10".
        return at < 0 ? null : output.Substring(at + name.Length + 5).Split('\n')[0];
    }

    /// <summary>Clicks the right (or a wrong) choice of the question shown and returns what was shown after.</summary>
    static string Answer(GameRun game, GameProcess host, bool right)
    {
        string shown = host.Send("show");
        string japanese = Shown(shown, "Japanese");
        // The word is looked up in both WordTest and ToeicWord, so the same helper works after the
        // TOEIC mode switch.
        string word = game.Sql("EnglishRPGStatic.bytes", $"select answer from WordTest where answerJp = '{japanese}' union select answer from ToeicWord where answerJp = '{japanese}'");
        // The choices are tried in order from Sellect1 to Sellect5, and the first one whose letter
        // matches the wanted rightness is clicked.
        for (int i = 1; i <= 5; i++)
        {
            if (word.Contains(Shown(shown, "Sellect" + i)) == right)
            {
                return host.Send($"click Sellect{i}\nwait 2\nshow");
            }
        }
        // Reached only when none of the five choices fits.
        throw new InvalidOperationException("no choice to click: " + shown);
    }

    [Fact]
    public void RightAnswersMakeSnacksAWrongOneCountsDownAndTheResultCountsThem()
    {
        // The refill was just now, and two magic are set up so that the two right answers can use
        // them.
        using var game = Save(0, "PRF_KEY_FOCTORY_MAGIC_AMOUNT=2");
        string toeic, wrong, result;
        using (var host = game.Start())
        {
            host.Send(ToFactory);
            Answer(game, host, true);
            // Change switches the question set; the next answer is looked up through ToeicWord.
            toeic = host.Send("click Change\nwait 2\nshow");
            Answer(game, host, true);
            wrong = Answer(game, host, false);
            result = host.Send("wait 5\nclick FinishButton\nwait 1\nshow\nclick ButtonOk\nwait 1\nshow");
        }
        Assert.Equal("TOEIC単語", Shown(toeic, "TargetText"));
        // These are the first three choices shown after the wrong answer.
        Assert.Equal("5|4|3", Shown(wrong, "Sellect1") + "|" + Shown(wrong, "Sellect2") + "|" + Shown(wrong, "Sellect3"));
        Assert.Contains("Confirm: ConfirmFactoryResult\n  CorrectAmount: 2問正解！", result);
        Assert.EndsWith("Screen: ScreenVillage\n  Label: 限定パック追加!\n", result);
        // The values are the made count, stock 1, magic and the count of stock-0 rows. Two right
        // answers made two snacks into stock 1 and used both magic, and no stock-0 row was
        // written.
        Assert.Equal("2|2|0|0", string.Join("|", Pref(game, "PRF_KEY_FOCTORY_AMOUNT"), Pref(game, "PRF_KEY_FOCTORY_SNACK_AMOUNT1"),
            Pref(game, "PRF_KEY_FOCTORY_MAGIC_AMOUNT"), game.Sql("EnglishRPGPref.bytes", "select count(*) from IntPref where key = 'PRF_KEY_FOCTORY_SNACK_AMOUNT0'")));
        // The report row is looked up by today's local date, not the UTC time used for the refill.
        Assert.Equal("2|1:1 5:1|2", game.Sql("EnglishRPGDynamic.bytes", "select (select factoryNo from ReportModel where date = " + DateTime.Now.ToString("yyyyMMdd")
            + "), (select group_concat(categoryId || ':' || correctCount, ' ') from (select * from SegmentState order by categoryId)), (select daylyCount from AchievementState where id = 1)"));
    }

    [Fact]
    public void ASnackGivesEveryCardInTheSlotsItsExpAndAnEmptyStockNothing()
    {
        using var game = Save(0, "PRF_KEY_FOCTORY_SNACK_AMOUNT1=1");
        // Snack2 is clicked twice; the second click finds stock 1 already used up.
        string output = game.Run(ToFactory + "click Snack2\nshow\nwait 2\nclick Snack2\nwait 1\nshow");
        // Two parts after the split means the "+50" text was shown exactly once.
        Assert.Equal(2, output.Split("\n  Text: +50\n").Length);
        Assert.Equal("Lv.  3 / 10|10|0", Shown(output, "Level1") + "|" + Shown(output, "Next1") + "|" + Shown(output, "SnackText2"));
        Assert.Equal("3:20|0", Card(game, 1) + "|" + Pref(game, "PRF_KEY_FOCTORY_SNACK_AMOUNT1"));
    }

    [Fact]
    public void FactoryCharactersFillTheSlotsTheLeaderStaysAndAnExtraSlotCostsChocolate()
    {
        using var game = Save(0, "UserInfoDaochocolate=4");
        // Card 6 is already at level 10 and card 7 at level 3; card 7 is then locked.
        Cards(game, "6:49:10:0:0", "7:112:3:0:0");
        game.Sql("EnglishRPGDynamic.bytes", "update CardOnHand set locked = 1 where id = 7");
        // A card at its level cap can't be placed (it would take no exp); a locked one can.
        string lack = game.Run(ToFactory + "click CharactorSelectButton\nwait 1\ndrag AnchorIcon06/PartIconOnHand Ally3/PartAlliesCard\nwait 1\n"
            + "drag AnchorIcon07/PartIconOnHand Ally2/PartAlliesCard\nwait 1\n"
            + "drag Ally1/PartAlliesCard ColliderDown\nwait 1\nshow\nclick ButtonOk\nclick PartBack/Button\nwait 1\n"
            + "click Hide2/HideBack\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmNeedLeader", lack);
        Assert.Contains("Confirm: ConfirmFactoryAddWakuLevel\n  Title: 工場のゆるを増やしますか？\n  Note: チョコ5こで1つ増やします。", lack);
        Assert.EndsWith("Confirm: ConfirmLackOfChocolate\n> quit\n", lack);
        Prefs(game, "UserInfoDaochocolate=5");
        string bought = game.Run(ToFactory + "click Hide2/HideBack\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow\nclick Hide3/HideBack\nwait 1\nshow");
        Assert.Equal("Lv.  3 / 10", Shown(bought, "Level2"));
        Assert.Contains("Note: チョコ10こで1つ増やします。", bought);
        // Slot 3 has no pref row, so its value is empty. Slot 2 holds card 7, and one slot level
        // was bought, which used all 5 chocolate.
        Assert.Equal("1|7||1|0", string.Join("|", Pref(game, "PREF_KEY_FACTORY_CHARACTOR1"), Pref(game, "PREF_KEY_FACTORY_CHARACTOR2"), Pref(game, "PREF_KEY_FACTORY_CHARACTOR3"),
            Pref(game, "PRF_KEY_FOCTORY_WAKU_LEVEL"), Pref(game, "UserInfoDaochocolate")));
    }

    [Fact]
    public void SugarAndMagicRefillToTheirMaximumForCookiesAndChocolate()
    {
        // A sugar-max level of 1 gives a cap of 15. There are 19 cookies and 1 chocolate.
        using var game = Save(0, "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT=1", "UserInfoDaocookie=19", "UserInfoDaochocolate=1");
        string output = game.Run(ToFactory + "click AddSugar\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\n"
            + "click AddMagic\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmFactoryAddSugarMaxLevel\n  Title: 砂糖を回復しますか？\n  Note: クッキー10こで上限まで回復します。", output);
        Assert.Contains("Confirm: ConfirmFactoryAddMagicLevel\n  Title: 魔法の粉を回復しますか？\n  Note: チョコ1こで上限まで回復します。", output);
        Assert.Equal("15/15|5/5", Shown(output, "SugarAmount") + "|" + Shown(output, "MagicAmount"));
        // The refills cost 10 cookies (19 to 9) and 1 chocolate (1 to 0).
        Assert.Equal("9|0", Pref(game, "UserInfoDaocookie") + "|" + Pref(game, "UserInfoDaochocolate"));
        Prefs(game, "PRF_KEY_FOCTORY_SUGAR_AMOUNT=0");
        // With 9 cookies against the price of 10, the refill is refused and sugar stays at 0.
        output = game.Run(ToFactory + "click AddSugar\nwait 1\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmLackOfCookie", output);
        Assert.Equal("0/15|9", Shown(output, "SugarAmount") + "|" + Pref(game, "UserInfoDaocookie"));
    }

    [Fact]
    public void ExpandRaisesEachLevelAtItsPriceListsTheSnacksAndStopsAtTheTop()
    {
        // The currencies match the prices exactly: two 3-chocolate buys, 20 cookies and 200000
        // gold, so all three end at 0.
        using var game = Save(0, "UserInfoDaochocolate=6", "UserInfoDaocookie=20", "UserInfoDaogold=200000");
        string output = game.Run(ToFactory + "click ExtendButton\nwait 1\nclick SnackLevelButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\n"
            + "click SugarMaxButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nclick MagicMaxButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\n"
            + "click RecoverSpeedButton\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow\n"
            + "click SnackLibraryButton\nwait 1\nshow\nclick Record3/PartSnackRecord/Back\nwait 1\nshow");
        foreach (var note in new[] { "チョコ3こで1つ増やします。", "クッキー20こで5つ増やします。", "チョコ3こで5つ増やします。", "200000Gで12時間早めます。" })
        {
            Assert.Contains("  Note: " + note + "\n", output);
        }
        Assert.Contains("PopUp: PopUpFactoryExpand\n  SnackLevel: お菓子レベル　3→4\n  SugarMax: 砂糖上限　15→20\n  MagicMax: 魔法の粉上限　10→15\n  RecoverSpeed: 回復時間　12時間→9時間", output);
        Assert.Contains("  Name: カステラ\n  Effect: 100\n  Name: ???\n  Effect: 200\n", output);
        Assert.Contains("PopUp: PopUpFactorySnackDetail\n  Name: カステラ", output);
        Assert.Equal("得られる経験値 100", Shown(output, "Effect"));
        Assert.Equal("1|1|1|1|0|0|0", string.Join("|", new[] { "PRF_KEY_FOCTORY_SNACK_TYPE", "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", "PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT",
            "PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL", "UserInfoDaochocolate", "UserInfoDaocookie", "UserInfoDaogold" }.Select(key => Pref(game, key))));
        // Each level is set to the value that the second run expects to show as MAX.
        Prefs(game, "PRF_KEY_FOCTORY_SNACK_TYPE=8", "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT=13", "PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT=8", "PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL=8");
        output = game.Run(ToFactory + "click ExtendButton\nwait 1\nshow\nclick SnackLevelButton\nwait 1\nshow\nclick SugarMaxButton\nwait 1\nshow\n"
            + "click MagicMaxButton\nwait 1\nshow\nclick RecoverSpeedButton\nwait 1\nshow");
        Assert.Contains("  SnackLevel: お菓子レベル　10 MAX\n  SugarMax: 砂糖上限　100 MAX\n  MagicMax: 魔法の粉上限　50 MAX\n  RecoverSpeed: 回復時間　1時間 MAX", output);
        // The number of parts minus one counts the popups: one for each of the four buttons.
        Assert.Equal(4, output.Split("Confirm: ConfirmFactoryAlreadyMax").Length - 1);
    }

    // Rules

    [Fact]
    public void MakeSnackTakesMagicFirstThenSugarThenNothing()
    {
        // One magic and one sugar: the three right answers use magic, then sugar, then find
        // neither.
        using var game = Save(0, "PRF_KEY_FOCTORY_MAGIC_AMOUNT=1", "PRF_KEY_FOCTORY_SUGAR_AMOUNT=1", "PRF_KEY_FOCTORY_SNACK_TYPE=8");
        var shown = new List<string>();
        using (var host = game.Start())
        {
            host.Send(ToFactory);
            for (int i = 0; i < 3; i++)
            {
                string output = Answer(game, host, true);
                shown.Add(Shown(output, "MagicAmount") + " " + Shown(output, "SugarAmount"));
                // Stock 10 is read only after the first answer, which shows 1.
                if (i == 0) { shown.Add(Shown(output, "SnackText10")); }
            }
        }
        Assert.Equal(new[] { "0/5 1/10", "1", "0/5 0/10", "0/5 0/10" }, shown);
        Assert.Equal("3", game.Sql("EnglishRPGPref.bytes", "select sum(value) from IntPref where key like 'PRF_KEY_FOCTORY_SNACK_AMOUNT%'"));
    }

    [Fact]
    public void ASnackLevelsCardsThroughCardLevelUpToTheirCapAndSkipsLockedSlots()
    {
        using var game = Save(0, "PRF_KEY_FOCTORY_WAKU_LEVEL=2", "PREF_KEY_FACTORY_CHARACTOR1=1", "PREF_KEY_FACTORY_CHARACTOR2=6",
            "PREF_KEY_FACTORY_CHARACTOR3=7", "PREF_KEY_FACTORY_CHARACTOR4=8", "PRF_KEY_FOCTORY_SNACK_TYPE=1", "PRF_KEY_FOCTORY_SNACK_AMOUNT2=1");
        // Cards 6 and 7 are at level 10 with 5 ex; only card 7 has exceedLimit 1. Card 8 is at
        // level 1.
        Cards(game, "6:49:10:5:0", "7:112:10:5:1", "8:133:1:0:0");
        string output = game.Run(ToFactory + "click Snack3\nwait 1\nshow");
        // Card 1 reaches 5:0, card 6 stays at level 10 with its ex at 0, and card 7 passes to
        // 11:5. Card 8 in slot 4 is unchanged.
        Assert.Equal("5:0 10:0 11:5 1:0", string.Join(" ", new[] { 1, 6, 7, 8 }.Select(id => Card(game, id))));
        Assert.Equal("Lv.  5 / 10|Lv.  MAX|Lv.  11 / 12", Shown(output, "Level1") + "|" + Shown(output, "Level2") + "|" + Shown(output, "Level3"));
    }

    [Theory]
    [InlineData(23, 0, "0/10 0/5")]
    [InlineData(25, 0, "10/10 5/5")]
    [InlineData(13, 1, "10/10 5/5")]
    public void SugarAndMagicRefillOnceTheRecoverHoursHavePassedOnTheServersTime(double hoursSinceRefill, int recoverSpeedLevel, string amounts)
    {
        // With 23 hours at speed level 0, nothing refills; 25 hours at level 0 or 13 hours at
        // level 1 fills both to their caps.
        using var game = Save(hoursSinceRefill, "PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL=" + recoverSpeedLevel);
        string output = game.Run(ToFactory + "wait 2\nshow");
        Assert.Equal(amounts, Shown(output, "SugarAmount") + " " + Shown(output, "MagicAmount"));
    }

    [Fact]
    public void EachPriceTableBuysTheStepsBetweenItsLevels()
    {
        var tables = new[] { (Snack.snackLevelArray, Snack.snackLevelNeedArray), (Snack.sugarMaxArray, Snack.sugarMaxNeedArray),
            (Snack.magicMaxArray, Snack.magicMaxNeedArray), (Snack.recoverSpeedArray, Snack.recoverSpeedNeedArray) };
        foreach (var (levels, prices) in tables)
        {
            // Each price buys one step between two levels, so there is one price fewer than
            // levels.
            Assert.Equal(levels.Length - 1, prices.Length);
            // Comparing with the sorted copy asserts that prices never fall from one step to the
            // next.
            Assert.Equal(prices.OrderBy(price => price), prices);
        }
        Assert.Equal(10, Snack.snackLevelArray[Snack.snackLevelArray.Length - 1]);
        // The effects listed by GetSnackList must follow the effect table in the same order.
        Assert.Equal(Snack.snackEffectArray, Snack.GetSnackList().Select(snack => snack.snackEffect));
        // One slot price for each of the four slots above slot 1 (HideBack reads it at slot levels 0-3).
        Assert.Equal(4, Snack.wakuNeedArray.Length);
    }

    [Fact]
    public void TheResultShowsOnlyAfterARightAnswerWithTheMinutesAndSecondsStudied()
    {
        using var game = Save(0);
        string none, result;
        using (var host = game.Start())
        {
            // Finishing before any answer goes straight back to the village, with no result
            // confirm.
            none = host.Send(ToFactory + "click FinishButton\nwait 1\nshow");
            host.Send("click ButtonFactory\nwait 2");
            Answer(game, host, true);
            // Sixty seconds of waiting makes the time read 1 minute; the pattern allows 0 to 9
            // extra seconds.
            result = host.Send("wait 60\nclick FinishButton\nwait 1\nshow");
        }
        Assert.EndsWith("> show\nScreen: ScreenVillage\n  Label: 限定パック追加!\n", none);
        Assert.Matches("CorrectAmount: 1問正解！\n  TimeAmount: 1分[0-9]秒学習したよ！\n", result);
    }
}
