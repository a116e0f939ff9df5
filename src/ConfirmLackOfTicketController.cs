/*
 * Tells the player they lack tickets, and SetFromInfo stores and logs the request source. No
 * closes the dialog and runs close if one is set. Yes saves popup state and opens the ticket shop,
 * leaving close uncalled.
 */
using UnityEngine;

public class ConfirmLackOfTicketController : MonoBehaviour {

	public DelegateList.OnClose close;
	public string fromInfo;
	
	public void SetFromInfo(string fromInfo) {
		this.fromInfo = fromInfo;
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseFrom("ticket", fromInfo);
	}

	// Closeで呼び出される
	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(close != null) {
			close();
		}
	}
	
	public void PopUpCommonYesOff() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		GameObject obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTicketShop", 1, false, true);
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
