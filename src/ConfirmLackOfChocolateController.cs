/*
 * Tells the player they lack chocolate, and SetFromInfo records and logs where the request came
 * from. No closes the dialog and runs close. Yes saves popup state, opens the shop and passes
 * close on as the shop's onClose, so the caller's continuation runs when the shop closes.
 */
using UnityEngine;

public class ConfirmLackOfChocolateController : MonoBehaviour {

	public DelegateList.OnClose close;
	public string fromInfo;
	
	public void SetFromInfo(string fromInfo) {
		this.fromInfo = fromInfo;
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseFrom("chocolate", fromInfo);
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
		GameObject obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShop", 1, false, true);
		obj.GetComponent<PopUpShopController>().onClose = close;
		obj.GetComponent<PopUpShopController>().SetFromInfo(fromInfo);
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

}
