/*
 * Purchase confirmation for a card-shop entry priced in either chocolate or cookies. Set must be
 * called first: it stores the shop entry and currency type that the yes button later reads, and
 * builds the description. On yes the price is checked and spent, analytics is logged, the cards
 * are added to the hand, and this popup is replaced by the bought-card popup; a short balance
 * instead replaces it with the matching lack-of-currency popup.
 */
using UnityEngine;

public class ConfirmBuyCardController : MonoBehaviour {

	public TextMesh discription;

	private CardShop cardShop;
	private EnumPresentType type;

	public void Set(CardShop cardShop, EnumPresentType type)
	{
		this.cardShop = cardShop;
		this.type = type;

		string cardname = cardShop.GetName ();
		// Any type other than Chocolate or Cookie logs an error and leaves price null, so the
		// description is built with an empty price part.
		string price = null;
		switch(type) {
		case EnumPresentType.Chocolate:
			price = "チョコ" + cardShop.chocolate + "こ";
			break;
		case EnumPresentType.Cookie:
			price = "クッキー" + cardShop.cookie + "こ";
			break;
		default:
			Debug.LogError ("type shouldn't be " + type);
			break;
		}

		discription.text = cardname + "を\n" + price + "で購入します。";
	}

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
	}

	public void PopUpCommonYesOff() {

		switch(type) {
		case EnumPresentType.Chocolate:
			if (!UserInfoDao.GetInst ().HasEnoughChocolate (cardShop.chocolate)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);

				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmLackOfChocolate").GetComponent<ConfirmLackOfChocolateController> ().SetFromInfo ("BuyCard");
				return;
			}

			UserInfoDao.GetInst ().ConsumeChocolate (cardShop.chocolate, "BuyCard");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("CardShop", cardShop.GetName (), -cardShop.chocolate);
			break;
		case EnumPresentType.Cookie:
			if (!UserInfoDao.GetInst ().HasEnoughCookie (cardShop.cookie)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);

				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmLackOfCookie");
				return;
			}

			UserInfoDao.GetInst ().ConsumeCookie (cardShop.cookie, "BuyCard");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie ("CardShop", cardShop.GetName (), -cardShop.cookie);
			break;
		default:
			Debug.LogError ("it shouldn't be " + type);
			break;
		}

		// cardIdList holds either a single card id or 9001 or 9002, which each add four fixed card
		// ids at the entry's level; for example 9002 adds cards 157 to 160.
		switch (cardShop.cardIdList) {
		case 9001:
			// When fewer slots are free than cards being added, the put-present popup is also
			// opened; the cards are added either way.
			if (!CardOnHandDao.GetInst ().HasEnoughVacancy (4)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmPutPresent");
			}
			CardOnHandDao.GetInst ().GetNewCard (1, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (2, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (3, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (4, cardShop.lv);
			break;
		case 9002:
			if (!CardOnHandDao.GetInst ().HasEnoughVacancy (4)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmPutPresent");
			}
			CardOnHandDao.GetInst ().GetNewCard (157, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (158, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (159, cardShop.lv);
			CardOnHandDao.GetInst ().GetNewCard (160, cardShop.lv);
			break;
		default:
			if (!CardOnHandDao.GetInst ().HasEnoughVacancy (1)) {
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmPutPresent");
			}

			CardOnHandDao.GetInst ().GetNewCard (cardShop.cardIdList, cardShop.lv);
			break;
		}
			
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);
		SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmBoughtCard").GetComponent<ConfirmBoughtCardController> ().SetName(cardShop.GetName ());

	}
}
