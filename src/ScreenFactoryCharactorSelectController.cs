/*
 * Lets the player choose up to five factory characters. Start loads each slot from FactoryUtil
 * under 1-based keys. Each placement or removal updates deckArray, marks the card as used in the
 * icon list, and writes the slot back at once. Back returns to the factory screen, asks it to
 * reload its deck and show the next question, and saves the card filter.
 */
using UnityEngine;

public class ScreenFactoryCharactorSelectController : MonoBehaviour, IBackable, ICardSelectable
{
	private const int MAX_TEAM_USE = 5;

	private const string teamName = "  Select";

	public IxdaLixPart partIconSelection;

	private PartIconSelectionController partSelectController;

	public GameObject[] objAlliesCard = new GameObject[5];

	/// <summary>
	/// Slot 0 is the leader slot; DragDownTeamCard refuses to clear it.
	/// </summary>
	private CardOnHand[] deckArray = new CardOnHand[5];

	private PartAlliesCardController[] partAlliesController = new PartAlliesCardController[5];

	private void Start()
	{
		TeamCardUtil.LoadFilter("FactoryCharactor");
		partSelectController = partIconSelection.part.GetComponent<PartIconSelectionController>();
		partSelectController.isStrengthen = true;
		partSelectController.InitListCardOnHand();
		for (int i = 0; i < deckArray.Length; i++)
		{
			partAlliesController[i] = objAlliesCard[i].GetPartCompornent<PartAlliesCardController>();
			partAlliesController[i].PutCorrectPosition(i);
		}
		UpdateDeckView();
	}

	public void ShareButton()
	{
		EasyShare.Tweet(" #英語物語 ", true, "ScreenFatcoryCharactorSelect");
	}

	private void UpdateDeckView()
	{
		partSelectController.ClearDisableIconProtect();
		for (int i = 0; i < deckArray.Length; i++)
		{
			// Slot i is stored under key i+1; an empty or unknown id gives null, and that slot is
			// then not redrawn.
			deckArray[i] = FactoryUtil.GetSelectedCardOnHandId(i + 1);
			if (deckArray[i] != null)
			{
				UpdateTeam(deckArray[i], i, "  Select");
			}
		}
	}

	public void HideTeam()
	{
		if (!(base.gameObject == null))
		{
			base.gameObject.SetActive(value: false);
		}
	}

	public void ShowTeam(int nowIndex)
	{
		if (!(base.gameObject == null))
		{
			base.gameObject.SetActive(value: true);
		}
	}

	public void Back()
	{
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(base.gameObject);
		ScreenFactoryController screenFactoryController = SingletonMonoBehaviour<ScreenManager>.Instance.Pop().GetComponent<ScreenFactoryController>();
		screenFactoryController.UpdateDeck();
		screenFactoryController.NextQuestion();
		TeamCardUtil.SaveFilter("FactoryCharactor");
	}

	/// <summary>
	/// The replaced card's icon is enabled again so it can be picked for another slot.
	/// </summary>
	public void PutSwapTeamCard(CardOnHand cardOnHand, int pos)
	{
		if (deckArray[pos] != null)
		{
			partSelectController.EnableIcon(deckArray[pos].id);
		}
		ChangeData(cardOnHand, pos);
		UpdateTeam(cardOnHand, pos, "  Select");
	}

	public void DragDownTeamCard(CardOnHand cardOnHand, int pos)
	{
		// The leader cannot be removed; the card is made clickable again so the drag does not
		// leave it stuck.
		if (pos == 0)
		{
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedLeader");
			partAlliesController[pos].clickableCard = true;
		}
		else
		{
			// The old card's icon is enabled again before the slot is overwritten and saved.
			partSelectController.EnableIcon(deckArray[pos].id);
			ChangeData(cardOnHand, pos);
			UpdateTeam(cardOnHand, pos, "  Select");
		}
	}

	/// <summary>
	/// Marks the card as used in the icon list, redraws the slot and saves it; a null card is saved
	/// as id 0.
	/// </summary>
	private void UpdateTeam(CardOnHand cardOnHand, int pos, string name)
	{
		if (cardOnHand != null)
		{
			partSelectController.SetDisableIcon(cardOnHand.id, name);
		}
		partAlliesController[pos].DisplayDeckCard(cardOnHand);
		partSelectController.UpdateIconList(true);
		if (cardOnHand != null)
		{
			FactoryUtil.Set(pos + 1, cardOnHand.id);
		}
		else
		{
			FactoryUtil.Set(pos + 1, 0);
		}
	}

	private void ChangeData(CardOnHand cardOnHand, int pos)
	{
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
		deckArray[pos] = cardOnHand;
	}
}
