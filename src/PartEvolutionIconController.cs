/*
 * Shows one card icon in a team progress or evolution slot, with a black background that can be
 * switched on and off. EnableBlackIconBack and DisableBlackIconBack set whether an owned
 * CardOnHand is attached. A click opens the owned card's detail when one is attached. Without one,
 * the click opens a purchase popup on ScreenTeamProgressController and the plain card detail on
 * other owners.
 */
using UnityEngine;

public class PartEvolutionIconController : IxdaLixPartableBehaviour<ICardSelectable>, IGetIconPositionable {
	public IxdaLixPart partIcon;
	public GameObject objBlackBg;
	Vector3 OriginalPosition;
	Vector3 screenSpace;
	int teamPosition;
	Card card = null;
	CardOnHand cardOnHand;

	public void PutCorrectPosition(int pos)
	{
		teamPosition = pos;
	}

	/// <summary>
	/// A null card hides the icon and turns off the collider, so the empty slot gets no clicks.
	/// </summary>
	public void DisplayEvolutionIcon(Card card)
	{
		if(card==null)
		{
			partIcon.gameObject.SetActive(false);
			GetComponent<BoxCollider>().enabled=false;
			card =null;
		}else{
			this.card = card;
			partIcon.gameObject.SetActive(true);
			partIcon.part.GetComponent<PartIconController>().Show(card);
			GetComponent<BoxCollider>().enabled=true;
		}
	}

	void OnClick()
	{

		// An attached owned card takes precedence, so its detail is shown rather than the plain
		// card data.
		if(cardOnHand!=null)
		{
			GameObject obj = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PopUpCharactorDetail", SingletonMonoBehaviour<PopUpManager>.Instance.popUp);
			obj.GetComponent<PopUpCharactorDetailController>().SetCardOnHand(cardOnHand);
			owner.HideTeam();
			obj.GetComponent<PopUpCharactorDetailController>().onClose = owner.ShowTeam;
		}else if(card!=null){
			if(owner is ScreenTeamProgressController )
			{
				ScreenTeamProgressController screenTeamProgressController = (ScreenTeamProgressController)owner;
				// After a purchase the popup calls back into the progress screen so that screen
				// can refresh.
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpBuySacrifice",1,false,true).GetComponent<PopUpBuySacrificeController>().SetCard(card,delegate() {
					screenTeamProgressController.AfterPurchase();
				});
			}else{
				GameObject obj = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PopUpCharactorDetail", SingletonMonoBehaviour<PopUpManager>.Instance.popUp);
				obj.GetComponent<PopUpCharactorDetailController>().ShowCard(card);
				owner.HideTeam();
				obj.GetComponent<PopUpCharactorDetailController>().onClose = owner.ShowTeam;
			}
		}
	}
	/// <summary>
	/// Detaches the owned card, so later clicks fall through to the card-only branch.
	/// </summary>
	public void EnableBlackIconBack()
	{
		cardOnHand=null;
		objBlackBg.SetActive(true);
	}
	public void DisableBlackIconBack(CardOnHand cardOnHand)
	{
		this.cardOnHand = cardOnHand;
		objBlackBg.SetActive(false);
	}
	public void PutSwapTeamCard(CardOnHand cardOnHandOnSell)
	{
		owner.PutSwapTeamCard(cardOnHandOnSell, teamPosition);
	}
	public void DragDownTeamCard(CardOnHand cardOnHandDragDown)
	{
		owner.DragDownTeamCard(cardOnHandDragDown , teamPosition);
	}
}
