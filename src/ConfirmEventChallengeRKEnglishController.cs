/*
 * Confirmation dialog for the RK event challenge. Start shows the AP cost of stage 135 and logs a
 * purchase view for the rk_pronunciation item. MoreStudyBack saves confirm and popup state, opens
 * the pronunciation detail popup, and pops both states back when that popup's onClose fires.
 */
using UnityEngine;

public class ConfirmEventChallengeRKEnglishController : MonoBehaviour, IClosable {
	public TextMesh apText;
	int needAp = 0;

	public void Close(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Pop();
	}

	void Start () {
		UpdateView();
		AnalyticsFacade.Instance.PurchaseView("rk_pronunciation", "ConfirmEventChallengeRKEnglish");
	}

	public void UpdateView(){
		needAp = StageDao.GetInst().Get(135).ap;
		apText.text = needAp + "";
	}

	public void ButtonYes(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		PopUpManager.Instance.Clear();
		ChallengeUtil.GoEvent(EnumEvent.RK, needAp);
	}

	public void ButtonNo(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
	}

	public void MoreStudyBack(){
		ConfirmManager.Instance.Save();
		PopUpManager.Instance.Save();
		PopUpCategoryDetailPronunciationController controller = PopUpManager.Instance.ShowPopUp("PopUpCategoryDetailPronunciation").GetComponent<PopUpCategoryDetailPronunciationController>();
		controller.onClose = delegate() {
			PopUpManager.Instance.Pop();
			ConfirmManager.Instance.Pop();
		};
		// This name becomes the popup's fromInfo, which its purchase button hands to
		// PurchaseManager.
		controller.SetFromInfo("ConfirmEventChallengeRKEnglish");
	}
	}
