/*
 * OK dismisses the dialog through ConfirmManager, while the apply and invite buttons open the
 * friend apply or invite screen without dismissing it.
 */
using UnityEngine;

public class ConfirmHelpCheerGetController : MonoBehaviour {

    public void ButtonOk()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
    }
    
    public void ApplyButton()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendApply" ,null, false);
    }
    public void InviteButton()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendInvite" ,null, false);
    }
}
