/*
 * Shows this object once the stage behind phaseId is clear, and uses the shared pending stage flag
 * to call Phase.ShowPhase once, as the plain stage check does. Unlike that check, newLabel does
 * not follow the flag. It is shown while this month's stage from stageArray is still uncleared,
 * and hidden once that stage is clear.
 */
using UnityEngine;

public class HideByStageMonthly : MonoBehaviour {
    public GameObject newLabel;
    public int phaseId;
    /// <summary>
    /// Twelve stage ids indexed by month minus one; the first entry belongs to month 1.
    /// </summary>
    private int[] stageArray = {
        150, //1月
        57,
        63,
        82,
        88,
        94,
        100,
        106,
        112,
        128,
        134,
        148
    };

    void Start()
    {
        Phase phase = Phase.Get(phaseId);
        if (phase == null)
        {
            return;
        }
        int stageId = phase.stageId;
        if (StageStateDao.GetInst().IsClear(stageId))
        {
            if (GameFlagDao.GetInst().GetFlag("PRE_KEY_PHASE_STAGE" + stageId, false))
            {
                GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, false);
                Phase.ShowPhase(phaseId);
            }
            gameObject.SetActive(true);
            // The month is taken nine hours ahead of UTC, giving 1 to 12, and minus one it indexes
            // stageArray, so a March time gives index 2 and stage 63.
            int monthIndex = System.DateTime.UtcNow.AddHours(9).Month - 1;
            int monthStageId = stageArray[monthIndex];
            if (StageStateDao.GetInst().IsClear(monthStageId))
            {
                newLabel.SetActive(false);
            }
            else
            {
                newLabel.SetActive(true);
            }
        }
        else
        {
            GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, true);
            gameObject.SetActive(false);
        }
    }
}
