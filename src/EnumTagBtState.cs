/// <summary>
/// Battle states of a tag event result (TGEventResultModel.battleState) as the client reads them.
/// </summary>
public enum EnumTagBtState
{
	/// <summary>
	/// Nobody has won yet: the next question follows (3, 4 and 5 end the battle).
	/// </summary>
	GO_QUIZE = TGEventResultModel.BATTLE_STATE_NOMAL,
}
