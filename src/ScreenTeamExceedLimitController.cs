/*
 * Screen for choosing a leader card, finding a sacrifice copy and paying gold to raise the
 * leader's limit. Start sets up the icon list and sacrifice slots and collects every deck card id
 * into deckArray. One frame later it reselects the card saved under PREF_KEY_NOW_TARGET_CARD.
 * PutSwapTeamCard accepts only cards in their final form. It makes the card the leader, puts the
 * leader's card id in evolutionArray, picks one unlocked copy that is in no deck as the sacrifice,
 * prices it and greys out icons already in use. OkButton checks gold and the sacrifice, asks for
 * confirmation when needed, then StartExceedLimit applies the change and opens the animation
 * popup. Back pops the screen, clears the saved target and calls onFinish.
 */
using System;
using UnityEngine;
using System.Linq;
using System.Collections.Generic;

public class ScreenTeamExceedLimitController : MonoBehaviour, IBackable, ICardSelectable, IOkButtonClickable
{
    /// <summary>
    /// Ids from every deck slot. They are compared with CardOnHand.id, so deck members are never
    /// picked as sacrifices and are disabled with the Team tag.
    /// </summary>
    private HashSet<int> deckArray = new HashSet<int>();
    public IxdaLixPart partIconSelection;
    public IxdaLixPart partOkButton;
    public IxdaLixPart[] partIconNeededToEvolve = new IxdaLixPart[MAX_ICON_SACRIFICE_USE];
    public IxdaLixPart partTeamLeaderController;
    public TextMesh nowGoldNeededText;
    public TextMesh totalUserGoldText;
    /// <summary>
    /// Sacrifices chosen for the current leader. StartExceedLimit deletes all of them and passes
    /// entry 0 to ChangeLeaderStats.
    /// </summary>
    private List<CardOnHand> deleteEvolutionCard = new List<CardOnHand>();
    private PartEvolutionIconController[] partDeleteIconControllerArray = new PartEvolutionIconController[MAX_ICON_SACRIFICE_USE];
    private PartIconSelectionController partSelectController;
    private PartLeaderImageController partLeaderController;
    private CardOnHand leaderCardInfo;
    /// <summary>
    /// Card ids the leader needs a sacrifice for. EncodeMiniJson fills it with a single entry, the
    /// leader's own card id, and OkButton requires completeEvolveCards to equal its count.
    /// </summary>
    private List<int> evolutionArray = new List<int>();
    private int goldHaving;
    private int goldCost;
    private int completeEvolveCards;
    public Action onFinish;
    private int imageToEvolve;
    private const int MAX_ICON_SACRIFICE_USE = 8;
    private const int MAX_TEAM_USE = 5;
    private const string nameEvolve = "Evolve";
    private const string nameTeam = "Team";
    private const string nameSacrifice = "Sacrifice";

    public Sprite spriteOffOk;
    public Sprite spriteOnOk;

    // Use this for initialization
    void Start()
    {
        TeamCardUtil.LoadFilter("TeamExceedLimit");

        partSelectController = partIconSelection.part.GetComponent<PartIconSelectionController>();
        partLeaderController = partTeamLeaderController.part.GetComponent<PartLeaderImageController>();

        partSelectController.InitListCardOnHand();
        partLeaderController.DisplayDeckCard(null);

        // Each sacrifice slot starts without a collider, with the black back shown, and positioned
        // by its index.
        for (int i = 0; i < partDeleteIconControllerArray.Length; ++i)
        {
            this.partDeleteIconControllerArray[i] = partIconNeededToEvolve[i].part.GetComponent<PartEvolutionIconController>();
            this.partDeleteIconControllerArray[i].GetComponent<BoxCollider>().enabled = false;
            this.partDeleteIconControllerArray[i].EnableBlackIconBack();
            this.partDeleteIconControllerArray[i].PutCorrectPosition(i);
        }

        // Deck slots are read from 1 to MAX_TEAM_USE, and an id of 0 marks an empty slot that is
        // skipped.
        for (int i = 0; i < MyConst.GetDefDeckAmount(); ++i)
        {
            for (int j = 1; j <= MAX_TEAM_USE; ++j)
            {
                int cardId = DeckInfoArrayDao.GetInst().Get(i, j);
                if (cardId != 0)
                {
                    this.deckArray.Add(cardId);
                }
            }
        }

        partSelectController.isExceelLimit = true;

        EnableDisableOkButton();

        this.goldHaving = UserInfoDao.GetInst().gold;
        this.totalUserGoldText.text = this.goldHaving + string.Empty;
        this.nowGoldNeededText.text = "0";

        partSelectController.UpdateIconList(true);

        // The wide leader collider is used while no leader is set. PutSwapTeamCard narrows it to
        // 150 and DragDownTeamCard widens it again.
        this.partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520, 250, 20);

        // Deferred one frame so the icon list set up above is ready before a saved card is
        // reselected; an id of 0, or a card that no longer exists, leaves the screen empty.
        CoroutineCommon.CallWaitForOneFrame(() =>
                                            {
                                                int id = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_TARGET_CARD", 0);
                                                if (id != 0)
                                                {
                                                    CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(id);
                                                    if (cardOnHand != null)
                                                    {
                                                        this.PutSwapTeamCard(cardOnHand, -1);
                                                    }
                                                }
                                            });
    }

    public void HideTeam()
    {
        this.gameObject.SetActive(false);
    }

    public void ShowTeam(int nowIndex)
    {
        this.gameObject.SetActive(true);
    }

    #region IBackable implementation
    public void Back()
    {
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.UnLoadAllSprite();
        SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
        SingletonMonoBehaviour<ScreenManager>.Instance.Pop();
        // Clearing the key keeps the next visit from reselecting this leader.
        IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", 0);
        TeamCardUtil.SaveFilter("TeamExceedLimit");
        if (onFinish != null)
        {
            onFinish();
        }
    }
    #endregion

    #region ICardSelectable implementation
    public void PutSwapTeamCard(CardOnHand cardOnHand, int pos)
    {
        Card card = CardDao.GetInst().Get(cardOnHand.cardId);
        //Enhance: maxFormで判定
        if (card.nowForm != card.maxForm)
        {
            ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
            confirmCommon.SetTitle("このカードは選べません");
            confirmCommon.SetNote("最終進化系のみ限界突破できます。");
            return;
        }

        // Order matters here. UpdateLeaderImage clears all slots first, UpdateLeaderData sets
        // leaderCardInfo, and EncodeMiniJson and ShowCardOnHandEvolution then read leaderCardInfo
        // to fill slot 0 and pick the sacrifice.
        this.UpdateLeaderImage(cardOnHand);
        this.UpdateLeaderData(cardOnHand);

        this.EncodeMiniJson();

        this.ShowCardOnHandEvolution(cardOnHand);

        this.DisableIconUseInProgress(cardOnHand);

        this.EnableDisableOkButton();

        this.partLeaderController.GetComponent<BoxCollider>().size = new Vector3(150, 250, 20);
    }

    /// <summary>
    /// Re-enables every icon and replaces the leader with cardOnHand. When that is null,
    /// leaderCardInfo becomes null and the OK button turns off.
    /// </summary>
    public void DragDownTeamCard(CardOnHand cardOnHand, int pos)
    {
        this.EnableIconUseInProgress();

        this.UpdateLeaderImage(cardOnHand);
        this.UpdateLeaderData(cardOnHand);

        this.EnableDisableOkButton();

        this.partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520, 250, 20);

        this.nowGoldNeededText.text = "0";
    }
    #endregion

    /// <summary>
    /// Rebuilds the disabled set from scratch. The leader is tagged Evolve, chosen sacrifices
    /// Sacrifice and deck members Team, then the list is redrawn.
    /// </summary>
    private void DisableIconUseInProgress(CardOnHand evolveCardOnHand)
    {
        this.partSelectController.ClearDisableIconProtect();

        this.partSelectController.SetDisableIcon(evolveCardOnHand.id, ScreenTeamExceedLimitController.nameEvolve);

        for (int i = 0; i < deleteEvolutionCard.Count; ++i)
        {
            if (deleteEvolutionCard[i] != null)
            {
                this.partSelectController.SetDisableIcon(deleteEvolutionCard[i].id, ScreenTeamExceedLimitController.nameSacrifice);
            }
        }

        foreach (int cardId in deckArray)
        {
            this.partSelectController.SetDisableIcon(cardId, ScreenTeamExceedLimitController.nameTeam);
        }

        this.partSelectController.UpdateIconList(false);
    }

    private void EnableIconUseInProgress()
    {
        this.partSelectController.ClearDisableIconProtect();
        this.partSelectController.UpdateIconList(true);
    }

    #region OnOkButtonClickable implementation
    public void OkButton()
    {
        // Checks run in this order: enough gold, then one sacrifice for each evolutionArray entry,
        // then an optional yes/no dialog. When TeamCardUtil returns a note, StartExceedLimit runs
        // only on yes.
        if (this.goldCost > this.goldHaving)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamLackOfMoney", true);
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNoGold");
            return;
        }

        if (this.completeEvolveCards != this.evolutionArray.Count)
        {
            SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamLackOfSacrificeForExceedLimit", true);
            return;
        }

        string note = TeamCardUtil.NeedConfirmForProgress(this.deleteEvolutionCard);
        if (!string.IsNullOrEmpty(note))
        {
            ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStlengthenYesNo", true).GetComponent<ConfirmCommon>();
            confirmCommon.SetNote(note);
            confirmCommon.onYes = delegate()
            {
                this.StartExceedLimit();
            };
        }
        else
        {
            this.StartExceedLimit();
        }
    }
    #endregion

    private void StartExceedLimit()
    {
        // The card is read before any change so the analytics entry uses its id and name.
        Card cardEvolve = CardDao.GetInst().Get(leaderCardInfo.cardId);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");

        // beforeExceedLimit is taken before ChangeLeaderStats raises it, so the popup can show
        // both values. Entry 0 exists because OkButton required one sacrifice for the single
        // evolutionArray entry.
        this.DeleteSacrificeCardOnHand();
        int beforeExceedLimit = this.leaderCardInfo.exceedLimit;
        this.ChangeLeaderStats(deleteEvolutionCard[0]);

        UserInfoDao.GetInst().ConsumeGold(this.goldCost, "ExceedLimit");

        // The spent gold is reported as a negative amount.
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("ExceedLimit", cardEvolve.id + "_" + cardEvolve.name,  -this.goldCost);

        GameObject popup = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopupTeamExceedLimitAnimation", 1);
        popup.GetComponent<PopupTeamExceedLimitAnimationController>().SetSacrificeIconInfo(this.deleteEvolutionCard,
                                                                                           leaderCardInfo, this.imageToEvolve,
                                                                                           beforeExceedLimit,
                                                                                           onFinish);

        SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(this.gameObject, true);
        AchievementStateDao.GetInst().CountUp(7, 1);
        TeamCardUtil.SaveFilter("TeamExceedLimit");
    }

    private void ChangeLeaderStats(CardOnHand cardOnHand)
    {
        // The leader's limit is raised from the sacrifice, then the changed leader is written back
        // through CardOnHandDao.
        this.leaderCardInfo.ExceedLimit(cardOnHand);
        CardOnHandDao.GetInst().Update(this.leaderCardInfo);
    }

    private void DeleteSacrificeCardOnHand()
    {
        for (int i = 0; i < this.deleteEvolutionCard.Count; ++i)
        {
            if (this.deleteEvolutionCard[i] != null)
            {
                CardOnHandDao.GetInst().Delete(this.deleteEvolutionCard[i]);
            }
        }
    }

    private void ResetEvolutionIconNeeded()
    {
        for (int i = 0; i < this.partDeleteIconControllerArray.Length; ++i)
        {
            this.partDeleteIconControllerArray[i].DisplayEvolutionIcon(null);
            this.EnableIconBlackBack(i);
        }
    }

    private void UpdateLeaderImage(CardOnHand cardOnHand)
    {
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxPlace");
        this.partLeaderController.DisplayDeckCard(cardOnHand);
        this.ResetEvolutionIconNeeded();
    }

    private void UpdateLeaderData(CardOnHand cardOnHand)
    {
        // The old leader's icon is re-enabled in the list before it is replaced.
        if (this.leaderCardInfo != null)
        {
            this.partSelectController.EnableIcon(this.leaderCardInfo.id);
        }

        this.leaderCardInfo = cardOnHand;

        if (cardOnHand != null)
        {
            // imageToEvolve is only updated for a non-null card, so clearing the leader keeps the
            // last value.
            this.imageToEvolve = cardOnHand.cardId;
        }
    }

    private void EnableDisableOkButton()
    {
        if (this.leaderCardInfo == null)
        {
            partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = false;
            partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite = spriteOffOk;
        }
        else
        {
            partOkButton.part.gameObject.GetComponent<BoxCollider>().enabled = true;
            partOkButton.part.gameObject.GetComponent<SpriteRenderer>().sprite = spriteOnOk;
        }
    }

    private void EncodeMiniJson()
    {
        Card cardEvolve = CardDao.GetInst().Get(leaderCardInfo.cardId);

        // evolutionArray is rebuilt with exactly one entry, the leader's own card id, which is
        // shown in sacrifice slot 0.
        this.evolutionArray.Clear();
        this.evolutionArray.Add(cardEvolve.id);

        cardEvolve = CardDao.GetInst().Get(cardEvolve.id);
        this.partDeleteIconControllerArray[0].DisplayEvolutionIcon(cardEvolve);
    }

    private void ShowCardOnHandEvolution(CardOnHand leaderCard)
    {
        // Counters and the sacrifice list are reset, so each leader selection starts a fresh
        // search.
        completeEvolveCards = 0;
        this.deleteEvolutionCard.Clear();
        List<int> completeObjectList = new List<int>();

        Card card = CardDao.GetInst().Get(this.leaderCardInfo.cardId);
        for (int i = 0; i < evolutionArray.Count; ++i)
        {
            // For each needed card id, candidates come from GetByCardIdMostLowLevelNotLeader,
            // which excludes the leader. The first unlocked candidate that is not already chosen
            // and in no deck is used, and the break stops the search after it.
            var exceedLimitList = CardOnHandDao.GetInst().GetByCardIdMostLowLevelNotLeader(evolutionArray[i], leaderCard.id);
			
            foreach (CardOnHand cardOnHand in exceedLimitList)
            {
                if (cardOnHand.locked)
                {
                    continue;
                }
				
                if (!completeObjectList.Contains(cardOnHand.id) && !deckArray.Contains(cardOnHand.id))
                {
                    if (cardOnHand != null)
                    {
                        goldCost = 0;
                        // The cost is (leader limit + sacrifice limit + 1) capped at rank, ×
                        // 100000, halved when boughtShrineProgressHalf is set. For example, leader
                        // 1 and sacrifice 0 at rank 5 gives 2, so 200000 or 100000; leader 3 and
                        // sacrifice 2 give 6, capped to 5, so 500000.
                        int val = this.leaderCardInfo.exceedLimit + cardOnHand.exceedLimit + 1;
                        if (val > card.rank)
                        {
                            val = card.rank;
                        }
                        if (GameFlagDao.GetInst().boughtShrineProgressHalf)
                        {
                            goldCost += val * 100000 / 2;
                        }
                        else
                        {
                            goldCost += val * 100000;
                        }
                        this.nowGoldNeededText.text = this.goldCost + string.Empty;
                    }
                    else
                    {
                        this.nowGoldNeededText.text = "0";
                    }
                    this.deleteEvolutionCard.Add(cardOnHand);
                    completeObjectList.Add(cardOnHand.id);
                    completeEvolveCards += 1;
                    //グレー
                    this.DisableIconBlackBack(i, cardOnHand);
                    break;
                }
            }
        }

        this.EnableDisableOkButton();
    }

    private void EnableIconBlackBack(int pos)
    {

        this.partDeleteIconControllerArray[pos].EnableBlackIconBack();
    }

    private void DisableIconBlackBack(int pos, CardOnHand cardOnHand)
    {
        this.partDeleteIconControllerArray[pos].DisableBlackIconBack(cardOnHand);
    }
}
