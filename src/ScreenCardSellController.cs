/*
 * Runs the sell screen, where the player moves up to ten owned cards from the selection list into
 * sell slots and sells them for gold. Cards in any deck are disabled in the list under the "Team"
 * tag. Every change to the sell list redraws the slots and recomputes the price, which rises by
 * half when the boughtShrineMoreGold50 flag is set. OK shows a confirm when TeamCardUtil returns a
 * note. StartSell then adds the gold, deletes the cards and rebuilds the selection list. The sell
 * slots call PutSwapTeamCard and DragDownTeamCard with their slot index.
 */
using UnityEngine;
using System.Collections.Generic;
using System;

public class ScreenCardSellController : MonoBehaviour, IBackable, ICardSelectable, IOkButtonClickable {
	/// <summary>
	/// Sets the number of sell slots and also caps the sell list.
	/// </summary>
	private const int MAX_ICON_SELL_USE = 10;
	private  const string sellName = "Sell";
	private const string teamName = "Team";
	public IxdaLixPart partIconSelection;
	public IxdaLixPart[] partIconSellArray = new IxdaLixPart[MAX_ICON_SELL_USE];
	public IxdaLixPart partOkButton;
	public TextMesh nowSellPriceLabel;
	public TextMesh totalUserGoldLabel;
	public Sprite spriteOffOk;
	public Sprite spriteOnOk;
	public Action onFinish;
	List<CardOnHand> sellCardOnHandArray = new List<CardOnHand>();
	PartIconSelectionController partIconSelectionController;
	PartDeleteIconController[] partDeleteIconControllerArray = new PartDeleteIconController[MAX_ICON_SELL_USE];
	int goldHaving;
	int goldCost;

	// Use this for initialization
	void Start () {
		// Loads the list filter under the "CardSell" key; Back saves it under the same key.
		TeamCardUtil.LoadFilter("CardSell");
		partIconSelectionController = partIconSelection.part.GetComponent<PartIconSelectionController>();
		partIconSelectionController.isSell = true;
		partIconSelectionController.InitListCardOnHand();
		for(int i=0;i<partDeleteIconControllerArray.Length;i++)
		{
			partDeleteIconControllerArray[i] =  partIconSellArray[i].part.GetComponent<PartDeleteIconController>();
			partDeleteIconControllerArray[i].PutCorrectPosition(i);
		}

		// Walks every deck's slots 1 to 5; an id of 0 marks an empty slot.
		for(int i=0;i<MyConst.GetDefDeckAmount();i++)
		{
			for(int j=1;j<=5;j++)
			{
				int cardOnHandId = DeckInfoArrayDao.GetInst().Get(i, j);
				if(cardOnHandId==0)continue;
				partIconSelectionController.SetDisableIcon(cardOnHandId, "Team");
			}
		}
		EnableDisableOkButton();
		goldHaving = UserInfoDao.GetInst().gold;
		totalUserGoldLabel.text = goldHaving+"";
		partIconSelectionController.UpdateIconList();
	}
	public void HideTeam()
	{
		gameObject.SetActive(false);
	}
	public void ShowTeam(int nowIndex)
	{
		gameObject.SetActive(true);
	}
	public void Back()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject);
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		TeamCardUtil.SaveFilter("CardSell");
		if (onFinish != null) {
			onFinish();
		}
	}

	public void OkButton ()
	{
		// A non-empty note means the sale needs an extra yes from the player.
		string note = TeamCardUtil.NeedConfirm(sellCardOnHandArray);
		if(!string.IsNullOrEmpty(note))
		{
			ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStlengthenYesNo", true).GetComponent<ConfirmCommon>();
			confirmCommon.SetNote(note);
			confirmCommon.onYes = delegate() {
				StartSell();
			};

		}else{
			StartSell();	
		}
	}

	void StartSell()
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxSell");
		// Uses the goldCost from the last UpdateSellAndIconSelection, which is computed before the
		// cards are deleted.
		UserInfoDao.GetInst().ObtainGold(goldCost);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold(sellName, ""+sellCardOnHandArray.Count,goldCost);

		foreach(CardOnHand cardOnHand in sellCardOnHandArray)
		{
			CardOnHandDao.GetInst().Delete(cardOnHand);
		}
		// Reads the count before Clear empties the list.
		AchievementStateDao.GetInst().CountUp(4, sellCardOnHandArray.Count);
		sellCardOnHandArray.Clear();

		UpdateSellAndIconSelection();
		// The list is rebuilt because the sold cards no longer exist.
		partIconSelectionController.InitListCardOnHand();
		partIconSelectionController.UpdateIconList();
	}

	public void PutSwapTeamCard(CardOnHand cardOnHand,int pos)
	{
		// When all ten slots are full, the card goes back to the selectable list and nothing is
		// added.
		if(sellCardOnHandArray.Count==MAX_ICON_SELL_USE)
		{
			partIconSelectionController.EnableIcon(cardOnHand.id);
			return;
		}
		SetData(cardOnHand,pos);
		UpdateSellAndIconSelection();				
	}
	public void DragDownTeamCard(CardOnHand cardOnHand,int pos)
	{
		// Re-enables the card at the slot's position in the list before SetData removes it.
		partIconSelectionController.EnableIcon(sellCardOnHandArray[pos].id);
		SetData(cardOnHand,pos);
		UpdateSellAndIconSelection();				
	}
	void SetData(CardOnHand cardOnHand,int pos)
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
		if(cardOnHand!=null)
		{
			// New cards are appended to the list, not placed at the slot index.
			sellCardOnHandArray.Add(cardOnHand);
			partIconSelectionController.SetDisableIcon(cardOnHand.id, sellName);
		}else{
			// Later entries shift down one place, and the redraw then shows the slots packed in
			// list order.
			sellCardOnHandArray.Remove(sellCardOnHandArray[pos]);
		}
		partIconSelectionController.UpdateIconList();
	}

	void UpdateSellAndIconSelection()
	{
		EnableDisableOkButton();
		// Slots past the end of the list are drawn empty.
		for(int i=0;i<MAX_ICON_SELL_USE;i++)
		{
			if(i<sellCardOnHandArray.Count)
			{
				CardOnHand cardOnHand = sellCardOnHandArray[i];
				partDeleteIconControllerArray[i].DisplayDeleteIcon(cardOnHand);
			}else{
				partDeleteIconControllerArray[i].DisplayDeleteIcon(null);
			}
		}
		goldHaving = UserInfoDao.GetInst().gold;
		totalUserGoldLabel.text = goldHaving+"";
		goldCost = 0;
		for(int i=0;i<sellCardOnHandArray.Count;i++)
		{
			Card nowcard = CardDao.GetInst().Get(sellCardOnHandArray[i].cardId);
			goldCost += nowcard.salePrice;
			
		}
		if(GameFlagDao.GetInst().boughtShrineMoreGold50)
		{
			// The raise is truncated toward zero: 15 gold becomes 22.
			goldCost = (int)(goldCost*1.5);
		}
		nowSellPriceLabel.text = goldCost+"";

	}
	void EnableDisableOkButton()
	{
		// An empty sell list turns off the OK collider and shows the off sprite.
		if(sellCardOnHandArray.Count==0)
		{
			partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = false;
			partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite=spriteOffOk;
		}else{
			partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = true;
			partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite=spriteOnOk;
		}
	}
}
