/*
 * Edits the five slots of the deck chosen in the page navigator, whose index is kept in player
 * prefs. A card dropped from the selection list is placed only if the team cost stays within the
 * user's deckCost. Slots can swap with each other or be emptied, and each change is written to
 * DeckInfoArrayDao under slot pos+1. Deck 0 must keep a card in slot 0. Back warns when the cost
 * exceeds the limit passed to SetCost. It then runs onNext if one was set, or pops the screen.
 */
using UnityEngine;

public class ScreenDeckEditController : MonoBehaviour, IBackable, ICardSelectable {
	private const int MAX_TEAM_USE = 5;
	private const string teamName = "Team";
	public IxdaLixPart partIconSelection;
	public TextMesh labelTotalCost;
	public TextMesh labelTeamCost;
	public SimplePageNavi navi;
	public GameObject leaderCard;
	public TextMesh deckNameText;
	public GameObject[] objAlliesCard = new GameObject[MAX_TEAM_USE];
	public bool needChangeSound = true;
	PartIconSelectionController partSelectController;
	CardOnHand[] deckArray = new CardOnHand[MAX_TEAM_USE];
	PartAlliesCardController[] partAlliesController = new PartAlliesCardController[MAX_TEAM_USE];
	int cost;
	int totalCost;
	int nowDeckId;
	System.Action onNext;
	int limitCost ;
	// Use this for initialization
	void Start () {
		TeamCardUtil.LoadFilter("DeckEdit");
		Init();
	}
	public void SetCost(int cost)
	{
		limitCost = cost;
	}
	public void Init()
	{
		// Pages are 1-based and deck ids 0-based, hence the +1 and -1.
		nowDeckId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID" , 0);
		navi.Init(nowDeckId+1 , MyConst.GetDefDeckAmount(), (int pageNo) => {
			nowDeckId = pageNo-1;
			IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_DECKID" , nowDeckId );
			UpdateDeckView ();
		});

		partSelectController = partIconSelection.part.GetComponent<PartIconSelectionController>();
		partSelectController.InitListCardOnHand();

		for(int i=0;i<deckArray.Length;i++)
		{
			// Each slot learns its index, which it passes back on swaps and removals.
			partAlliesController[i] = objAlliesCard[i].GetPartCompornent<PartAlliesCardController>();
			partAlliesController[i].PutCorrectPosition(i);
		}
		UpdateDeckView ();
		
		// totalCost is the cap that IsOverCost checks against.
		totalCost = UserInfoDao.GetInst().deckCost;
		labelTotalCost.text = totalCost+"";
	}
	public void ShareButton()
	{
		EasyShare.Tweet(" #英語物語 ",true,"ScreenDeckEdit","");
	}
	void UpdateDeckView()
	{
		cost=0;
		// Clears the old disabled marks before marking this deck's cards, so switching decks frees
		// the previous deck's cards.
		partSelectController.ClearDisableIconProtect();
		for(int i=0;i<deckArray.Length;i++)
		{
			deckArray[i] = TeamCardUtil.GetTeamCardId(i);
			int nowCost = UpdateTeam(deckArray[i], i, "Team");
			// Only filled slots add the value returned by DisplayDeckCard to the cost.
			if(deckArray[i]!=null)
				cost += nowCost;
		}
		partSelectController.UpdateIconList();
		labelTeamCost.text = cost+"";
		int nowDeckId = IxdaLixPlayerPrefs.GetInt ("PREF_KEY_NOW_DECKID", 0);
		// Each deck's name is stored under "PK_DN" plus its id, and a numbered default label is
		// used until the player names it.
		deckNameText.text = IxdaLixPlayerPrefs.GetString ("PK_DN" + nowDeckId, "デッキ名"+(nowDeckId+1));
	}
	public void TextDeckName()
	{
		PopUpDeckNameController popUpDeckNameController = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpDeckName", 1, false,true).GetComponent<PopUpDeckNameController>();
		popUpDeckNameController.SetPrefKey ("PK_DN" + nowDeckId, "デッキ名" + (nowDeckId + 1));
		popUpDeckNameController.onFinish = delegate() {
			deckNameText.text = IxdaLixPlayerPrefs.GetString ("PK_DN" + nowDeckId, "デッキ名" + (nowDeckId + 1));
		};
	}
	public void UpdateDeck()
	{

	}
	public void HideTeam()
	{
		if(gameObject!=null)
			gameObject.SetActive(false);
	}
	public void ShowTeam(int nowIndex)
	{
		if(gameObject!=null)
			gameObject.SetActive(true);
	}
	public void Back()
	{
		// A limitCost of 0 means no limit was set, so there is no warning.
		if(limitCost!=0 && cost > limitCost)
		{
			GameObject obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommonYesNo", true);
			ConfirmCommon confirmCommon  = obj.GetComponent<ConfirmCommon>();
			confirmCommon.SetTitle("コスト上限"+limitCost+"を超えています。");
			confirmCommon.SetNote("このまま戻っていいですか？");
			confirmCommon.onYes = delegate() {
				BackToBefore();
			};
		}else{
			BackToBefore();
		}
	}
	void BackToBefore()
	{
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		// A caller-supplied onNext replaces the usual screen and popup pops.
		if(onNext!=null)
		{
			TeamCardUtil.SaveFilter("DeckEdit");
			onNext();
		}else{		
			SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject);
			SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
			SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
			TeamCardUtil.SaveFilter("DeckEdit");	
		}
	}
	public void PutSwapTeamCard(CardOnHand cardOnHand,int pos)
	{
		// IsOverCost also commits the new cost when the card fits. When it doesn't fit, the card
		// returns to the list.
		if(IsOverCost(cardOnHand,pos))
		{
			partSelectController.EnableIcon(cardOnHand.id);
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamOverDeckCost", true);
			return;
		}
		// The card being replaced goes back to the selectable list.
		if(deckArray[pos]!=null)
		{
			partSelectController.EnableIcon(deckArray[pos].id);
		}
		ChangeData(cardOnHand, pos);
		UpdateTeam(cardOnHand, pos, teamName);
		SaveTeam(cardOnHand,pos);
		partSelectController.UpdateIconList();
		labelTeamCost.text = cost+"";
	}
	public void ChangeTeamCard(int pos,int pos2)
	{
		if(needChangeSound){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
		}
		CardOnHand old = deckArray[pos];
		CardOnHand change = deckArray[pos2];
		// In deck 0, a swap that would leave slot 0 empty is refused. Swapping slot 0 with an
		// empty slot 3 is one example. The refusal re-enables the dragged slot.
		if(nowDeckId==0)
		{
			if((pos==0 && change==null) || (pos2==0 && old==null))
			{
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedLeader", true);
				partAlliesController[pos].clickableCard=true;
				return;
			}
		}
		deckArray[pos] = change;
		deckArray[pos2] = old;

		// A swap only reorders cards, so the cost is not recalculated.
		UpdateTeam(change, pos, teamName);
		SaveTeam(change,pos);
		UpdateTeam(old, pos2, teamName);
		SaveTeam(old,pos2);
		labelTeamCost.text = cost+"";

	}
	public void DragDownTeamCard(CardOnHand cardOnHand,int pos)
	{
		if(nowDeckId==0)
		{
			if(pos==0)
			{
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNeedLeader", true);
				partAlliesController[pos].clickableCard=true;
				return;
			}
		}
		// Subtracts the old card's cost and re-enables it while deckArray still holds it, before
		// ChangeData overwrites it.
		SubtractCost(pos);
		partSelectController.EnableIcon(deckArray[pos].id);
		ChangeData(cardOnHand, pos);
		UpdateTeam(cardOnHand, pos, teamName);
		SaveTeam(cardOnHand,pos);

		partSelectController.UpdateIconList();

		labelTeamCost.text = cost+"";
	}
	int UpdateTeam(CardOnHand cardOnHand,int pos, string name)
	{
		if(cardOnHand!=null)
		{
			partSelectController.SetDisableIcon(cardOnHand.id, name);
		}
		// Returns the value from DisplayDeckCard, which UpdateDeckView sums into the cost.
		return partAlliesController[pos].DisplayDeckCard(cardOnHand);
	}
	void SaveTeam(CardOnHand cardOnHand,int pos)
	{
		int nowId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID" , 0);
		if(cardOnHand==null)
		{
			// The DAO numbers slots 1 to 5 and stores 0 for an empty slot, the same values the
			// sell screen reads.
			DeckInfoArrayDao.GetInst().Set ( nowId, pos+1, 0);
		}else{
			DeckInfoArrayDao.GetInst().Set ( nowId, pos+1, cardOnHand.id);
		}
	}
	void ChangeData(CardOnHand cardOnHand,int pos)
	{
		if(needChangeSound){
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
		}
		deckArray[pos] = cardOnHand;
	}
	bool IsOverCost(CardOnHand cardOnHand, int pos)
	{
		// With cost 20, an old card of cost 5, a new card of cost 8 and a cap of 22, the check is
		// 15+8=23>22, so it returns true and leaves cost unchanged. With a cap of 25, cost becomes
		// 23.
		int tmpCost = cost;
		if(deckArray[pos]!=null)
		{
			Card card = CardDao.GetInst().Get(deckArray[pos].cardId);
			tmpCost-=card.cost;
		}
		Card card2 = CardDao.GetInst().Get(cardOnHand.cardId);

		if(tmpCost+card2.cost > totalCost)
		{
			return true;
		}
		cost=tmpCost;
		cost += card2.cost;
		return false;
	}
	void SubtractCost(int pos)
	{
		if(deckArray[pos]!=null)
		{
			Card card = CardDao.GetInst().Get(deckArray[pos].cardId);
			cost-=card.cost;
		}
	}

	public void SetOnNext(System.Action onNext)
	{
		this.onNext = onNext;
	}
}
