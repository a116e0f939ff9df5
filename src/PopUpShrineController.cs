/*
 * Drives the shrine purchase pop-up. SetPage works out the page count and wires the page
 * navigator. ListPurchasableItem fills each slot in recordAnchor with the shrine items for the
 * current page and hides slots past the end. Each slot's buy button calls back into OnPurchase.
 * That method sends the unlimited-AP and lottery-lucky items through a server date check first,
 * and passes every other id straight to PurchaseManager along with fromStr, the origin recorded by
 * SetFromStr. ButtonRestore asks for confirmation before restoring transactions, and
 * PurchaseManager calls Restore to redraw the list afterwards.
 */
using UnityEngine;
using System.Linq;
using System.Collections.Generic;
using System;

public class PopUpShrineController : MonoBehaviour
{
	public IxdaLixPart[] recordAnchor;
	private string fromStr;
	public SimplePageNavi navi;
	public Action onClose;
	private int nowPage = 1;
	void Start()
	{

		SetPage (nowPage);

		FirebaseAnalyticsWrapper101.EventViewItemList ("Shrine");

	}
	public void ButtonRestore() {
		ConfirmCommon go = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommonYesNo").GetComponent<ConfirmCommon> ();
		go.SetTitle ("リストア処理を行いますか？");
		go.SetNote ("購入したことがない場合や\n既に購入済みの場合は何も反応しません。");
		go.onYes = () => {
			Unibiller.restoreTransactions();
		};
	}
	public void Restore() {
		ListPurchasableItem ();
	}
	public void SetPage(int no=1) {
		nowPage = no;
		int pageNum = 0;
		// Take 4 slots and 9 pray ids: with the deck-add flag bought, (9-1)/4+1 gives 3 pages;
		// without it, (9-2)/4+1 gives 2.
		if (GameFlagDao.GetInst ().boughtShrineDeckAdd5) {
			pageNum = (MyConst.prayId.Length-1) / recordAnchor.Length + 1;
		} else {
			pageNum = (MyConst.prayId.Length-2) / recordAnchor.Length + 1;
		}
		// The navigator callback updates nowPage and redraws on later page changes, while the
		// direct call below draws page no right away.
		navi.Init (no, pageNum, (int pageNo) => {
			nowPage = pageNo;
			ListPurchasableItem();
		});
		ListPurchasableItem();
	}
	//購入ボタンを押したページの回収
	public void SetFromStr(string fromStr) {
		this.fromStr = fromStr;
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseView ("Shrine", fromStr);
	}
	/// <summary>
	/// 閉じるボタンを押した時
	/// </summary>
	public void ButtonClose()
	{
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
		if (onClose != null) {
			onClose.Invoke ();
		}
	}
	//アイテムを描画
	public void ListPurchasableItem(){
		List<MyConst.ShrineSet> shrineItem = MyConst.GetEnablePlayId ();
		for(int i=0;i < recordAnchor.Length;i++) {
			// Slot i on page n shows item i + (n-1) times the slot count, so with 4 slots, slot 0
			// of page 2 shows item 4.
			int index = (i + (nowPage - 1) * recordAnchor.Length);
			if (index < shrineItem.Count) {
				PurchasableItem p = Unibiller.GetPurchasableItemById(shrineItem[index].itemId);
				PurchaseModel purchaseModel = new PurchaseModel();
				purchaseModel.textTitle = shrineItem [index].itemName;
				// On the amazon OS the price is MyConst.priceLabel at the item's position in
				// MyConst.prayId rather than the store's localized string.
				if (IxdaLixUtil.GetOs () == "amazon") {
					purchaseModel.textPrice = MyConst.priceLabel [System.Array.IndexOf (MyConst.prayId, shrineItem [index].itemId)];
				}else {
					purchaseModel.textPrice = p.localizedPriceString;
				} 
				purchaseModel.textDescription = shrineItem [index].itemDetail;
				purchaseModel.numId = shrineItem [index].itemId;
				purchaseModel.spriteIconName = "PopUpShrineIcon";
				recordAnchor[i].part.GetComponent<PurchaseShrineController>().Set(purchaseModel, OnPurchase);
				recordAnchor [i].gameObject.SetActive (true);
			}else {
				recordAnchor [i].gameObject.SetActive (false);
			}
		}
	}
	//無制限回復の場合
	private void PurchaseApUltimated() {
		if (GameFlagDao.GetInst ().boughtShrineApUnlimited) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmAlreadyPurchased");
			return;
		}

		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
		});
		TournamentLogic.ConfirmDate ((DateTime dateTime) => {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
			// A zero-tick DateTime from ConfirmDate counts as a failed date lookup and shows the
			// network error.
			if (dateTime.CompareTo (new DateTime (0)) == 0) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError");
			} else {
				// Nine hours are added to the fetched time, and its ticks are stored under the
				// unlimited-AP key before the purchase opens.
				dateTime = dateTime.AddHours (9);
				IxdaLixPlayerPrefs.SetString ("PRE_KEY_AP_UNLIMITD_TIME", dateTime.Ticks.ToString ());
				PurchaseManager.GetInst (gameObject).OpenPurchasePopUp ("ap_unlimited", fromStr);
			}
		});
	}
	//必ず大吉の場合
	private void PurchaseLetteryLucky() {
		// Same flow as PurchaseApUltimated, but it checks the lucky flag and stores the time under
		// the lucky key.
		if (GameFlagDao.GetInst ().boughtShrineLetteryLucky) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmAlreadyPurchased");
			return;
		}
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim (() => {
		});
		TournamentLogic.ConfirmDate ((DateTime dateTime) => {
			SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading ();
			if (dateTime.CompareTo (new DateTime (0)) == 0) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError");
			} else {
				dateTime = dateTime.AddHours (9);
				IxdaLixPlayerPrefs.SetString ("PRE_KEY_LUCKY_TIME", dateTime.Ticks.ToString ());
				PurchaseManager.GetInst (gameObject).OpenPurchasePopUp ("lottery_lucky", fromStr);
			}
		});
	}
	public void OnPurchase(string purchaseId) {
		if (purchaseId == "ap_unlimited") {
			PurchaseApUltimated ();
		} else if (purchaseId == "lottery_lucky") {
			PurchaseLetteryLucky ();
		} else {		
			PurchaseManager.GetInst (gameObject).OpenPurchasePopUp (purchaseId, fromStr);
		}
	}
	//法的通知を表示する処理
	public void ButtonLegal() {
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://legal.example/?p=618", gameObject);
	}
}
