/*
 * Confirm popup for a ten-pull chocolate gacha on the picUp card; yes hands the card to
 * GachaProsess.ChocolateGacha10 without dismissing the popup here.
 */
using UnityEngine;

public class ConfirmChocolate10GachaController : MonoBehaviour {

	//delegates
	public Card picUp;
	public GameObject onceButton;

	void Start() {
		// The once button shows only while the tengachabuy flag is unset, false by default, and a
		// view-item analytics event is sent whenever the popup starts.
		if (!GameFlagDao.GetInst ().GetFlag ("tengachabuy", false)) {
			onceButton.SetActive (true);
		} else {
			onceButton.SetActive (false);
		}
		FirebaseAnalyticsWrapper101.EventViewItem ("tengachabuy", "10Gacha", "10Gacha", "10GachaConfirm", -1d, -1d, -1d);
	}

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void PopUpCommonYesOff() {
		GachaProsess.ChocolateGacha10 (picUp);
    }

	public void Once10Button() {
		PurchaseManager.GetInst(gameObject).OpenPurchasePopUp("tengachabuy", "10Gacha");
	}

	public Card GetPicUpCard() {
		return picUp;
	}
}
