/*
 * Shows one card in a slot of the deck edit team row and handles three gestures on it: a click
 * opens the card's detail popup, a drag onto another team slot swaps the two slots, and a drag
 * over the "ColliderDown" object empties the slot. DisplayDeckCard sets the shown card and whether
 * the slot reacts. PutCorrectPosition stores the slot index that every call to the owner passes
 * back. A swap casts the owner to ScreenDeckEditController and calls its ChangeTeamCard.
 */
using UnityEngine;

public class PartAlliesCardController : IxdaLixPartableBehaviour<ICardSelectable>, IGetIconPositionable {
	public IxdaLixPart partDeckCard;
	public bool clickableCard = true;
	CardOnHand cardOnHand;
	Vector3 OriginalPosition;
	int teamPosition;

	// Use this for initialization
	void Start () {
		// Makes the button scale effect tween the inner card image rather than this slot object.
		GetComponent<UIButtonScale>().tweenTarget = partDeckCard.part.GetComponent<PartTeamImageInfoController>().partCardController.gameObject;
	}
	
	void OnClick()
	{
		// Empty slots and slots disabled during a swap or removal ignore clicks, and so does the
		// tutorial.
		if(!clickableCard || cardOnHand==null)
			return;
		if (GameFlagDao.GetInst ().needTutorial) {
			return;
		}
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
		GameObject obj;
		obj = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail",1);
		obj.GetComponent<PopUpCharactorDetailController>().SetCardOnHand(cardOnHand);
		// The team screen stays hidden while the popup is open, and the popup's onClose shows it
		// again.
		owner.HideTeam();
		obj.GetComponent<PopUpCharactorDetailController>().onClose = owner.ShowTeam;
	}
	public void PutCorrectPosition(int pos)
	{
		teamPosition = pos;
	}
	public int DisplayDeckCard (CardOnHand cardOnHand)
	{
		// An empty slot returns 9. ScreenDeckEditController adds the returned value to the team
		// cost only for non-null cards, so this 9 never counts.
		int pos = 9;
		if(cardOnHand==null)
		{
			partDeckCard.gameObject.SetActive(false);
			partDeckCard.part.GetComponent<PartTeamImageInfoController>().Show(null);
			clickableCard = false;
		}else{		
			partDeckCard.gameObject.SetActive(true);
			pos=partDeckCard.part.GetComponent<PartTeamImageInfoController>().Show(cardOnHand);
			clickableCard = true;
		}
		this.cardOnHand = cardOnHand;
		return pos;
	}
	void OnPress(bool pressed)
	{
		if(pressed)
		{
			// The press saves the slot's position so the release can snap it back wherever the
			// drag left it.
			OriginalPosition = gameObject.transform.position;
		}else{
			gameObject.transform.position = OriginalPosition;
			GetComponent<UIButtonScale>().OffHoverEffect();

			// Casts a ray from the pointer, up to 10 units, to find which slot the card was
			// released over.
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			hit = new RaycastHit();
       		GetComponent<UIButtonScale>().OnHoverEffect();
			if ( Physics.Raycast( ray, out hit, 10f ) ) {
				GameObject obj = hit.collider.gameObject;
				if(obj!=null && clickableCard)
				{
					// Other team slots are recognised by the names of their two cloned prefabs,
					// the normal slot and the leader slot.
					if(obj.name == "PartAlliesCard(Clone)" || obj.name == "PartAlliesCardForLeader(Clone)")
					{
						PartAlliesCardController partAlliesCardController= obj.GetComponent<PartAlliesCardController>();
						if(partAlliesCardController==null)
						{
							Debug.Log("error");
							return;
						}
						CardOnHand cardOnHand = partAlliesCardController.cardOnHand;
						CardOnHand myCard = this.cardOnHand;
						// Releasing over a slot that holds the same card, including this slot
						// itself, does nothing.
						if(cardOnHand == myCard)
							return;

						ScreenDeckEditController screenDeckEditController = (ScreenDeckEditController)owner;
						if(screenDeckEditController==null)
							return;
						// Blocks further input until the owner redraws the slot through
						// DisplayDeckCard or restores the flag when it refuses the swap.
						clickableCard=false;
						screenDeckEditController.ChangeTeamCard(teamPosition, partAlliesCardController.teamPosition);
					}
				}
			}
		}

	}
	void OnDrag(Vector2 delta)
	{
		// Raycasts on every drag event. Clearing clickableCard before the removal keeps a single
		// drag from removing the card again on later events.
		Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit;
		hit = new RaycastHit();
   		GetComponent<UIButtonScale>().OnHoverEffect();
		if ( Physics.Raycast( ray, out hit, 10f ) ) {
			GameObject obj = hit.collider.gameObject;
			if(obj!=null && clickableCard)
			{
				if(obj.name == "ColliderDown")
				{
					clickableCard=false;
					DragDownTeamCard(null);
				}
			}
		}
	}
	/// <summary>
	/// Forwards a card dropped from the selection list to the owner, together with this slot's
	/// index.
	/// </summary>
	public void PutSwapTeamCard(CardOnHand cardTeam)
	{
		owner.PutSwapTeamCard(cardTeam, teamPosition);
	}
	public void DragDownTeamCard(CardOnHand cardTeam)
	{
		owner.DragDownTeamCard(cardTeam, teamPosition);
	}
}
