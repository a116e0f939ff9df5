/*
 * Shows this object only once the stage behind phaseId is clear, with the same pending-flag rule
 * as the province check. The flag key is "PRE_KEY_PHASE_STAGE" plus the stage id, and the monthly
 * and weekly variants share it, so whichever Start runs first after the clear consumes it.
 */
using UnityEngine;

public class HideByStage : MonoBehaviour {
    public GameObject newLabel;
    public int phaseId;

    void Start()
    {
        Phase phase = Phase.Get(phaseId);
        if (phase == null)
        {
            // An unknown phaseId leaves the object and its label in their scene state.
            return;
        }
        int stageId = phase.stageId;
        if (StageStateDao.GetInst().IsClear(stageId))
        {
            if (GameFlagDao.GetInst().GetFlag("PRE_KEY_PHASE_STAGE" + stageId, false))
            {
                GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, false);
                // newLabel is optional here; both branches skip it when it is unassigned.
                if (newLabel != null)
                {
                    newLabel.SetActive(true);
                }
                Phase.ShowPhase(phaseId);
            }
            else
            {
                if (newLabel != null)
                {
                    newLabel.SetActive(false);
                }
            }
            gameObject.SetActive(true);
        }
        else
        {
            GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, true);
            gameObject.SetActive(false);
        }
    }
}
