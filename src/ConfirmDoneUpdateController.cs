/*
 * Each time this dialog starts, it inserts a present with amount 5, type 1 and level 0 into the
 * present table. ButtonOk dismisses the dialog through ConfirmManager, and ButtonCardShop
 * dismisses it through PopUpManager.
 */
using UnityEngine;

public class ConfirmDoneUpdateController : MonoBehaviour {

	// Use this for initialization
	void Start () {
		Present present = new Present();
		present.presentAmount = 5;
		present.presentType = 1;
		present.reason = "詫びチョコ";
		present.lv = 0;
		PresentDao.GetInst().Insert(present);
	}
	
	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
	
	public void ButtonCardShop() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
	}

}
