// J20-J29 (the map and its stage pop-ups) and J6/J8 (guided tutorials, unlock notices and tips).
using Xunit;

public class MapTests
{
    // From the title to the map: the login bonus and the server notice come first.
    const string ToMap = "click ScreenTopStart\nwait 3\nclick ButtonOk\nwait 2\nclick PopUpCommonYesOff\nwait 1\n";

    [Fact]
    public void MapOpensAreasAndProvincesByTheirNeeds()
    {
        using var game = new GameRun();
        game.PlayedSave();
        string output = game.Run(ToMap + "click Kinki\nclick Kanto\nwait 2\nclick Saitama\nclick Tokyo\nwait 1\nshow");
        Assert.Contains("no active object: Kinki", output);
        Assert.Contains("no active object: Saitama", output);
        Assert.Contains("PopUp: PopUpStage\n  Title: かえで町\n  NeedAp: 3\n  StageTitle: かえで道 1", output);
        Assert.Equal("1|1|1", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from IntPref where key in ('PREF_KEY_COUNT_OPEN_QUEST', 'PRE_KEY_AREANEWFLAG1', 'PRE_KEY_PROVINCENEWFLAG1')"));
    }

    static string NowSeconds() => (DateTime.Now.Ticks / TimeSpan.TicksPerSecond).ToString();

    [Fact]
    public void StageStartsAfterItsChallengeConfirm()
    {
        using var game = new GameRun();
        game.PlayedSave();
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nshow\n"
            + "click PopUpCommonYesOff\nwait 4\nshow");
        Assert.Contains("Confirm: ConfirmChallenge\n  NeedAp: 3\n  StageTitle: かえで道 1\n  HelperSkill: 助っ人が設定されていません。", output);
        Assert.Contains("Screen: ScreenExplore\n", output);
    }

    [Fact]
    public void LowApAndAFullCardBoxStopTheStart()
    {
        using var game = new GameRun();
        game.PlayedSave();
        game.Sql("EnglishRPGPref.bytes", "insert or replace into IntPref values ('UserInfoDaonowAp', 1), ('UserInfoDaochocolate', 2), ('UserInfoDaolimitCard', 4);"
            + "insert or replace into StringPref values ('RecoverAp.timestamp', '" + NowSeconds() + "')");
        string output = game.Run(ToMap + "click Kanto\nwait 2\nclick Tokyo\nwait 1\nclick Stage1/PartStageRecord/BackSprite\nwait 1\nshow\n"
            + "click ButtonContinue\nwait 1\nshow\nclick PopUpCommonYesOff\nwait 1\nshow");
        Assert.Contains("Confirm: ConfirmOverCardLimit\n  Amount: 現在<color=red>5</color>体/Max4体", output);
        Assert.Contains("Confirm: ConfirmLackOfAp", output);
        Assert.Contains("Confirm: ConfirmRecoveriedAp", output);
        Assert.Equal("1|20", game.Sql("EnglishRPGPref.bytes", "select group_concat(value, '|') from IntPref where key in ('UserInfoDaochocolate', 'UserInfoDaonowAp') order by key"));
    }
}
