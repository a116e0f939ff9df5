/*
 * Drives one card slot icon on the team screen. DisplayDeleteIcon sets the shown card and whether
 * the slot reacts to input. A click opens the card detail popup and hides the team until that
 * popup closes. Pressing remembers the icon's position and releasing puts it back. Dragging onto
 * the collider named ColliderDown forwards a drag-down to the owner. PutCorrectPosition must have
 * set teamPosition first, since both forwarding methods pass it along.
 */
using UnityEngine;

/// <summary>
/// Part delete icon controller.
/// </summary>
public class PartDeleteIconController : IxdaLixPartableBehaviour<ICardSelectable>, IGetIconPositionable {

    public IxdaLixPart partDeleteIcon;   //表示するパーツ

	private bool clickableCard;
	private	CardOnHand cardOnHand;

	private Vector3 OriginalPosition;
	private Vector3 screenSpace;

	//このチームカードの場所
	private int teamPosition;
		
	void OnClick () {
		// clickableCard is false for an empty slot and after a drag-down, so clicks then do
		// nothing.
		if (!clickableCard) {
			return;
		}
		GameObject popUpCharactorDetail = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show ("PopUpCharactorDetail", SingletonMonoBehaviour<PopUpManager>.Instance.popUp);
		popUpCharactorDetail.GetComponent <PopUpCharactorDetailController> ().SetCardOnHand (cardOnHand);
		
		// The team is hidden while the detail popup is open; assigning owner.ShowTeam to onClose
		// brings it back when the popup closes.
		owner.HideTeam ();
		popUpCharactorDetail.GetComponent<PopUpCharactorDetailController>().onClose = owner.ShowTeam;
	}
	
	void OnPress (bool   pressed)
	{
		if (pressed) {
			// Saved on press so the release branch can restore the icon after any drag movement.
			OriginalPosition = this.gameObject.transform.position;
		} else {
			//元の場所に戻す
			this.gameObject.transform.position = OriginalPosition;
		}
	}
	
	void OnDrag (Vector2 delta)
	{
		Ray ray = UnityEngine.Camera.main.ScreenPointToRay(Input.mousePosition);
		RaycastHit hit = new RaycastHit();
		
		//スケールでオーバフローしてる演出
		this.GetComponent<UIButtonScale> ().OnHoverEffect ();
		
		// Rays longer than 10 units are ignored, and only a hit on ColliderDown while the slot is
		// still clickable triggers removal.
		if (Physics.Raycast(ray, out hit, 10.0f)) {
			GameObject objectHitTheRay = hit.collider.gameObject;
				if (clickableCard && objectHitTheRay != null && objectHitTheRay.name == "ColliderDown") {
					//二重のドラッグドロップをさせないためにclickableをfalseにする
					clickableCard = false;
					// Passes null as the card, so the owner receives only this slot's
					// teamPosition.
					DragDownTeamCard(null);
				}
		}
		
	}


    #region IGetIconPositionable implementation

    /// <summary>
    /// Puts the correct position.
    /// </summary>
    /// <param name="pos">Position.</param>
    public void PutCorrectPosition(int pos) {
        // Stays 0 until this is called.
        teamPosition = pos;
    }

    #endregion

	#region ICardSelectable implementation
	
	public void DisplayDeleteIcon (CardOnHand cardOnHand)
	{
		// Enable runs in both branches, before the icon is hidden or filled.
		partDeleteIcon.part.GetComponent <PartTeamIconInfoController> ().Enable();
		if (cardOnHand == null) {
			clickableCard = false;
			partDeleteIcon.gameObject.SetActive (false);
		} else {
			clickableCard = true;
			partDeleteIcon.gameObject.SetActive (true);
			partDeleteIcon.part.GetComponent <PartTeamIconInfoController> ().Show (cardOnHand);
		}
		this.cardOnHand = cardOnHand;
	}
	
	public void PutSwapTeamCard (CardOnHand cardOnHandOnSell)
	{
		this.owner.PutSwapTeamCard(cardOnHandOnSell, teamPosition);
	}
	
	public void DragDownTeamCard (CardOnHand cardOnHandDragDown)
	{
		this.owner.DragDownTeamCard(cardOnHandDragDown, teamPosition);
	}

	#endregion
}
