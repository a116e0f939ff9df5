/*
 * Runs the card evolution screen. Placing a leader reads the card ids it needs from its
 * evolutionStocks JSON and auto-picks owned copies as sacrifices, skipping locked and deck cards.
 * It also sets the gold cost and relabels the selection icons. OkButton checks gold, level cap,
 * sacrifice count and exceed-limit use, asking for confirmation in some cases. StartProgress then
 * deletes the sacrifices, turns the leader into its evolution at level 1, charges gold and hands
 * off to the animation popup. Start must run before placements, because it wires the slot
 * controllers and the deck id set that later methods read.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;

public class ScreenTeamProgressController : MonoBehaviour, IBackable, ICardSelectable, IOkButtonClickable {
	/// <summary>
	/// Number of sacrifice slots; a card's evolutionStocks must list at most this many entries,
	/// because EncodeMiniJson indexes slots by entry.
	/// </summary>
	private const int MAX_ICON_SACRIFICE_USE = 8;
	/// <summary>
	/// Team slots 1 through 5 are read from each deck in Start.
	/// </summary>
	private const int MAX_TEAM_USE = 5;
	/// <summary>
	/// Labels passed to SetDisableIcon that tag why an icon is unusable.
	/// </summary>
	private const string nameEvolve = "Evolve";
	private const string nameTeam = "Team";
	private const string nameSacrifice = "Sacrifice";
	
	public IxdaLixPart partIconSelection, partOkButton, partTeamLeaderController;
	public TextMesh nowGoldNeededText,totalUserGoldText;
	public Sprite spriteOffOk, spriteOnOk;
	
	public IxdaLixPart[] partIconNeededToEvolve = new IxdaLixPart[MAX_ICON_SACRIFICE_USE];

	// private data
	private PartIconSelectionController partSelectController;
	private PartLeaderImageController partLeaderController;
	/// <summary>
	/// Card-on-hand ids placed in any deck; these are never picked as sacrifices and are shown
	/// disabled as Team.
	/// </summary>
	private HashSet<int> deckArray = new HashSet<int>();
	/// <summary>
	/// Ids already picked as sacrifices; null until a leader is first placed, rebuilt on every
	/// placement.
	/// </summary>
	private List<int> alreadyUsedCardOnHandId;

	private CardOnHand leaderCardInfo;
	/// <summary>
	/// Copies picked as sacrifices for the current leader; StartProgress deletes them from storage.
	/// </summary>
	private List<CardOnHand> deleteEvolutionCard = new List<CardOnHand>();
	private PartEvolutionIconController[] partDeleteIconControllerArray = new PartEvolutionIconController[MAX_ICON_SACRIFICE_USE];
	/// <summary>
	/// Card ids the leader needs, with the zero entries of evolutionStocks dropped.
	/// </summary>
	private List<int> evolutionArray = new List<int>();

	/// <summary>
	/// completeEvolveCards counts the needed ids that found a usable copy; imageToEvolve keeps the
	/// leader's card id from before evolution, for the popup.
	/// </summary>
	private int goldHaving, goldCost, completeEvolveCards, imageToEvolve;
	private string nameProgressAnimation = "PopupTeamProgressAnimation";
	public GameObject buttonPop;
	
	public System.Action onFinish;

	public bool HasLeaderCard(){
		return (leaderCardInfo == null) ? false : true;
	}

	public void ButtonPop(){
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp ("PopUpBuySacrifice",1).GetComponent<PopUpBuySacrificeController>().SetCardList(evolutionArray,alreadyUsedCardOnHandId,AfterPurchase);
	}

	/// <summary>
	/// Reloads owned cards after a purchase and places the same leader again so sacrifices are
	/// picked from the new stock.
	/// </summary>
	public void AfterPurchase(){
		partSelectController.InitListCardOnHand ();
		partSelectController.isProgress = true;
		partSelectController.UpdateIconList(true);
		PutSwapTeamCard(leaderCardInfo,0);
	}

	// Use this for initialization
	void Start () {
		// Restores this screen's saved list filter; Back and StartProgress save it again.
		TeamCardUtil.LoadFilter("TeamProgress");
		buttonPop.SetActive(false);
		partSelectController = partIconSelection.part.GetComponent<PartIconSelectionController>();
		partLeaderController = partTeamLeaderController.part.GetComponent<PartLeaderImageController>();
		partSelectController.InitListCardOnHand();
		partLeaderController.DisplayDeckCard(null);
		
		// Turns every sacrifice slot into an empty, non-clickable, black-backed placeholder at its
		// fixed position.
		for(int i = 0;i < partDeleteIconControllerArray.Length;i++) {
			partDeleteIconControllerArray [i] = partIconNeededToEvolve [i].part.GetComponent<PartEvolutionIconController>();
			partDeleteIconControllerArray [i].GetComponent<BoxCollider> ().enabled = false;
			partDeleteIconControllerArray [i].EnableBlackIconBack();
			partDeleteIconControllerArray[i].PutCorrectPosition(i);
		}

		// A zero id means an empty slot; an id used in two decks is stored once.
		for(int i = 0;i < MyConst.GetDefDeckAmount();i++) {
			for(int j = 1;j <= MAX_TEAM_USE;j++) {
				int cardId = DeckInfoArrayDao.GetInst().Get(i, j);
				if(cardId != 0) {
					deckArray.Add (cardId);
				}
			}
		}
		partSelectController.isProgress = true;
		EnableDisableOkButton ();
		goldHaving = UserInfoDao.GetInst ().gold;
		totalUserGoldText.text = goldHaving + string.Empty;
		partSelectController.UpdateIconList(true);
		// Wide drop area while no leader is placed; PutSwapTeamCard narrows it to 160 and
		// DragDownTeamCard widens it again.
		partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520.0f,250.0f,20.0f);
	}

	public void HideTeam() {
		gameObject.SetActive(false);
	}
	public void ShowTeam(int nowIndex) {
		gameObject.SetActive(true);
	}

	/// <summary>
	/// Closes the screen, saves the filter, pops the screen and popup stacks, then runs onFinish if
	/// one was given.
	/// </summary>
	public void Back() {
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
		TeamCardUtil.SaveFilter("TeamProgress");

		SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
		SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
		if (onFinish != null) {
			onFinish();
		}
	}

	/// <summary>
	/// Checks run in a fixed order, and the first failure shows its message and stops: gold, level
	/// cap, all sacrifices found, no exceed limit used. Two optional confirmations follow, and
	/// their Yes callback runs StartProgress.
	/// </summary>
	public void OkButton() {
		Card card = CardDao.GetInst().Get(leaderCardInfo.cardId);
		if (goldCost > goldHaving) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamLackOfMoney",true);
			SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxNoGold");
			return;
		} 
		// Example: lvMax 50 with rate 1.0 requires level 50.
		if (leaderCardInfo.level < (int)(card.lvMax * leaderCardInfo.GetExceedLimitRate())){
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamLackOfLevelMax",true);
			return;
		}
		if (completeEvolveCards != evolutionArray.Count) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamLackOfSacrifice",true);
			return;
		}
		// A leader with any exceed limit used is refused with a fixed title and note.
		if (leaderCardInfo.exceedLimit > 0) {
			var popupConfirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon",true).GetComponent<ConfirmCommon>();
			popupConfirm.SetTitle("進化できません。");
			popupConfirm.SetNote("限界突破したゆるは進化できません。");
			return;
		}
		// Rarity 4 or higher with maxForm 1 needs a Yes before evolving.
		if (card.rare >= 4 && card.maxForm == 1) {
			var popupConfirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStlengthenYesNo",true).GetComponent<ConfirmCommon>();
			popupConfirm.SetNote("色違いに進化するだけで、\n能力はあまり上がりません");
			popupConfirm.onYes = () => {
				StartProgress(card);
			};
			return;
		}
		// A null or empty message means no extra confirmation is needed.
		string confirmMsg = TeamCardUtil.NeedConfirmForProgress(deleteEvolutionCard);
		if (!string.IsNullOrEmpty(confirmMsg)){
			var popupConfirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStlengthenYesNo",true).GetComponent<ConfirmCommon>();
			popupConfirm.SetNote(confirmMsg);
			popupConfirm.onYes = () => {
				StartProgress(card);
			};
			return;
		}

		StartProgress(card);
	}
	
	/// <summary>
	/// Sacrifices are deleted before the leader's card id is replaced by its evolution id.
	/// imageToEvolve still holds the old id for the popup, and deleteEvolutionCard is passed to it
	/// unchanged.
	/// </summary>
	private void StartProgress(Card card){
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxButtonClick");
		DeleteSacrificeCardOnHand();
		ChangeLeaderStats();
		UserInfoDao.GetInst ().ConsumeGold (goldCost, "Progress");

		var popupTeamProgressAnimation = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim(nameProgressAnimation,1);
		popupTeamProgressAnimation.GetComponent<PopupTeamProgressAnimationController>().SetSacrificeIconInfo(deleteEvolutionCard, leaderCardInfo, imageToEvolve, onFinish);
		SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(gameObject);

		AchievementStateDao.GetInst().CountUp(6, 1);
		TeamCardUtil.SaveFilter("TeamProgress");
		// Gold is logged as a negative amount because it was spent.
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("Progress", card.id + "_" + card.name, -goldCost);
	}

	/// <summary>
	/// Places a leader. UpdateLeaderImage clears the slots before EncodeMiniJson refills them.
	/// UpdateLeaderData sets leaderCardInfo, which EncodeMiniJson reads. EncodeMiniJson fills
	/// evolutionArray, which ShowCardOnHandEvolution reads, and that method picks the sacrifices
	/// that DisableIconUseInProgress labels.
	/// </summary>
	public void PutSwapTeamCard(CardOnHand cardOnHand,int pos){
		UpdateLeaderImage(cardOnHand);
		UpdateLeaderData(cardOnHand);
		EncodeMiniJson();
		ShowCardOnHandEvolution(cardOnHand);
		DisableIconUseInProgress(cardOnHand);
		EnableDisableOkButton();
		partLeaderController.GetComponent<BoxCollider>().size = new Vector3(160.0f,250.0f,20.0f);
		// The buy button appears only while some needed id has no usable copy.
		if (completeEvolveCards != evolutionArray.Count) {
			buttonPop.SetActive(true);
		}else{
			buttonPop.SetActive(false);
		}
	}
	
	/// <summary>
	/// Removes the leader: frees the deck and sacrifice icons first, then clears the slots and
	/// stored leader and hides the buy button.
	/// </summary>
	public void DragDownTeamCard(CardOnHand cardOnHand,int pos) {
		EnableIconUseInProgress();
		UpdateLeaderImage(cardOnHand);
		UpdateLeaderData(cardOnHand);
		EnableDisableOkButton();
		partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520.0f,250.0f,20.0f);
		buttonPop.SetActive(false);
	}
	
	/// <summary>
	/// Labels the leader Evolve, each picked copy Sacrifice and every deck card Team before
	/// redrawing the list.
	/// </summary>
	private void DisableIconUseInProgress(CardOnHand evolveCardOnHand) {
		partSelectController.ClearDisableIconProtect();
		partSelectController.SetDisableIcon (evolveCardOnHand.id, nameEvolve);
		for (int i = 0;i < deleteEvolutionCard.Count;i++) {
			if (deleteEvolutionCard[i] != null) {
				partSelectController.SetDisableIcon (deleteEvolutionCard[i].id, nameSacrifice);
			}
		}
		foreach (int cardOnHandId  in deckArray) {
			partSelectController.SetDisableIcon(cardOnHandId, nameTeam);
		}
		partSelectController.UpdateIconList(false);
	}
	
	/// <summary>
	/// Re-enables deck and sacrifice icons whose card has a non-zero evolutionId; the others stay
	/// disabled with an empty label.
	/// </summary>
	private void EnableIconUseInProgress() {
		foreach (int cardOnHandId  in deckArray) {
			Card card = CardDao.GetInst().Get(CardOnHandDao.GetInst().Get(cardOnHandId).cardId);
			if (card.evolutionId != 0) {
				partSelectController.EnableIcon (cardOnHandId);
			} else {
				partSelectController.SetDisableIcon(cardOnHandId, string.Empty);
			}
		}
		for(int i = 0;i < deleteEvolutionCard.Count;i++) {
			if (deleteEvolutionCard[i] != null) {
				Card card = CardDao.GetInst().Get(deleteEvolutionCard[i].cardId);
				if (card.evolutionId != 0) {
					partSelectController.EnableIcon (deleteEvolutionCard[i].id);
				} else {
					partSelectController.SetDisableIcon(deleteEvolutionCard[i].id, string.Empty);
				}
			}
		}
		partSelectController.UpdateIconList(true);
	}
	
	/// <summary>
	/// Resets the leader to level 1 with that level's experience and no exceed limit, swaps in the
	/// evolution card id and saves it.
	/// </summary>
	private void ChangeLeaderStats() {
		Card nowCard = CardDao.GetInst().Get(leaderCardInfo.cardId);
		leaderCardInfo.ex = CardLevelDao.GetInst().GetEx(1);
		leaderCardInfo.cardId = nowCard.evolutionId;
		leaderCardInfo.level = 1;
		leaderCardInfo.exceedLimit = 0;
		CardOnHandDao.GetInst().Update(leaderCardInfo);
	}
	
	private void DeleteSacrificeCardOnHand() {
		for(int i = 0;i < deleteEvolutionCard.Count;i++) {
			if (deleteEvolutionCard[i] != null) {
				CardOnHandDao.GetInst().Delete(deleteEvolutionCard[i]);
			}
		}
	}
	
	/// <summary>
	/// Empties every slot and restores its black back.
	/// </summary>
	private void ResetEvolutionIconNeeded() {
		for(int i = 0;i < partDeleteIconControllerArray.Length;i++) {
			partDeleteIconControllerArray[i].DisplayEvolutionIcon(null);
			EnableIconBlackBack(i);
		}
	}

	private void UpdateLeaderImage(CardOnHand cardOnHand) {
		SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect ("SfxPlace");
		partLeaderController.DisplayDeckCard(cardOnHand);
		ResetEvolutionIconNeeded();
	}
	
	/// <summary>
	/// Frees the previous leader's icon, then sets the cost. The cost is evolutionCost, halved with
	/// integer division when the half-price flag is set, e.g. 1501 becomes 750. A null card shows 0
	/// and clears the leader but keeps goldCost and imageToEvolve.
	/// </summary>
	private void UpdateLeaderData(CardOnHand cardOnHand) {
		if (leaderCardInfo != null) {
			partSelectController.EnableIcon(leaderCardInfo.id);
		}
		if (cardOnHand != null) {
			Card card = CardDao.GetInst().Get(cardOnHand.cardId);
			if (GameFlagDao.GetInst().boughtShrineProgressHalf) {
				goldCost = card.evolutionCost / 2;
			} else {
				goldCost = card.evolutionCost;
			}
			nowGoldNeededText.text = goldCost + string.Empty;
		} else {
			nowGoldNeededText.text = "0";
		}
		leaderCardInfo = cardOnHand;
		if (cardOnHand != null) {
			imageToEvolve = cardOnHand.cardId;
		}
	}

	/// <summary>
	/// OK is clickable and lit only while a leader is placed.
	/// </summary>
	private void EnableDisableOkButton() {
		if (leaderCardInfo == null) {
			partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = false;
			partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite = spriteOffOk;
		} else {
			partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = true;
			partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite = spriteOnOk;
		}
	}
	
	// for encoding miniJson
	private void EncodeMiniJson() {
		// Each non-zero entry is added to evolutionArray and shown in slot j; zero entries leave
		// their slot empty but still advance j. Example: [101,0,205] fills slots 0 and 2 and gives
		// [101,205].
		Card card = CardDao.GetInst().Get(leaderCardInfo.cardId);
		var array = (IList)MiniJSON.Json.Deserialize(card.evolutionStocks);
		int j = 0;
		evolutionArray.Clear();
		foreach (object i  in array) {
			// Entries are parsed from their string form, so the numeric type MiniJSON produces
			// does not matter.
			int cardId = int.Parse(i.ToString());
			if (cardId != 0) {
				evolutionArray.Add(cardId);
				card = CardDao.GetInst().Get(cardId);
				partDeleteIconControllerArray[j].DisplayEvolutionIcon(card);
			}
			j++;
		}
	}
	
	/// <summary>
	/// For each needed id, takes the first copy returned for that id, leader excluded, that is
	/// unlocked, not yet picked and not in a deck. Needing 101 twice with copies A and B gives A
	/// then B; owning only A leaves the count at 1 of 2, and OkButton refuses.
	/// </summary>
	private void ShowCardOnHandEvolution(CardOnHand leaderCard) {
		completeEvolveCards = 0;
		deleteEvolutionCard.Clear();
		alreadyUsedCardOnHandId = new List<int>();

		for (int i = 0;i < evolutionArray.Count;i++) {
			List<CardOnHand> cardOnHand = CardOnHandDao.GetInst().GetByCardIdMostLowLevelNotLeader(evolutionArray[i], leaderCard.id);

			foreach (CardOnHand card in cardOnHand) {
				if (card.locked) {
					continue;
				}
				
				if (!alreadyUsedCardOnHandId.Contains(card.id) && !deckArray.Contains(card.id)) {
					deleteEvolutionCard.Add (card);
					alreadyUsedCardOnHandId.Add(card.id);
					completeEvolveCards++;
					// Shows the picked copy in slot i.
					DisableIconBlackBack(i, card);
					break;
				}
			}

		}		
		
		EnableDisableOkButton();
	}
	
	// for showing icon
	private void EnableIconBlackBack(int pos) {
		partDeleteIconControllerArray[pos].EnableBlackIconBack();
	}
	
	private void DisableIconBlackBack(int pos,CardOnHand cardOnHand) {
		partDeleteIconControllerArray [pos].DisableBlackIconBack(cardOnHand);
	}
}
