/*
 * Fills one shop row from a PurchaseModel and forwards taps to the callback. Set copies the texts,
 * id and icon, and picks a badge by product id; BuyChoco passes the stored purchaseId back.
 */
using UnityEngine;

public class PurchaseController : MonoBehaviour {
	
	public TextMesh titleTextView;
	
	public TextMesh descriptionTextView;
	
	public TextMesh priceTextView;
	
	public string purchaseId;
	
	public SpriteRenderer iconSpriteView;
	
	private DelegateList.OnPurchase onPurchase;
	
	public GameObject label;
	public GameObject genteiLabel;

	public void Set(PurchaseModel purchaseModel,DelegateList.OnPurchase onPurchase){
		this.onPurchase = onPurchase;
		
		titleTextView.text = purchaseModel.textTitle;
		descriptionTextView.text = purchaseModel.textDescription;
		priceTextView.text = purchaseModel.textPrice;
		purchaseId = purchaseModel.numId;
		
		iconSpriteView.sprite = SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.GetSpriteFromContainer(EnumSpriteType.Other, purchaseModel.spriteIconName);
		
		// "chocolate85" shows label, "firstbuy" shows genteiLabel, and every other id hides both.
		if(purchaseModel.numId == "chocolate85"){
			label.SetActive(true);
			genteiLabel.SetActive(false);
		}
		else if(purchaseModel.numId == "firstbuy"){
			label.SetActive(false);
			genteiLabel.SetActive(true);
		}
		else{
			genteiLabel.SetActive(false);
			label.SetActive(false);
		}
	}
	
	public void BuyChoco(){
		// Does nothing until Set has supplied a callback.
		if(onPurchase != null)
			onPurchase(purchaseId);
		
	}
	
}
