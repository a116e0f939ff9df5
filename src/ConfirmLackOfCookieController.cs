/*
 * Notice of too few cookies; OK closes it and then runs close when one is set.
 */
using UnityEngine;

public class ConfirmLackOfCookieController : MonoBehaviour {
	public DelegateList.OnClose close;

	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(close != null) {
			close();
		}
	}
}
