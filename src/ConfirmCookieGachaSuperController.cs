/*
 * Confirms a super cookie gacha: No closes the dialog, and Yes passes the close callback to
 * GachaProsess.CookieGachaSuper.
 */
using UnityEngine;

public class ConfirmCookieGachaSuperController : MonoBehaviour {
	public DelegateList.OnClose close;

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
	
	public void PopUpCommonYesOff() {
		GachaProsess.CookieGachaSuper(close);
	}
}
