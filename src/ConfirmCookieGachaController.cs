/*
 * Confirms a cookie gacha: No closes the dialog, and Yes passes the close callback to
 * GachaProsess.CookieGacha.
 */
using UnityEngine;

public class ConfirmCookieGachaController : MonoBehaviour {
	public DelegateList.OnClose close;

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
	
	public void PopUpCommonYesOff() {
		GachaProsess.CookieGacha(close);
	}
}
