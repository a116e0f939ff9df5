/*
 * Runs the quest screen's start-up sequence and handles its area and province taps. Start resets
 * state, may hand control to the tutorial, queues a one-time card present, counts screen openings
 * and, once the configuration update calls back, shows at most one prompt chosen by that count. It
 * also asks for the current event and, if an image for it downloads, shows it on the event button.
 * The onDestroyed flag is shared with these asynchronous callbacks so they stop once the screen is
 * gone. AreaSelect and BackToArea move between the Japan map and the regional parts.
 */
using System;
using System.IO;
using MiniJSON;
using UnityEngine;

public class ScreenQuestController : MonoBehaviour , IAreaSelectable, IProvinceSelectable {

	public PartQuestionJapanController japanPart;

	public IxdaLixPart kantoPart;
	public IxdaLixPart kinkiPart;
	public IxdaLixPart kyushuPart;
	public IxdaLixPart chugokuPart;
	public IxdaLixPart ogasawaraPart;
	public IxdaLixPart tohokuPart;
	public IxdaLixPart chubuPart;
	public IxdaLixPart shikokuPart;
	public IxdaLixPart okinawaPart;
	public IxdaLixPart hokkaidoPart;
	public GameObject eventButton;

	/// <summary>
	/// Set by OnDestroy and read inside the event-check and download callbacks, which can arrive
	/// after this component has been destroyed.
	/// </summary>
	bool onDestroyed = false;

	void OnDestroy()
	{
		onDestroyed = true;
	}

	// Use this for initialization
	void Start () {

		// Hidden until an event image has been downloaded and applied.
		eventButton.SetActive (false);

		onDestroyed = false;
		ConfirmContinueController.alreadyContinue = false;
		PerformanceManager.ChangeLowPerformance ();

		//チュートリアルが実行可能か
		if (GameFlagDao.GetInst().needTutorial) {
			bool flag = TutorialManager.Starttutorial();

			// When the tutorial starts, the rest of Start is skipped: no present, no opening
			// count, no prompts and no event button.
			if(flag == true)
				return;
		}

		// Offers card 9999 only if it is neither recorded nor already held. The confirm is only
		// queued here and is shown later by ShowQueuedConfirm.
		if (GetCardRecordDao.GetInst ().Get (9999) == null && !CardOnHandDao.GetInst ().HasCard (9999)) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.PutQueuedConfirm (() => {
				ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance
					.ShowConfirm ("ConfirmCommon", true).GetComponent<ConfirmCommon> ();
				confirmCommon.SetTitle ("おこしんプレゼント！");
				confirmCommon.SetNote ("大人の事情です！");
				confirmCommon.onYes = () => {
					CardOnHandDao.GetInst ().GetNewCard (9999, 1, 0);
				};
			});
		}


		// Persistent count of quest-screen openings, used below to choose which prompt to show.
		int countOpenQuest = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_COUNT_OPEN_QUEST", 0);
		countOpenQuest++;
		IxdaLixPlayerPrefs.SetInt ("PREF_KEY_COUNT_OPEN_QUEST", countOpenQuest);

		BackUpManager.Check();
		ConfigurationManager.UpdateConfiguration (() => {

			//ポップアップがあればだす
			bool isShowPopUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowQueuedPopUp();
			bool isShowConfirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowQueuedConfirm();
			// The count-based prompts and the ad run only when no queued popup or confirm was
			// shown on this opening.
			if(!isShowPopUp && !isShowConfirm){

				// The checks are ordered, so a count matching several branches takes the first
				// one. For example, 60 gets the review prompt, 90 and 150 get the TOEIC prompt,
				// and 50 or 250 get the backup prompt.
				if(countOpenQuest % 20 == 0){
					if(IxdaLixPlayerPrefs.GetInt("SatisfyState20", 0) == 0){
						SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmReview", true);
					}
				}else if(countOpenQuest % 30 == 0){
					if(!GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false)
						&& DateTime.Now.AddDays(-7).Ticks > new DateTime(long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_TOEIC_RC_DATE", "0"))).Ticks){
						ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance
							.ShowConfirm("ConfirmReccomendToeic", true).GetComponent<ConfirmCommon>();
						IxdaLixPlayerPrefs.SetString("PRE_KEY_TOEIC_RC_DATE", DateTime.Now.Ticks.ToString());
						confirm.onYes = () => {
							StudyFactory.CreateFactory(EnumCategory.ToeicWord).ShowCategoryDetail();
						};
					}
				}else if(countOpenQuest % 50 == 0){
					if(!SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild	
						&& !IxdaLixUtil.GetBool("PK_BACKUP_CON", false)
						&& !IxdaLixUtil.GetBool("PREF_KEY_NEED_GPGS", false)
						){
						ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance
							.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
						confirm.SetTitle("バックアップ機能を使いますか？");
						confirm.SetNote("バックアップ機能をOnにして\n端末の故障紛失に備えましょう！");
						confirm.onYes = () => {
							SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpMenuBackUp", 1, false, true);
						};
						IxdaLixUtil.GetBool("PK_BACKUP_CON", true);
					}
				}else{
					// A return inside this lambda leaves the whole callback, so when an ad is
					// suppressed the report-card check below is skipped for this opening.
					if (!ServerNotificationManager.CheckServer ()) {
						if (IxdaLixUtil.GetBool ("PRE_KEY_ADDSETTING", false)) {
							if (GameFlagDao.GetInst ().boughtShrineDeleteAd) {
								return;
							}

							if (!SingletonMonoBehaviour<AdmobFacade>.Instance.NeedInterstitial ()) {
								return;
							}

							if (SingletonMonoBehaviour<AdmobFacade>.Instance.IsLoaded ()) {
								SingletonMonoBehaviour<AdmobFacade>.Instance.ShowInterstitial ();
							} else {
								SingletonMonoBehaviour<AdmobFacade>.Instance.LoadInterstitial ();
							}
						}
					}

					// Saves first and then disables clicks while the report canvas is created and
					// shown.
					if (ReportCardController.isNewDate ()) {
						ReportCardController.Save ();
						SingletonMonoBehaviour<EffectManager>.Instance.DisableClick ();
						GameObject canvasReport = GameObject.Instantiate (Resources.Load<GameObject> ("Prefab/CanvasReport"));
						ReportCardController reportCardController = canvasReport.GetComponent<ReportCardController> ();
						reportCardController.Show ();
					}
				}
			}
		});

		TGEventUtil.CheckEvent ((result, eventId, isOpen,isEventFinish) => {
			if (!result)
				return;
			if (onDestroyed)
				return;
			
			string suffix = "";
			// An open event wins over a finished one. Otherwise the night image is used, so the
			// suffix becomes, for example, "5_open".
			if(isOpen)
				suffix = eventId + "_open";
			else if(isEventFinish)
				suffix = eventId + "_finish";
			else
				suffix = eventId + "_night";
			
			SingletonMonoBehaviour<NetWorkManager>.Instance.LoadByteArrayFromUrl ("http://server.example/img/EventButton" + suffix + ".png", IxdaLixUtil.GetStorageBasePath () + "/EventButton" + suffix , 10f, (isDone, stringPath) => {

				// Nothing is shown if the download left no file at the returned path.
				if(!IxdaLixUtil.HasFile(stringPath))
					return;

				if (onDestroyed)
					return;

				Texture2D tex; 
				
				// The 2x2 size is only a starting value, because LoadImage resizes the texture to
				// the decoded image.
				tex = new Texture2D(2, 2);
				tex.LoadImage(File.ReadAllBytes(stringPath));

				// The sprite is applied only when the first shown screen still has a quest
				// controller, so a late download does not change a screen that has already moved
				// on.
				if (SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen.Count != 0 && SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen [0].GetComponent<ScreenQuestController> () != null) {


					if (onDestroyed)
					{
						return;
					}

					// Uses a bottom-left pivot at one pixel per unit, so the sprite's world size
					// equals its pixel size.
					Sprite _buttonSprite = Sprite.Create(tex, new Rect(0, 0, tex.width, tex.height),Vector2.zero, 1f);
					eventButton.GetComponentInChildren<SpriteRenderer>(true).sprite = _buttonSprite;
					eventButton.SetActive(true);
				}
			},false);
		});

	}

	//クエストボタンを押したときのコールバック
	public void ProvinceSelect(EnumProvince enumProvince){
		// The stage popup and the quest BGM are started from the callback, after StartProvince has
		// finished its own steps.
		StoryProsess.StartProvince (enumProvince, () => {
			GameObject gameObject = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpStage", 1, false, false);
			PopUpStageController popUpStageController = gameObject.GetComponent<PopUpStageController> ();
			popUpStageController.ShowStage (enumProvince);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");
		},1);
	}

	//エリアボタンを押したときのコールバック
	public void AreaSelect(EnumArea enumArea){
		// Each area opens only its own part. Any other area value only writes a log message.
		switch(enumArea){

		case EnumArea.Kanto:
			kantoPart.CreatePart ();
			break;
		case EnumArea.Kinki:
			kinkiPart.CreatePart ();
			break;
		case EnumArea.Ogasawara:
			ogasawaraPart.CreatePart ();
			break;
		case EnumArea.Kyushu:
			kyushuPart.CreatePart ();
			break;
		case EnumArea.Tohoku:
			tohokuPart.CreatePart ();
			break;
		case EnumArea.Chugoku:
			chugokuPart.CreatePart ();
			break;
		case EnumArea.Chubu:
			chubuPart.CreatePart ();
			break;
		case EnumArea.Shikoku:
			shikokuPart.CreatePart ();
			break;
		case EnumArea.Okinawa:
			okinawaPart.CreatePart ();
			break;
		case EnumArea.Hokkaido:
			hokkaidoPart.CreatePart ();
			break;
		default:
			Debug.Log ("no such enumArea in AcreenQuestController" + enumArea.ToString ());
			break;
		}
	}

	public void BackToArea(EnumArea area){
		// Returns from a regional part to the Japan map, fading in from the given area.
		japanPart.FadeInFrom (area);
	}
}
