/*
 * Detail popup for the rk_pronunciation purchasable item. Start shows the price, disables the
 * purchase button and shows the bought label when the purchase flag is set, and logs an item view
 * to Firebase Analytics. Callers set fromInfo and onClose; the purchase button passes fromInfo to
 * PurchaseManager, and ButtonOk dismisses the popup then runs onClose. Restore re-reads the flag
 * to refresh the view, and the remaining buttons open recommendation pages or a web page.
 */
using UnityEngine;

public class PopUpCategoryDetailPronunciationController : MonoBehaviour {
	public DelegateList.OnClose onClose;
	public GameObject purchaseButton;
	public GameObject boughtLabel;

	public TextMesh switchText;

	string fromInfo;
	
	public TextMesh priceText;

	void Start(){
		PurchasableItem item = Unibiller.GetPurchasableItemById("rk_pronunciation");
		// On the amazon OS the price is fixed text instead of the store's localized price string.
		if (IxdaLixUtil.GetOs() == "amazon") {
			priceText.text = "提供:RK English  価格: " + "¥300"; // amazonでは固定の値
		} else {
			priceText.text = "提供:RK English  価格: " + item.localizedPriceString;
		}

		// The bought state is a GameFlagDao flag keyed by the prefix plus 3, defaulting to false;
		// Restore and ButtonRestore read the same key.
		bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 3, false);
		if (isBought) {
			purchaseButton.GetComponent<Collider>().enabled = false;
			boughtLabel.SetActive(true);
			
			switchText.text = "ご購入ありがとうございました!";
		} else {
			boughtLabel.SetActive(false);
			
			switchText.text = "チョコレート１５こプレゼント中！";
		}


        FirebaseAnalyticsWrapper101.EventViewItem(
                            "rk_pronunciation",
                            "pronunciation",//商品名
                            "pronunciation",//商品カテゴリ
                            "CategoryDetail"  ); 

    }

	public void SetFromInfo(string fromInfo){
		this.fromInfo = fromInfo;
	}

	/// <summary>
	/// Dismisses first, then runs onClose, so callers such as the confirm dialogs can pop their
	/// saved state after this popup is gone.
	/// </summary>
	public void ButtonOk(){
		PopUpManager.Instance.Dismiss(this.gameObject);
		if(onClose != null){
			onClose();
		}
	}
	
	void PurchaseButton(){
		PurchaseManager.GetInst(this.gameObject).OpenPurchasePopUp("rk_pronunciation", fromInfo);
	}
	
	/// <summary>
	/// Re-applies the flag check from Start, so the view follows a purchase flag set after the
	/// popup opened.
	/// </summary>
	public void Restore(){
		bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 3, false);
		
		if (isBought) {
			purchaseButton.GetComponent<Collider>().enabled = false;
			boughtLabel.SetActive(true);
			
			switchText.text = "ご購入ありがとうございました!";
		} else {
			boughtLabel.SetActive(false);
			
			switchText.text = "チョコレート１５個プレゼント中！";
		}
	}

	public void ButtonRestore(){
		ConfirmCommon common = ConfirmManager.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
		common.SetTitle("リストア処理を行いますか？");
		common.SetNote("購入したことがない場合や\n既に購入済みの場合は何も反応しません。");
		// Unibiller is asked to restore only after Yes and only while the flag is still unset.
		common.onYes = delegate(){
			bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 3, false);
			if(!isBought){
				Unibiller.restoreTransactions();
			}
		};
	}

	public void DLBack(){
		StudyLogic.OpenReccomendPage("rk_dl", gameObject);
	}

	public void BookBack(){
		StudyLogic.OpenReccomendPage("rk_book", gameObject);
	}
	
	public void SchoolBack(){
		StudyLogic.OpenReccomendPage("rk",gameObject);
	}

	public void Special()
	{
		StudyLogic.OpenReccomendPage("rk_promo", gameObject);
	}

	public void ButtonLegal(){
		WebViewManager.Instance.Show("http://app.example/?p=618", gameObject, (DelegateList.OnFinish)null);
	}
}
