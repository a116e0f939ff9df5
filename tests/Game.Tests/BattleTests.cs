// J22-J25 battle rules: WarLogic, the models' stats, GameResultLogic stars (in-process where pure), and battles
// played through the host.
using Xunit;

public class BattleTests
{
    [Theory]
    [InlineData(EnumAttribute.Fire, EnumAttribute.Wind, 1.5f)]
    [InlineData(EnumAttribute.Wind, EnumAttribute.Fire, 0.5f)]
    [InlineData(EnumAttribute.Water, EnumAttribute.Fire, 1.5f)]
    [InlineData(EnumAttribute.Wind, EnumAttribute.Wind, 1f)]
    [InlineData(EnumAttribute.FireWater, EnumAttribute.WaterWind, 0.875f)]
    [InlineData(EnumAttribute.WindFire, EnumAttribute.Water, 1f)]
    [InlineData(EnumAttribute.FireWaterWind, EnumAttribute.Water, 1f)]
    public void AttributeEffectFollowsTheCycle(EnumAttribute from, EnumAttribute to, float effect)
    {
        Assert.Equal(effect, WarLogic.GetAttributeEffect(from, to));
    }

    [Theory]
    [InlineData(EnumAttribute.FireWater, EnumAttribute.Fire, EnumAttribute.Wind)]
    [InlineData(EnumAttribute.FireWaterWind, EnumAttribute.WaterWind, EnumAttribute.Fire)]
    [InlineData(EnumAttribute.Water, EnumAttribute.Fire, EnumAttribute.Water)]
    public void DualAttackersUseTheOtherElement(EnumAttribute attacker, EnumAttribute target, EnumAttribute chosen)
    {
        Assert.Equal(chosen, WarLogic.ChooseAttribute(attacker, target));
    }

    [Fact]
    public void DamageIsHalfTheStrengthTimesEffectAndSpeed()
    {
        var attacker = new CharactorBaseModel { str = 100, attribute = EnumAttribute.Fire };
        var target = new CharactorBaseModel { attribute = EnumAttribute.Wind };
        for (int i = 0; i < 20; i++)
        {
            float speedy = WarLogic.CaluculateAllyDamege(target, attacker, true);
            Assert.InRange(speedy, 50 * 1.5f * 0.9f * 1.2f - 0.01f, 50 * 1.5f * 1.1f * 1.2f + 0.01f);
            float normal = WarLogic.CaluculateAllyDamege(target, attacker, false);
            Assert.InRange(normal, 50 * 1.5f * 0.9f - 0.01f, 50 * 1.5f * 1.1f + 0.01f);
        }
    }

    [Theory]
    [InlineData(1, 100, 20)]
    [InlineData(6, 150, 25)]
    [InlineData(11, 200, 30)]
    public void AllyStatsRiseLinearlyWithLevel(int level, float hp, float str)
    {
        var card = new Card { hpBase = 100, hpMax = 200, strBase = 20, strMax = 30, lvMax = 11, attribute = 2 };
        var ally = new AllyModel(new CardOnHand(1, level, 0), card);
        Assert.Equal(hp, ally.maxHp);
        Assert.Equal(str, ally.str);
        Assert.Equal(EnumAttribute.Water, ally.attribute);
    }

    [Fact]
    public void StarsNeedNoContinueNoDeathAndFewTurns()
    {
        var stage = new Stage { targetTurn = 2 };
        ChainHolder.Clear();
        TestStateHolder.Clear(stage);
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "a" }, null);
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "b" }, null);
        Assert.True(GameResultLogic.CanGetStar1() && GameResultLogic.CanGetStar2() && GameResultLogic.CanGetStar3(stage));
        TestStateHolder.AddTestStateRecored(new QuestionState { id = "c" }, null);
        ChainHolder.DoContine();
        ChainHolder.SetDied();
        Assert.False(GameResultLogic.CanGetStar1() || GameResultLogic.CanGetStar2() || GameResultLogic.CanGetStar3(stage));
    }
}
