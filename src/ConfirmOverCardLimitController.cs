/*
 * Shows the current card count against the card limit and offers to raise the limit, strengthen,
 * sell or continue. Strengthen and sell save screen and popup state and pass onFinish into the
 * opened screen. Raising the limit passes onFinish to the add-limit dialog, and continue closes
 * this dialog and runs onContinue.
 */
using UnityEngine;

public class ConfirmOverCardLimitController : MonoBehaviour {

	public System.Action onContinue;
	public System.Action onFinish;
	public TextMesh amountText;

	void Start() {
		int limit = UserInfoDao.GetInst().limitCard;
		int amount = CardOnHandDao.GetInst().GetAmount();
		// The count is wrapped in red rich-text markup; e.g. with 105 cards and a limit of 100,
		// 105 appears in red beside Max 100.
		amountText.text = "現在<color=red>" + amount + "</color>体/Max" + limit + "体";
	}

	public void CloseButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	void ButtonAddLimit() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAddMaxCard", true).GetComponent<ConfirmAddMaxCardController>().onFinish = onFinish;
	}

	void ButtonStrengthen() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamStrengthen", (screen) => {
			screen.GetComponent<ScreenTeamStrengthenController>().onFinish = onFinish;
		});
	}

	void ButtonCell() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenCardSell", (screen) => {
			screen.GetComponent<ScreenCardSellController>().onFinish = onFinish;
		});
	}

	void ButtonContinue() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onContinue != null) {
			onContinue();
		}
	}
}
