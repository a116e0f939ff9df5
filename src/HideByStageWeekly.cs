/*
 * Shows this object once the stage behind phaseId is clear, and uses the shared pending stage flag
 * to call Phase.ShowPhase once. newLabel instead reports today's entry in weeklyStageArray. It is
 * visible until that day's stage is cleared, so the label can change from one day to the next
 * without any flag.
 */
using UnityEngine;

public class HideByStageWeekly : MonoBehaviour
{
    public GameObject newLabel;
    public int phaseId;
    /// <summary>
    /// Seven stage ids indexed by DayOfWeek, where Sunday is 0 and Saturday is 6.
    /// </summary>
    private int[] weeklyStageArray = {
        141, //日曜
        142, //月曜
        143, //火曜
        144, //水曜
        145, //木曜
        146, //金曜
        147//土曜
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
            if (GameFlagDao.GetInst().GetFlag("PRE_KEY_PHASE_STAGE" + stageId, false) == true)
            {
                GameFlagDao.GetInst().SetFlag("PRE_KEY_PHASE_STAGE" + stageId, false);
                Phase.ShowPhase(phaseId);
            }
            gameObject.SetActive(true);

            // The day is computed nine hours ahead of UTC, so a Saturday at 20:00 UTC becomes
            // Sunday and picks index 0, stage 141.
            int dayIndex = (int)System.DateTime.UtcNow.AddHours(9).DayOfWeek;
            int weeklyStageId = weeklyStageArray[dayIndex];
            if (StageStateDao.GetInst().IsClear(weeklyStageId) == true)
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
