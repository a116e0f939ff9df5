/*
 * Decides the three result stars: the first needs no continue, the second no death in ChainHolder,
 * the third a TestStateHolder question count within stage.targetTurn.
 */
using UnityEngine;

public class GameResultLogic {
	public GameResultLogic() {
	}

	#region Methods

	public static bool CanGetStar1() {
		if (ChainHolder.IsDidContine()) {
			return false;
		}

		return true;
	}

	public static bool CanGetStar2() {
		if (ChainHolder.IsDied()) {
			return false;
		}

		return true;
	}

	public static bool CanGetStar3(Stage stage) {
        int turnCount = TestStateHolder.GetQuestionStateList().Count;
		if (turnCount <= stage.targetTurn) {
			return true;
		}

		return false;
	}

	#endregion
}
