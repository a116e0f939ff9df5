/*
 * Shows the cards the player still lacks with a price in chocolate and in cookies, and sells them
 * as one batch. SetCardList (several missing cards) or SetCard (one card) must run before the
 * buttons: it fills cardlist, the two totals and the labels. ButtonChocolate and ButtonCookie open
 * a yes/no confirm. On yes they check the balance, grant each card, consume the total, dismiss the
 * popup and then call afterPurchase.
 */
using UnityEngine;
using System.Collections.Generic;

public class PopUpBuySacrificeController : MonoBehaviour {

	public TextMesh titleText;
	public TextMesh noteText;
	public TextMesh notechocoText;
	public TextMesh notecookieText;
	public TextMesh chocolateText;
	public TextMesh cookieText;
	public TextMesh komeText;
	public GameObject Rei;
	private const int priceChocolateNotforSale = 10;
	private const int priceCookieNotforSale = 1000;
	private int needChocoAmount;
	private int needCookieAmount;
	private List<Card> cardlist;
	private System.Action afterPurchase;

	public void SetCardList(List<int> needCardList, List<int> haveCardOnHandId,System.Action afterPurchase ){
		// Works on a copy so the caller's list is left untouched.
		List<int> checkIDList = new List<int>(needCardList);
		this.afterPurchase = afterPurchase;
		List<Card> shopCardlist = new List<Card> ();
		// List.Remove drops only the first match, so duplicates count separately. Need [5,5,7]
		// with one owned card of id 5 leaves [5,7] to buy.
		foreach (int haveCardId in haveCardOnHandId) {
			CardOnHand cardOnHand = CardOnHandDao.GetInst().Get (haveCardId);
			checkIDList.Remove (cardOnHand.cardId);
		}
		foreach (int cardId in checkIDList) {
			shopCardlist.Add (CardDao.GetInst().Get(cardId));
		}
		cardlist = shopCardlist;
		needChocoAmount = 0;
		needCookieAmount = 0;
		string cardName = "";
		string needChocoLabel = "";
		string needCookieLabel = "";
		int amount = 0;
		foreach (Card card in shopCardlist) {
			CardShop cardShop = CardShopDao.GetInst ().Get (card.id);
			int chocoPrice;
			int cookiePrice;
			// Cards with no shop entry are priced by rank: rank 3 costs 30 chocolate or 3000
			// cookies.
			if (cardShop == null) {
				chocoPrice = card.rank * priceChocolateNotforSale;
				cookiePrice = card.rank * priceCookieNotforSale;
			} else {
				chocoPrice = cardShop.chocolate;
				cookiePrice = cardShop.cookie;
			}
			needChocoAmount += chocoPrice;
			needCookieAmount += cookiePrice;
			cardName += card.name + "\n";
			needChocoLabel += chocoPrice + "\n";
			needCookieLabel += cookiePrice + "\n";
			amount ++;
		}
		// Strips the trailing newline. At least one missing card is required, because with none
		// Length-1 is -1 and Substring throws.
		noteText.text = cardName.Substring(0,cardName.Length-1);
		notechocoText.text = needChocoLabel.Substring(0,needChocoLabel.Length-1);
		notecookieText.text = needCookieLabel.Substring (0, needCookieLabel.Length - 1);
		Vector3 pos = Rei.transform.localPosition;
		// Moves the marker up by 15 for each row under eight, in integer arithmetic. Three cards
		// give 900 - 5*30/2 = 825, and eight give 900.
		pos.y = 900 - (8 - amount) * 30 / 2;
		Rei.transform.localPosition = pos;
		// Line breaking runs after the text is set, so it works on the final strings.
		noteText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		notechocoText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		notecookieText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();

		chocolateText.text = string.Format("チョコ{0}枚で一括召喚！", needChocoAmount);
		cookieText.text = string.Format("クッキー{0}枚で一括召喚！", needCookieAmount);
		komeText.text = "※１体ずつ召喚したい時は足りない部分を\nタップするといいよ！\n\n※生贄はゲーム中でも入手できるよ！";
		titleText.text = "足りない生贄を一括召喚します！";
	}

	public void SetCard(Card card,System.Action afterPurchase){
		this.afterPurchase = afterPurchase;
		List<Card> shopCardlist = new List<Card> ();
		shopCardlist.Add (card);
		cardlist = shopCardlist;
		CardShop cardShop = CardShopDao.GetInst ().Get (card.id);
		int chocoPrice;
		int cookiePrice;
		if (cardShop == null) {
			chocoPrice = card.rank * priceChocolateNotforSale;
			cookiePrice = card.rank * priceCookieNotforSale;
		} else {
			chocoPrice = cardShop.chocolate;
			cookiePrice = cardShop.cookie;
		}
		needChocoAmount += chocoPrice;
		needCookieAmount += cookiePrice;
		 noteText.text=card.name;
		string price = chocoPrice.ToString ();
		string price2 = cookiePrice.ToString ();
		notechocoText.text=price;
		notecookieText.text=price2;
		Vector3 pos = Rei.transform.localPosition;
		// A single card uses a fixed marker height instead of the row-based formula.
		pos.y = 795;
		Rei.transform.localPosition = pos;
		noteText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		notechocoText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
		notecookieText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();

		chocolateText.text = string.Format("チョコ{0}枚で召喚！", needChocoAmount);
		cookieText.text = string.Format("クッキー{0}枚で召喚！", needCookieAmount);
		komeText.text = "※生贄はゲーム中でも入手できるよ！";
		titleText.text = "足りない生贄を個別召喚します！";
	}

	void ButtonChocolate()
	{
		// The confirm shows the balance at the moment it opens. The real check runs inside onYes,
		// when the player confirms.
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
		confirmCommon.SetTitle("チョコ" + this.needChocoAmount + "枚で召喚しますか？");
		confirmCommon.SetNote("現在のチョコ所持数は" + UserInfoDao.GetInst().chocolate + "枚です！");
		confirmCommon.onYes = delegate() {
			if (!UserInfoDao.GetInst ().HasEnoughChocolate (needChocoAmount)) {
				// The lack-of-chocolate dialog is told the request came from "BuySacrifice".
				// Nothing is granted or consumed in that case.
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("BuySacrifice");
				return;
			}

			// Grants one copy of each listed card before consuming the currency.
			foreach (Card card in cardlist) {
				CardOnHandDao.GetInst().GetNewCard (card.id, 1, 0);
			}
			UserInfoDao.GetInst ().ConsumeChocolate (needChocoAmount, "BuySacrifice");
			SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
			// afterPurchase is optional; the close button dismisses without calling it.
			if (afterPurchase != null) {
				afterPurchase ();
			}
		};
	}
	void ButtonCookie()
	{
		ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
		confirmCommon.SetTitle("クッキー" + this.needCookieAmount + "枚で召喚しますか？");
		confirmCommon.SetNote("現在のクッキー所持数は" + UserInfoDao.GetInst().cookie + "枚です！");
		confirmCommon.onYes = delegate() {
			if (!UserInfoDao.GetInst ().HasEnoughCookie (needCookieAmount)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmLackOfCookie", true);
				return;
			}

			foreach (Card card in cardlist) {
				CardOnHandDao.GetInst().GetNewCard (card.id, 1, 0);
			}
			UserInfoDao.GetInst ().ConsumeCookie (needCookieAmount, "BuySacrifice");
			SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
			if (afterPurchase != null) {
				afterPurchase ();
			}
		};
	}
	void ButtonClose(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
	}
}
