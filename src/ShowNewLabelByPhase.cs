/*
 * Shows the phase's new label once, after its stage is cleared. The flag PRE_KEY_PHASE_STAGE plus
 * the stage id is set while the stage is uncleared, which ShowPhaseByStage also does with the same
 * key.
 */
using UnityEngine;

public class ShowNewLabelByPhase : MonoBehaviour {
	public GameObject newLabel;
	public int phaseId;
	public bool needToShow;
	// Use this for initialization
	private void Start () {
		Phase phase = Phase.Get (phaseId);
		if (phase == null) {
			return;
		}
		int stageId = phase.stageId;
		if (StageStateDao.GetInst().IsClear (stageId)) {
			// The flag is cleared only when newLabel exists, so the label and ShowPhase appear
			// just on the first Start after the clear.
			if (GameFlagDao.GetInst().GetFlag ("PRE_KEY_PHASE_STAGE" + stageId, false)) {
				if (newLabel != null) {
					newLabel.SetActive (true);
					Phase.ShowPhase (phaseId);
					GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, false);
				}
			} else {
				if (newLabel != null) {
					newLabel.SetActive (false);
				}
			}
			gameObject.SetActive (true);
		} else {
			GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, true);
			if (newLabel != null) {
				newLabel.SetActive (false);
			}
			// If the stage is not cleared and needToShow is false, the object is hidden.
			if (!needToShow) {
				// フェーズチェックに使用される状態。
				// 赤丸非表示状態、非クリア
				gameObject.SetActive (false);
			}
		}
	}
}
