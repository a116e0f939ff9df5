// J92-J97: the debug menu and the development tools, each put into the scene by the host's --add option.
using Xunit;

public class DebugToolTests
{
    /// <summary>The debug scene: the systems already in the scene, as SceneBuilderDebug expects them.</summary>
    static string[] DebugScene(string start, params string[] tools)
    {
        // The arguments start with --debug-start and the start name, then add one prefab per
        // system, named "Prefab/System" plus the name. For example, "Storage" becomes "--add
        // Prefab/SystemStorage".
        var args = new List<string> { "--debug-start", start };
        foreach (var system in new[] { "Storage", "View", "Factory", "TextToSpeechManager", "Sound", "Network",
            "Analytics", "Ad", "Prosess", "Container", "Key", "WebView" })
        {
            args.Add("--add");
            args.Add("Prefab/System" + system);
        }
        // The tool arguments go after all the systems, so the host adds each tool only once every
        // system is in the scene.
        return args.Concat(tools).ToArray();
    }

    static string[] Errors(string output)
    {
        // The output is split on '\n' only, so a line keeps any '\r' at its end; the prefix test
        // still works because it looks only at the start of the line.
        return output.Split('\n').Where(line => line.StartsWith("[Error]")).ToArray();
    }

    /// <summary>A logged exception whose stack passes through these methods, in this order.</summary>
    static string Exception(string type, params string[] frames)
    {
        // This builds a regex: the error line, then for each frame any text that does not begin a
        // new "[Error]", followed by "at " and the frame with its dots escaped. The lookahead
        // keeps every frame inside one logged error. For example, "JsonValidator.Start" becomes
        // "at JsonValidator\.Start", and "EnemyModel..ctor" becomes "EnemyModel\.\.ctor".
        return @"\[Error\] System\." + type + string.Concat(frames.Select(frame => @"((?!\[Error\])[\s\S])*at " + frame.Replace(".", @"\.")));
    }

    /// <summary>
    /// The checkers test adds each of these with its own --add, and it appends StageDataCheck
    /// separately.
    /// </summary>
    static readonly string[] Checkers = { "AreaDataCheck", "CardDataCheck", "CardLevelDataCheck", "CardShopDataCheck",
        "CenterTestDataCheck", "GrammerSegementDataCheck", "PlayerLevelDataCheck", "ProvinceDataCheck", "StoryDataCheck",
        "TweetDataCheck", "WordTestDataCheck", "GrammerTestCheck", "GrammerTypeCheck", "PronunciationSegmentCheck",
        "PronunciationTestCheck", "WordDefinitionCheck" };

    [Fact]
    public void DebugMenuGrantsCurrencyChecksCardsSkipsBattlesAndInitWipesTheSave()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // The tool is added without DebugScene, so the game starts as usual, with the debug object
        // added on top.
        string[] tool = { "--add", "IxdaLixDebugObject", "debugMenu=Prefab/IxdaLixDebugMenu" };
        string output = game.Run("gui ShowDebug\ngui Choco 999/Cookie 999/Gold 99999\ngui Check NS CardDB\ngui Check LS CardDB", tool);
        // The subquery orders the values by key: chocolate, cookie, gold, then lotteryTicket. The
        // joined string follows that order.
        Assert.Equal("999|1405|7000000|999", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from "
            + "(select value from IntPref where key in ('UserInfoDaochocolate', 'UserInfoDaocookie', 'UserInfoDaogold', 'UserInfoDaolotteryTicket') order by key)"));
        // The expected count comes from the static database, so the check follows whatever card
        // data is shipped.
        string cards = game.Sql("EnglishRPGStatic.bytes", "select count(*) from Card");
        Assert.Contains("[Log] Check NS CardDB:" + cards + "\n", output);
        Assert.Contains("[Log] Check LS CardDB:" + cards + "\n", output);
        // A card without a skill (nsId, lsId 0) must say so (なし): the shipped texts are empty.
        Assert.Equal(2, output.Split('\n').Count(line => line == "[Error] 49 is not nsId"));

        // The next stage clears with no battle: no question was asked.
        output = game.Run("gui ShowDebug\ngui Skip buttle\nclick ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n"
            + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nclick PopUpCommonYesOff\nwait 8\n"
            + "click ButtonOk\nwait 2\nshow", tool);
        // Skipping the battle leaves a review list with zero questions asked.
        Assert.Contains("Screen: ScreenReviewList\n  MaxPage: 1\n  NowPage: 1\n  Result: 0問中0問正解", output);
        Assert.Equal("1", game.Sql("EnglishRPGDynamic.bytes", "select isClear from StageState where stageId = 1"));

        game.Run("gui ShowDebug\ngui Init", tool);
        // After Init, the cards on hand are gone and the three progress tables no longer appear in
        // sqlite_master.
        Assert.Equal("0", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand"));
        Assert.Equal("0", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from sqlite_master where name in ('QuestionIndex', 'SegmentIndex', 'AchievementState')"));
        // Init deletes the chocolate pref row, so the query returns no row, which reads as an
        // empty string.
        Assert.Equal("", game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key = 'UserInfoDaochocolate'"));
    }

    [Fact]
    public void StageEditorClearsStagesProvincesAndAreasUpToItsValues()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // Stages 1 to 3 come from openStageIdUntil=3 and stage 5 from openStageId=5, so stage 4
        // stays uncleared.
        game.Run("wait 1", DebugScene("SceneBuilderDebug", "--add", "_StageEditor", "openStageIdUntil=3", "openStageId=5",
            "openProvinceIdUntil=2", "openAreaIdUntil=2"));
        Assert.Equal("1\n2\n3\n5", game.Sql("EnglishRPGDynamic.bytes", "select stageId from StageState where isClear = 1 order by stageId"));
        Assert.Equal("Area1|Area2|Province1|Province2", game.Sql("EnglishRPGPref.bytes",
            "select group_concat(key, '|') from (select key from IntPref where (key like 'Area%' or key like 'Province%') and value = 1 order by key)"));
    }

    [Fact]
    public void CheckersGoThroughTheShippedMasterData()
    {
        using var game = new GameRun();
        game.PlayedSave();
        // _MonsterFormatChecker takes endStageId=6, and JsonValidator takes maxCardId=3.
        var tools = new List<string> { "--add", "_MonsterFormatChecker", "endStageId=6", "--add", "JsonValidator", "maxCardId=3" };
        foreach (var checker in Checkers.Append("StageDataCheck")) { tools.Add("--add"); tools.Add(checker); }
        // The three seconds of waiting let every checker run its pass over the data before the
        // output is read.
        string output = game.Run("wait 3", DebugScene("SceneBuilderDebug", tools.ToArray()));
        // No table is empty and every row can be read: no checker stops on an exception.
        Assert.DoesNotContain(Errors(output), line => line.StartsWith("[Error] System."));
        Assert.Contains("[Log] Stage Boss is okay!", output);
        Assert.Contains("[Log] Province Area is okay", output);
        // The first stages open one after another (StageStateDao.IsOpen: needId = the stage before); the rule wants
        // needId 0, the stage's own id, 1001-1005 or 2001-2004.
        Assert.Contains("[Error] Stage needId 1 doesn't exist at Stage id: 2", output);
    }

    [Fact]
    public void CheckersReportTheBrokenRowsOfAnEditedCopy()
    {
        using var game = new GameRun();
        // The shipped StreamingAssets are copied into the run's data directory;
        // GAME_STREAMING_ASSETS then points the game at this copy.
        string assets = Path.Combine(game.DataDir, "assets");
        Directory.CreateDirectory(assets);
        foreach (var file in Directory.GetFiles(Path.Combine(AppContext.BaseDirectory, "StreamingAssets")))
        {
            File.Copy(file, Path.Combine(assets, Path.GetFileName(file)));
        }
        // Three edits: stage 3 gets a boss with enemy id 4242, area 1 gets present type 4 with
        // amount 4242, and card 2 gets a non-numeric evolution stock. Card 2 falls within
        // maxCardId=3, so JsonValidator reads it.
        game.Sql("EnglishRPGStatic.bytes", "update Stage set boss = '[[4242,1,1,1]]' where id = 3; "
            + "update Area set presentType = 4, presentAmount = 4242 where id = 1; update Card set evolutionStocks = '[\"x\"]' where id = 2");
        game.Settings["GAME_STREAMING_ASSETS"] = assets;
        string output = game.Run("wait 3", DebugScene("SceneBuilderDebug", "--add", "_MonsterFormatChecker", "endStageId=6", "--add", "StageDataCheck",
            "--add", "AreaDataCheck", "--add", "JsonValidator", "maxCardId=3"));
        Assert.Contains("[Error] Area presentType 4 presentAmount 4242 is wrong id:1", output);
        // The same bad boss must fail in both checkers, each through EnemyModel's constructor.
        Assert.Matches(Exception("NullReferenceException", "EnemyModel..ctor", "_MonsterFormatChecker.Start"), output);
        Assert.Matches(Exception("NullReferenceException", "EnemyModel..ctor", "StageDataCheck.CheckBoss"), output);
        Assert.Matches(Exception("FormatException", "JsonValidator.Start"), output);
    }

    [Theory]
    [InlineData("TagPlayJsonBuilder", "[[[1,1,7.5,4.7,5]],[[21,1,16.4,6.8,3]],[[153,1,40,10,1]]]")]
    [InlineData("TagPlayJsonBuilder4", "[[[1,1,7.5,4.7,5]],[[21,1,16.4,6.8,3]],[[153,1,40,10,1]],[[9999,1,150,18.8,5]]]")]
    [InlineData("TagPlayJsonBuilderFor4", "[[[1,1,60,18.8,5]],[[21,1,65.5,13.6,3]],[[153,1,72,15,1]],[[9999,1,405,37.5,5]]]")]
    [InlineData("TagPlayJsonEventBuilder", "[[[1,1,7.5,4.7,5]],[[21,1,16.4,6.8,3]],[[153,1,40,10,1]],[[9999,1,112.5,28.1,5]]]")]
    public void JsonBuilderLogsTheEnemyRowsForItsValues(string builder, string json)
    {
        using var game = new GameRun();
        // The second click finds no ButtonOk, which the output reports as "no active object". The
        // card and stage values are passed to the builder as its options.
        string output = game.Run("click ButtonOk\nclick ButtonOk", "--add", "Prefab/" + builder,
            "card1=1", "card2=21", "card3=153", "card4=9999", "targetStageLevel=3");
        Assert.Contains("[Log] json:" + json + "\n", output);
        Assert.Contains("no active object: ButtonOk", output);
    }

    [Theory]
    [InlineData("SceneBuilderDebug")]
    [InlineData("ScreenInisializerDebug")]
    public void DebugStartShowsTheTitle(string start)
    {
        using var game = new GameRun();
        // DebugScene is called with no tools, so only the systems and the debug start are in the
        // scene.
        string output = game.Run("wait 1\nshow", DebugScene(start));
        Assert.Contains("Screen: ScreenTop\n", output);
        Assert.Empty(Errors(output));
    }
}
