/*
 * Row type for a phase in the static database, plus the popup that announces it. ShowPhase opens
 * the related achievement and starts a coroutine on PopUpManager. The coroutine waits until the
 * loading effect ends, queues a confirm dialog with the phase's title and note, then shows the
 * queue. Pressing yes moves on to the next queued popup.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Phase
{

    [EasySQLiteManager.PrimaryKey]
    public int id { get; set; }

    public string title { get; set; }

    public string note { get; set; }

    public int stageId { get; set; }

    public static Phase Get(int phaseId)
    {
        List<Phase> ps = StorageManagerFacade.Instance.QueryStaticDB<Phase>("Select * from Phase Where id = " + phaseId);
        // An unknown id logs a message and returns null.
        if (ps.Count == 0)
        {
            Debug.Log("phaseId is not registerd" + phaseId);
            return null;
        }
        return ps[0];
    }

    public static void ShowPhase(int phaseId)
    {
        // A phaseId of 0 means there is no phase to show, so nothing happens.
        if (phaseId != 0)
        {
            AchievementUtil.OpenClosedPhaseAchievement();
            PopUpManager.Instance.StartCoroutine(ShowPhaseCoroutine(phaseId));
        }
    }

    //ウェイトをかけて、演出中などでポップアップしないように考慮
    public static IEnumerator ShowPhaseCoroutine(int phaseId)
    {

        // The coroutine polls once per frame until the loading effect is hidden, so the popup does
        // not appear during it.
        while (EffectManager.Instance.isShownLoading())
        {
            yield return null;
        }

        Phase phase = Phase.Get(phaseId);
        PopUpManager.Instance.PutQueuedPopUp(() =>
        {

            // 「ばんけいこくが開放された」のポップアップ
            GameObject confirm = ConfirmManager.Instance.ShowConfirmPhase("ConfirmPhase", true);
            var confirmCommon = confirm.GetComponent<ConfirmCommon>();

            confirmCommon.SetTitle(phase.title);
            confirmCommon.SetNote(phase.note);
            confirmCommon.onYes =  () => 
            {
                // Pressing yes shows the next queued popup, so popups queued at the same time
                // appear one after another.
                PopUpManager.Instance.ShowQueuedPopUp();
            };

        });		

        // ポップアップ表示
        PopUpManager.Instance.ShowQueuedPopUp();
    }

}
