/*
 * Confirmation dialog for the EnglishOnly event challenge, showing the AP cost read from stage 172
 * and starting the event with that cost on Yes. The word-detail button saves confirm and popup
 * state, then pops both back when the word category detail popup closes.
 */
using UnityEngine;

public class ConfirmEventChallengeEnglishOnlyController : MonoBehaviour, IClosable {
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
		needAp = StageDao.GetInst().Get(172).ap;
		apText.text = needAp + "";
	}

	public void ButtonYes(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
		// Clears all popups, not only the top one, before the event starts.
		PopUpManager.Instance.Clear();
		ChallengeUtil.GoEvent(EnumEvent.EnglishOnly, needAp);
	}

	public void ButtonNo(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
	}

	public void WordDetailBack(){
		ConfirmManager.Instance.Save();
		PopUpManager.Instance.Save();
		GameObject go = StudyFactory.CreateFactory(EnumCategory.Word).ShowCategoryDetail();
		go.GetComponent<PopUpCategoryDetailWordController>().onClose = delegate(){
			PopUpManager.Instance.Pop();
			ConfirmManager.Instance.Pop();
		};
	}
}
