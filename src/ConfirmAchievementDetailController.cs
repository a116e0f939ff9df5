/*
 * Drives the achievement detail dialog: the caller fills title and note, then SetOpenButton either
 * hides the jump button or labels it and stores in onYes a jump to the screen or popup for
 * placeId. The button handlers dismiss the dialog through ConfirmManager and run onYes or onNo.
 * PopUpCommonYesOff runs onYes first and skips dismissal after DontDismiss, while the three OK
 * variants dismiss first and ignore needDismiss.
 */
using UnityEngine;

public class ConfirmAchievementDetailController : MonoBehaviour {
	/// <summary>
	/// Only PopUpCommonYesOff reads this flag.
	/// </summary>
	bool needDismiss = true;
	public DelegateList.OnYes onYes;
	public DelegateList.OnNo onNo;

	public TextMesh titleText;
	public TextMesh noteText;
	public TextMesh openButtonText;

	public void DontDismiss() {
		needDismiss = false;
	}

	public void SetTitle(string title) {
		titleText.text = title;
	}

	public void SetNote(string note) {
		noteText.text = note;
		// あまりに長い文はエラーが出るので回避
		EasyTextMeshAutoBreaker textMeshAutoBreaker = noteText.GetComponent<EasyTextMeshAutoBreaker>();
		if (textMeshAutoBreaker != null) {
			textMeshAutoBreaker.AutoBreak(null);
		}
	}

	/// <summary>
	/// placeId 0 hides the button's parent object and returns without touching onYes, so any
	/// earlier callback stays. For 1 to 13 the label is set and onYes captures placeId. Other
	/// values leave the button shown with its previous label and an onYes whose switch matches no
	/// case.
	/// </summary>
	public void SetOpenButton(int placeId) {

		if (placeId == 0) {
			openButtonText.transform.parent.gameObject.SetActive(false);
			return;
		}
		openButtonText.transform.parent.gameObject.SetActive(true);

		switch (placeId) {
		case 1 : // お菓子工場
			openButtonText.text = "お菓子工場を開く";
			break;
		case 2 : // クエスト
			openButtonText.text = "MAPを開く";
			break;
		case 3 : // 勉強
			openButtonText.text = "復習を開く";
			break;
		case 4 : // カード売却
			openButtonText.text = "売るを開く";
			break;
		case 5 : // カード強化
			openButtonText.text = "鍛えるを開く";
			break;
		case 6 : // カード進化
			openButtonText.text = "進化させるを開く";
			break;
		case 7 : // カード限界突破
			openButtonText.text = "限界突破を開く";
			break;
		case 8 : // ガチャ
			openButtonText.text = "ガチャを開く";
			break;
		case 9 : // 友達ひろば
			openButtonText.text = "友達ひろばを開く";
			break;
		case 10 : // デュエル
			openButtonText.text = "ゆる山を開く";
			break;
		case 11 : // 協力プレイ
			openButtonText.text = "協力プレイを開く";
			break;
		case 12 : // 曜日別
			openButtonText.text = "曜日別を開く";
			break;
		case 13 : // 月別
			openButtonText.text = "月別を開く";
			break;
		}
			
		// Nothing navigates until a button handler runs onYes.
		onYes = () => {
			switch(placeId) {
			case 1 : // お菓子工場
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenFactory", null, false);
				break;
			case 2 : // クエスト
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
				break;
			case 3 : // 勉強
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenStudyReview", null);
				break;
			case 4 : // カード売却
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				// Cases 4 to 7 give the opened screen an onFinish that refreshes the achievement
				// list through nowShownScreen[0]. That screen must carry a
				// ScreenAchievementController when the opened screen finishes.
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenCardSell", (screen) => {
					screen.GetComponent<ScreenCardSellController>().onFinish = () => {
						SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenAchievementController>().UpdateDefView();
					};
				}, false);
				break;
			case 5 : // カード強化
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamStrengthen", (screen) => {
					screen.GetComponent<ScreenTeamStrengthenController>().onFinish = () => {
						SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenAchievementController>().UpdateDefView();
					};
				}, false);
				break;
			case 6 : // カード進化
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamProgress", (screen) => {
					screen.GetComponent<ScreenTeamProgressController>().onFinish = () => {
						SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenAchievementController>().UpdateDefView();
					};
				}, false);
				break;
			case 7 : // カード限界突破
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamExceedLimit", (screen) => {
					screen.GetComponent<ScreenTeamExceedLimitController>().onFinish = () => {
						SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenAchievementController>().UpdateDefView();
					};
				}, false);
				break;
			case 8 : // ガチャ
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenGacha", null, false);
				break;
			case 9 : // 友達ひろば
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenFriend", null);
				break;
			case 10 : // デュエル
				SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true; // ローディングでもタグ絵がすぐ出てしまうのでロック
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading("ScreenTournament", null);
				break;
			case 11 : // タグプレイ
				SingletonMonoBehaviour<ScreenManager>.Instance.Save();
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpTagStage", 1, false, true);
				break;
			case 12 : // 曜日別
				// Cases 12 and 13 open the quest screen first and then show the stage popup over
				// it.
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpStageWeekly", 1, false, true);
				break;
			case 13 : // 月別
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithLoading("PopUpStageMonthly", 1, false, true);
				break;
			}
		};
	}

	/// <summary>
	/// onYes runs before dismissal here, and after DontDismiss the dialog stays open.
	/// </summary>
	public void PopUpCommonYesOff() {
		if (onYes != null) {
			onYes();
		}
		if (this.needDismiss) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
		}
	}

	/// <summary>
	/// OkButton, ButtonOk and ButtonOK behave the same: they dismiss first, then run onYes.
	/// </summary>
	public void OkButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
		if (onYes != null) {
			onYes();
		}
	}

	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
		if (onYes != null) {
			onYes();
		}
	}

	public void ButtonOK() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
		if (onYes != null) {
			onYes();
		}
	}

	/// <summary>
	/// The No path dismisses and then runs onNo if it is set.
	/// </summary>
	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
		if (onNo != null) {
			onNo();
		}
	}
}
