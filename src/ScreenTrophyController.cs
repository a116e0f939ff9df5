/*
 * Shows the reward screen for a cleared stage and then leads the player through the follow-up
 * dialogs. Show grants experience, gold, dropped cards and star stamps, queues one-time reward
 * popups and starts DesplayText, which animates the counters, new stamps, an optional level-up
 * dialog and then the card reveal. ButtonOk starts a callback chain (stage reward, province story
 * and reward, area story and reward, special gacha popup), where each step calls the next and the
 * last one reaches ShowTestResult. The stage and stageGold fields set in Show are read by every
 * later step.
 */
using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine.UI;


public class ScreenTrophyController : MonoBehaviour {
	public TextMesh getExText;
	public TextMesh getGoldText;
	public CardGroupController cardGroupController;
	public GameObject header;
	Stage stage;

	public GameObject star1Stamp;
	public GameObject star2Stamp;
	public GameObject star3Stamp;
	public TextMesh star3Text;
	public TextMesh turnText;
	public GameObject expGage;

	public GameObject okButton;
	/// <summary>
	/// Drop list from Show, held by reference; VideoResult appends a bonus card to it, so the
	/// caller's list grows as well.
	/// </summary>
	List<CardOnHand> getCardList = null;
	/// <summary>
	/// Gold after the skill and shrine multipliers, granted once in Show and a second time by a
	/// successful video.
	/// </summary>
	int stageGold;
	public GameObject videoGroup;
	public GameObject additionalLabel;



	// Use this for initialization
	void Start () {
		// Stays hidden until ShowOkButton runs, 0.2 s after Show or after the level-up dialog
		// finishes.
		okButton.SetActive(false);
	}

	public void VideoButton(){
		SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
		GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmVideoReward",true);
		ConfirmVideoRewardController controller = confirm.GetComponent<ConfirmVideoRewardController>();
		// The random-card note is only shown when at least one card dropped, matching VideoResult,
		// which only adds a card in that case.
		if(getCardList.Count > 0){
			controller.SetNote("※ドロップしたキャラの中から\nランダムで１枚プレゼント！");
		}else{
			controller.SetNote(string.Empty);
		}
		controller.SetTitle("動画を最後まで\n見てゴールド２倍に！", "Trophy", ()=>{
			videoGroup.SetActive(false);
			SingletonMonoBehaviour<MyVideoManager>.Instance.PlayVideo(VideoResult);
		});
	}

	void VideoResult(bool result){
		if(result){
			videoGroup.SetActive(false); 
			if(getCardList.Count > 0){
				// Range with int bounds excludes the upper bound, so any dropped card can be
				// picked; a new stored copy of it is appended, e.g. 3 drops become 4 shown cards.
				CardOnHand cardCloneBase = getCardList[UnityEngine.Random.Range(0, getCardList.Count)];
				CardOnHand newCard = new CardOnHand(cardCloneBase.cardId, cardCloneBase.level, cardCloneBase.ex);
				newCard.id = CardOnHandDao.GetInst().GetNewCard(cardCloneBase.cardId, cardCloneBase.level,cardCloneBase.ex);
				getCardList.Add(newCard);

				// With more than six cards the group is shifted to x=12 before being redrawn.
				if(getCardList.Count > 6){
					cardGroupController.transform.SetLocalPositionX(12);
				}
				cardGroupController.ShowGetCard(getCardList);
				StartCoroutine(cardGroupController.ShowStart());
			}

			// Show already granted stageGold, so this second grant doubles it: with stageGold 100
			// another 100 is added and the label counts up to 200.
			UserInfoDao.GetInst().ObtainGold(stageGold);
			getGoldText.text = ""+(stageGold * 2);

			StartCoroutine(ShowGold(stageGold * 2));
		}else{
			// A failed or skipped video shows the offer again so it can be retried.
			videoGroup.SetActive(true);
		}
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendVideoComplete("trophy",result);
	}

	IEnumerator ShowGold(int gold){
		//sound
		if(gold != 0){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
			int increasingGold = 0;
			// Counts up in 15 steps of 0.03 s; gold 100 gives steps of 7, reaching 105 on the last
			// step, which Min clamps to 100.
			int increaseAmount = Mathf.CeilToInt((float)gold/ 15);
			for(int i = 0; i < 15; i++){
				increasingGold += increaseAmount;
				getGoldText.text = "" + Mathf.Min(increasingGold, gold);
				yield return new WaitForSeconds(0.03f);
			}
		}
		getGoldText.text = "" + gold;
	}

	public void Show(Stage stage, List<CardOnHand> getCardList){
		this.getCardList = getCardList;
		this.stage = stage;
		if(stage == null){
			stage = new Stage();
		}

		// Any exception from the achievement count is swallowed so the reward logic below still
		// runs.
		if(stage.id / MyConst.URASTAGE_NO == 1 || stage.id == 149){
			try{	
				AchievementStateDao.GetInst().CountUp(EnumAchievement.Achievement_ch1clear,1);
			}catch (Exception e) {
			}
		}

		//exp
		float exAj = SkillManager.GetExAjust ();

		// Worked example: stage.exp 100, exAj 1.0 and average level 5 give lvAj 1.5 and exp 150,
		// and the shrine flag raises it to 225.
		float lvAj = LevelManager.GetAverageLevel () * 0.1f + 1;

		int exp = (int)(stage.exp * exAj * lvAj);
		if(GameFlagDao.GetInst().boughtShrineMoreEx50){
			exp = (int)(exp*1.5f);
		}

		int maxEx = 0;
		int nowEx = 0;
		try {
			// The old maxEx and nowEx are read before ObtainEx so DesplayText animates the gauge
			// up from the value before this reward.
			maxEx = UserInfoDao.GetInst().maxEx;
			nowEx = UserInfoDao.GetInst().nowEx;
			UserInfoDao.GetInst().ObtainEx(exp);
		} catch (Exception e) {
		}

		try {
			//gold
			float goldAj = SkillManager.GetGoldAjust ();

			// Worked example: stage.gold 200 with goldAj 1.2 gives 240, and the shrine flag raises
			// it to 360; casts truncate.
			stageGold = (int)(stage.gold * goldAj);
			if(GameFlagDao.GetInst().boughtShrineMoreGold50){
				stageGold = (int)(stageGold*1.5f);
			}

			UserInfoDao.GetInst().ObtainGold (stageGold);
			// analytics
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("StageClear",""+stage.id+"_"+stage.nameJp,stageGold);
			//drop
			cardGroupController.ShowGetCard(getCardList);


			// The turn label shows the number of entries in TestStateHolder's question state list.
			turnText.text = ""+TestStateHolder.GetQuestionStateList().Count+"";
		} catch (Exception e) {
		}

		// Each dropped card is stored, and the id returned for it is written back into its list
		// entry.
		foreach(var tmp in getCardList){
			tmp.id = CardOnHandDao.GetInst().GetNewCard(tmp.cardId,tmp.level,tmp.ex);
		}




		try {
			//star gage
			bool newStamp1 = false;
			bool newStamp2 = false;
			bool newStamp3 = false;
			// One-time reward popups are queued here and shown one at a time: each popup's onYes
			// dequeues and opens the next.
			Queue<Action> actionList = new Queue<Action>();

			StageState state = StageStateDao.GetInst ().GetClearState (stage);
			// An earned star shows its stamp at once unless it is newly earned; then the stamp is
			// hidden, saved as cleared and later grown in by DesplayText.
			if (GameResultLogic.CanGetStar1()) {
				star1Stamp.SetActive (true);
				if (!state.stamp1) {
					star1Stamp.SetActive (false);
					newStamp1 = true;
					StageStateDao.GetInst ().ClearStamp1 (stage);
					//chocolate
					if (stage.id / MyConst.URASTAGE_NO == 1) {
						UserInfoDao.GetInst ().ObtainChocolate (1);
						SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("NoContinue", stage.nameJp, 1);
						actionList.Enqueue (()=>{
							GameObject confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.
								ShowConfirm ("ConfirmUraAchieveReward", true);
							ConfirmCommon confirm2Controller = confirm2.GetComponent<ConfirmCommon> ();
							confirm2Controller.SetNote ("初めてのノーコンティニュークリア");
							confirm2Controller.onYes = delegate {
								if(actionList.Count!=0){
									Action action = actionList.Dequeue();
									action.Invoke();
								}
							};

						});
					}
				}
			} else {
				star1Stamp.SetActive (false);
			}


			if (GameResultLogic.CanGetStar2()) {
				star2Stamp.SetActive (true);
				if (!state.stamp2) {
					star2Stamp.SetActive (false);
					newStamp2 = true;
					StageStateDao.GetInst ().ClearStamp2 (stage);
					if (stage.id / MyConst.URASTAGE_NO == 1) {
						UserInfoDao.GetInst ().ObtainChocolate (1);
						SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("NoDie", stage.nameJp, 1);
						actionList.Enqueue (()=>{
							GameObject confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.
								ShowConfirm ("ConfirmUraAchieveReward", true);
							ConfirmCommon confirm2Controller = confirm2.GetComponent<ConfirmCommon> ();
							confirm2Controller.SetNote ("初めての１人も死なずにクリア");
							confirm2Controller.onYes = delegate {

								if(actionList.Count!=0){
									Action action = actionList.Dequeue();
									action.Invoke();
								}
							};
						});
					}
				}
			} else {
				star2Stamp.SetActive (false);
			}
				// The star-three label is set whether or not that star was earned.
				star3Text.text = string.Format("{0}ターン以内にクリア",stage.targetTurn);

				if(GameResultLogic.CanGetStar3(stage)){
				star3Stamp.SetActive (true);
				if (!state.stamp3) {
					star3Stamp.SetActive (false);
					newStamp3 = true;
					StageStateDao.GetInst ().ClearStamp3 (stage);
					if (stage.id / MyConst.URASTAGE_NO == 1) {
						UserInfoDao.GetInst().ObtainChocolate (1);
						SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("SpeedClear", stage.nameJp, 1);
						actionList.Enqueue (()=>{
							GameObject confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.
								ShowConfirm ("ConfirmUraAchieveReward", true);
							ConfirmCommon confirm2Controller = confirm2.GetComponent<ConfirmCommon> ();
							confirm2Controller.SetNote ("初めての"+stage.targetTurn+"ターン以内にクリア");
							confirm2Controller.onYes = delegate {
								if(actionList.Count!=0){
									Action action = actionList.Dequeue();
									action.Invoke();
								}
							};
						});
					}
				}
				}else{
					star3Stamp.SetActive (false);
				}
			// AP is consumed on clear and sent to analytics as a negative amount.
			UserInfoDao.GetInst().ConsumeAp(stage.ap);
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("StageClear",""+stage.id+"_"+stage.nameJp, -stage.ap);
			//level up
			if( UserInfoDao.GetInst().isLevelUp()){
				ShowLevelUp(actionList);
			}else{
				Invoke ("ShowOkButton", 0.2f);
				if(actionList.Count!=0){
					Action action = actionList.Dequeue();
					action.Invoke();
				}
			}

			// ShowLevelUp runs first, so lvUpPrefab is already set when this coroutine checks it
			// after the counters.
			StartCoroutine (DesplayText (stageGold, exp, maxEx, nowEx, newStamp1, newStamp2, newStamp3));




			GameObjectExtention.GetPartCompornent<PartExploreHeaderController> (header).ShowStage (stage);
			GameObjectExtention.GetPartCompornent<PartExploreHeaderController> (header).ShowGage (1);

			// Header colliders are disabled so the header cannot be tapped on this screen.
			header.SetAllChildColiderEnable (false);

			SingletonMonoBehaviour<LoadManager>.Instance.UnLockSpritesByStage (stage);
		} catch (Exception e) {
			// On any exception the OK button is still shown so the player can leave the screen.
			Debug.LogError ("ExplorePoint -2");
			ShowOkButton();
		}

	}

	/// <summary>
	/// Builds the level-up dialog hidden; DesplayText activates it after the counters, and its
	/// onFinish shows OK, opens the next queued popup and clears lvUpPrefab, which ends the
	/// coroutine's wait.
	/// </summary>
	void ShowLevelUp(Queue<Action> actionList){
		DelegateList.OnFinish LvUpOnFinish = delegate() {
			Invoke ("ShowOkButton", 0.2f);
			if(actionList.Count!=0){
				Action action = actionList.Dequeue();
				action.Invoke();
			}
			lvUpPrefab = null;
		};
		lvUpPrefab = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmLevelUp", false);
		ConfirmLevelUpController controller = lvUpPrefab.GetComponent<ConfirmLevelUpController>();
		controller.onFinish = LvUpOnFinish;
		lvUpPrefab.SetActive(false);
	}

	public void ShowOkButton(){
		okButton.SetActive(true);
	}
	GameObject lvUpPrefab;
	IEnumerator DesplayText(int gold, int exp, int maxEx, int nowEx, bool newStamp1, bool newStamp2, bool newStamp3){
		// The gauge is 200 units wide at full: nowEx 50 of maxEx 200 gives a starting scale of 50.
		float gageXScale = Mathf.Min((float)nowEx * 200 / maxEx, 200);
		expGage.transform.SetLocalScaleX(gageXScale);
		//sound
		if(gold != 0){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
			int increasingGold = 0;
			int increaseAmount = Mathf.CeilToInt((float)gold/ 15);
			for(int i = 0; i < 15; i++){
				increasingGold += increaseAmount;
				getGoldText.text = "" + Mathf.Min(increasingGold, gold);
				yield return new WaitForSeconds(0.03f);
			}
		}
		getGoldText.text = "" + gold;
		//sound
		if(exp != 0){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStrShoot");
			int increasingExp = 0;
			int increaseAmount = Mathf.CeilToInt((float)exp / 15);
			for(int i = 0; i < 15; i++){
				increasingExp += increaseAmount;
				getExText.text = "" + Mathf.Min(increasingExp, exp);
				// The gauge grows with the counted exp and is capped at 200, so an exp gain past
				// maxEx fills the bar and stops.
				gageXScale = (nowEx + increasingExp) * 200f / maxEx;
				if(gageXScale > 200){
					gageXScale = 200;
				}
				expGage.transform.SetLocalScaleX(gageXScale);
				yield return new WaitForSeconds(0.03f);
			}
		}
		getExText.text = "" + exp;
		if(newStamp1){
			star1Stamp.SetActive(true);
			// Each new stamp grows from scale 0 to 0.3 over 11 steps of 0.03 s and then plays the
			// stamp sound.
			for(int i = 0; i < 11; i++){
				star1Stamp.transform.SetLocalScaleX(0.03f * i);
				star1Stamp.transform.SetLocalScaleY(0.03f * i);
				yield return new WaitForSeconds(0.03f);
			}
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		}
		if(newStamp2){
			star2Stamp.SetActive(true);
			for(int i = 0; i < 11; i++){
				star2Stamp.transform.SetLocalScaleX(0.03f * i);
				star2Stamp.transform.SetLocalScaleY(0.03f * i);
				yield return new WaitForSeconds(0.03f);
			}
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		}
		if(newStamp3){
			star3Stamp.SetActive(true);
			for(int i = 0; i < 11; i++){
				star3Stamp.transform.SetLocalScaleX(0.03f * i);
				star3Stamp.transform.SetLocalScaleY(0.03f * i);
				yield return new WaitForSeconds(0.03f);
			}
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxStamp");
		}
		//lv up
		if(lvUpPrefab != null){
			lvUpPrefab.SetActive(true);
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowBlackOutHalfPublic();
			while(lvUpPrefab != null){
				yield return null;
			}
			yield return new WaitForSeconds(0.1f);
		}
		//card
		StartCoroutine(cardGroupController.ShowStart ());
	}
	public void ButtonOk(){
		if (stage == null) {
			Debug.LogError("stage is null");
			return;
		}

		// A stage that is already cleared skips the stage reward dialog and goes straight to the
		// next step of the chain.
		if(StageStateDao.GetInst().IsClear(stage.id)){
			OnFinishClearStageReward();
		}else{
			// For provinces 48, 49, 51, 52 and 55 the current tick count is stored under
			// PHONETICSTAMP before the reward dialog.
			if(stage.province == 48 || stage.province == 49 || stage.province ==51 || stage.province == 52 || stage.province == 55){
				IxdaLixPlayerPrefs.SetString("PHONETICSTAMP",System.DateTime.Now.Ticks.ToString());
			}
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("1_Stage_" + stage.id + "_" + stage.name);
			GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmClearReward", true);
			ConfirmClearReward confirmClearReward = confirm.GetComponent<ConfirmClearReward>();
			confirmClearReward.SetStage(stage, OnFinishClearStageReward);
		}
		FirebaseAnalyticsWrapper101.EventCustomSet("EventBattleNormal", "stage", stage.id);
	}
	public void OnFinishClearStageReward(){
		// stage.turn equal to the province's stage count marks the last stage, which plays the
		// province finish story before continuing.
		if(stage.turn == StageDao.GetInst().GetStageAmount (stage.province)){
			StoryProsess.FinishProvince(stage, OnFinishClearProvinceStory);
		}else{
			OnFinishTrophy();
		}
	}

	public void OnFinishClearProvinceStory(){
		Province province = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
		if(ProvinceStateDao.GetInst().isClear(province.id)){
			OnFinishClearProvinceReward();
		}else{
			DelegateList.OnFinish onFin = delegate() {
				// The previous campaign start time is read before being overwritten: Tokyo,
				// Saitama and Tochigi start a new window now, and any other province clears it.
				string nowStartTime = IxdaLixPlayerPrefs.GetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
				switch ((EnumProvince)province.id){
				case EnumProvince.Tokyo:
				case EnumProvince.Saitama:
				case EnumProvince.Tochigi:
					IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", System.DateTime.Now.ToString());
					break;
				default:
					IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
					break;
				}
				if(nowStartTime == string.Empty){
					OnFinishClearProvinceReward();
				}else{
					// The bonus applies only within a day of the stored start: a start at 10:00
					// gives a limit of 10:00 the next day, and clearing before then grants 5
					// chocolates.
					DateTime nowDate = DateTime.Parse(nowStartTime).AddDays(1);
					if(nowDate.CompareTo(DateTime.Now) < 0){
						OnFinishClearProvinceReward();
					}else{
						UserInfoDao.GetInst().ObtainChocolate(5);
						SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("StartDash", province.nameJp,5);
						GameObject popUp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStartDashCampaign", true);
						ConfirmCommon confirm = popUp.GetComponent<ConfirmCommon>();
						// The note names the first of provinces 2, 3 and 4 that is not yet
						// cleared; when all three are cleared it is left empty.
						if(!ProvinceStateDao.GetInst().isClear(2)){
							confirm.SetNote("次は埼玉を24時間以内にクリアで、チョコ５こ！");
						}else if(!ProvinceStateDao.GetInst().isClear(3)){
							confirm.SetNote("次は栃木を24時間以内にクリアで、チョコ５こ！");
						}else if(!ProvinceStateDao.GetInst().isClear(4)){
							confirm.SetNote("次は神奈川を24時間以内にクリアで、チョコ５こ！");
						}else{
							confirm.SetNote(string.Empty);
						}
						confirm.onYes = OnFinishClearProvinceReward;
					}
				}
			};
			GameObject confirm2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmClearReward", true);
			ConfirmClearReward confirmClearReward = confirm2.GetComponent<ConfirmClearReward>();
			confirmClearReward.SetProvince(province, onFin);
		}
	}

	public void OnFinishClearProvinceReward(){
		Province province = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
		// Finishing the last province of an area plays the area story; otherwise the chain goes
		// straight to OnFinishTrophy.
		if(province.turn == ProvinceDao.GetInst ().GetProvinceAmount (province.area)){
			StoryProsess.FinishArea(province, OnFinishClearAreaStory);
		}else{
			OnFinishTrophy();
		}
	}

	public void OnFinishClearAreaStory(){
		Province province = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
		Area area = AreaDao.GetInst().Get((EnumArea)province.area);
		// The area reward dialog appears only the first time the area is cleared.
		if(AreaStateDao.GetInst().isClear(area.id)){
			OnFinishTrophy();
		}else{
			GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmClearReward", true);
			ConfirmClearReward confirmClearReward = confirm.GetComponent<ConfirmClearReward>();
			confirmClearReward.SetArea(area, OnFinishTrophy);
		}
	}

	public void OnFinishTrophy(){
		Province province = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
		// The special gacha popup appears once per province, on its last stage, and is marked
		// shown before ShowTestResult continues from it.
		if(stage.turn == StageDao.GetInst().GetStageAmount(stage.province) 
			&& ! ProvinceStateDao.GetInst().IsShowSpecialGacha(province.id)){
			PopUpClearSpecialGachaController popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("ConfirmClearSpecialGacha", 1, false, true).GetComponent<PopUpClearSpecialGachaController>();
			popUp.onNext = ShowTestResult;
			ProvinceStateDao.GetInst().ShowSpecialGacha(province);
			return;
		}
		ShowTestResult();

	}

	void ShowTestResult(){
		
		System.Action callbackShow;
		ScreenManager.OnShowFinish callback;
		Province province = ProvinceDao.GetInst().Get((EnumProvince)stage.province);
		// Picks where the quest screen opens, then shows the review list; when it finishes, onFin
		// either offers a friend request or runs callbackShow. For stage 9999 it also queues
		// downloads, sets doneOpening and starts the campaign window.
		if(stage.id == 9999){
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_9_DoneOpeningTrophy");
			callbackShow = () => {
				SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues (LoadContentBuilder.BuildUnDownloadZipSet());
				GameFlagDao.GetInst().doneOpening = true;
				GameFlagDao.GetInst().Commit("doneOpening");
				SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_10_DoneOpeningReview");
				IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", System.DateTime.Now.ToString());
				
				
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
			};
		}else if(stage.province == 48 || stage.province == 49 || stage.province ==51 || stage.province == 52 || stage.province == 55){
			// These provinces open the quest screen on the Ogasawara area with the phonetic stage
			// popup on top.
			callbackShow = () => {
				
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", (GameObject screen2) => {
					screen2.GetComponentInChildren<PartQuestionJapanController>().ShowArea(EnumArea.Ogasawara, true);
					SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStagePhonetic", 1, false, false);
				}, false);
			};
		}else if(province == null || (province.turn == ProvinceDao.GetInst().GetProvinceAmount(province.area)
		   && stage.turn == StageDao.GetInst().GetStageAmount(stage.province))){
			// No province, or the last stage of the last province in its area: the quest screen
			// opens with nothing on top.
			callbackShow = () => {
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
			};
		}else if(stage.turn == StageDao.GetInst().GetStageAmount(stage.province)){
			// Last stage of a province: Tokyo and Kanagawa count an achievement and show their
			// popup, and any other province except Hokkaido opens its area map.
			callbackShow = () => {
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", (GameObject screen2) => {
					if(province.id == (int)EnumProvince.Tokyo){
						AchievementStateDao.GetInst().CountUp(EnumAchievement.Achievement_npn,1);
						SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStageMonthly", 1, false, true);
					}else if(province.id == (int)EnumProvince.Kanagawa){
						AchievementStateDao.GetInst().CountUp(EnumAchievement.Achievement_ysl,1);
						SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStageWeekly", 1, false, true);
					}else if(province.id != (int)EnumProvince.Hokkaido){
						screen2.GetComponentInChildren<PartQuestionJapanController>().ShowArea((EnumArea)province.area, true);
					}
				}, true);
			};
		}else{
			callbackShow = () => {
				// act opens the quest screen on the province's area with its stage popup, except
				// for Tokyo and Kanagawa, which get their popups instead.
				System.Action act = () => {
					SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", (GameObject screen2) => {
						if(province == null){
							return;
						}else if(province.id == (int)EnumProvince.Tokyo){
							AchievementStateDao.GetInst().CountUp(EnumAchievement.Achievement_npn,1);
							SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStageMonthly", 1, false, true);
						}else if(province.id == (int)EnumProvince.Kanagawa){
							AchievementStateDao.GetInst().CountUp(EnumAchievement.Achievement_ysl,1);
							SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStageWeekly", 1, false, true);
						}else{
							screen2.GetComponentInChildren<PartQuestionJapanController>().ShowArea((EnumArea)province.area, true);
							GameObject stagePopUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage", 1, false, false);
							stagePopUp.GetComponent<PopUpStageController>().ShowStage((EnumProvince)province.id);
						}
					}, true);
				};
				// Stages below 7 never show a tip, and later stages show one only when Range(0, 3)
				// returns 0, one time in three.
				if(stage.id < 7){
					act();
					return;
				}
				if(UnityEngine.Random.Range(0, 3) != 0){
					act();
					return;
				}
				// The dynamic database is attached to the static one so the query can join
				// TipsState; single quotes in the path are doubled for the SQL literal.
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.staticDB.ExecuteWithoutClose( "ATTACH DATABASE '" + SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath().Replace("'", "''") + "' AS EnglishRPGDynamic;" );
				// Picks the tip with the lowest turn that has no TipsState row; if none is left,
				// act runs directly.
				List<Tips> tipsList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB <Tips>("Select T.* from Tips AS T left outer join EnglishRPGDynamic.TipsState AS TS on T.id = TS.id where TS.id IS null Order by T.turn asc Limit 1");
				if(tipsList.Count == 0){
					act();
					return;
				}
				Tips tips = tipsList[0];
				// All screens, popups and confirms are dismissed before the tips canvas opens, and
				// act runs once the tip is done.
				SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
				SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();
				SingletonMonoBehaviour<ConfirmManager>.Instance.DismissAllConnfirm();
				GameObject tipsObject = Instantiate(Resources.Load("Prefab/CanvasTips") as GameObject);
				tipsObject.GetComponent<TipsController>().Show(tips, act);
			};
		}
		DelegateList.OnFinish onFin = delegate(){
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.StageDetail("1_Stage_" + stage.id + "_" + stage.name, "7_" + "DoneStage");
			FriendDetailModel fd = HelperHolder.GetDetail();
			// A friend request is offered only when online, the helper is not the cached helper id
			// and has no relation yet, there is a free slot, and untilLimit is -999 or positive.
			if(IxdaLixUtil.IsOnline() && fd != null){
				if (fd.fromId.ToString() != IxdaLixPlayerPrefs.GetString("PRE_KEY_CACHE_HELPER_ID", string.Empty) && FriendRelationModelDao.GetInst().Get(fd.fromId) == null){
					int applingCount = FriendRelationModelDao.GetInst().GetApplingCount();
					// Free slots are the friend limit minus friends minus pending requests: limit
					// 30, 25 friends and 3 pending leave 2.
					int availableCount = UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - applingCount; 
					if(availableCount > 0){
						if(fd.untilLimit == -999 || fd.untilLimit > 0){
							GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmApplyFriend", true);
							ConfirmApplyFriendController controller = confirm.GetComponent<ConfirmApplyFriendController>();
							// The friend dialog takes callbackShow as its finish, so the quest
							// screen still opens after the request step.
							controller.SetOnFinish(callbackShow);
							return;
						}
					}
				}
			}
			callbackShow();				
		};
		// The review list screen is shown first, and its onFinish starts onFin.
		callback = (GameObject screen) => {
			screen.GetComponent<ScreenReviewListController>().onFinish = onFin;
		};
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenReviewList", callback, false);			

	}

	public void ButtonTwitter(){
		// Posts the cleared stage's Japanese name with a fixed hashtag.
		EasyShare.Tweet (stage.nameJp+"をクリア！ #英語物語 ",true,"Trophy",string.Empty);
	}
}
