/*
 * Runs a step-by-step first-play tutorial as Unity coroutines and resumes it from a progress
 * number kept in player prefs. Starttutorial reads that number, rebuilds the hand, deck, gold or
 * stage state the step expects, and starts the matching coroutine on the storage facade. Each step
 * shows the tutorial overlay, locks unrelated UI, and polls every frame for the screens or state
 * it waits on. When a step ends it writes the next progress value; the stage steps do this only
 * when the review screen allows the bonus. Most waits share one static flag, and the last stage
 * step calls Starttutorial again so the gacha step follows at once.
 */
using UnityEngine;
using System.Collections;

/// <summary>
/// チュートリアル進行管理
/// </summary>
public class TutorialManager
{
	/// <summary>
	/// This is the exit condition of most polling loops below, and Loop reads it too, so clearing
	/// it also ends any finger animation that Loop is repeating. Each wait sets it true just before
	/// looping, and a dialogue callback or a polled condition clears it. Because it is static,
	/// every coroutine here sees the writes of every other.
	/// </summary>
	private static bool waiting = true;

	/// <summary>
	/// クエストの後
	/// </summary>
	public const int DoneAsakusa = 1;

	/// <summary>
	/// デッキ編成の後
	/// </summary>
	public const int DoneSetAsatyan = 2;

	/// <summary>
	/// 巣鴨の後
	/// </summary>
	public const int DoneSugamo = 3;

	/// <summary>
	/// 強化の後
	/// </summary>
	public const int DoneStorengthen = 4;

	/// <summary>
	/// 港区の後
	/// </summary>
	public const int DoneMinato = 5;

	/// <summary>
	/// 進化の後
	/// </summary>
	public const int DoneProgress = 6;

	/// <summary>
	/// 六本木の後
	/// </summary>
	public const int DoneRoppongi = 7;

	/// <summary>
	/// 明治神宮の後
	/// </summary>
	public const int DoneMeigizingu = 8;

	/// <summary>
	/// ガチャが見える
	/// </summary>
	public const int DoneClearGacha = 9;



	/// <summary>
	/// チュートリアル開始してみる
	/// 開始した場合true
	/// </summary>
	/// <returns><c>true</c>, if starttutorial was nowed, <c>false</c> otherwise.</returns>
	public static bool Starttutorial ()
	{
		// Counts get-card records. Nine or more (cardNum 9 gives 9 > 8) clears and commits
		// needTutorial and returns false without starting any sequence, whatever the stored
		// progress is.
		int cardNum = GetCardRecordDao.GetInst ().TotalCard ();

		//ゆるキャラ9枚かすでにチュートリアル終了している場合、やり直しはできない
		if (cardNum > 8) {
			GameFlagDao.GetInst ().needTutorial = false;
			GameFlagDao.GetInst ().Commit ("needTutorial");
			return false;
		}



		// Progress 0 is the default when nothing is stored. Progress 9, written by StartGacha,
		// matches no case, so no sequence starts but true is still returned.
		switch (GetNowProgress()) {
		case 0:
			//削除チュートリアル最初から
			CardOnHandDao.GetInst().DeleteById(DeckInfoArrayDao.GetInst().Get(0,2));
			CardOnHandDao.GetInst().DeleteById(DeckInfoArrayDao.GetInst().Get(0,3));
			CardOnHandDao.GetInst().DeleteById(DeckInfoArrayDao.GetInst().Get(0,4));
			CardOnHandDao.GetInst().DeleteById(DeckInfoArrayDao.GetInst().Get(0,5));
			DeckInfoArrayDao.GetInst().Set(0, 2, 0);
			DeckInfoArrayDao.GetInst().Set(0, 3, 0);
			DeckInfoArrayDao.GetInst().Set(0, 4, 0);
			DeckInfoArrayDao.GetInst().Set(0, 5, 0);

			// Removes the get-card records for the four initial-deck constants, from the same
			// store that TotalCard counted above.
			GetCardRecordDao.GetInst().Delete(MyConst.initialDeckSecond);
			GetCardRecordDao.GetInst().Delete(MyConst.initialDeckThird);

			GetCardRecordDao.GetInst().Delete(MyConst.initialDeckForth);

			GetCardRecordDao.GetInst().Delete(MyConst.initialDeckFifth);

			//持っているゆるキャラが複数なら削除する。
			if(CardOnHandDao.GetInst().GetAmount() > 1)
			{
				// With more than one card in hand, the hand is wiped and rebuilt as a single card
				// 9999 in slot 1. With one card or none, the hand is left as it is.
				CardOnHandDao.GetInst().DeleteAll();
				var cardId = CardOnHandDao.GetInst().GetNewCard(9999,1,0);
				DeckInfoArrayDao.GetInst().Set(0, 1, cardId);
			}
			// Stopping every coroutine on the facade first ends any sequence still running from an
			// earlier attempt before the Asakusa step starts. The other cases start their
			// coroutine without this.
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StopAllCoroutines();
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartTutorialAsakusa());
			break;
		case 1:
			// Rebuilds the hand as card 9999 in slot 1, plus card 21 kept out of the deck, and
			// zeroes slots 2 to 5. StartDeckSetAsaChan then waits until slot 2 becomes nonzero,
			// which happens once the player drags a card into it.
			CardOnHandDao.GetInst().DeleteAll();
			DeckInfoArrayDao.GetInst().Set(0, 1, CardOnHandDao.GetInst().GetNewCard(9999,1,0));
			int asakusaCard = CardOnHandDao.GetInst().GetNewCard(21, 1, 0);
			DeckInfoArrayDao.GetInst().Set(0, 2, 0);
			DeckInfoArrayDao.GetInst().Set(0, 3, 0);
			DeckInfoArrayDao.GetInst().Set(0, 4, 0);
			DeckInfoArrayDao.GetInst().Set(0, 5, 0);
		
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartDeckSetAsaChan());
			break;
		case 2:
			// Sets up the state after deck editing: card 9999 in slot 1 and card 21 in slot 2. If
			// stage 2 is not open, stage 1 is marked cleared so that stage 2, which the Sugamo
			// step challenges, can be entered.
			CardOnHandDao.GetInst().DeleteAll();
			DeckInfoArrayDao.GetInst().Set(0, 1, CardOnHandDao.GetInst().GetNewCard(9999, 1, 0));
			DeckInfoArrayDao.GetInst().Set(0, 2, CardOnHandDao.GetInst().GetNewCard(21, 1, 0));
		
			if(!StageStateDao.GetInst().IsOpen(StageDao.GetInst().Get(2)))
			{
				StageStateDao.GetInst().ClearStage(StageDao.GetInst().Get(1));
			}
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartTutorialSugamo());
			break;
		case 3:
			//レベルを1に戻す
			var list = CardOnHandDao.GetInst().GetAll();
			foreach(CardOnHand model in list)
			{
				// Only cards whose level is not 1 are written back, so cards already at level 1
				// cost no Update call.
				if(model.level != 1)
				{
					model.level = 1;
					CardOnHandDao.GetInst().Update(model);
				}
			}
			//ゴールドを10000円になるように調整
			if(UserInfoDao.GetInst().gold < 10000)
			{
				// Tops gold up rather than setting it. At 3,500 gold the call grants 6,500 to
				// reach 10,000; at 10,000 or more nothing changes.
				UserInfoDao.GetInst().ObtainGold(10000 - UserInfoDao.GetInst().gold);
			}

			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartStrengthen ());
			break;
		case 4:
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartMinatoku ());
			break;
		case 5:
			//ゴールドを10000円になるように調整
			if(UserInfoDao.GetInst().gold < 10000)
			{
				UserInfoDao.GetInst().ObtainGold(10000 - UserInfoDao.GetInst().gold);
			}

			// Rebuilds the hand for the evolution step: card 9999 in slot 1 and card 21 in slot 2,
			// here created with 10 as the second argument where the other cases pass 1.
			CardOnHandDao.GetInst().DeleteAll();
			DeckInfoArrayDao.GetInst().Set(0, 1, CardOnHandDao.GetInst().GetNewCard(9999, 1, 0));
			DeckInfoArrayDao.GetInst().Set(0, 2, CardOnHandDao.GetInst().GetNewCard(21, 10, 0));
		
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine(StartProgress());
			break;
		case 6:
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine (StartRoppongi ());
			break;
		case 7:
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine (StartMeigizingu ());
			break;
		case 8:
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.StartCoroutine (StartGacha ());
			break;
		}
		return true;
	}

	/// <summary>
	/// This is the final step, reached when StartMeigizingu calls Starttutorial with progress 8. It
	/// opens the special-gacha confirm popup if the quest screen is up, then waits for that popup.
	/// In the first dialogue callback it grants five chocolate, presses the popup's chocolate
	/// button by message, and records completion. After the gacha screen reports it is finished, a
	/// second dialogue fills deck slots 3 to 5.
	/// </summary>
	public static IEnumerator StartGacha(){

			if(SingletonMonoBehaviour<ScreenManager>.Instance.isShown("ScreenQuest(Clone)"))
			{	
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("ConfirmClearSpecialGacha", 1, false, true);
			}
			// Polls every frame because the popup may not be visible on the frame ShowPopUp is
			// called.
			while (!SingletonMonoBehaviour<PopUpManager>.Instance.isShown("ConfirmClearSpecialGacha(Clone)"))
			{
				yield return null;
			}
			var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);
			var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController>();
			tutorialEffect.EnableTap();
			tutorialEffect.HideFinger();
			tutorialEffect.SetY(-40f);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
			tutorialEffect.Set("東京クリアおめでとう！\nチュートリアルはこれで完了だよ！\n最後に僕からのプレゼントだ！", 2f, 0f, 140f, () =>
				{
					UserInfoDao.GetInst().ObtainChocolate(5);
					// nowShownPopUp[0] is taken to be the gacha confirm popup opened above.
					// SendMessage calls its ChocoButton method by name.
					SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp[0].SendMessage("ChocoButton");
					effectTutorial.SetActive(false);
					// Completion is stored before the gacha plays out. Progress becomes 9, which
					// Starttutorial's switch ignores, and needTutorial is cleared and committed,
					// so a restart after this point replays no step.
					SetTutorialProgress(TutorialManager.DoneClearGacha);

					//チュートリアルを実際に終了する
					GameFlagDao.GetInst().needTutorial = false;
					GameFlagDao.GetInst().Commit("needTutorial");

					FirebaseAnalyticsWrapper101.EventTutorialComplete();
				}, true);


			// Once the confirm popup closes, the first shown screen is taken to be the gacha
			// screen, and its GachaOther is polled every frame until IsFinish returns true.
			while (SingletonMonoBehaviour<PopUpManager>.Instance.isShown("ConfirmClearSpecialGacha(Clone)"))
			{
				yield return null;
			}
			var gachaCon = SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<GachaOther>();
			while(!gachaCon.IsFinish())
			{
				yield return null;
			}
			effectTutorial.SetActive(true);
			tutorialEffect.Set("強力なキャラが出たね！！\nデッキにセットしとくね！\nLet’s enjoy 英語物語！！", 2f, 0f, 0f, () =>
				{
					GameObject.Destroy(effectTutorial);
					// In this callback the overlay is destroyed first. GetLatest is taken as the
					// card just drawn and goes into slot 3, and new cards 1 and 2 are created into
					// slots 4 and 5.
					DeckInfoArrayDao.GetInst().Set(0, 3, CardOnHandDao.GetInst().GetLatest().id);
					DeckInfoArrayDao.GetInst().Set(0, 4, CardOnHandDao.GetInst().GetNewCard(1, 1, 0));
					DeckInfoArrayDao.GetInst().Set(0, 5, CardOnHandDao.GetInst().GetNewCard(2, 1, 0));

				}, true);

	}

	/// <summary>
	/// 東京クリアした後の
	/// </summary>
	/// <returns>The minatoku.</returns>
	private static IEnumerator StartMinatoku ()
	{
		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage");
		prefab.GetComponent<PopUpStageController> ().ShowStage (EnumProvince.Tokyo);

		// BGM切り替え.
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();
		// The two one-frame yields give the popup and overlay a frame to build before the main
		// menu and close button are looked up by name.
		yield return null;

		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();

		yield return null;

		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}

		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (0f, -402.5f, 40f);
		tutorialEffect.SetY(-50f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		// The dialogue callback enters stage 3 and hides the overlay. Nothing waits on the
		// callback itself; the loop below polls for the exploration navi instead.
		tutorialEffect.Set ("次の目的地「港区」を目指そう！", 1.4f, -30f, 340f, () => {
			ChallengeUtil.GoNomalStage(StageDao.GetInst().Get(3), 1f, 1f);
			effectTutorial.SetActive(false);
		}, false);

		waiting = true;
		GameObject navi = null;
		// Polls by name each frame until the exploration navi exists. It then disables skills and
		// hides the player-skill button and the retire part, so neither can be used during the
		// lesson.
		while(waiting)
		{
			navi = GameObject.Find("PartExploreNavi(Clone)");
			if(navi != null)
			{	
				var naviCon = navi.GetComponent<PartExploreNavi> ();
				naviCon.DisableSkill();
				naviCon.playerSkillButton.SetActive (false);
				navi.transform.FindChild ("PartExploreNaviRetire").gameObject.SetActive (false);
				waiting = false;
			}
			yield return null;
		}

		waiting = true;
		GroupQuizeController groupQuizeController = null;
		while(waiting)
		{
			if(groupQuizeController == null)
			{
				// The quiz controller is looked up until found. Then the ally count and skill-mark
				// sprites are hidden, and all four cached genres are set to FireWaterWind and
				// shown again through Show so the panels pick up the change. Genre.cash needs at
				// least four entries here.
				groupQuizeController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupQuizeController>();
				if(groupQuizeController != null)
				{
					var partAllyCons = groupQuizeController.transform.root.GetComponentsInChildren<PartAllyController>();
					foreach(var partAllyCon in partAllyCons)
					{
						partAllyCon.countSprite.gameObject.SetActive (false);
						partAllyCon.partSkillMark.gameObject.SetActive (false);
					}

					Genre.cash[0].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[1].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[2].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[3].attribute = EnumAttribute.FireWaterWind;

					groupQuizeController.genre1.GetPartCompornent<PartGenreController>().Show(0, false);
					groupQuizeController.genre2.GetPartCompornent<PartGenreController>().Show(1, false);
					groupQuizeController.genre3.GetPartCompornent<PartGenreController>().Show(2, false);
					groupQuizeController.genre4.GetPartCompornent<PartGenreController>().Show(3, false);
					waiting = false;
				}
			}
			yield return null;
		}

		// Clicks on the effect manager stay off through the next three dialogues; only the third
		// callback calls EnableClick. The quiz controller's inTime is set false before each of the
		// first two explanations.
		effectTutorial.SetActive(true);
		SingletonMonoBehaviour<EffectManager> .Instance.DisableClick ();
		tutorialEffect.DisableTap ();
		tutorialEffect.SetFinger (90f, -385, 350f);
		waiting = true;
		groupQuizeController.inTime = false;
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 0f, 30f, iTween.EaseType.easeInOutQuad, iTween.LoopType.pingPong);

		tutorialEffect.SetY (-20f);
		tutorialEffect.LockFinger (true);
		// The first two dialogues each clear waiting in their callback, and the loop after each
		// one holds the coroutine until that happens, so the three texts appear strictly in order.
		tutorialEffect.Set("次は属性の説明をするよ！\nゆるキャラは火・水・風の属性があるんだ！", 2f, 0f, 350f, () => {
			waiting = false;
		}, true);

		while (waiting) {
			yield return null;
		}

		waiting = true;
		groupQuizeController.inTime = false;
		tutorialEffect.SetY(-40f);
		tutorialEffect.Set("火は風に強く、水は火に強く、風は\n水に強い、ジャンケンのような関係に\nなってるよ！", 2f, 0f, 350f, () => {
			waiting = false;
		}, true);

		while(waiting)
		{
			yield return null;
		}

		waiting = true;
		tutorialEffect.LockFinger (false);
		tutorialEffect.SetY (-20f);
		// This callback only turns clicks back on and leaves waiting set. The loop below ends when
		// the review list screen appears after the stage, not when this dialogue closes.
		tutorialEffect.Set("属性を上手く利用して\n敵に大ダメージを与えよう！", 2f, 0f, 350f, () => {
			SingletonMonoBehaviour<EffectManager> .Instance.EnableClick ();
		}, true);

		while(waiting)
		{
			if (GameObject.Find ("ScreenReviewList(Clone)")) {
				waiting = false;
			}
			yield return null;			
		}
		// Progress advances to DoneMinato only if the review list reports canGetBonus. Otherwise
		// the stored value stays 4, and the next Starttutorial replays this sequence.
		if (SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenReviewListController>().canGetBonus) {
			SetTutorialProgress(TutorialManager.DoneMinato);
		}

		GameObject.Destroy (effectTutorial);
	}

	/// <summary>
	/// 強化チュートリアル
	/// </summary>
	/// <returns>The strengthen.</returns>
	private static IEnumerator StartStrengthen ()
	{
		// Opens the team popup and waits out the loading effect before the main menu is looked up.
		// Its buttons are then disabled, and only the team button's sprite is recolored white.
		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTeam", 1, false, true);
		while(SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()){
			yield return null;
		}

		var mainMenu = GameObject.Find("PartMainMenu(Clone)");
		mainMenu.GetComponentInChildren<PartMainMenuController>().DisableAllButton();
		mainMenu.transform.FindChild("ButtonTeam").GetComponent<SpriteRenderer>().color = Color.white;
		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();
		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (0f, -355f, 208f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);

		//左下のゆるキャラをタップする
		waiting = true;
		tutorialEffect.SetY(-60f);
		// The callback clears waiting and hides the overlay. The strengthen screen is opened only
		// after this.
		tutorialEffect.Set("さっき手に入れたぴよ子を合成して\nゆるキャラを強化してみよう！\n「鍛える」ボタンをタップして！", 1.7f, 1f, 440f, () => {
			waiting = false;
			effectTutorial.SetActive(false);
		}, false);

		while (waiting) {
			yield return null;
		}

		//ピヨリンがいなかった場合用の対処しょ
		if(!CardOnHandDao.GetInst().HasCard(153)){
			CardOnHandDao.GetInst().GetNewCard(153, 1, 0);
		}

		waiting = true;
		effectTutorial.SetActive(true);
		// The screen callback disables every box collider on the new screen, then re-enables only
		// the leader-card anchor and icon 02, hides the back anchor, and turns clicks back on.
		// This leaves dragging into the leader slot as the only action.
		SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenTeamStrengthen", delegate(GameObject screen) {
			//最初は、何もタッチできない様にしておく
			foreach(var collider in screen.GetComponentsInChildren<BoxCollider>()) {
				collider.enabled = false;
			}
			GameObject.Find("AnchorLeaderCard").GetComponentInChildren<BoxCollider>().enabled = true;
			GameObject.Find("AnchorIcon02").GetComponentInChildren<BoxCollider>().enabled = true;
			screen.transform.FindChild("PartBackAnchor").gameObject.SetActive(false);
			SingletonMonoBehaviour<EffectManager> .Instance.EnableClick ();
		}, false);

		tutorialEffect.DisableTap ();
		var finger = tutorialEffect.finger;
		tutorialEffect.SetY(-40f);
		tutorialEffect.Set("強化にするキャラをタップしたまま、\n左上まで動かし、\nそこで離してみよう！", 2f, 1f, 195f, () => {
		}, false);

		// The controller is read right after ShowScreen, and HasLeaderCard is polled on it below,
		// so the screen must already be current at this point.
		var strenghtenCon = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenTeamStrengthenController>();

		waiting = true;
		// Loop restarts the drag-hint animation toward the leader slot every 1.6 s until waiting
		// is cleared. It runs on the overlay, so StopAllCoroutines on the overlay also ends it.
		tutorialEffect.StartCoroutine(Loop(1.6f, () => {
			TweenFacade.Stop(finger);
			tutorialEffect.SetFinger (225f, -190f, -60f);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.9f, -140f, 430f, iTween.EaseType.easeInOutQuad, iTween.LoopType.none);
		}));

		SingletonMonoBehaviour<EffectManager> .Instance.EnableClick ();

		// When HasLeaderCard turns true, the flag is cleared without yielding. This ends both this
		// loop and the Loop animation at its next check; otherwise the loop waits one frame.
		while (waiting) {
			if(strenghtenCon.HasLeaderCard()){
				waiting = false;
			}else
			{
				yield return 0;
			}
		}
		tutorialEffect.StopAllCoroutines ();
		// Swaps the allowed targets: the leader anchor and icon 02 are locked, while icon 03 and
		// every delete-icon collider are enabled for the material drag.
		GameObject.Find("AnchorLeaderCard").GetComponentInChildren<BoxCollider>().enabled = false;
		GameObject.Find("AnchorIcon02").GetComponentInChildren<BoxCollider>().enabled = false;
		GameObject.Find("AnchorIcon03").GetComponentInChildren<BoxCollider>().enabled = true;
		foreach(var col in strenghtenCon.GetComponentsInChildren<PartDeleteIconController>()){
			col.GetComponent<BoxCollider>().enabled = true;
		}

		tutorialEffect.Hide();
		yield return new WaitForSeconds(0.3f);
		tutorialEffect.DisableTap ();
		tutorialEffect.SetY(-40f);
		//素材を選択する
		waiting = true;
		tutorialEffect.DisableTap ();
		tutorialEffect.Set("素材にするキャラをタップしたまま、\n右上の場所まで動かし、\nそこで離してみよう！", 2.3f, 15f, 195f, () => {
		}, false);

		// waiting is set again before the second Loop starts. Loop checks the flag before doing
		// anything, so starting it while the flag is false would show no hint.
		waiting = true;
		tutorialEffect.ChangeOko2();
		tutorialEffect.StartCoroutine(Loop(1.6f, () => {
			TweenFacade.Stop(finger);
			tutorialEffect.SetFinger (225f, -60f, -60f);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.9f, -120f, 460f, iTween.EaseType.easeInOutQuad, iTween.LoopType.none);
		}));

		while (waiting) {
			if(strenghtenCon.HasSacrifice()){
				waiting = false;
			}else
			{
				yield return 0;
			}
		}
		tutorialEffect.StopAllCoroutines ();
		// After a material is placed, every collider under the strengthen controller is disabled,
		// and only the OK button part is enabled again.
		foreach(var box in strenghtenCon.GetComponentsInChildren<BoxCollider>()) {
			box.enabled = false;
		}
		GameObject.Find("PartOkButton(Clone)").GetComponent<BoxCollider>().enabled = true;
		tutorialEffect.Hide();
		yield return new WaitForSeconds(0.3f);

		//OKボタンを押す
		TweenFacade.Stop(finger);
		tutorialEffect.DisableTap ();
		tutorialEffect.SetFinger (0f, 0f, 80f);
		tutorialEffect.SetY(-20f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.Set("OKボタンを押して合成を開始しよう！", 1.5f, 0f, 255f, () => {
		}, false);
		tutorialEffect.ChangeOko1();

		waiting = true;
		// Waits first for the strengthen animation popup, then for AnchorOkButton. GameObject.Find
		// returns only active objects, so the button is found once it is shown, and the next frame
		// checks that it is still active before the closing dialogue.
		while(!SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopupStrAnimationNew(Clone)")){
			yield return 0;
		}
		tutorialEffect.Hide();

		GameObject okButton = null;
		while (waiting) {
			if(okButton == null){
				okButton = GameObject.Find("AnchorOkButton");
			}else if(okButton != null && okButton.activeSelf)
			{
				waiting = false;
			}
			yield return 0;
		}
		tutorialEffect.EnableTap ();
		tutorialEffect.HideFinger ();
		tutorialEffect.SetY(-20f);
		//コールバック
		effectTutorial.SetActive(true);
		tutorialEffect.Set("浅ちゃんが強くなったね！\nさっそく次のステージに挑戦だ！", 1.5f, 0f, 655f, () => {
			GameObject.Destroy(effectTutorial);
			// Progress 4 is written only in this final callback, which also returns to the quest
			// screen. Leaving earlier keeps progress 3, so the step replays with levels and gold
			// reset.
			SetTutorialProgress(TutorialManager.DoneStorengthen);
			SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenQuest", null, false);
		}, false);

	}

	/// <summary>
	/// 「鍛える」の操作をループさせる
	/// </summary>
	/// <returns>The loop.</returns>
	/// <param name="waitTime">Wait time.</param>
	/// <param name="callBack">Call back.</param>
	static private IEnumerator Loop(float waitTime, System.Action callBack){
		// Calls the callback at once and again every waitTime seconds while the shared flag is
		// set; with 1.6 the animation restarts at 0, 1.6 and 3.2 s, and so on. The flag is checked
		// only between waits, so clearing it ends the loop at the next wake-up.
		while(waiting){
			callBack.Invoke();
			yield return new WaitForSeconds(waitTime);
		}
	}

	/// <summary>
	///浅草の後の、デッキ編成チュートリアル
	/// </summary>
	/// <returns>The new screen.</returns>
	private static IEnumerator StartDeckSetAsaChan()
	{

		// The screen callback disables and hides the page-navigation back and next buttons. It
		// then disables every collider except the second allies-card anchor and icon 02, removes
		// the back anchor, and turns clicks off; the first dialogue's callback turns clicks back
		// on.
		SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenDeckEdit", delegate(GameObject screen) {
			//デッキをすぐに決定できない様に前後の操作を無効化する
			var navi = GameObject.Find("NaviGroup").GetComponent<SimplePageNavi> ();
			navi.backButton.SetAllChildColiderEnable(false);
			navi.backButton.SetAllChildRendererEnable(false);
			navi.nextButton.SetAllChildColiderEnable(false);
			navi.nextButton.SetAllChildRendererEnable(false);

			//最初は、何もタッチできない様にしておく
			foreach(var collider in screen.GetComponentsInChildren<BoxCollider>()) {
				collider.enabled = false;
			}
			GameObject.Find("AnchorAlliesCard2").GetComponentInChildren<BoxCollider>().enabled = true;
			GameObject.Find("AnchorIcon02").GetComponentInChildren<BoxCollider>().enabled = true;
			GameObject.Find("PartBackAnchor").SetActive (false);
			SingletonMonoBehaviour<EffectManager> .Instance.DisableClick ();

		}, false);

		while(SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading())
		{
			yield return null;
		}

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController>();
		tutorialEffect.EnableTap();
		var finger = tutorialEffect.finger;
		finger.SetActive(false);
		tutorialEffect.SetY(-10f);
		tutorialEffect.Set("さっき手に入れた浅ちゃんを\nデッキに入れてみよう！", 2f, 1f, 195f, () =>
		{
			waiting = false;
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		}, true);

		waiting = true;
		while (waiting) {
			yield return null;
		}

		tutorialEffect.EnableTap ();
		//デッキを選択する操作
		tutorialEffect.SetFinger(315f, -260f, -70f);
		waiting = true;
		tutorialEffect.DisableTap ();
		// The hint animates from the card toward the deck slot, and Loop replays it every 1.6 s
		// while waiting stays true.
		tutorialEffect.StartCoroutine(Loop(1.6f, () => {
			TweenFacade.Stop(finger);
			tutorialEffect.SetFinger (315f, -260f, -70f);
			TweenFacade.MoveXYByLoop(finger, 0.3f, 1f, 30f, 420f, iTween.EaseType.easeInOutQuad, iTween.LoopType.none);
		}));
		tutorialEffect.Set("加えたいキャラをタップしたまま、\nデッキの場所の上まで動かし、\nそこではなして見よう！", 2.3f, 15f, 195f, () => {
		}, false);

		waiting = true;
		tutorialEffect.ChangeOko2();
		yield return new WaitForSeconds(0.3f);
		// Completion is detected from stored data rather than from the UI. The loop ends once deck
		// 0 slot 2 holds a nonzero card id, a slot that Starttutorial case 1 had zeroed.
		while(DeckInfoArrayDao.GetInst().Get(0, 2) == 0)
		{
			yield return null;
		}
		// Stopping the overlay's coroutines and clearing the flag ends the Loop animation before
		// the closing dialogue is shown.
		tutorialEffect.StopAllCoroutines();
		waiting = false;
		tutorialEffect.Hide();
		yield return new WaitForSeconds(0.3f);
		tutorialEffect.EnableTap ();
		finger.SetActive(false);

		tutorialEffect.Set("これで準備は完了だ！\n浅ちゃんと一緒に次の場所へGO!", 2f, 0f, 195f, () =>
		{
			// Progress 2 is written only when this final callback runs. The same callback destroys
			// the overlay and shows the quest screen.
			SetTutorialProgress(TutorialManager.DoneSetAsatyan);
			GameObject.Destroy(effectTutorial);
			SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenQuest", null, false);
		}, true);
		tutorialEffect.ChangeOko1 ();

	}

	/// <summary>
	/// 浅草チュートリアル
	/// ・早押し問題説明
	/// ・浅ちゃんがゲットできる
	/// </summary>
	/// <returns>The tutorial.</returns>
	private static IEnumerator StartTutorialAsakusa ()
	{
		// Opens the Tokyo stage popup with quest BGM, waits out loading, then builds the overlay,
		// locks the main menu and grays the close button. The first dialogue's callback enters
		// stage 1.
		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage");
		prefab.GetComponent<PopUpStageController> ().ShowStage (EnumProvince.Tokyo);

		// BGM切り替え.
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");

		while (SingletonMonoBehaviour<EffectManager> .Instance.isShownLoading ()) {
			yield return null;
		}
		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial",1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();
		yield return null;

		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();

		yield return null;

		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}

		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (0f, -402.5f, 328f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.Set ("さっそく最初の目的地「浅草」を目指そう！", 2f, 1f, 440f, () => {
			ChallengeUtil.GoNomalStage(StageDao.GetInst().Get(1), 1f, 1f);
			effectTutorial.SetActive(false);
		}, false);

		waiting = true;
		GameObject navi = null;
		while(waiting)
		{
			navi = GameObject.Find("PartExploreNavi(Clone)");
			if(navi != null)
			{	
				var naviCon = navi.GetComponent<PartExploreNavi> ();
				naviCon.DisableSkill();
				naviCon.playerSkillButton.SetActive (false);
				navi.transform.FindChild ("PartExploreNaviRetire").gameObject.SetActive (false);
				waiting = false;
			}
			yield return null;
		}

		//クエスト選択でスキルを全部リセット
		SkillManager.Clear() ;

		waiting = true;
		GroupQuizeController groupQuizeController = null;
		while(waiting)
		{
			if(groupQuizeController == null)
			{
				groupQuizeController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupQuizeController>();
				if(groupQuizeController != null)
				{
					var partAllyCons = groupQuizeController.transform.root.GetComponentsInChildren<PartAllyController>();
					foreach(var partAllyCon in partAllyCons)
					{
						partAllyCon.countSprite.gameObject.SetActive (false);
						partAllyCon.partSkillMark.gameObject.SetActive (false);
					}

					// Hides the attribute reference and sets all four genres to Wind, so every
					// panel in this first battle shows one attribute.
					GameObject.Find("AttributeRef").gameObject.SetActive (false);
					Genre.cash[0].attribute = EnumAttribute.Wind;
					Genre.cash[1].attribute = EnumAttribute.Wind;
					Genre.cash[2].attribute = EnumAttribute.Wind;
					Genre.cash[3].attribute = EnumAttribute.Wind;

					groupQuizeController.genre1.GetPartCompornent<PartGenreController>().Show(0, false);
					groupQuizeController.genre2.GetPartCompornent<PartGenreController>().Show(1, false);
					groupQuizeController.genre3.GetPartCompornent<PartGenreController>().Show(2, false);
					groupQuizeController.genre4.GetPartCompornent<PartGenreController>().Show(3, false);
				}
			}
			// Unlike the other stage steps, this loop also waits for inTime to become true after
			// the controller is found, so the speed explanation appears only once the controller
			// reports inTime.
			if (groupQuizeController != null && groupQuizeController.inTime) {
				waiting = false;
			}
			yield return null;

		}

		effectTutorial.SetActive(true);

		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (270f, 80f, 25f);
		waiting = true;
		// inTime is forced false while the speed explanation is shown. The callback sets it back
		// to true and calls SetStartTime on the controller before hiding the overlay.
		groupQuizeController.inTime = false;
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 100f, 0f, iTween.EaseType.easeInOutQuad, iTween.LoopType.pingPong);
		tutorialEffect.Set("問題に素早く答えるとダメージが増加するよ！"
			+ "\n問題の難易度によっても増加するので、"
			+ "\nどんどん英語力を伸ばしていこう！", 2.5f, 30f, 240f, () => {
				groupQuizeController.inTime = true;
				groupQuizeController.SetStartTime ();
				effectTutorial.SetActive(false);
			}, true);

		while (waiting) {
			
			var encountBoss = GameObject.Find("EffectEncountBoss(Clone)");
			if(encountBoss != null){
				waiting = false;
			}
			yield return null;
		}

		//ボスが死んだらドロップする
		GetCardLogic.isAsakusa = true;

		// Two separate loops require BottomToCenter to be seen before Init is accepted, so an Init
		// state reached before the boss fight does not end the wait.
		waiting = true;
		GroupWarController groupWarController = null;
		while(waiting)
		{
			if(groupWarController == null){
				groupWarController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupWarController>();
			}
			if(groupWarController != null)
			{
				if(groupWarController.state.IsState(GroupWarController.WarState.BottomToCenter))
				{
					waiting = false;
				}
			}

			yield return null;
		}

		waiting = true;
		while(waiting)
		{
			if(groupWarController.state.IsState(GroupWarController.WarState.Init))
			{
				waiting = false;
			}

			yield return null;
		}

		yield return new WaitForSeconds(0.9f);
		effectTutorial.SetActive(true);
		string asakusaDropText = "みて！カードがドロップしたよ！！"
			+ "\nどんどん倒して新しいキャラをゲットしよう！！"
			+ "\nドロップ率は敵キャラをタップすると分かるよ！";

		tutorialEffect.DisableTap ();
		tutorialEffect.SetFinger (0f, -250f, 370f);
		tutorialEffect.Set(asakusaDropText, 2.5f, 30f, 240f, () => {

			effectTutorial.SetActive(false);

		}, true);
		// isAsakusa is turned off right after the drop dialogue is set, so it stays on only from
		// the boss encounter until this point.
		GetCardLogic.isAsakusa = false;
		yield return new WaitForSeconds (0.3f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0f, 0.3f, 50f, 0f, iTween.EaseType.easeInOutQuad, iTween.LoopType.pingPong, true);

		// Scaled time is stopped here. The wait below yields each frame, which still advances with
		// timeScale 0, whereas WaitForSeconds would not.
		Time.timeScale = 0f;
		waiting = true;
		while (waiting) {
			if(GameObject.Find ("ScreenReviewList(Clone)")){
				waiting = false;
			}

			yield return null;
		}

		// DoneAsakusa is stored only when canGetBonus is true. Otherwise progress stays 0, and
		// case 0 resets the deck and replays from the start.
		if (SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenReviewListController>().canGetBonus) {
			SetTutorialProgress(TutorialManager.DoneAsakusa);
		}

		GameObject.Destroy (effectTutorial);
	}

	/// <summary>
	/// 巣鴨チュートリアル
	/// ・リーダスキルの説明
	/// ・どこでもアタック！？
	/// </summary>
	/// <returns>The tutorial.</returns>
	private static IEnumerator StartTutorialSugamo ()
	{
		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage");
		prefab.GetComponent<PopUpStageController> ().ShowStage (EnumProvince.Tokyo);

		// BGM切り替え.
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial",1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();

		string asakusaText = "次の目的地「巣鴨」を目指そう！";
		tutorialEffect.EnableTap ();
		var finger = tutorialEffect.finger;
		finger.transform.localPosition = new Vector3 (-402.5f, 190f, 2.5f);
		finger.SetActive (true);
		yield return null;
		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();
		TweenFacade.MoveXYByLoop(finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);

		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}
		waiting = true;
		// This callback opens the challenge confirm for stage 2 and clears waiting. The next
		// dialogue, shown over the confirm with the overlay at z -200, enters the stage in its own
		// callback.
		tutorialEffect.Set (asakusaText, 2f, 1f, 440f, () => {
			var screenCon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmChallenge", true);
			screenCon.GetComponent<ConfirmStageChallengeController> ().Show (StageDao.GetInst().Get(2), 1f, 1f);
			waiting = false;
		}, false);
		while (waiting) {
			yield return null;
		}
		tutorialEffect.EnableTap ();
		tutorialEffect.transform.SetLocalPositionZ (-200);
		tutorialEffect.HideFinger ();
		tutorialEffect.Set ("一番左のキャラは\nリーダスキルが発動するよ！", 2.3f, 15f, 180f, () => {
			ChallengeUtil.GoNomalStage(StageDao.GetInst().Get(2), 1f, 1f);
			effectTutorial.SetActive(false);
		}, true);

		tutorialEffect.ChangeOko1 ();

		yield return null;

		var deckEditButton = GameObject.Find("DeckEditButton");
		if(deckEditButton != null){
			deckEditButton.SetActive (false);
		}

		GameObject navi = null;
		waiting = true;

		// A material using the Custom/ShineShader shader and an IconShine component are added to
		// the Deck1 leader icon. Until the exploration navi appears, the icon is flashed once per
		// second.
		var charactor = GameObject.Find ("Deck1").GetComponentInChildren<PartIconController>().character;
		var spriteRenderer = charactor.GetComponent<SpriteRenderer>();
		spriteRenderer.material = new Material(Shader.Find("Custom/ShineShader"));
		var shine = spriteRenderer.gameObject.AddComponent<IconShine>();
		while(waiting)
		{
			navi = GameObject.Find("PartExploreNavi(Clone)");
			if(navi != null)
			{	
				var naviCon = navi.GetComponent<PartExploreNavi> ();
				naviCon.DisableSkill();
				naviCon.playerSkillButton.SetActive (false);
				navi.transform.FindChild ("PartExploreNaviRetire").gameObject.SetActive (false);
				waiting = false;
			}else {
				shine.Flush (0f);
				shine.FlashSpriteLong (true, 1.2f, 1f);
				yield return new WaitForSeconds (1f);

			}
		}



		waiting = true;
		GroupQuizeController groupQuizeController = null;
		while(waiting)
		{
			if(groupQuizeController == null)
			{
				groupQuizeController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupQuizeController>();
				if(groupQuizeController != null)
				{
					var partAllyCons = groupQuizeController.transform.root.GetComponentsInChildren<PartAllyController>();
					foreach(var partAllyCon in partAllyCons)
					{
						partAllyCon.countSprite.gameObject.SetActive (false);
						partAllyCon.partSkillMark.gameObject.SetActive (false);
					}

					GameObject.Find("AttributeRef").gameObject.SetActive (false);
					Genre.cash[0].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[1].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[2].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[3].attribute = EnumAttribute.FireWaterWind;

					groupQuizeController.genre1.GetPartCompornent<PartGenreController>().Show(0, false);
					groupQuizeController.genre2.GetPartCompornent<PartGenreController>().Show(1, false);
					groupQuizeController.genre3.GetPartCompornent<PartGenreController>().Show(2, false);
					groupQuizeController.genre4.GetPartCompornent<PartGenreController>().Show(3, false);
					waiting = false;
				}
			}
			yield return null;
		}
		effectTutorial.SetActive(true);

		string asakusaZakoText = "白いパネルは全てのキャラが攻撃できる"
			+ "\nんだよ。みんなで一気に攻撃だ！";

		tutorialEffect.EnableTap ();

		waiting = true;
		tutorialEffect.Set (asakusaZakoText, 2.5f, 30f, 900f, () => {
			effectTutorial.SetActive(false);
			waiting = false;
		}, true);
		waiting = true;
		// Each pass shines every genre panel 0.3 s apart, then waits 1 s. Clearing waiting breaks
		// the pass after the next Shine, so the loop ends about 1.3 s at most after the dialogue
		// callback.
		while(waiting)
		{
			//白ブロックを光らせる
			foreach(var partGenreCon in SingletonMonoBehaviour<ScreenManager>.Instance.screen.transform.GetComponentsInChildren<PartGenreController>())
			{
				partGenreCon.Shine();
				if(!waiting){
					break;
				}
				yield return new WaitForSeconds(0.3f);
			}
			yield return new WaitForSeconds(1.0f);
		}

		waiting = true;
		while (waiting) {
			if(GameObject.Find ("ScreenReviewList(Clone)")){
				waiting = false;
			}
			yield return null;			
		}
		// DoneSugamo is stored only with canGetBonus. Otherwise progress stays 2, and case 2
		// rebuilds the two-card deck and replays this step.
		if (SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenReviewListController>().canGetBonus) {
			SetTutorialProgress(TutorialManager.DoneSugamo);
		}

		GameObject.Destroy (effectTutorial);
	}

	/// <summary>
	/// ゆるキャラ進化
	/// </summary>
	/// <returns>The progress.</returns>
	private static IEnumerator StartProgress ()
	{
		yield return null;
		// Yields one frame, then dismisses every popup and waits out loading before the overlay is
		// built.
		SingletonMonoBehaviour<PopUpManager>.Instance.DismissAllPopUp();

		while (SingletonMonoBehaviour<EffectManager> .Instance.isShownLoading ()) {
			yield return null;
		}

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show("EffectTutorial",1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController>();
		tutorialEffect.EnableTap();
		tutorialEffect.SetFinger (315f, -240f, -460f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, -30f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);

		var present = GameObject.Find("ButtonPresent");
		if(present != null){
			present.SetActive (false);
		}

		//ゆるキャラ画面を開かせる
		waiting = true;
		tutorialEffect.SetY(-60f);
		// The callback opens the team popup. Meanwhile the menu is locked, with only the team
		// button's sprite recolored white.
		tutorialEffect.Set("浅ちゃんを進化させよう！\n「ゆるキャラ」画面を開いてみて", 1.3f, -10f, 440f, () => {
			waiting = false;
			var popupTeam = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTeam", 1, false, true);
		}, false);
		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();
		GameObject.Find("PartMainMenu(Clone)").transform.FindChild("ButtonTeam").GetComponent<SpriteRenderer>().color = Color.white;
		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}
		//コールバック終了

		while (waiting) {
			yield return null;
		}

		//左下のゆるキャラをタップする
		tutorialEffect.EnableTap();
		tutorialEffect.SetFinger (0f, -355f, 90);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		waiting = true;
		tutorialEffect.SetY(-60f);
		tutorialEffect.Set("「進化させる」ボタンを押そう！", 1.2f, -30f, 440f, () => {
			waiting = false;
			effectTutorial.SetActive(false);
		}, false);
		//コールバック終了

		while(waiting){
			yield return null;
		}

		//手持ちにゆるキャラがいなかったら追加する
		if(!CardOnHandDao.GetInst().HasCard(1)) {
			CardOnHandDao.GetInst().GetNewCard(1, 1, 0);
		} 
		if(!CardOnHandDao.GetInst().HasCard(2)) {
			CardOnHandDao.GetInst().GetNewCard(2, 1, 0);
		} 
		if(!CardOnHandDao.GetInst().HasCard(3)) {
			CardOnHandDao.GetInst().GetNewCard(3, 1, 0);
		} 

		waiting = true;
		effectTutorial.SetActive(true);
		GameObject okButton = null;
		// okButton is captured in this screen callback, which also hides the progress screen's OK
		// anchor and disables the OK part's collider. The later okButton.SetActive(true) needs
		// this callback to have run by then.
		SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenTeamProgress", delegate(GameObject screen) {
			foreach(var collider in screen.GetComponentsInChildren<BoxCollider>()) {
				collider.enabled = false;
			}
			GameObject.Find("AnchorLeaderCard").GetComponentInChildren<BoxCollider>().enabled = true;
			GameObject.Find("AnchorIcon02").GetComponentInChildren<BoxCollider>().enabled = true;
			screen.transform.FindChild("PartBackAnchor").gameObject.SetActive(false);
			GameObject.Find("PartOkButton(Clone)").GetComponent<BoxCollider>().enabled = false;
			okButton = GameObject.Find("AnchorOkButton");
			okButton.SetActive(false);
			SingletonMonoBehaviour<EffectManager> .Instance.EnableClick ();
		}, false);


		tutorialEffect.DisableTap ();
		var finger = tutorialEffect.finger;
		tutorialEffect.SetY(-40f);
		tutorialEffect.Set("進化にするキャラをタップしたまま、\n左上まで動かし、\nそこで離して\tてみよう！", 2f, 1f, 195f, () => {
		}, false);

		var progressCon = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenTeamProgressController>();
		waiting = true;
		// The controller is read right after ShowScreen, and Loop hints the drag into the leader
		// slot every 1.6 s until HasLeaderCard is true.
		tutorialEffect.StartCoroutine(Loop(1.6f, () => {
			TweenFacade.Stop(finger);
			tutorialEffect.SetFinger (225f, -190f, -60f);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.9f, -140f, 440f, iTween.EaseType.easeInOutQuad, iTween.LoopType.none);
		}));

		while (waiting) {
			// On HasLeaderCard, clicks are turned off until the sacrifice dialogue's callback
			// turns them back on.
			if(progressCon.HasLeaderCard()){
				waiting = false;
				SingletonMonoBehaviour<EffectManager> .Instance.DisableClick ();
			}else
			{
				yield return 0;
			}
		}

		tutorialEffect.Hide ();

		yield return new WaitForSeconds (0.3f);

		tutorialEffect.StopAllCoroutines ();

		tutorialEffect.DisableTap ();
		tutorialEffect.SetFinger (90, -230, 250);
		tutorialEffect.SetY(-20f);
		//素材を選択する
		waiting = true;
		tutorialEffect.DisableTap ();
		TweenFacade.MoveXYByLoop(finger, 0.3f, 0.6f, 300f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.Set("進化するには生贄が必要だよ！\nドロップやカードショップで取得できるんだ。\n今回は僕からプレゼントしたよ！", 2.3f, 15f, 195f, () => {
			waiting = false;
			SingletonMonoBehaviour<EffectManager> .Instance.EnableClick ();
		}, true);
		waiting = true;
		tutorialEffect.ChangeOko2();
		while(waiting){
			yield return 0;
		}

		// After the sacrifice explanation, every collider under the progress controller is
		// disabled, and the hidden OK anchor is shown again.
		foreach(var box in progressCon.GetComponentsInChildren<BoxCollider>()) {
			box.enabled = false;
		}
		tutorialEffect.Hide();
		yield return new WaitForSeconds(0.3f);
		okButton.SetActive(true);


		//OKボタンを押す
		tutorialEffect.DisableTap ();
		tutorialEffect.SetFinger (0f, 0f, 80f);
		tutorialEffect.SetY(-20f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.Set("OKボタンを押して進化を開始しよう！", 1.5f, 0f, 255f, () => {
		}, false);
		tutorialEffect.ChangeOko1();


		waiting = true;
		while(!SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopupTeamProgressAnimation(Clone)")){
			yield return 0;
		}
		effectTutorial.SetActive(false);
		yield return new WaitForSeconds(0.3f);


		// okButton is reassigned to the evolution-animation popup's OK object. Once that object is
		// active, the wait ends and the closing dialogue writes DoneProgress in its callback.
		okButton = SingletonMonoBehaviour<PopUpManager>.Instance.popUp.GetComponentInChildren<PopupTeamProgressAnimationController>().objOkButton;
		while (waiting) {
			if(okButton.activeSelf){
				waiting = false;
			}
			yield return null;
		}

		tutorialEffect.EnableTap ();
		tutorialEffect.HideFinger ();
		tutorialEffect.SetY(-40f);
		effectTutorial.SetActive(true);
		tutorialEffect.Set("浅ちゃんが進化したね！\nさっそく次のステージに挑戦だ！", 1.5f, 0f, 655f, () => {
			GameObject.Destroy(effectTutorial);
			SetTutorialProgress(TutorialManager.DoneProgress);
			SingletonMonoBehaviour<ScreenManager> .Instance.ShowScreen ("ScreenQuest", null, false);
		}, false);

	}

	/// <summary>
	/// Runs the stage 4 lesson on skill counters. The battle screen's colliders are locked, each
	/// ally's counter is set by code, and the player is guided to tap Ally1 and confirm Yes.
	/// DoneRoppongi is stored after the review screen if canGetBonus allows it.
	/// </summary>
	private static IEnumerator StartRoppongi ()
	{

		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage");
		prefab.GetComponent<PopUpStageController> ().ShowStage (EnumProvince.Tokyo);

		// BGM切り替え.
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();
		yield return null;

		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();

		yield return null;

		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}

		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (0f, -402.5f, -100f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.SetY(-45);
		tutorialEffect.Set("チュートリアル終了まで、\nあともう少しだよ！\n次は「六本木」に挑戦しよう！", 2f, 1f, 240f, () => {
			ChallengeUtil.GoNomalStage(StageDao.GetInst().Get(4), 1f, 1f);
			effectTutorial.SetActive(false);
		}, false);


		waiting = true;
		GameObject navi = null;
		while(waiting)
		{
			navi = GameObject.Find("PartExploreNavi(Clone)");
			if(navi != null)
			{	
				var naviCon = navi.GetComponent<PartExploreNavi> ();
				naviCon.DisableSkill();
				naviCon.playerSkillButton.SetActive (false);
				navi.transform.FindChild ("PartExploreNaviRetire").gameObject.SetActive (false);
				waiting = false;
			}

			yield return null;
		}


		waiting = true;
		GroupQuizeController groupQuizeController = null;
		while(waiting)
		{
			if(groupQuizeController == null)
			{
				groupQuizeController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupQuizeController>();
				if(groupQuizeController != null)
				{
					Genre.cash[0].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[1].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[2].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[3].attribute = EnumAttribute.FireWaterWind;

					groupQuizeController.genre1.GetPartCompornent<PartGenreController>().Show(0, false);
					groupQuizeController.genre2.GetPartCompornent<PartGenreController>().Show(1, false);
					groupQuizeController.genre3.GetPartCompornent<PartGenreController>().Show(2, false);
					groupQuizeController.genre4.GetPartCompornent<PartGenreController>().Show(3, false);
					waiting = false;
					// Once the genres are reset, every box collider on the battle screen is
					// disabled. Ally1's colliders are enabled again later, and all colliders
					// return in the Yes dialogue's callback.
					var boxs = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentsInChildren<BoxCollider>();
					foreach(var box in boxs){
						box.enabled = false;
					}
				}
			}
			yield return null;
		}
		effectTutorial.SetActive(true);

		tutorialEffect.EnableTap ();
		tutorialEffect.SetFinger (270f, -290f, 180f);
		tutorialEffect.LockFinger (true);
		tutorialEffect.SetY(15);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 0f, -30f, iTween.EaseType.easeInOutQuad, iTween.LoopType.pingPong);
		tutorialEffect.Set("ゆるキャラの右上の数字に注目！\n正解するとこの数字が減るよ！\n数字が０になるとゆるスキルを使えるんだ。", 2.5f, 30f, 240f, () => {
			// Sets nsCount to 1 on each ally and then calls SkillCountDown(1) on it. The next text
			// treats the count as zero.
			var partAllyController = groupQuizeController.transform.root.GetComponentsInChildren<PartAllyController>();
			foreach(var ally in partAllyController) {
				ally.ally.nsCount = 1;
				ally.ally.SkillCountDown(1);
			} 
			waiting = false;
		}, true);
		waiting = true;
		while (waiting) {
			yield return null;
		}
		//0にしたゆるキャラが押せるようにする
		GameObject.Find("Ally1").SetAllChildColiderEnable(true);
		tutorialEffect.DisableTap ();
		tutorialEffect.Set("０にしたので試しに使ってみよう！\n僕をタップしてね！", 2.5f, 30f, 240f, () => {
		}, false);
		waiting = true;
		tutorialEffect.LockFinger (false);
		// LockFinger is released, and Ally1 flashes every 0.5 s until the skill-use confirm is
		// shown.
		while(!SingletonMonoBehaviour<ConfirmManager>.Instance.isShown("ConfirmUseSkill(Clone)")){
			GameObject.Find("Ally1").GetComponentInChildren<IconShine>().FlashSprite(true);
			yield return new WaitForSeconds(0.5f);
		}
		tutorialEffect.SetFinger(315f, -330f, -120f);
		tutorialEffect.transform.SetLocalPositionZ (-200);
		tutorialEffect.SetY(-70f);
		TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, -30f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
		tutorialEffect.EnableTap ();
		tutorialEffect.Set("迷わずYesだ！", 1.3f, -40f, 240f, () => {
			waiting = false;
			tutorialEffect.HideFinger();
			var boxs = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentsInChildren<BoxCollider>();
			foreach(var box in boxs){
				box.enabled = true;
			}
		}, false);
		waiting = true;
		while (waiting) {
			yield return null;
		}
		yield return new WaitForSeconds(0.3f);

		// 0.3 s after the Yes dialogue, the method named PopUpCommonYesOff is invoked on the first
		// shown confirm through SendMessage.
		SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm[0].SendMessage("PopUpCommonYesOff");

		waiting = true;
		// The skill-effect check sits between two frame yields, so the wait lasts at least two
		// frames. It ends once no EffectCharactorSkill(Clone) child remains under the effect
		// manager's effect object.
		while (waiting) {
			yield return null;
			//スキルの演出終わったの確認する
			if(SingletonMonoBehaviour<EffectManager>.Instance.effect.transform.FindChild("EffectCharactorSkill(Clone)")==null){
				waiting = false;
			}
			yield return null;
		}


		tutorialEffect.SetY(0);
		tutorialEffect.Set("次の問題に正解すると\nスキルが発動するので\n頑張って正解してね！", 2.5f, 30f, 240f, () => {
			waiting = false;
			SingletonMonoBehaviour<EffectManager>.Instance.EnableClick ();
			effectTutorial.SetActive(false);
		}, true);
		waiting = true;
		while(waiting)
		{
			yield return null;
		}
		waiting = true;
		while (waiting) {
			if(GameObject.Find ("ScreenReviewList(Clone)")){
				waiting = false;
			}
			yield return null;			
		}
		if (SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<ScreenReviewListController>().canGetBonus) {
			SetTutorialProgress(TutorialManager.DoneRoppongi);
		}

		GameObject.Destroy (effectTutorial);

	}
		
	/// <summary>
	/// Runs the stage 5 step. It opens the challenge confirm, stores a helper entry if none exists,
	/// and guides the player through picking a helper before entering the stage. When the trophy
	/// screen appears it stores DoneMeigizingu without a bonus check and calls Starttutorial, which
	/// with progress 8 starts StartGacha.
	/// </summary>
	private static IEnumerator StartMeigizingu(){
		//クエストボタン押す
		var prefab = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpStage");
		prefab.GetComponent<PopUpStageController> ().ShowStage (EnumProvince.Tokyo);

		// BGM切り替え.
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM ("Quest");

		while (SingletonMonoBehaviour<EffectManager> .Instance.isShownLoading ()) {
			yield return null;
		}

		var effectTutorial = SingletonMonoBehaviour<EffectManager>.Instance.Show ("EffectTutorial", 1);
		var tutorialEffect = effectTutorial.GetComponent<EffectTutorialController> ();
		yield return null;

		GameObject.Find("PartMainMenu(Clone)").GetComponentInChildren<PartMainMenuController>().DisableAllButton();

		yield return null;

		var closeButton = GameObject.Find ("PartClose(Clone)");
		if (closeButton != null) {
			closeButton.GetComponentInChildren<SpriteRenderer> ().color = Color.gray;
		}
		GameObject confirmChallenge = null;
		{
			//クエストへ行くボタン
			tutorialEffect.EnableTap ();
			tutorialEffect.SetFinger (0, -402.5f, -250);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 30f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
			waiting = true;

			tutorialEffect.Set ("東京最後の地、明治神宮に挑戦だ！", 2f, 1f, 100f, () => {
				// ステージに挑戦.
				confirmChallenge = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmChallenge", true);
				confirmChallenge.GetComponent<ConfirmStageChallengeController> ().Show (StageDao.GetInst().Get(5), 1f, 1f);
				waiting = false;
			}, false);
			waiting = true;
			while (waiting) {
				yield return null;
			}
		}
		//助っ人を使って攻撃
		{
			tutorialEffect.EnableTap ();
			tutorialEffect.SetFinger (90, 177, -250);
			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 0f, 30f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);
			tutorialEffect.transform.SetLocalPositionZ (-200);
			tutorialEffect.Set ("今回は助っ人を呼んでみよう！\n助っ人ボタンをタップだ！", 2f, 1f, 100f, () => {
				// When nothing is stored under this key, a one-entry list is written as JSON,
				// parsed with MiniJSON, and each entry is put into storage as a FriendDetailModel,
				// so the helper popup has a record to show. A non-empty stored value skips all of
				// this.
				if(IxdaLixPlayerPrefs.GetString("PRE_KEY_FRIEND_CALL", string.Empty) == string.Empty){
					string json = @"[{""cardAmount"":1,""friend"":0,""fromId"":31400295,""leaderIcon"":9999,""leaderLevel"":1,""messageText"":""I am Okoshin."",""playerLevel"":1,""playerName"":""Okoshin"",""stageProgress"":0,""todayAnswer"":999,""tournamentFast"":0,""tournamentLowcost"":0,""untilLimit"":0,""uraClear"":0,""yesterdayAnswer"":0}]";
					IxdaLixPlayerPrefs.SetString ("PRE_KEY_FRIEND_CALL", json);
					IList list = MiniJSON.Json.Deserialize (json) as IList;
					if(list != null){
						foreach(IDictionary dic in list){
							var model = new FriendDetailModel(dic);
							SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(model);
						}
					}
				}
				confirmChallenge.GetComponentInChildren<PartDeckIconController>().HelperButton();
			}, false);

			waiting = true;
			// Both conditions are required: the friend-call popup must be shown and loading must
			// have finished before its colliders are locked.
			while(!SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpFriendCall(Clone)") || SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading()){
				yield return null;
			}
			tutorialEffect.DisableTap ();

			tutorialEffect.SetFinger (0, -355, 300);
			tutorialEffect.SetY(-40);

			TweenFacade.MoveXYByLoop(tutorialEffect.finger, 0.3f, 0.3f, 40f, 0f, iTween.EaseType.easeInOutCirc, iTween.LoopType.pingPong, false);


			foreach(var box in SingletonMonoBehaviour<PopUpManager>.Instance.popUp.GetComponentsInChildren<BoxCollider>()){
				// Every collider in the popup is disabled except those whose parent is a
				// helper-record row, so picking a helper is the remaining action.
				if(box.transform.parent.name != "PartHelperRecord(Clone)"){
					box.enabled = false;
				}
			}


			tutorialEffect.Set ("助っ人に選んだゆるキャラの\nリーダースキルが発動するよ！\n今回は一番上の人をタップしてみよう！", 2f, 1f, 100f, () => {
				waiting = false;
			}, false);
			// This wait ends when the friend-call popup closes, not on the dialogue's callback.
			// The flag that callback clears is set again below before it is used.
			while(SingletonMonoBehaviour<PopUpManager>.Instance.isShown("PopUpFriendCall(Clone)")){
				yield return null;
			}
		}

		//明治神宮に挑戦
		{
			tutorialEffect.HideFinger ();
			tutorialEffect.SetY(-20);
			tutorialEffect.EnableTap ();

			tutorialEffect.Set ("これで準備完了！！\n東京最後の戦いに挑戦だ！", 2f, 0f, 100f, () => {
				ChallengeUtil.GoNomalStage(StageDao.GetInst().Get(5), 1f, 1f);
				effectTutorial.SetActive(false);
				waiting = false;
			}, true);

			waiting = true;
			while(waiting){
				yield return null;
			}
		}

		GameObject navi = null;
		waiting = true;
		while(waiting)
		{
			navi = GameObject.Find("PartExploreNavi(Clone)");
			if(navi != null)
			{	
				var naviCon = navi.GetComponent<PartExploreNavi> ();
				naviCon.DisableSkill();
				naviCon.playerSkillButton.SetActive (false);
				navi.transform.FindChild ("PartExploreNaviRetire").gameObject.SetActive (false);
				waiting = false;
			}
			yield return null;
		}

		GroupQuizeController groupQuizeController = null;
		waiting = true;
		while(waiting)
		{
			if(groupQuizeController == null)
			{
				groupQuizeController = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren<GroupQuizeController>();
				if(groupQuizeController != null)
				{
					Genre.cash[0].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[1].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[2].attribute = EnumAttribute.FireWaterWind;
					Genre.cash[3].attribute = EnumAttribute.FireWaterWind;

					groupQuizeController.genre1.GetPartCompornent<PartGenreController>().Show(0, false);
					groupQuizeController.genre2.GetPartCompornent<PartGenreController>().Show(1, false);
					groupQuizeController.genre3.GetPartCompornent<PartGenreController>().Show(2, false);
					groupQuizeController.genre4.GetPartCompornent<PartGenreController>().Show(3, false);
					waiting = false;
				}
			}
			yield return null;
		}

		waiting = true;
		while (waiting) {
			// Ends when the trophy screen appears. Unlike the other stage steps, progress is
			// stored after this with no canGetBonus check.
			if(GameObject.Find ("ScreenTrophy(Clone)")){
				waiting = false;
			}
			yield return null;			
		}

		SetTutorialProgress(TutorialManager.DoneMeigizingu);
		GameObject.Destroy (effectTutorial);

		// Re-enters the dispatcher with progress 8, which starts StartGacha. The card-count check
		// there runs first and ends the tutorial instead if nine or more cards are recorded.
		Starttutorial();
	}

	/// <summary>
	/// 現在の進捗状況を取得
	/// </summary>
	/// <returns>The now progress.</returns>
	public static int GetNowProgress(){
		// A missing key yields 0, which Starttutorial treats as a fresh start from Asakusa.
		return IxdaLixPlayerPrefs.GetInt ("PRE_KEY_TUTORIAL_PROGRESS", 0);
	}

	/// <summary>
	/// チュートリアルの進捗を慣らす
	/// </summary>
	/// <param name="state">State.</param>
	public static void SetTutorialProgress(int state){
		// Stores the value as given. Values other than 0 to 8 make Starttutorial start no
		// sequence.
		IxdaLixPlayerPrefs.SetInt ("PRE_KEY_TUTORIAL_PROGRESS", state);
	}

}
