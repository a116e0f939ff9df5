/*
 * Fills a popup with five fixed stage rows and handles a stage pick from them. Start binds each
 * row to a hard-coded stage id, and PartOf registers this popup as the row's owner. SelectStage
 * first checks AP, then the card limit, and TryStage picks the confirm dialog by stage id.
 */
using UnityEngine;

public class PopUpCategoryStageController : MonoBehaviour, IStageSelectable {
	public PartStageRecordController pronuciation;
	public PartStageRecordController center;
	public PartStageRecordController eigoOnly;
	public PartStageRecordController toeicOnly;
	public PartStageRecordController firstStory;

	public void ButtonClose() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
	}

	void Start () {
		// 発音;
		this.pronuciation.ShowStage(StageDao.GetInst().Get(135), true);
		this.pronuciation.PartOf(gameObject);
		// Stage 135 gets this fixed title in place of the title ShowStage set.
		this.pronuciation.stageTitleText.GetComponent<TextMesh>().text = "RK ステージ";
		// 日本語からの英単語;
		this.center.ShowStage(StageDao.GetInst().Get(171), true);
		this.center.PartOf(gameObject);
		// 英語のみ;
		this.eigoOnly.ShowStage(StageDao.GetInst().Get(172), true);
		this.eigoOnly.PartOf(gameObject);
		// TOEIC;
		this.toeicOnly.ShowStage(StageDao.GetInst().Get(203), true);
		this.toeicOnly.PartOf(gameObject);
		// 初級ストーリー;
		this.firstStory.ShowStage(StageDao.GetInst().Get(204), true);
		this.firstStory.PartOf(gameObject);
	}

	public void SelectStage(Stage stage) {
		// A lack of AP stops the pick here, and the card-limit check is not reached.
		if(UserInfoDao.GetInst().nowAp < stage.ap){
			// APが足りない場合;
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfAp", true).GetComponent<ConfirmLackOfApController>().targetName = "RKEnglish";
		}
		else{
			if (CardOnHandDao.GetInst().HasMaxCard())
			{
				// At the card limit, the stage is tried only if the player chooses to continue in
				// the confirm.
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmOverCardLimit", true).GetComponent<ConfirmOverCardLimitController>().onContinue = () =>
				{
					this.TryStage(stage);
				};
			}
			else
			{
				this.TryStage(stage);
			}
		}
	}

	/// <summary>
	/// ステージごとの確認ダイアログを表示する
	/// </summary>
	/// <param name="stage">挑戦するステージ</param>
	private void TryStage(Stage stage) {
		// A stage id other than the five listed opens no dialog. Only 204 passes the stage itself,
		// with both values set to 1f.
		if (stage.id == 135) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmEventChallengeRKEnglish", true);
		}
		if (stage.id == 171) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmEventChallengeCenterOnly", true);
		}
		if(stage.id == 172) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmEventChallengeEnglishOnly", true);
		}
		if(stage.id == 203) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmEventChallengeToeicWord", true);
		}
		if(stage.id == 204) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmChallenge", true).GetComponent<ConfirmStageChallengeController>().Show(stage, 1f, 1f);
		}
	}
}
