// J1 start and first-run save, J2 title screen.
using Xunit;

/// <summary>
/// Starts a GameRun with no save and checks what the first start writes to the Dynamic and Pref
/// databases, that a second start adds nothing, and what the title screen shows and does when its
/// button is tapped.
/// </summary>
public class StartTests
{
    [Fact]
    public void FirstStartMakesTheSaveAndASecondStartKeepsIt()
    {
        using var game = new GameRun();
        Assert.DoesNotContain("[Error]", game.Run("wait 1"));
        // The five starting cards, in insertion order.
        Assert.Equal("9999\n49\n112\n133\n146", game.Sql("EnglishRPGDynamic.bytes", "select cardId from CardOnHand order by id"));
        Assert.Equal("1|1|2|3|4|5", game.Sql("EnglishRPGPref.bytes",
            "select (select value from IntPref where key='GameFlagDaoneedTutorial'), group_concat(value, '|') from IntPref where key like 'DECK_0_%'"));
        Assert.NotEqual("0", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from QuestionIndex"));
        Assert.Equal("20", game.Sql("EnglishRPGPref.bytes", "select value from IntPref where key='UserInfoDaonowAp'"));

        // A second start on the same data must not hand out the starting cards again.
        game.Run("wait 1");
        Assert.Equal("5", game.Sql("EnglishRPGDynamic.bytes", "select count(*) from CardOnHand"));
    }

    [Fact]
    public void TitleShowsTheVersionAndItsButtonsAct()
    {
        using var game = new GameRun();
        string output = game.Run("show\nclick ButtonFb");
        Assert.Contains("Screen: ScreenTop\n  Version: Ver.100", output);
        Assert.Contains("OpenURL: http://go.example/redirect/URLManager?code=englishstory_fb", output);
    }
}
