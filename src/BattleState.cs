/// <summary>
/// States of a tag battle result (TagResultModel.battleState) as the client reads them.
/// </summary>
public class BattleState
{
    /// <summary>
    /// 0: the battle goes on and the next attack starts (MoTagServerController: 0:continue, 1:win, 2:lose).
    /// </summary>
    public const int ATTACK = TagResultModel.BATTLE_STATE_NOMAL;
}
