/*
 * Sells a special gacha for chocolate or money while cycling a preview through every rank-7 card.
 * Start sets the price label, loads the cards and starts AutoReflesh, which shows the next card
 * every refreshTime seconds and then restarts itself. Tapping the card opens its detail popup, and
 * closing that popup restarts the cycle.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

public class PopUpClearSpecialGachaController : MonoBehaviour {
	public DelegateList.OnClose onNext;

	public IxdaLixPart anchorCard;
	public List<Card> rareCardList;
	int index;
	public TextMesh priceText;
	public TextMesh priceTextShadow;

	public float refreshTime = 5.0f;

	public void CloseButton() {
		if (onNext != null) {
			onNext();
		}
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
	}
	
	public void AnchorCard() {
		SingletonMonoBehaviour<PopUpManager>.Instance.Save();
		PopUpCharactorDetailController popup = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCharactorDetail", 1, false, true).GetComponent<PopUpCharactorDetailController>();
		popup.ShowCard(rareCardList[index]);
		popup.onClose = (nowIndex) => {
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			StartCoroutine(AutoReflesh());
		};
	}
	
	public void ChocoButton() {
		GachaProsess.ClearSpecialGachaByChoco(onNext);
	}
	
	public void MoneyButton() {
		GachaProsess.ClearSpecialGachaByMoney(onNext, "PopUpClearSpecialGacha");
	}

	void Start(){
		PurchasableItem item = Unibiller.GetPurchasableItemById ("gacha_clear");
		// For the platform string checked here the price is fixed text; on other platforms it uses
		// the store's localized price for gacha_clear.
		if(IxdaLixUtil.GetOs() == "amazon"){
			priceText.text = "特別価格¥100でガチャる";
		}else{
			priceText.text = "特別価格" + item.localizedPriceString + "でガチャる";
		}
		priceTextShadow.text = priceText.text;
		rareCardList = CardDao.GetInst().GetCardListByRank(7);
		UpdateCard();
		StartCoroutine(AutoReflesh());
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseView("gacha_clear", "PopUpClearSpecialGacha");
	}

	void UpdateCard(){
		// UpdateCard indexes rareCardList directly, so at least one rank-7 card must exist.
		anchorCard.part.GetComponent<PartCardController>().Show(rareCardList[index], null);
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadUnUseCard(10, 5);
	}

	IEnumerator AutoReflesh(){
		yield return new WaitForSeconds(refreshTime);
		index ++;
		// The index wraps to the first card; e.g. with 3 cards, index 2 steps to 3 and resets to
		// 0.
		if(rareCardList.Count <= index){
			index = 0;
		}
		UpdateCard();
		StartCoroutine(AutoReflesh());
	}
	
	public void ButtonLegal() {
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://legal.example/?p=618", gameObject, null);
	}
}
