/*
 * Turns correct quiz answers into snacks and spends snacks as experience on up to five deck cards,
 * keeping every counter in IxdaLixPlayerPrefs. Start restores the quiz target, fills deck slot 1
 * if needed, draws the deck and counters, then asks TournamentLogic for the current time. Once
 * that time arrives, Update advances a local clock, and UpdateTimeView refills sugar and magic
 * whenever needHour hours have passed since the saved recovery time. Correct calls MakeSnack,
 * which spends magic before sugar, and GiveSnack turns one stored snack into card experience.
 */
using System;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Quiz screen where each correct answer makes one snack, and snacks are fed to up to five deck
/// slots. All progress is kept in IxdaLixPlayerPrefs keys, so every method rereads them rather than
/// caching.
/// </summary>
public class ScreenFactoryController : MonoBehaviour {
	// 砂糖の必要個数
	private const int NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR = 10;
	// 魔力の必要個数
	private const int NEED_CHOCORATE_AMOUNT_FOR_RECOVER_MAGIC = 1;

	/// <summary>
	/// Indexed by deck slot 0 to 4. hideArray is indexed by slot minus one, so it holds the covers
	/// for slots 1 to 4, and slot 0 has no cover.
	/// </summary>
	public PartCardController[] deckCardArray;
	public TextMesh[] deckNextArray;
	public TextMesh[] deckLevelArray;
	public GameObject[] hideArray;
	public TextMesh todayAmount;
	public TextMesh totalAmount;
	public TextMesh sugarAmount;
	public TextMesh magicAmount;
	/// <summary>
	/// Indexed by snack number; Show walks ten entries, using NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR
	/// as the count.
	/// </summary>
	public SpriteRenderer[] snackImageArray;
	public TextMesh[] snackTextArray;

	//经过时间
	private DateTime startDateTime;
	/// <summary>
	/// Seconds since the server time arrived; adding them to startDateTime gives the current time
	/// without asking again. intervalTime limits view refreshes to about once a second.
	/// </summary>
	private float elapsedTime; //秒表示
	private float intervalTime;
	public TextMesh recoverTime;
	//计算经过时间开始经过
	private bool needCountTime;
	//上一次回复时间
	private DateTime latestRecoverDate;
	//回复间隔时间
	private int needHour;

	public TextMesh levelText;
	public GameObject addMagicButton;
	public GameObject addSugarButton;

	public IxdaLixPart wordGroup;
	public IxdaLixPart toeicWordGroup;

	/// <summary>
	/// Snacks made during this visit; Finish skips the result dialog when this is zero.
	/// </summary>
	private int makeAmount;

	public TextMesh targetText;

	private EnumCategory nowTarget;

	private int nowLevel;
	public GameObject changeLevel;

	private float startTime;
	private static Action ays;

	/// <summary>
	/// Advances the word level and wraps past 8 (8 becomes 9, then 1), then reloads the word
	/// questions and relabels the level; WordLevelSetting is not written back.
	/// </summary>
	private void ChangeLevel() {
		nowLevel++;
		if ( nowLevel > 8 ) {
			nowLevel = 1;
		}

		wordGroup.part.GetComponent<FactoryWordGroupController>().Refresh( nowLevel );
		wordGroup.part.GetComponent<FactoryWordGroupController>().ShowNextQuestion();
		levelText.text = StudyFactory.CreateFactory( EnumCategory.Word ).GetLevelName( nowLevel );
	}

	/// <summary>
	/// Flips the saved SNACK_TARGET: Word becomes ToeicWord, and any other value becomes Word. The
	/// level switch shows only for Word, whose level restarts from the zero-based WordLevelSetting
	/// plus one.
	/// </summary>
	public void Change() {
		nowTarget = (EnumCategory) IxdaLixPlayerPrefs.GetInt( "SNACK_TARGET", 1 );
		if ( nowTarget == EnumCategory.Word ) {
			nowTarget = EnumCategory.ToeicWord;
			changeLevel.SetActive( false );
		} else {
			changeLevel.SetActive( true );
			nowTarget = EnumCategory.Word;
			nowLevel = GameFlagDao.GetInst().GetInt( "WordLevelSetting", 0 ) + 1;
		}

		IxdaLixPlayerPrefs.SetInt( "SNACK_TARGET", (int) nowTarget );

		NextQuestion();
		Show();

		nowTarget = (EnumCategory) IxdaLixPlayerPrefs.GetInt( "SNACK_TARGET", 1 );
		if ( nowTarget == EnumCategory.Word ) {
			levelText.text = StudyFactory.CreateFactory( EnumCategory.Word ).GetLevelName();
		} else {
			levelText.text = "-";
		}
		targetText.text = StudyFactory.CreateFactory( nowTarget ).GetCategoryLongName();
	}

	//タイムカウント
	private void Update() {
		// Stays idle until the callback in GetNowTime succeeds, so a failed time check freezes
		// both the countdown and the refills.
		if ( !needCountTime ) {
			return;
		}
		intervalTime += Time.deltaTime;
		elapsedTime += Time.deltaTime;
		if ( intervalTime > 1 ) {
			UpdateTimeView();
			intervalTime = 0;
		}
	}

	public void NextQuestion() {

		if ( nowTarget == EnumCategory.Word ) {
			wordGroup.gameObject.SetActive( true );
			toeicWordGroup.gameObject.SetActive( false );
			wordGroup.part.GetComponent<FactoryWordGroupController>().ShowNextQuestion();
		} else {
			wordGroup.gameObject.SetActive( false );
			toeicWordGroup.gameObject.SetActive( true );
			toeicWordGroup.part.GetComponent<FactoryToeicWordGroupController>().ShowNextQuestion();
		}
	}

	private void UpdateTimeView() {
		DateTime nowDateTime = startDateTime.AddSeconds( elapsedTime );
		// Refills when the last recovery plus needHour lies before now. The new base is the
		// current time, not the due time. Example: with needHour 24, a last recovery at 08:00 and
		// a check at 09:30 the next day, the next refill is due at 09:30 the day after.
		if ( latestRecoverDate.AddHours( needHour ).CompareTo( nowDateTime ) < 0 ) {
			IxdaLixPlayerPrefs.SetString( "PRF_KEY_FOCTORY_LATEST_RECOVER_TIME",
				nowDateTime.ToString( "yyyyMMddHHmmss" ) );
			latestRecoverDate = nowDateTime;
			RecoverSugar();
			RecoverMagic();

			Show();
		}

		TimeSpan difTime = latestRecoverDate.AddHours( needHour ) - nowDateTime;
		recoverTime.text = string.Format( "素材回復まで{0}時間{1}分{2}秒", difTime.Hours, difTime.Minutes, difTime.Seconds );
	}

	//現実の時間を取得
	private void GetNowTime() {
		// 前回起動時の日時を取得する。
		string latestRecoverTime = IxdaLixPlayerPrefs.GetString( "PRF_KEY_FOCTORY_LATEST_RECOVER_TIME", "20141101000000" );

		// String型の日時をDateTime型に変換する。
		latestRecoverDate = DateTime.ParseExact(
			latestRecoverTime, "yyyyMMddHHmmss", System.Globalization.CultureInfo.InvariantCulture );

		// 現在の日時を取得する。
		TournamentLogic.ConfirmDate( ( dateTime ) => {
			// A default DateTime from ConfirmDate means the time check failed: the error text
			// replaces the countdown and needCountTime stays false. On success, the clock restarts
			// from the received time.
			if ( dateTime.CompareTo( default ( DateTime ) ) == 0 ) {
				recoverTime.text = "通信エラーです。通信環境の良い所で画面を開いてね。";
				return;
			}
			startDateTime = dateTime;
			elapsedTime = 0f;
			needCountTime = true;
		} );
	}

	/// <summary>
	/// Order matters: Show runs before GetNowTime, so needHour is set before the clock can call
	/// UpdateTimeView, and nowTarget is read before NextQuestion picks a question group.
	/// </summary>
	private void Start() {
		//初期化
		nowTarget = (EnumCategory) IxdaLixPlayerPrefs.GetInt( "SNACK_TARGET", 1 );

		CardOnHand firstSelectedCard = FactoryUtil.GetSelectedCardOnHandId( 1 );
		// When slot 1 is empty and the slot level is 0, slot 1 is filled from
		// DeckInfoArrayDao.Get(0, 1).
		if ( firstSelectedCard == null && IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_WAKU_LEVEL", 0 ) == 0 ) {
			FactoryUtil.Set( 1, DeckInfoArrayDao.GetInst().Get( 0, 1 ) );
		}
		makeAmount = 0;
		UpdateDeck();
		Show();

		//現実の時間を基準に回復を行う
		GetNowTime();

		//初めての人は説明を出す。
		CheckFirst();

		NextQuestion();

		//クリアにかかった時間を
		startTime = Time.realtimeSinceStartup;

		nowTarget = (EnumCategory) IxdaLixPlayerPrefs.GetInt( "SNACK_TARGET", 1 );
		if ( nowTarget == EnumCategory.Word ) {
			levelText.text = StudyFactory.CreateFactory( EnumCategory.Word ).GetLevelName();
			nowLevel = GameFlagDao.GetInst().GetInt( "WordLevelSetting", 0 ) + 1;
			changeLevel.SetActive( true );
		} else {
			changeLevel.SetActive( false );
			levelText.text = "-";
		}
		targetText.text = StudyFactory.CreateFactory( nowTarget ).GetCategoryLongName();
	}

	private void CheckFirst() {
		// The flag is stored before the rules dialog opens, so the rules open on their own only on
		// the first visit.
		if ( IxdaLixUtil.GetBool( "PRF_KEY_FOCTORY_FIRST", false ) == false ) {
			IxdaLixUtil.SetBool( "PRF_KEY_FOCTORY_FIRST", true );

			RuleButton();
		}
	}

	/// <summary>
	/// Offers one more deck slot for chocolate, priced at wakuNeedArray[current slot level]: level
	/// 0 costs 5 and level 2 costs 20. If the player lacks chocolate, a purchase prompt opens and
	/// nothing changes. On success the level rises, the deck redraws, the chocolate is consumed,
	/// and analytics logs the pre-rise level with a negative amount.
	/// </summary>
	public void HideBack() {
		//段数を増やすのに必要となるチョコの数を取得
		int wakuLevel = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_WAKU_LEVEL", 0 );
		int needChocoAmount = Snack.wakuNeedArray[wakuLevel];

		ConfirmCommon confirm =
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmFactoryAddWakuLevel", true ).GetComponent<ConfirmCommon>();
		confirm.SetNote( $"チョコ{needChocoAmount}こで1つ増やします。" );
		confirm.onYes = () => {
			//足りない場合は追加購入促し
			if ( !UserInfoDao.GetInst().HasEnoughChocolate( needChocoAmount ) ) {
				SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect( "SfxNoGold" );
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmLackOfChocolate", true )
					.GetComponent<ConfirmLackOfChocolateController>()
					.SetFromInfo( "FactoryWaku" );
				return;
			}

			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect( "SfxSell" );
			IxdaLixUtil.CountUpPref( "PRF_KEY_FOCTORY_WAKU_LEVEL" );
			UpdateDeck();
			UserInfoDao.GetInst().ConsumeChocolate( needChocoAmount, "FactoryWaku" );
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate( "Factory_Waku", wakuLevel.ToString(), - needChocoAmount );
		};
	}

	/// <summary>
	/// Slot i is open while i is at most the slot level, so level 0 opens slot 0 only. The first
	/// closed slot shows its cover and ends the loop. Example at level 1: slots 0 and 1 draw, cover
	/// 0 hides, cover 1 shows, then the loop returns.
	/// </summary>
	public void UpdateDeck() {
		for ( int i = 0 ; i < 5 ; i++ ) {
			var cardOnHand = FactoryUtil.GetSelectedCardOnHandId( i + 1 );
			int wakuLevel = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_WAKU_LEVEL", 0 );
			if ( i > wakuLevel ) {
				hideArray[i - 1].SetActive( true );
				return;
			}
			if ( i > 0 ) {
				hideArray[i - 1].SetActive( false );
			}
			if ( cardOnHand == null ) {
				deckCardArray[i].Show( null, null );
				deckNextArray[i].text = "-";
				deckLevelArray[i].text = string.Empty;
			} else {
				Card card = CardDao.GetInst().Get( cardOnHand.cardId );
				deckCardArray[i].Show( card, cardOnHand );
				int exNow = cardOnHand.ex;
				int exNext = CardLevelDao.GetInst().GetEx( cardOnHand.level + 1 );
				// The level cap is lvMax scaled by the exceed rate and truncated, e.g. 30 × 1.5
				// gives 45.
				int lvMax = (int) ( card.lvMax * cardOnHand.GetExceedLimitRate() );
				if ( cardOnHand.level >= lvMax ) {
					deckLevelArray[i].text = "Lv.  MAX";
					deckNextArray[i].text = "-";
				} else {
					deckLevelArray[i].text = "Lv.  " + cardOnHand.level + " / " + lvMax;
					// Shows the experience still needed, e.g. a need of 300 with 120 held shows
					// 180; ex counts within the current level.
					deckNextArray[i].text = ( exNext - exNow ).ToString();
				}
			}
		}
	}

	public void AnchorDeck1() {
		ShowCharactorDetail( 1 );
	}

	/// <summary>
	/// deckIndex is 1-based. An empty slot saves the screen state and opens the character select
	/// screen instead of a detail popup.
	/// </summary>
	private void ShowCharactorDetail( int deckIndex ) {
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect( "SfxButtonClick" );

		CardOnHand cardOnHand = FactoryUtil.GetSelectedCardOnHandId( deckIndex );
		if ( cardOnHand == null ) {
			SingletonMonoBehaviour<ScreenManager>.Instance.Save();
			SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen( "ScreenFactoryCharactorSelect" );
			return;
		}
		GameObject popUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim( "PopUpCharactorDetail" );
		popUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHand( cardOnHand );
	}

	public void AnchorDeck2() {
		ShowCharactorDetail( 2 );
	}

	public void AnchorDeck3() {
		ShowCharactorDetail( 3 );
	}

	public void AnchorDeck4() {
		ShowCharactorDetail( 4 );
	}

	public void AnchorDeck5() {
		ShowCharactorDetail( 5 );
	}

	/// <summary>
	/// Records today's factory count for achievements, unloads sprites and dismisses the screen
	/// first. With no snacks made, the screen pops at once. Otherwise a result dialog shows the
	/// count and the whole seconds since Start, and pops when closed. When enabled, the same result
	/// is posted to Studyplus with the key pair for the running OS.
	/// </summary>
	public void Finish() {
		//実績記録
		int todayFactoryNo = ReportModel.GetTodayFactoryNo();
		AchievementStateDao.GetInst().CountSetDay( (int) AchievementCategory.Factory, todayFactoryNo );

		//スプライト一気破棄
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss( gameObject, true );
		if ( makeAmount == 0 ) {
			SingletonMonoBehaviour<ScreenManager>.Instance.Pop();

			return;
		}

		int elapsedSeconds = (int) ( Time.realtimeSinceStartup - startTime );
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmFactoryResult", true )
			.GetComponent<ConfirmFactoryResultController>().ShowResult( makeAmount, elapsedSeconds, () => {
 					SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
				} );

		if ( GameFlagDao.GetInst().onStudyplus ) {
			if ( IxdaLixUtil.GetOs() == "android" ) {
				EasyStudyplusUtil.PostWithTime( "<STUDYPLUS_CONSUMER_KEY_ANDROID>", "<STUDYPLUS_CONSUMER_SECRET_ANDROID>",
					"お菓子工場で" + makeAmount + "問正解！", makeAmount, elapsedSeconds );
			} else {
				EasyStudyplusUtil.PostWithTime( "<STUDYPLUS_CONSUMER_KEY_IOS>", "<STUDYPLUS_CONSUMER_SECRET_IOS>",
					"お菓子工場で" + makeAmount + "問正解！", makeAmount, elapsedSeconds );
			}
		}
	}

	/// <summary>
	/// Raises the lifetime total and the daily count, makes one snack, then redraws.
	/// </summary>
	public void Correct() {
		//カウント
		int factoryAmount = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_AMOUNT", 0 );
		factoryAmount += 1;
		IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_AMOUNT", factoryAmount );
		ReportModel.CountUpFactoryNo();

		//お菓子作る
		MakeSnack();

		//表示
		Show();
	}

	/// <summary>
	/// Rereads every stored counter and redraws. needHour comes from recoverSpeedArray: speed level
	/// 0 gives 24 hours and level 8 gives 1 hour. Sugar and magic show as value/max, and each add
	/// button is visible only when its value is zero.
	/// </summary>
	private void Show() {
		//回復間隔
		needHour = Snack.recoverSpeedArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_RECOVERSPEED_LEVEL", 0 )];

		//問題数表示
		int factoryAmount = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_AMOUNT", 0 );
		totalAmount.text = factoryAmount.ToString();
		int todayAmountValue = ReportModel.GetTodayFactoryNo();
		todayAmount.text = todayAmountValue.ToString();

		//砂糖取得
		int sugarAmountValue = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SUGAR_AMOUNT", 0 );
		int sugarMax = Snack.sugarMaxArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", 0 )];
		sugarAmount.text = sugarAmountValue + "/" + sugarMax;
		if ( sugarAmountValue == 0 ) {
			addSugarButton.SetActive( true );
		} else {
			addSugarButton.SetActive( false );
		}

		//魔力取得
		int magicAmountValue = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_MAGIC_AMOUNT", 0 );
		int magicMax = Snack.magicMaxArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT", 0 )];
		magicAmount.text = magicAmountValue + "/" + magicMax;
		if ( magicAmountValue == 0 ) {
			addMagicButton.SetActive( true );
		} else {
			addMagicButton.SetActive( false );
		}

		//お菓子の取得と表示
		int snackLevel = Snack.snackLevelArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_TYPE", 0 )];
		// The first snackLevel slots are unlocked (snack type 0 unlocks 2). Those show white with
		// their stock and accept presses; the rest turn black, are disabled and show a dash.
		for ( int i = 0 ; i < NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR ; i++ ) {
			if ( i < snackLevel ) {
				snackImageArray[i].color = Color.white;
				int cookieAmount = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_AMOUNT" + i, 0 );
				snackTextArray[i].text = cookieAmount.ToString();
				snackImageArray[i].gameObject.GetComponent<SpritePressedColorButton>().Enable();
				continue;
			}
			snackImageArray[i].color = Color.black;
			snackImageArray[i].gameObject.GetComponent<SpritePressedColorButton>().Disable();
			snackTextArray[i].text = "-";
		}
	}

	public void Wrong() {
	}

	/// <summary>
	/// Chooses which snack a correct answer makes, in priority order. One magic makes the highest
	/// unlocked snack; otherwise one sugar makes a random unlocked one; otherwise a lucky roll
	/// gives a random one for free; otherwise snack 0. Example with 4 unlocked: magic gives index
	/// 3, and sugar gives 0 to 3, since integer Random.Range excludes its upper bound.
	/// </summary>
	private void MakeSnack() {
		makeAmount++;

		//砂糖への補充
		int magicAmountValue = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_MAGIC_AMOUNT", 0 );
		int snackLevel = Snack.snackLevelArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_TYPE", 0 )];
		int sugarAmountValue = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SUGAR_AMOUNT", 0 );

		int snackIndex;
		if ( magicAmountValue > 0 ) {
			snackIndex = snackLevel - 1;
			magicAmountValue--;
			IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_MAGIC_AMOUNT", magicAmountValue );
		} else if ( sugarAmountValue > 0 ) {
			snackIndex = UnityEngine.Random.Range( 0, snackLevel );
			sugarAmountValue--;
			IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_SUGAR_AMOUNT", sugarAmountValue );
		} else if ( UnityEngine.Random.Range( 0, 1000 ) == 777 ) {
			snackIndex = UnityEngine.Random.Range( 0, snackLevel );
		} else {
			snackIndex = 0;
		}

		//お菓子取得
		int snackAmount = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_AMOUNT" + snackIndex, 0 );
		snackAmount++;
		IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_SNACK_AMOUNT" + snackIndex, snackAmount );
		snackTextArray[snackIndex].gameObject.GetComponentInChildren<Animator>().SetTrigger( "Make" );
	}

	public void ExtendButton() {
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim( "PopUpFactoryExpand" ).GetComponent<PopUpFactoryExpandController>().onFinish = () => { Show(); };
	}

	private void RuleButton() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmFactoryRule", true );
	}

	public void Snack1() {
		GiveSnack( 0 );
	}

	public void Snack2() {
		GiveSnack( 1 );
	}

	public void Snack3() {
		GiveSnack( 2 );
	}

	public void Snack4() {
		GiveSnack( 3 );
	}

	public void Snack5() {
		GiveSnack( 4 );
	}

	public void Snack6() {
		GiveSnack( 5 );
	}

	public void Snack7() {
		GiveSnack( 6 );
	}

	public void Snack8() {
		GiveSnack( 7 );
	}

	public void Snack9() {
		GiveSnack( 8 );
	}

	public void Snack10() {
		GiveSnack( 9 );
	}

	/// <summary>
	/// Feeds one stored snack to every occupied open deck slot. A locked index opens the unlock
	/// popup, which redraws through Show; an empty stock does nothing.
	/// </summary>
	private void GiveSnack( int index ) {
		int snackLevel = Snack.snackLevelArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_TYPE", 0 )];

		if ( index >= snackLevel ) {
			PopUpFactoryExpandController.ShowSnackLevelPopUp( Show );
			return;
		}

		int snackAmount = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SNACK_AMOUNT" + index, 0 );
		if ( snackAmount <= 0 ) {
			return;
		}

		snackAmount--;
		IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_SNACK_AMOUNT" + index, snackAmount );
		int snackEffect = Snack.snackEffectArray[index];

		for ( int i = 0 ; i < 5 ; i++ ) {
			// Uses the same open-slot rule as UpdateDeck, but closed slots are skipped instead of
			// ending the loop.
			int wakuLevel = IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_WAKU_LEVEL", 0 );
			if ( i > wakuLevel ) {
				continue;
			}
			var cardOnHand = FactoryUtil.GetSelectedCardOnHandId( i + 1 );
			if ( cardOnHand == null ) {
				continue;
			}
			int exVar = cardOnHand.ex + snackEffect;
			int levelVar = cardOnHand.level;
			Card cardVar = CardDao.GetInst().Get( cardOnHand.cardId );
			int exNext = CardLevelDao.GetInst().GetEx( levelVar + 1 );

			// Carries leftover experience through each level gained. Example: ex 250 plus 100
			// gives 350 against a need of 300, so the level rises, 50 remains, and that is checked
			// against the next need. At the cap, experience is zeroed and the loop stops.
			while ( exVar >= exNext ) {
				if ( levelVar >= (int) ( cardVar.lvMax * cardOnHand.GetExceedLimitRate() ) ) {
					exVar = 0;
					break;
				}
				levelVar += 1;
				exVar -= exNext;
				exNext = CardLevelDao.GetInst().GetEx( levelVar + 1 );
				deckCardArray[i].gameObject.GetComponent<Animator>().SetTrigger( "LevelUp" );
				SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect( "SfxLevelup" );
			}

			cardOnHand.level = levelVar;
			cardOnHand.ex = exVar;
			CardOnHandDao.GetInst().Update( cardOnHand );

			GameObject effect = SingletonMonoBehaviour<EffectManager>.Instance.Show( "EffectSnackNo", deckNextArray[i].gameObject );
			effect.GetComponent<SnackNoEffectController>().Show( snackEffect );
		}

		UpdateDeck();
		Show();
		snackImageArray[index].gameObject.GetComponent<Animator>().SetTrigger( "Use" );
	}

	/// <summary>
	/// Offers a sugar refill for cookies; if the player lacks cookies, a notice opens and nothing
	/// changes. Analytics records the sugar label as it read before the refill.
	/// </summary>
	public void AddSugar() {
		ConfirmCommon confirm =
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmFactoryAddSugarMaxLevel", true )
				.GetComponent<ConfirmCommon>();
		confirm.SetTitle( "砂糖を回復しますか？" );
		confirm.SetNote( $"クッキー{NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR}こで上限まで回復します。" );
		confirm.onYes = () => {
			if ( !UserInfoDao.GetInst().HasEnoughCookie( NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR ) ) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmLackOfCookie", true );
				return;
			}
			UserInfoDao.GetInst().ConsumeCookie( NEED_COOKIE_AMOUNT_FOR_RECOVER_SUGAR, "FactoryAddSugar" );
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie( "Factory_AddSugar", sugarAmount.text, -1 * 10 );
			RecoverSugar();
			Show();
		};
	}

	/// <summary>
	/// Sets sugar to the cap for its level instead of adding, so 3 of 15 becomes 15.
	/// </summary>
	private void RecoverSugar() {
		int sugarMax = Snack.sugarMaxArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_SUGAR_MAX_AMOUNT", 0 )];
		IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_SUGAR_AMOUNT", sugarMax );
	}

	private void RecoverMagic() {
		int magicMax = Snack.magicMaxArray[IxdaLixPlayerPrefs.GetInt( "PRF_KEY_FOCTORY_MAGIC_MAX_AMOUNT", 0 )];
		IxdaLixPlayerPrefs.SetInt( "PRF_KEY_FOCTORY_MAGIC_AMOUNT", magicMax );
	}

	/// <summary>
	/// Offers a magic refill for chocolate. On success, the refill and redraw happen before the
	/// chocolate is consumed, so the analytics label already shows the refilled value.
	/// </summary>
	public void AddMagic() {
		ConfirmCommon confirm =
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmFactoryAddMagicLevel", true )
				.GetComponent<ConfirmCommon>();
		confirm.SetNote( $"チョコ{NEED_CHOCORATE_AMOUNT_FOR_RECOVER_MAGIC}こで上限まで回復します。" );
		confirm.onYes = () => {
			//足りない場合は追加購入促し
			if ( !UserInfoDao.GetInst().HasEnoughChocolate( NEED_CHOCORATE_AMOUNT_FOR_RECOVER_MAGIC ) ) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm( "ConfirmLackOfChocolate", true )
					.GetComponent<ConfirmLackOfChocolateController>()
					.SetFromInfo( "AddMagic" );
				return;
			}
			RecoverMagic();
			Show();
			UserInfoDao.GetInst().ConsumeChocolate( NEED_CHOCORATE_AMOUNT_FOR_RECOVER_MAGIC, "FactoryAddMagic" );
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate( "Factory_AddMagic", magicAmount.text, -1 * NEED_CHOCORATE_AMOUNT_FOR_RECOVER_MAGIC );
		};
	}

	public void CharactorSelectButton() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Save();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen( "ScreenFactoryCharactorSelect" );
	}
}
