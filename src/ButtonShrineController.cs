/*
 * Shows a shrine button only once a given stage is cleared and the shrine has not been prayed at.
 * On click it opens the shrine popup at that shrine's page. When the popup closes, the close
 * handler settles the confirm dialog on top and refreshes a team popup's card count, and shrine 4
 * also reinitialises the deck edit screen.
 */
using UnityEngine;

public class ButtonShrineController : MonoBehaviour
{
    /// <summary>
    /// Source label passed both to purchase analytics and to the popup.
    /// </summary>
    public string fromStr;

    public int shrineId;

    /// <summary>
    /// Hidden until the stage of Phase.Get(5) is cleared; after that, visible only while this
    /// shrine is not yet prayed at.
    /// </summary>
    private void OnBecameVisible()
    {
        if (StageStateDao.GetInst().IsClear(Phase.Get(5).stageId))
        {
            if (ShrineLogic.IsPrayed(this.shrineId))
            {
                base.gameObject.SetActive(false);
            }
            else
            {
                base.gameObject.SetActive(true);
            }
        }
        else
        {
            base.gameObject.SetActive(false);
        }
    }

    /// <summary>
    /// Runs the visibility rule once on load so the button starts in the matching state.
    /// </summary>
    private void Awake()
    {
        this.OnBecameVisible();
    }

    private void OnClick()
    {
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseFrom("Shrine", this.fromStr);

        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();

        PopUpShrineController popUpShrineController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>();
        popUpShrineController.SetFromStr(this.fromStr);
        // Five shrines per page with integer division: ids 1 to 5 give page 1, and id 6 gives page
        // 2.
        popUpShrineController.SetPage((this.shrineId - 1) / 5 + 1);
        popUpShrineController.onClose = delegate
        {
            // The team popup refresh below runs only when a confirm dialog was open.
            if (SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm.Count != 0)
            {
                ConfirmCommon component = SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm[0].GetComponent<ConfirmCommon>();
                if (component != null && component.onYes != null)
                {
                    component.onYes();
                }
                else
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm[0]);
                }

                if (SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp.Count != 0)
                {
                    PopUpTeamController teamController = SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp[0].GetComponent<PopUpTeamController>();
                    if (teamController != null)
                    {
                        teamController.UpdateCardAmount();
                    }
                }
            }

            if (this.shrineId == 4)
            {
                // Needs a ScreenDeckEdit clone in the scene; without one, Find returns null and
                // the call throws.
                ScreenDeckEditController component2 = GameObject.Find("ScreenDeckEdit(Clone)").GetComponent<ScreenDeckEditController>();
                component2.Init();
            }
        };
    }
}
