/*
 * Builds the chocolate shop popup: Start places six purchase row prefabs under the anchors, passes
 * onClose to PurchaseManager and calls BuildPurchase. BuildPurchase orders a model list and sets
 * up page navigation. ListPurchasableItem fills the six rows for nowPage and hides the unused
 * ones. A tap on a row comes back through OnPurchase, which opens PurchaseManager's purchase popup
 * with fromInfo.
 */
using System.Collections.Generic;
using UnityEngine;

public class PopUpShopController : MonoBehaviour,IClosable
{
	/// <summary>
	/// Rows per page; the loops and the page offset use this value or a literal 6.
	/// </summary>
	private const int RECORD_LENGTH = 6;
	
	public DelegateList.OnClose onClose;
	
	public GameObject[] recordAnchor;
	
	private string[] chocoId =
	{
		"chocolate1",
		"chocolate6",
		"chocolate12",
		"chocolate30",
		"chocolate60",
		"chocolate85",
	};
	
	private string[] priceLabel =
	{
		"¥100",
		"¥300",
		"¥500",
		"¥1000",
		"¥1500",
		"¥1800",
	};
	
	private string[] chocoIconName = 
	{
		"PopUpShopIcon01",
		"PopUpShopIcon02",
		"PopUpShopIcon03",
		"PopUpShopIcon04",
		"PopUpShopIcon05",
		"PopUpShopIcon06",
	};
	private string purchasePrefab = "PopUpPurchase";
	
	/// <summary>
	/// Indexed in the same order as chocoId.
	/// </summary>
	public string[] textInputDescription = {"","","","","",""};
	public string[] textInputTitle = {"","","","","",""};
	
	private GameObject[] purchaseInstArray = new GameObject[6];


	private string fromInfo;
	
	public SimplePageNavi navi ;
	private int nowPage;
	private List<PurchaseModel> modelList;
	
	// Use this for initialization
	void Start ()
	{
		for (int i = 0; i < RECORD_LENGTH; i ++)
		{
			purchaseInstArray[i] = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show(purchasePrefab,recordAnchor[i]);
		}
		
		PurchaseManager.GetInst(gameObject).onClose = onClose;
		
		BuildPurchase();

		FirebaseAnalyticsWrapper101.EventViewItemList("ChocoShop");
	}
	
	public void BuildPurchase(){
		modelList = new List<PurchaseModel>();
		
		
		// "firstbuy" not set means the one-time pack is still offered.
		bool iconicFlag = GameFlagDao.GetInst().GetFlag("firstbuy",false);
		
		if(!iconicFlag){
			PurchaseModel iconicPurchaseModel = new PurchaseModel();
			iconicPurchaseModel.textTitle = "チョコ15個+福引券10枚";
			iconicPurchaseModel.textDescription = "１回限定パック";
			// When GetOs returns "amazon", prices come from fixed labels; otherwise from
			// Unibiller's localized price.
			if(IxdaLixUtil.GetOs() == "amazon"){
				iconicPurchaseModel.textPrice ="¥120";
			}else{
				PurchasableItem item = Unibiller.GetPurchasableItemById("firstbuy");
				
				iconicPurchaseModel.textPrice = item.localizedPriceString;
			}
			
			iconicPurchaseModel.numId = "firstbuy";
			
			iconicPurchaseModel.spriteIconName  = "PopUpShopIcon03";
			modelList.Add(iconicPurchaseModel);
		}
		
		for(int i = 0 ; i < 6 ; i ++){
			PurchasableItem item = Unibiller.GetPurchasableItemById(chocoId[i]);
			
			PurchaseModel pm = new PurchaseModel();
			
			pm.textTitle = textInputTitle[i];
			pm.textDescription = textInputDescription[i];
			if(IxdaLixUtil.GetOs() == "amazon"){
				pm.textPrice = priceLabel[i];
			}else{
				pm.textPrice = item.localizedPriceString;
			}
			pm.numId = chocoId[i];
			
			pm.spriteIconName = chocoIconName[i];
			
			modelList.Add(pm);
		}
		
		// Moves the last chocolate entry forward. Without the flag, the list is firstbuy,
		// chocolate1..chocolate85; index 6 is chocolate85, which moves to index 1 to give
		// firstbuy, chocolate85, chocolate1..chocolate60. With the flag, chocolate85 moves from
		// index 5 to index 0.
		if(!iconicFlag){
			PurchaseModel iconicPurchaseModel = modelList[6];
			modelList.Remove(iconicPurchaseModel);
			
			modelList.Insert(1, iconicPurchaseModel);
			
		}else{
			PurchaseModel lastModel = modelList[5];
			modelList.Remove(lastModel);
			
			
			modelList.Insert(0, lastModel);
			
		}
		
		nowPage = 1;
		int navLength = 1;
		// Seven models (first-buy pack shown) need two pages; six fit on one.
		if(modelList.Count > 6){
			navLength = 2;
		}
		navi.Init(nowPage,navLength, page =>{
			nowPage = page;
			ListPurchasableItem();
		});
		
		
		ListPurchasableItem();
	}
	
	public void SetFromInfo(string fromInfo){
		this.fromInfo = fromInfo;
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.PurchaseView("chocolate", fromInfo);
	}
	
	private void ListPurchasableItem()
	{
		for (int i = 0; i < RECORD_LENGTH ; i++)
		{
			// Page offset: on page 2, slot 0 is model 6, so with seven models only that slot stays
			// active.
			int productIndex = ((nowPage - 1) *6) + i;
			
			if (productIndex >= modelList.Count)
			{
				purchaseInstArray[i].SetActive(false);
			}
			else
			{
				purchaseInstArray[i].SetActive(true);

				purchaseInstArray[i].GetComponent<PurchaseController>().Set(modelList[productIndex] ,new DelegateList.OnPurchase(OnPurchase));
			}
		}
	}

	public void OnPurchase(string purchaseId)
	{
		PurchaseManager.GetInst(gameObject).OpenPurchasePopUp(purchaseId,fromInfo);
	}
	//利用規約
	public void ButtonLegal(){
		SingletonMonoBehaviour<WebViewManager>.Instance.Show("http://terms.example/?p=618",gameObject,null);
	}
	
	/// <summary>
	/// The popup is dismissed, the callback runs, then PopUpManager.Pop is called.
	/// </summary>
	public void Close(){
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);

		if(onClose != null){
			onClose();
		}
		
		
		
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
	}
	
}
