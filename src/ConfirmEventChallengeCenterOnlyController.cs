/*
 * Confirmation dialog for the CenterOnly event challenge. Start reads the AP cost of stage 171
 * into needAp and shows it. Yes and preparation both clear the whole popup stack before handing
 * needAp to ChallengeUtil, while No only dismisses the dialog and Close also pops one popup.
 */
using UnityEngine;

public class ConfirmEventChallengeCenterOnlyController : MonoBehaviour, IClosable {
	public TextMesh apText;
	int needAp = 0;

	public void Close(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Pop();
	}

	void Start () {
		UpdateView();
	}

	public void UpdateView(){
		// needAp is cached here so Yes and preparation pass the same cost that was displayed.
		needAp = StageDao.GetInst().Get(171).ap;
		apText.text = needAp + "";
	}

	public void ButtonYes(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Clear();
		ChallengeUtil.GoEvent(EnumEvent.CenterOnly, needAp);
	}

	public void ButtonNo(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
	}

	public void ButtonPreparation(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Clear();
		ChallengeUtil.PreparationEvent(EnumEvent.CenterOnly, needAp);
	}

	public void SelectCategoryBack(){
		ScreenManager.Instance.Save();
		ConfirmManager.Instance.Save();
		PopUpManager.Instance.Save();
		// The category screen's onClose dismisses every screen and pops the three states saved
		// just above.
		ScreenManager.Instance.ShowScreen("ScreenSelectCategory", delegate(GameObject screen){
			screen.GetComponent<ScreenSelectCategory>().onClose = delegate(){
				ScreenManager.Instance.DismissAllScreen();
				ScreenManager.Instance.Pop();
				PopUpManager.Instance.Pop();
				ConfirmManager.Instance.Pop();
			};
		},false);
	}
}
