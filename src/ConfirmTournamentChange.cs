/*
 * Yes/No confirm dialog that dismisses itself through ConfirmManager and then, if callBack is set,
 * reports true for Yes and false for No.
 */
using System;
using UnityEngine;

public class ConfirmTournamentChange : MonoBehaviour
{
    public Action<bool> callBack;

    public void ButtonNo()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
        if (this.callBack != null)
        {
            this.callBack(false);
        }
    }

    public void ButtonYes()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
        if (this.callBack != null)
        {
            this.callBack(true);
        }
    }
}
