/*
 * Calls Phase.ShowPhase once, on the first Start after the phase's stage is cleared. It arms the
 * shared PRE_KEY_PHASE_STAGE flag while the stage is uncleared and clears it when the phase is
 * shown. An unknown phaseId does nothing.
 */
using UnityEngine;


/// <summary>
///ShowPhaseByStage
/// </summary>
public class ShowPhaseByStage : MonoBehaviour {

	public int phaseId;

	/// <summary>
	/// Start this instance.
	/// </summary>
	private void Start () {
		Phase phase = Phase.Get (phaseId);
		if (phase == null) {
			return;
		}
		int stageId = phase.stageId;
		if (StageStateDao.GetInst().IsClear (stageId)) {
			if (GameFlagDao.GetInst().GetFlag ("PRE_KEY_PHASE_STAGE" + stageId, false)) {
				GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, false);
				Phase.ShowPhase (phaseId);
			}
		} else {
			GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, true);
		}
	}
}
