/*
 * Wraps the Unibiller store as a lazily created singleton. The constructor subscribes handlers for
 * the ready, complete, cancel, fail and restore events, then initialises the store. isReady
 * decides whether OpenPurchasePopUp starts a purchase or shows a not-ready confirm and retries
 * initialisation. Each completed purchase, and each re-granted restore, goes through onPurchased,
 * which branches on the item id to grant chocolate, tickets, shrine blessings or category unlocks
 * and updates whichever pop-up is showing. buyingRK and buyingToeicWord tell a purchase started
 * here apart from a restore.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using System.Collections;
using System.Text.RegularExpressions;
using MiniJSON;
using DG.Tweening;

public class PurchaseManager{
	/// <summary>
	/// Overwritten by every GetInst(GameObject) call, so the branches in onPurchased that read it
	/// act on the object from the latest call.
	/// </summary>
	private static GameObject gameObject;

	/// <summary>
	/// Passed to AppsFlyer.validateReceipt with each completed purchase's receipt.
	/// </summary>
	public const string publicKey = "YOUR_GOOGLE_PLAY_LICENSE_PUBLIC_KEY";

	/// <summary>
	/// Static and shared. It is set for amazon in the constructor and otherwise only by
	/// onBillerReady.
	/// </summary>
	private static bool isReady;
	public PurchaseManager()
	{
		//billerが準備完了した時
		Unibiller.onBillerReady += (state) => onBillerReady(state);
		//購入完了した時
		Unibiller.onPurchaseCompleteEvent += (e) => onPurchasedEvent(e);
		//購入キャンセルした時
		Unibiller.onPurchaseCancelled += (e) => onCancelled(e);
		//購入に失敗した時
		Unibiller.onPurchaseFailed += (e) => onFailed(e);
		//リストアした時
		Unibiller.onTransactionsRestored += (e) => onRestore(e);

		Unibiller.Initialise();
		// On the amazon OS the store is marked ready right after Initialise, without waiting for
		// onBillerReady.
		if (IxdaLixUtil.GetOs () == "amazon") {
			isReady = true;
		}
	}

	public DelegateList.OnClose onClose;
	private string fromInfo;
	private static PurchaseManager inst = null;
	public static PurchaseManager GetInst(GameObject gameObject)
	{
		// Records the caller's object even when the instance already exists, replacing the
		// previous one.
		PurchaseManager.gameObject = gameObject;
		if (inst == null)
		{
			inst = new PurchaseManager();
		}
		return inst;
	}
	/// <summary>
	/// Leaves the stored gameObject unchanged.
	/// </summary>
	public static PurchaseManager GetInst() {
		if (inst == null)
		{
			inst = new PurchaseManager();
		}
		return inst;
	}
	/// <summary>
	/// Grants the item first, then reports the purchase to analytics and sends the receipt's
	/// signature to AppsFlyer. The receipt must be JSON with a signature entry.
	/// </summary>
	public void onPurchasedEvent(PurchaseEvent e) {
		onPurchased (e.PurchasedItem);
		PurchasableItem p = e.PurchasedItem;
		SingletonMonoBehaviour<MyAnalyticsManager>.Instance.SendPurchaseEvent (p.isoCurrencySymbol, p.localizedPriceString, p.Id);
		IDictionary receiptWrapper = (IDictionary)Json.Deserialize (p.receipt);
		string signature = (string)receiptWrapper ["signature"];
		AppsFlyer.validateReceipt (publicKey, p.receipt, signature, p.localizedPriceString, p.isoCurrencySymbol);
	}
	public void onRestore(bool success) {
		if (success) {
			int prayLotteryCount = Unibiller.GetPurchaseCount ("rk_pronunciation");
			if (prayLotteryCount > 0) {
				// Clearing the buying flag before the grant makes onPurchased unlock the category
				// without the completion effect or bonus chocolate; the same applies to toiec_word
				// below.
				buyingRK = false;
				onPurchased (Unibiller.GetPurchasableItemById ("rk_pronunciation"));
				GameObject go = GameObject.Find ("PopUpCategoryDetailPronunciation(Clone)");
				if (go != null) {
					go.GetComponent<PopUpCategoryDetailPronunciationController> ().Restore ();
				}
			}
			int prayToeicWordCount = Unibiller.GetPurchaseCount ("toiec_word");
			if (prayToeicWordCount > 0) {
				buyingToeicWord = false;
				onPurchased (Unibiller.GetPurchasableItemById ("toiec_word"));
				GameObject go = GameObject.Find ("PopUpCategoryDetailToeicWord(Clone)");
				if (go != null) {
					go.GetComponent<PopUpCategoryDetailToeicWordController> ().Restore ();
				}
			}
			// idNo is the 1-based position in MyConst.prayId. Ids already prayed and the two
			// time-limited items are skipped; any other id with a purchase count is granted again,
			// and the shrine pop-up is redrawn if it is open.
			foreach (string prayId in MyConst.prayId) {
				int idNo = Array.IndexOf (MyConst.prayId, prayId) + 1;
				if (ShrineLogic.IsPrayed (idNo)) {
					continue;
				}
				if (prayId == "ap_unlimited") {
					continue;
				}
				if (prayId == "lottery_lucky") {
					continue;
				}
				int prayCount= Unibiller.GetPurchaseCount (prayId);
				if (prayCount > 0) {
					onPurchased (Unibiller.GetPurchasableItemById (prayId));
					GameObject go = GameObject.Find ("PopUpShrine(Clone)");
					if (go != null) {
						go.GetComponent<PopUpShrineController> ().Restore ();
					}
				}
			}
		}
	}
	/// <summary>
	/// onBillerReady resets this to false, then sets it true when any item has a nonzero purchase
	/// count; any purchase granted through onPurchased also sets it.
	/// </summary>
	public static bool didPurchase = false;
	public bool buyingRK = false;
	public bool buyingToeicWord = false;
	/// <summary>
	/// 購入を開始する
	/// </summary>
	public void OpenPurchasePopUp(string purchaseId, string fromInfo) {
		this.fromInfo = fromInfo;
		if(isReady) {

			// A shrine id that is already prayed shows the already-purchased confirm instead of
			// buying. Chocolate ids buy directly. Any other id may set a buying flag first.
			if (Array.IndexOf (MyConst.prayId, purchaseId) != -1) {
				int idNo = Array.IndexOf (MyConst.prayId, purchaseId) + 1;
				if (!ShrineLogic.IsPrayed (idNo)) {
					//購入ボタン押下後にローディングアニメーションを表示（画面固まる対策）
					SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
						Unibiller.initiatePurchase (purchaseId, string.Empty);
					});
				} else {
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmAlreadyPurchased");
				}
			} else if (purchaseId == "chocolate1" || purchaseId == "chocolate6" || purchaseId == "chocolate12"
				|| purchaseId == "chocolate30" || purchaseId == "chocolate60" || purchaseId == "chocolate85") {
				//購入ボタン押下後にローディングアニメーションを表示（画面固まる対策）
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
					Unibiller.initiatePurchase (purchaseId, string.Empty);
				});
			} else {
				if (purchaseId == "rk_pronunciation") {
					buyingRK = true;
				}
				if (purchaseId == "toiec_word") {
					buyingToeicWord = true;
				}
				//購入ボタン押下後にローディングアニメーションを表示（画面固まる対策）
				SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
					Unibiller.initiatePurchase (purchaseId, string.Empty);
				});
			}
			// Analytics are sent whenever the store is ready, even when the already-purchased
			// confirm was shown.
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseTry (purchaseId, fromInfo);
			FirebaseAnalyticsWrapper101.EventBeginCheckout();
		}else{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNotReadyPurchase");
			Unibiller.Initialise ();
		}
	}

	/// <summary>
	/// 購入完了時の処理
	/// </summary>
	private void onPurchased(PurchasableItem item)
	{
		PurchaseManager.didPurchase = true;

		if(item.Id == "chocolate1" || item.Id == "chocolate6" || item.Id == "chocolate12"
			|| item.Id == "chocolate30" || item.Id == "chocolate60" || item.Id == "chocolate85")
		{
			// Keeps only the digits of the id, so "chocolate30" grants 30 chocolate.
			string type = Regex.Replace(item.Id, "[^0-9]", "");
			UserInfoDao.GetInst ().ObtainChocolate (Int32.Parse (type));
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			GameObject go = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmBoughtChocolate");
			go.GetComponent<ConfirmBoughtChocolateController> ().SetBoughtChocolateNo (Int32.Parse (type));
			go.GetComponent<ConfirmBoughtChocolateController> ().onClose = this.onClose;
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Purchase", Int32.Parse(type).ToString(), Int32.Parse(type));
		}
		else if(item.Id == "gacha_clear")
		{
			GachaProsess.PurchaseClearSpecial ();
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		}
		else if (Array.IndexOf (MyConst.prayId, item.Id) != -1) {
			// Uses the same 1-based index as OpenPurchasePopUp. The confirm and the page 2 redraw
			// happen only if the shrine pop-up is found, and the redraw goes to nowShownPopUp[0].
			int idNo = Array.IndexOf (MyConst.prayId, item.Id) + 1;
			ShrineLogic.Pray (idNo);
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
			GameObject go = GameObject.Find ("PopUpShrine(Clone)");
			if (go != null) {
				//ここで祝福ページを表示する
				GameObject ConfirmGobject= SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmBoughtPray");
				ConfirmGobject.GetComponent<ConfirmBoughtPrayController> ().SetBoughtPrayId(item.Id);
				ConfirmGobject.GetComponent<ConfirmBoughtPrayController> ().onClose = this.onClose;
				SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp [0].GetComponent<PopUpShrineController> ().SetPage (2);
			}
		}
		else if(item.Id == "firstbuy")
		{
			GameFlagDao.GetInst().SetFlag("firstbuy", true);
			UserInfoDao.GetInst ().ObtainChocolate (15);
			UserInfoDao.GetInst().ObtainLotteryTicket (10);
			//購入ボタンを消す処理
			GameObject nowShownPopUp = SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp [0];
			nowShownPopUp.GetComponent<PopUpShopController> ().BuildPurchase ();
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			GameObject confirmGameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmBoughtChocolate");
			confirmGameObject.GetComponent<ConfirmBoughtChocolateController>().title.text = "チョコを15個と福引券10枚";
			confirmGameObject.GetComponent<ConfirmBoughtChocolateController>().onClose = this.onClose;
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Purchase", "FirstBuy", 15);
		}
		else if(item.Id == "tengachabuy")
		{
			Card pickupCard = null;
			// If the caller's object has no 10-gacha controller, the exception is swallowed and
			// the gacha runs with a null pickup card.
			try {
				GameObject go = gameObject;
				pickupCard =go.GetComponent<ConfirmChocolate10GachaController> ().picUp;
				go.GetComponent<ConfirmChocolate10GachaController> ().PopUpCommonNoOff ();
			} catch (Exception) {
				
			}

			GachaProsess.ChocolateGacha10Once(pickupCard);
			GameFlagDao.GetInst().SetFlag("tengachabuy", true);
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		}
		//フォネティックのステージ解放
		else if (item.Id == "phonetic_stage") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			ConfirmPhoneticProgressController.OpenStage ();
			gameObject.GetComponent<ConfirmPhoneticProgressController> ().ButtonClose ();
		}
		//チケットの購入
		else if (item.Id == "ticket_low") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			// The three ticket ids map to counts of 1, 12 and 53 for ShowAddConfirm, each followed
			// by a refresh of the ticket shop in nowShownPopUp[0].
			PopUpTicketShopController.ShowAddConfirm (1);
			SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp [0].GetComponent<PopUpTicketShopController>().UpdateView ();
		} else if (item.Id == "ticket_middle") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			PopUpTicketShopController.ShowAddConfirm(12);
			SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp [0].GetComponent<PopUpTicketShopController>().UpdateView ();
		} else if (item.Id == "ticket_high") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			PopUpTicketShopController.ShowAddConfirm(53);
			SingletonMonoBehaviour<PopUpManager>.Instance.nowShownPopUp [0].GetComponent<PopUpTicketShopController>().UpdateView ();
		}
		//福引けん
		else if(item.Id == "lottery_ticket")
		{
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			UserInfoDao.GetInst().ObtainLotteryTicket(1);
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmBoughtLotteryTicket");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Purchase", "Lottery", 1);
		}
		//ログインチョコを1つ
		else if(item.Id == "login_choco") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			UserInfoDao.GetInst().ObtainChocolate(5);

			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Purchase", "LoginChoco", 5);
			GameObject go = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmBoughtChocolate");
			go.GetComponent<ConfirmBoughtChocolateController>().SetBoughtChocolateNo(5);
			if(gameObject != null) {
				gameObject.GetComponent<PopUpLoginBonusController>().FinishBuy();
			}
		}
		//cl復習する
		else if (item.Id == "rk_pronunciation") {

			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			// Category flag 3 makes this grant one-time: once it is set, later completions or
			// restores only dismiss the loading overlay. The effect and the 15 chocolate come only
			// when buyingRK shows the purchase started here.
			bool did = GameFlagDao.GetInst ().GetFlag ("CategoryPurChase" + 3, false);
			if (!did) {
				if (buyingRK) {
					//購入完了演出表示
					GameObject confirmPurchaseFinishedGameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmPurchaseFinished");
					confirmPurchaseFinishedGameObject.transform.SetLocalPositionZ (-100f);
					UserInfoDao.GetInst ().ObtainChocolate (15);
					SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("Purchase", "REEnglish", 15);
				}
				GameFlagDao.GetInst ().SetFlag ("CategoryPurChase" + 3, true);
				if(gameObject != null) {
					if(gameObject.GetComponent<PopUpCategoryDetailPronunciationController>() != null) {
						gameObject.GetComponent<PopUpCategoryDetailPronunciationController>().ButtonOk();
					}
				}
			}
		}
		//toeic単語
		else if (item.Id == "toiec_word") {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
			// Same one-time pattern with category flag 5; it grants 50 chocolate when
			// buyingToeicWord is set.
			bool did = GameFlagDao.GetInst ().GetFlag ("CategoryPurChase" + 5, false);
			if (!did) {
				if (buyingToeicWord) {
					//購入完了演出表示
					GameObject confirmPurchaseFinishedGameObject = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmPurchaseFinished");
					confirmPurchaseFinishedGameObject.transform.SetLocalPositionZ (-100f);
					UserInfoDao.GetInst ().ObtainChocolate (50);
					SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("Purchase", "TOEIC", 15);
				}
				GameFlagDao.GetInst ().SetFlag ("CategoryPurChase" + 5, true);
				if(gameObject != null) {
					if(gameObject.GetComponent<PopUpCategoryDetailToeicWordController>() != null) {
						gameObject.GetComponent<PopUpCategoryDetailToeicWordController>().ButtonOk();
					}
				}
			}
		}
		try {
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseDone(item.Id, fromInfo);
			FirebaseAnalyticsWrapper101.EventEcommercePurchase (item.isoCurrencySymbol, Convert.ToDouble(item.localizedPrice), item.Id, -1);
		}catch(Exception){}
	}

	/// <summary>
	/// ビラー準備完了時の処理
	/// </summary>
	private void onBillerReady(UnibillState state) {
		PurchaseManager.didPurchase = false;
		// Only SUCCESS enables purchases. CRITICAL_ERROR and SUCCESS_WITH_ERRORS set isReady
		// false, and any other state only logs and keeps the previous value.
		if (state == UnibillState.CRITICAL_ERROR) {
			isReady = false;
		}else if (state == UnibillState.SUCCESS) {
			isReady = true;
			foreach(PurchasableItem p in Unibiller.AllPurchasableItems) {
				if(Unibiller.GetPurchaseCount(p) > 0) {
					PurchaseManager.didPurchase = true;
				}
			}
		} else if (state == UnibillState.SUCCESS_WITH_ERRORS) {
			isReady = false;
		}else {
			Debug.Log ("onBillerReady:" + state);
		}
	}

	/// <summary>
	/// 購入キャンセル時の処理
	/// </summary>
	private void onCancelled(PurchasableItem item)
	{
		// Cancel and failure only hide the loading overlay shown when the purchase started.
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
	}

	/// <summary>
	/// 購入失敗時の処理
	/// </summary>
	private void onFailed(PurchasableItem item)
	{
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
	}
}
