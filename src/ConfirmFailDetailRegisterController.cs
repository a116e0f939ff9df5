/*
 * No dismisses the dialog, then runs onFinish if set; yes hands onFinish to
 * FriendUtil.LoginWithError without dismissing here.
 */
using UnityEngine;

public class ConfirmFailDetailRegisterController : MonoBehaviour {
    public System.Action onFinish;

	public void PopUpCommonNoOff()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		if (onFinish != null)
			onFinish ();
    }

	public void PopUpCommonYesOff()
	{
		FriendUtil.LoginWithError (onFinish);
    }
}
