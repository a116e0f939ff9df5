/*
 * Confirmation dialog for the TOEICWORD event challenge, showing stage 203's AP cost and recording
 * a purchase view for the toiec_word item on Start. Yes clears every popup and starts the event
 * with that cost. MoreStudyBack opens the TOEIC word detail popup and pops the saved confirm and
 * popup state when it closes.
 */
using UnityEngine;

public class ConfirmEventChallengeToeicWordController : MonoBehaviour, IClosable {
	public TextMesh apText;
	int needAp = 0;

	public void Close(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Pop();
	}

	void Start () {
		UpdateView();
		AnalyticsFacade.Instance.PurchaseView("toiec_word", "ConfirmEventChallengeToeicWord");
	}

	public void UpdateView(){
		needAp = StageDao.GetInst().Get(203).ap;
		apText.text = needAp + "";
	}

	public void ButtonYes(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Clear();
		ChallengeUtil.GoEvent(EnumEvent.TOEICWORD, needAp);
	}

	public void ButtonNo(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
	}

	public void MoreStudyBack(){
		ConfirmManager.Instance.Save();
		PopUpManager.Instance.Save();
		PopUpCategoryDetailToeicWordController controller = PopUpManager.Instance.ShowPopUp("PopUpCategoryDetailToeicWord").GetComponent<PopUpCategoryDetailToeicWordController>();
		controller.onClose = delegate() {
			PopUpManager.Instance.Pop();
			ConfirmManager.Instance.Pop();
		};
		// Tags the popup with this dialog's name, used as fromInfo for any purchase started from
		// it.
		controller.SetFromInfo("ConfirmEventChallengeToeicWord");
	}
}
