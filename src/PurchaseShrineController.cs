/*
 * Binds one shrine purchase row. Set copies the model's texts and icon into the views and stores
 * the id and callback. It shows the bought label when ShrineLogic reports that id's 1-based pray
 * index as prayed, and blanks the price for the ap_unlimited and lottery_lucky rows. BuyShrineItem
 * passes the stored id back to the callback.
 */
using UnityEngine;
using UnityEngine.UI;
using System;
using DG.Tweening;

public class PurchaseShrineController : MonoBehaviour
{
	public TextMesh titleTextView;
	public TextMesh descriptionTextView;
	public TextMesh priceTextView;
	public SpriteRenderer iconSpriteView;
	public GameObject boughtLabelView;
	private DelegateList.OnPurchase onPurchase;
	public string purchaseId;

	//アイテムを描画
	public void Set(PurchaseModel purchaseModel, DelegateList.OnPurchase onPurchase) {
		this.onPurchase = onPurchase;
		titleTextView.text = purchaseModel.textTitle;
		descriptionTextView.text = purchaseModel.textDescription;
		priceTextView.text = purchaseModel.textPrice;
		purchaseId = purchaseModel.numId;
		iconSpriteView.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, purchaseModel.spriteIconName);
		int idNo = Array.IndexOf (MyConst.prayId, purchaseId) + 1;
		// An id not in prayId gives 0 and is only logged.
		if (idNo == 0) {
			Debug.LogError ("the purchase id doesn't exist");
		}

		if (ShrineLogic.IsPrayed (idNo)) {
			boughtLabelView.SetActive (true);
			if(purchaseModel.numId == "ap_unlimited" || purchaseModel.numId == "lottery_lucky") {
				priceTextView.text = string.Empty;
			}
		} else {
			boughtLabelView.SetActive (false);
		}
	}
	public void BuyShrineItem() {
		if (onPurchase != null) {
			onPurchase.Invoke (purchaseId);
		}
	}
}
