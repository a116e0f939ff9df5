/*
 * Detail popup for the toiec_word purchasable item. Start shows the price, disables the purchase
 * button and shows the bought label when the purchase flag is set, and logs an item view to
 * Firebase Analytics. The purchase button sends the caller-set fromInfo to PurchaseManager, and
 * ButtonOk dismisses the popup before running onClose. Restore re-reads the flag to refresh the
 * view.
 */
using UnityEngine;

public class PopUpCategoryDetailToeicWordController : MonoBehaviour {
	public DelegateList.OnClose onClose;
	public GameObject purchaseButton;
	public GameObject boughtLabel;
	
	public TextMesh switchText;
	
	string fromInfo;

	public TextMesh priceText;

	void Start(){
		PurchasableItem item = Unibiller.GetPurchasableItemById("toiec_word");
		// On the amazon OS the price is fixed text instead of the localized store price.
		if (IxdaLixUtil.GetOs() == "amazon") {
			priceText.text = "提供:IxdaLix  価格: " + "¥960"; // amazonでは固定の値
		} else {
			priceText.text = "提供:IxdaLix  価格: " + item.localizedPriceString;
		}
		
		// Bought state is a GameFlagDao flag keyed by the prefix plus 5, defaulting to false; the
		// restore paths read the same key.
		bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false);
		if (isBought) {
			purchaseButton.GetComponent<Collider>().enabled = false;
			boughtLabel.SetActive(true);
			
			switchText.text = "ご購入ありがとうございました!";
		} else {
			boughtLabel.SetActive(false);
			
			switchText.text = "チョコレート５０個プレゼント中！";
		}

        FirebaseAnalyticsWrapper101.EventViewItem(
                    "toiec_word",
                    "toeic",//商品名
                    "toeic",//商品カテゴリ
                    "CategoryDetail");

    }

	public void SetFromInfo(string fromInfo){
		this.fromInfo = fromInfo;
	}

	/// <summary>
	/// Dismisses before onClose so a caller can pop its saved confirm and popup state afterwards.
	/// </summary>
	public void ButtonOk(){
		PopUpManager.Instance.Dismiss(this.gameObject);
		if(onClose != null){
			onClose();
		}
	}
	
	void PurchaseButton(){
		PurchaseManager.GetInst(this.gameObject).OpenPurchasePopUp("toiec_word", fromInfo);
	}
	
	public void Restore(){
		bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false);
		
		if (isBought) {
			purchaseButton.GetComponent<Collider>().enabled = false;
			boughtLabel.SetActive(true);
			
			switchText.text = "ご購入ありがとうございました!";
		} else {
			boughtLabel.SetActive(false);
			
			switchText.text = "チョコレート５０個プレゼント中！";
		}
	}

	public void ButtonRestore(){
		ConfirmCommon common = ConfirmManager.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
		common.SetTitle("リストア処理を行いますか？");
		common.SetNote("購入したことがない場合や\n既に購入済みの場合は何も反応しません。");
		// Restore is requested only after Yes and only while the flag is still unset.
		common.onYes = delegate(){
			bool isBought = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false);
			if(!isBought){
				Unibiller.restoreTransactions();
			}
		};
	}

	public void ButtonLegal(){
		WebViewManager.Instance.Show("http://app.example/?p=618", gameObject, (DelegateList.OnFinish)null);
	}
}
