/*
 * Shows newLabel if any listed stage is open, uncleared and has no PRE_KEY_STAGENEWFLAG set. It
 * checks the stages in order and stops at the first match. An empty array hides the label.
 */
using UnityEngine;

public class ShowNewLabelByStageFlag : MonoBehaviour {
    public GameObject newLabel;
    public int[] stageIdArray;

	// Use this for initialization
	void Start () {
        for(int i = 0; i < stageIdArray.Length; i++) {
            int stageId = stageIdArray[i];
            if (!GameFlagDao.GetInst().GetFlag("PRE_KEY_STAGENEWFLAG" + stageId, false)  && !StageStateDao.GetInst().IsClear(stageId) && StageStateDao.GetInst().IsOpen(StageDao.GetInst().Get(stageId))) {
                newLabel.SetActive(true);
                return;
            }
        }
        newLabel.SetActive(false);
	}
}
