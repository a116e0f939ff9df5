/*
 * Shows one team card and acts as a drop target for hand icons through IGetIconPositionable,
 * forwarding puts, swaps and removals to the owner together with its position value. Clicking
 * opens the detail popup, and dragging onto the object named ColliderDown removes the card from
 * the team.
 */
using UnityEngine;

public class PartLeaderImageController : IxdaLixPartableBehaviour<ICardSelectable>, IGetIconPositionable
{

	public IxdaLixPart partDeckCard;

    private CardOnHand cardOnHand;

    private Vector3 originalPosition;

    private bool clickableCard = true;

    /// <summary>
    /// Passed unchanged to every owner call; it stays -1 in this class.
    /// </summary>
    int leaderImagePosition = -1;

	void Start ()
	{
		partDeckCard.gameObject.SetActive (false);

        // The press scale effect targets the inner card rather than this collider object.
        GetComponent<UIButtonScale>().tweenTarget = partDeckCard.part.GetComponent<PartTeamImageInfoController>().partCardController.gameObject;
	}

    void OnClick()
    {
        if (!clickableCard)
        {
            return;
        }
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");
        GameObject gameObjectPopUp = SingletonMonoBehaviour<PrefabFactoryFacade>.Instance.Show("PopUpCharactorDetail",
            (SingletonMonoBehaviour<PopUpManager>.Instance).popUp);
  
        gameObjectPopUp.GetComponent<PopUpCharactorDetailController>().SetCardOnHand(cardOnHand);
        owner.HideTeam();

        // The team hidden above is shown again when the popup closes.
        gameObjectPopUp.GetComponent<PopUpCharactorDetailController>().onClose = owner.ShowTeam;
    }

    /// <summary>
    /// Returns the card's cost, or 0 for an empty slot; a null card also makes the slot
    /// unclickable.
    /// </summary>
    public int  DisplayDeckCard(CardOnHand cardOnHand)
	{
        int cost = 0;
        if (cardOnHand == null)
        {
            partDeckCard.gameObject.SetActive(false);
            clickableCard = false;
        }
        else
        {
            partDeckCard.gameObject.SetActive(true);
            cost = partDeckCard.part.GetComponent<PartTeamImageInfoController>().Show(cardOnHand);
            clickableCard = true;
        }
		this.cardOnHand = cardOnHand;
        return cost;
	}

    void OnPress(bool pressed)
    {
        if (pressed)
        {
            originalPosition = this.gameObject.transform.position;
        }
        else
        {

            this.gameObject.transform.position = originalPosition;
            GetComponent<UIButtonScale>().OffHoverEffect();
        }
    }


    void OnDrag(Vector2 delta)
    {
        // Each drag step raycasts up to 10 units. Clearing clickableCard before DragDownTeamCard
        // makes the removal fire only once, until DisplayDeckCard fills the slot again.
        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        RaycastHit hit = new RaycastHit();
        GetComponent<UIButtonScale>().OnHoverEffect();
        if (Physics.Raycast(ray, out hit, 10))
        {
            GameObject obj = hit.collider.gameObject;
            if (obj != null && clickableCard)
            {
                if (obj.name == "ColliderDown")
                {
                    clickableCard = false;
                    DragDownTeamCard(null);
                }
            }
        }
    }


    public void PutSwapTeamCard(CardOnHand cardTeam)
    {
        owner.PutSwapTeamCard(cardTeam, leaderImagePosition);
    }

    public void DragDownTeamCard(CardOnHand cardTeam)
    {
        owner.DragDownTeamCard(cardTeam, leaderImagePosition);
    }

}
