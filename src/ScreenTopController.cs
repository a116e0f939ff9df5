/*
 * Runs the title screen: Start shows the version and sets the transfer button, and on a new date
 * it opens the report card, while StartProcess picks the first screen to show. A pending transfer
 * is resolved first through TransferLogic; the index tables are then rebuilt and ScreenTopStart
 * calls StartProcess again without the flag. Otherwise, missing tables are created and the player
 * goes to the first slideshow, the level setting, the opening or the quest screen, checked in that
 * order.
 */
using System;
using Firebase.Analytics;
using UnityEngine;
using System.IO;

public class ScreenTopController : MonoBehaviour {

	public TextMesh versionText;
	public GameObject buttonTransfer;

	public void BackUpButton() {
		BackUpManager.OpenLoadConfirm();
	}

	/// <summary>
	/// 画面描画
	/// </summary>
	void Start()
	{  
		versionText.text = "Ver." + EasyBundleInfoUtil.GetVersionCode();
		UpdateView();

		if (ReportCardController.isNewDate()) {
			// Clicks are disabled and the new date is saved before the report canvas is
			// instantiated and shown.
			SingletonMonoBehaviour<EffectManager>.Instance.DisableClick();
			ReportCardController.Save();
			GameObject screenReport = (GameObject)Instantiate(Resources.Load<GameObject>("Prefab/CanvasReport"));
			ReportCardController reportCardController = screenReport.GetComponent<ReportCardController>();
			reportCardController.Show();
		}

		// During the tutorial the transfer button stays hidden, even if UpdateView showed it.
		if (GameFlagDao.GetInst().needTutorial) {
			buttonTransfer.SetActive(false);
		}
	}

	public void UpdateView(){
		if (IxdaLixUtil.GetBool("PRE_KEY_TRANSFER_FLAG")) {
			buttonTransfer.SetActive(false);
		} else {
			buttonTransfer.SetActive(true);
		}
	}
	/// <summary>
	/// ゲーム開始処理
	/// </summary>
	public void StartProcess()
	{
		if (IxdaLixUtil.GetBool("PRE_KEY_TRANSFER_FLAG")) {
			SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() => {
				TransferLogic.GetState((canStart) => {
					// Nothing further happens here when canStart is false.
					if(canStart) {
						IxdaLixUtil.SetBool("PRE_KEY_TRANSFER_FLAG", false);

						if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>()) {
							SegmentIndex.CreateTabel();
						}
						if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>()) {
							QuestionIndex.CreateTabel();
						}
						// Unlike the normal path, both tables are updated even when they already
						// existed.
						SegmentIndex.UpdateTable();
						QuestionIndex.UpdateTable();

						// The first shown screen must hold a ScreenTopController for this refresh
						// to work.
						SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenTopController>().UpdateView();
						// Re-enters the flow; with the flag cleared, StartProcess now takes the
						// branches below.
						ScreenTopStart();
					}
				});

			});
			return;
		}

		// Each table is filled only when it had to be created.
		if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>()) {
			SegmentIndex.CreateTabel();
			SegmentIndex.UpdateTable();
		}
		if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>()) {
			QuestionIndex.CreateTabel();
			QuestionIndex.UpdateTable();
		}


		bool isDoneSlide = IxdaLixUtil.GetBool("PRE_KEY_DONE_SLIDESHOW");
		// The branches are checked in order, so a player who finished the slideshow but not the
		// level setting lands in the second branch.
		if (!isDoneSlide && GameFlagDao.GetInst().needTutorial) {
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_0_StartSlide");
			SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues(LoadContentBuilder.BuildUnDownloadZipSet());
			SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(() => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFirstSetting");
			});
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenFirstSlide", (screen) => {
				screen.transform.SetLocalPositionZ(-700f);
			});
		} else if (!GameFlagDao.GetInst().GetFlag("PRE_KEY_DONE_LEVELSETTING")) {
			SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.3f, () => {
				SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues(LoadContentBuilder.BuildUnDownloadZipSet());
				SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(() => {
					// The install time is stored as DateTime ticks in text form.
					IxdaLixPlayerPrefs.SetString("PRF_KEY_INSTALL_DAY", DateTime.Now.Ticks.ToString());
					SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_0_Start");
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFirstSetting");
				});
			});
		} else if (CardOnHandDao.GetInst().GetAmount() <= 5 && !GameFlagDao.GetInst().doneOpening) {
			SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.3f, () => {
				SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues(LoadContentBuilder.BuildUnDownloadZipSet());
				SingletonMonoBehaviour<LoadManager>.Instance.StartLoad(()=>{
					QuestionHolder.PrepareQuestion(EnumEvent.All);
					SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStory(736);
					SingletonMonoBehaviour<LoadManager>.Instance.LoadSpritesByStory(737);
					SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenOpening2");
				});
			});
		} else {
			// Regular start: downloads are queued here without StartLoad being called, ScreenQuest
			// is shown, then the backup check and friend login run.
			SingletonMonoBehaviour<LoadManager>.Instance.AddDownLoadZipQueues(LoadContentBuilder.BuildUnDownloadZipSet());
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, true);
			BackUpManager.CheckActive();
			// One-time removal of the stored SceneBack4 story background, guarded by the
			// DoneUpdateSceneBack4 flag.
			if (!IxdaLixUtil.GetBool("DoneUpdateSceneBack4")) {
				string path = IxdaLixUtil.GetStorageBasePath() + AttributeResourcesPass.GetResourcesPass(EnumSpriteType.StoryBack) + "SceneBack4";
				File.Delete(path);    
				IxdaLixUtil.SetBool("DoneUpdateSceneBack4",true);                 
			}   
			FriendUtil.Login();
		}

	}

	public void ScreenTopStart() {
		if (GameFlagDao.GetInst().needTutorial) {
			int cardAmount = GetCardRecordDao.GetInst().TotalCard();
			// In the tutorial, fewer than 8 recorded cards shows ConfirmNeedRepair instead of
			// starting; for example, 7 cards stop here and 8 continue.
			if (cardAmount < 8) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedRepair");
			} else {
				StartProcess();
			}
		} else {
			StartProcess();
		}
	}
	/// <summary>
	/// 引き継ぎが押された際の処理
	/// </summary>
	public void ButtonTransfer()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransfer");
	}

	public void ButtonFb() {
		Application.OpenURL("http://go.example/redirect/URLManager?code=englishstory_fb");
	}

	public void ButtonTwitter() {
		Application.OpenURL("http://go.example/redirect/URLManager?code=englishstory_tw");
	}

	public void ButtonReview() {
		Application.OpenURL(MyConst.GetMarket());
	}

	public void ButtonCredit() {
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("https://site.example/%E3%82%AF%E3%83%AC%E3%82%B8%E3%83%83%E3%83%88", gameObject, null);
	}
}
