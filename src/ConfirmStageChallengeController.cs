/*
 * Confirmation before entering a stage. Show stores the stage and hp and strength multipliers,
 * draws the stage record with colliders off and resets the limit to zero, so SetCostLimit must
 * come after Show. Yes checks the deck cost against a positive limit and then starts the stage
 * through ChallengeUtil.
 */
using UnityEngine;

public class ConfirmStageChallengeController : MonoBehaviour, IClosable {
	//delegates
	private Stage stage;
	private FriendDetailModel helper;
	public TextMesh deckCostText;
	private int limit = 0;
	private float hpTimes = 1;
	private float strTimes = 1;

	public void Close() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}

	public void SetCostLimit(int limit) {
		this.limit = limit;
		this.deckCostText.text = limit.ToString ();
		deckCostText.gameObject.SetActive (true);
	}

	public void Show (Stage stage, float hpTimes = 1, float strTimes = 1)
	{
		this.hpTimes = hpTimes;
		this.strTimes = strTimes;
		this.stage = stage;
		limit = 0;
		var partStageRecord = transform.FindChild ("PartStageRecord").gameObject.GetPartCompornent<PartStageRecordController>();
		partStageRecord.ShowStage (stage, true);
		partStageRecord.gameObject.SetAllChildColiderEnable (false);

		if (deckCostText != null) {
			deckCostText.gameObject.SetActive (false);
		}
	}

    public void PopUpCommonYesOff() {
		if (limit > 0) {
			// The selected deck index comes from a preference, defaulting to 0. With limit 40, a
			// deck cost of 45 opens the over-limit notice while 40 passes, since only a cost above
			// the limit is refused.
			int pos = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID", 0);
			int cost = DeckInfoArrayDao.GetInst().GetCost(pos);
			if (limit < cost) {
				// This popup is not dismissed here; the notice's yes handler calls Pop to return
				// to it.
				SingletonMonoBehaviour<ConfirmManager>.Instance.Save();

				var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon").GetComponent<ConfirmCommon>();
				confirm.SetTitle("上限コストを超えています。");
				confirm.SetNote("上限コスト以下のデッキを編成して挑戦してね。");
				confirm.onYes = () => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
				};
				return;
			}
		}

		// Province 10 goes to GoReviewStage and every other province to GoNomalStage, both with
		// the stored multipliers.
		if (stage.province == 10) {
			ChallengeUtil.GoReviewStage (this.stage, this.hpTimes, this.strTimes);
		} else {
			ChallengeUtil.GoNomalStage (this.stage, this.hpTimes, this.strTimes);
		}
    }

    public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
    }

	public void ReviewButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreenWithLoading ("ScreenStudyReview");
	}
}
