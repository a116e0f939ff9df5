/*
 * Popup that shows the player's card count against the card limit and, on yes, spends one
 * chocolate to raise the limit by three. When chocolate is short it swaps itself for the
 * lack-of-chocolate popup and returns without calling onFinish.
 */
using UnityEngine;
using System;

public class ConfirmAddMaxCardController : MonoBehaviour {

	//delegates
	public Action onFinish;

	public TextMesh amountText;

	void Start () {
		int limit = UserInfoDao.GetInst ().limitCard;
		int amount = CardOnHandDao.GetInst ().GetAmount ();
		// Only a count strictly above the limit is wrapped in red rich-text color tags; a count
		// equal to the limit uses plain text.
		if (amount > limit) {
			amountText.text = "現在<color=red>" + amount + "</color>体/Max" + limit + "体";
		} else {
			amountText.text = "現在" + amount + "体/Max" + limit + "体";
		}
	}

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onFinish != null) {
			onFinish();
		}
	}

    public void PopUpCommonYesOff() {
		if (!UserInfoDao.GetInst ().HasEnoughChocolate (1)) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);

			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate").GetComponent<ConfirmLackOfChocolateController>().SetFromInfo ("AddMaxCard");

			return;
		}

		UserInfoDao.GetInst ().AddLimitCard (3);

		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);

		if(onFinish != null) {
			onFinish();
		}

		UserInfoDao.GetInst ().ConsumeChocolate (1, "LimitCard");
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("ConfirmAddMaxCard", UserInfoDao.GetInst ().limitCard.ToString(), -1);

    }
}
