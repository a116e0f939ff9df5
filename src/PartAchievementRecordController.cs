/*
 * Controls one row of the achievement list owned by ScreenAchievementController. ShowClear and
 * ShowUnClear pick the claim or detail view and the background colour, and both call Show, which
 * caches the row and its AchievementType and fills the title, reward and progress text.
 * ButtonDetail and ButtonGet use that cached data, so they work only after one of the Show calls.
 * ButtonGet claims the reward through AchievementUtil.GetReward and asks the owner to redraw that
 * kind's list.
 */
using UnityEngine;

public class PartAchievementRecordController : IxdaLixPartableBehaviour<ScreenAchievementController> {
	public GameObject detailView;
	public GameObject getView;

	public TextMesh titleText;
	public TextMesh rewardText;
	public TextMesh stateText;
	AchievementList achievementList;
	private AchievementType achievementType;

	public SpriteRenderer backGround;

	public void ShowClear(AchievementList achievementList) {
		detailView.SetActive(false);
		getView.SetActive(true);
		Show(achievementList);
		backGround.color = new Color(255f / 255f, 207f / 255f, 255f / 255f, 1f);
	}

	void Show(AchievementList achievementList) {
		this.achievementList = achievementList;
		achievementType = AchievementUtil.GetType(achievementList.typeId);

		if (achievementType.id == 26) {
			// Type 26 formats its title with stageId instead of amount, the same way ButtonDetail
			// does.
			titleText.text = string.Format(achievementType.title, achievementList.stageId);
		} else { 
			titleText.text = string.Format(achievementType.title, achievementList.amount);
		}
		

		if (achievementList.id == 1013) {
			titleText.text = "京都最終+安倍晴明で協力クリア！";
		}


		// Card rewards and unlisted types leave rewardText as it was.
		switch((EnumPresentType)achievementList.presentType) {
		case EnumPresentType.Chocolate :
			rewardText.text = "【報酬】チョコ" + achievementList.presentAmount + "こ";
			break;
		case EnumPresentType.Cookie :
			rewardText.text = "【報酬】クッキー" + achievementList.presentAmount + "こ";
			break;
		case EnumPresentType.Gold :
			rewardText.text = "【報酬】お金" + achievementList.presentAmount + "G";
			break;
		case EnumPresentType.Card :
			break;
		case EnumPresentType.LotteryTicket:
			rewardText.text = "【報酬】福引券" + achievementList.presentAmount + "枚";
			break;
		}

		switch(achievementType.id) {
		//全制覇用の処理
		case 26 :
			stateText.text = "達成度：" + 0 + "%";
			break;


		case 23 : //覚単
			int nowCorrectCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Word, 0, 0, EnumMark.All);
			// Progress is an integer percent, and amount must be non-zero. Example: 37 correct
			// with amount 50 gives 3700 / 50 = 74%, and counts above amount show more than 100%.
			stateText.text = "達成度：" + (nowCorrectCount * 100) / achievementList.amount + "%";
			break;
		case 24 : //熟語
			int nowGrammerCorrectCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Grammer, 0, 0, EnumMark.All);
			stateText.text = "達成度：" + (nowGrammerCorrectCount * 100) / achievementList.amount + "%";
			break;
		case 25 : //長文
			int nowCenterCorrectCount = QuestionStateDao.GetInst().GetCorrectCount(EnumCategory.Center, 0, 0, EnumMark.All);
			stateText.text = "達成度：" + (nowCenterCorrectCount * 100) / achievementList.amount + "%";
			break;
		default :
			stateText.text = "達成度：" + (AchievementUtil.GetNowCount(achievementList) * 100) / achievementList.amount + "%";
			break;
		}
	}

	public void ShowUnClear(AchievementList achievementList) {
		detailView.SetActive(true);
		getView.SetActive(false);
		Show(achievementList);
		backGround.color = Color.white;
	}

	public void ButtonDetail() {
		ConfirmAchievementDetailController confirmController = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAchievementDetail", true).GetComponent<ConfirmAchievementDetailController>();

		//全制覇したときの処理
		if (achievementType.id == 26) {
			confirmController.SetTitle(string.Format(achievementType.title, achievementList.stageId));
			// For type 26, amount is read as a province id, and the province's name fills the
			// note.
			confirmController.SetNote(string.Format(achievementType.detail, ProvinceDao.GetInst().Get((EnumProvince)achievementList.amount).nameJp));
		} else {
			confirmController.SetTitle(string.Format(achievementType.title, achievementList.amount));
			confirmController.SetNote(string.Format(achievementType.detail, achievementList.amount));
		}
		confirmController.SetOpenButton(achievementType.placeId);
	}

	public void ButtonGet() {
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxGetReward");
		AchievementUtil.GetReward(achievementList);
		// The owner reloads the list for this kind after GetReward has changed the row's state.
		owner.UpdateView(achievementList.kindId);
	}
}
