/*
 * Runs the card strengthen screen, where one leader card takes in up to eight sacrifice cards.
 * Drops at position -1 set the leader and other positions fill sacrifice slots; each change
 * recomputes the exp and gold figures and updates the OK button. Start caches the part
 * controllers, collects every card id placed in a default deck, and one frame later restores a
 * leader saved under PREF_KEY_NOW_TARGET_CARD. OkButton checks gold and may ask for confirmation.
 * StartStrengthen then levels the leader, deletes the sacrifices, charges gold and hands off to
 * the animation popup.
 */
using UnityEngine;
using System.Collections.Generic;
using System;
using System.Linq;

public class ScreenTeamStrengthenController : MonoBehaviour, IBackable, ICardSelectable, IOkButtonClickable
{
    /// <summary>
    /// Sizes both sacrifice slot arrays and is the cap that PutSwapTeamCard checks against
    /// maxCardToSacrifice.
    /// </summary>
    private const int MAX_ICON_SACRIFICE_USE = 8;
    private const int MAX_TEAM_USE = 5;

    /// <summary>
    /// These tags are passed to SetDisableIcon to say why a card icon is disabled: leader,
    /// sacrifice or deck member.
    /// </summary>
    private const string nameEnhance = "Enhance";
    private const string nameSacrifice = "Sacrifice";
    private const string nameTeam = "Team";
    private const string nameStrengthenAnimation = "PopupStrAnimationNew";

    public IxdaLixPart partIconSelection;
    public IxdaLixPart[] partIconSacrificeArray = new IxdaLixPart[MAX_ICON_SACRIFICE_USE];
    public IxdaLixPart partOkButton;
    public IxdaLixPart partTeamLeaderController;
    public TextMesh nowGoldNeededText;
    public TextMesh totalUserGoldText;
    public TextMesh nowExpText;
    public GameObject objNoEnhanceCard;
    public Sprite spriteOffOk;
    public Sprite spriteOnOk;

    private PartIconSelectionController partSelectController;
    private PartLeaderImageController partLeaderController;

    /// <summary>
    /// List order matches slot order. SetSacrificeData appends on placement and removes by slot
    /// index.
    /// </summary>
    private List<CardOnHand> sacrificeCardOnHandArray = new List<CardOnHand>();
    private PartDeleteIconController[] partDeleteIconControllerArray = new PartDeleteIconController[MAX_ICON_SACRIFICE_USE];

    private CardOnHand leaderCardInfo = null;
    private int goldHaving;
    private int goldCost;
    private int expEarned;
    /// <summary>
    /// Placed-sacrifice counter, kept apart from the list count and changed only by PutSwapTeamCard
    /// and DragDownTeamCard.
    /// </summary>
    private int maxCardToSacrifice = 0;

    public Action onFinish;

    /// <summary>
    /// A set, so a card that sits in several decks is disabled and re-enabled only once.
    /// </summary>
    private HashSet<int> deckArray = new HashSet<int>();

    public bool HasLeaderCard()
    {
        if (leaderCardInfo == null)
        {
            return false;
        }
        return true;
    }

    public bool HasSacrifice()
    {
        if (sacrificeCardOnHandArray.Count == 0)
        {
            return false;
        }
        return true;
    }

    private void Start()
    {
        // Filter key shared with the SaveFilter calls in Back and StartStrengthen.
        TeamCardUtil.LoadFilter("TeamStrengthen");

        partSelectController = partIconSelection.part.GetComponent<PartIconSelectionController>();
        partSelectController.isStrengthen = true;
        partLeaderController = partTeamLeaderController.part.GetComponent<PartLeaderImageController>();

        // Needs partIconSacrificeArray to hold at least MAX_ICON_SACRIFICE_USE entries, one
        // controller per slot.
        for (int i = 0; i < partDeleteIconControllerArray.Length; i++)
        {
            partDeleteIconControllerArray[i] = partIconSacrificeArray[i].part.GetComponent<PartDeleteIconController>();
            partDeleteIconControllerArray[i].PutCorrectPosition(i);
        }

        // Reads slots 1 to 5 of each default deck, where an id of 0 means an empty slot.
        for (int i = 0; i < MyConst.GetDefDeckAmount(); i++)
        {
            for (int j = 1; j <= 5; j++)
            {
                int deckId = DeckInfoArrayDao.GetInst().Get(i, j);
                if (deckId != 0)
                {
                    deckArray.Add(deckId);
                }
            }
        }

        partLeaderController.DisplayDeckCard(null);
        EnableDisableOkButton();
        goldHaving = UserInfoDao.GetInst().gold;
        totalUserGoldText.text = goldHaving + string.Empty;

        partSelectController.InitListCardOnHand();
        partSelectController.UpdateIconList(true);

        // With no leader the collider is 1520 wide. Placing a leader shrinks it to 120 and
        // removing the leader restores 1520.
        partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520, 250, 20);

		// A saved id of 0 means no target. A non-zero id is placed as leader through pos -1 only
		// if that card still exists.
		CoroutineCommon.CallWaitForOneFrame(()=>{
		    int nowTargetCardOnHandId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_TARGET_CARD", 0);
            if (nowTargetCardOnHandId != 0)
            {
                CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(nowTargetCardOnHandId);
                if (cardOnHand != null)
                {
                    PutSwapTeamCard(cardOnHand, -1);
                }
            }
		});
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
        ScreenManager.Instance.Dismiss(gameObject, true);
        // Clears the saved target so the next visit opens with no leader.
        IxdaLixPlayerPrefs.SetInt("PREF_KEY_NOW_TARGET_CARD", 0);
        SpriteFactoryFacade.Instance.UnLoadAllSprite();
        TeamCardUtil.SaveFilter("TeamStrengthen");
        ScreenManager.Instance.Pop();
        PopUpManager.Instance.Pop();
        if (onFinish != null)
        {
            onFinish();
        }
    }

    public void OkButton()
    {
        // goldHaving is the value cached by Start or the last UpdateSacrificeIcon.
        if (goldCost > goldHaving)
        {
            ConfirmManager.Instance.ShowConfirm("ConfirmTeamLackOfMoney", true);
            SoundManagerFacede.Instance.PlayEffect("SfxNoGold");
        }
        else
        {
            // A non-empty note means the sacrifices need confirming, and StartStrengthen then runs
            // only on yes.
            string noteText = TeamCardUtil.NeedConfirm(sacrificeCardOnHandArray);
            if (!String.IsNullOrEmpty(noteText))
            {
                ConfirmCommon confirm = ConfirmManager.Instance.ShowConfirm("ConfirmStlengthenYesNo", true).GetComponent<ConfirmCommon>();
                confirm.SetNote(noteText);
                confirm.onYes = () => { StartStrengthen(); };
            }
            else
            {
                StartStrengthen();
            }
        }
    }

    void StartStrengthen()
    {
        SoundManagerFacede.Instance.PlayEffect("SfxButtonClick");
        // Captured before CalculateLeaderNewInfo changes the level, so the popup can show the
        // level before and after.
        int beforeLvOfLeader = leaderCardInfo.level;
        CalculateLeaderNewInfo();
        // Runs after the level is computed from expEarned. The in-memory list still goes to the
        // popup even though the stored records are gone.
        DeleteSacrificeCardOnHand();

        UserInfoDao.GetInst().ConsumeGold(goldCost, "Strengthen");
        // Recorded as a negative gold change.
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("Strenghten", leaderCardInfo.cardId.ToString(), -goldCost);

        GameObject popUp = PopUpManager.Instance.ShowPopUpWithoutAnim(nameStrengthenAnimation, 1);
        popUp.GetComponent<PopupStrAnimationNewController>().SetSacrificeIconInfo(sacrificeCardOnHandArray, leaderCardInfo,
            expEarned, beforeLvOfLeader, onFinish);

        ScreenManager.Instance.Dismiss(gameObject, true);

        AchievementStateDao.GetInst().CountUp(5, 1);
        TeamCardUtil.SaveFilter("TeamStrengthen");
    }

    public void PutSwapTeamCard(CardOnHand cardOnHand, int pos)
    {
        SoundManagerFacede.Instance.PlayEffect("SfxPlace");
        // pos -1 is the leader slot, and any other value is a sacrifice slot.
        if (pos == -1)
        {
            // A leader already at its level cap is refused with a confirm and nothing changes.
            if (CheckLeaderLevel(cardOnHand))
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTeamAlreadyLvMax", true);
                return;
            }
            objNoEnhanceCard.SetActive(false);
            partSelectController.SetDisableIcon(cardOnHand.id, nameEnhance);
            partSelectController.UpdateIconList(false);
            UpdateLeaderImage(cardOnHand);
            SetLeaderData(cardOnHand);
            DisableDeckTeamId();

            partLeaderController.GetComponent<BoxCollider>().size = new Vector3(120, 250, 20);
        }
        else
        {
            // Once eight sacrifices are placed, further placements are ignored.
            if (maxCardToSacrifice >= MAX_ICON_SACRIFICE_USE)
            {
                return;
            }
            maxCardToSacrifice++;
            SetSacrificeData(cardOnHand, pos);
            UpdateSacrificeIcon();
        }
    }

    public void DragDownTeamCard(CardOnHand cardOnHand, int pos)
    {
        SoundManagerFacede.Instance.PlayEffect("SfxPlace");
        // Removing the leader re-enables the deck cards and widens the leader collider again.
        if (pos == -1)
        {
            objNoEnhanceCard.SetActive(true);
            EnableDeckTeamId();
            UpdateLeaderImage(cardOnHand);
            SetLeaderData(cardOnHand);

            partLeaderController.GetComponent<BoxCollider>().size = new Vector3(1520, 250, 20);
        }
        else
        {
            maxCardToSacrifice--;
            SetSacrificeData(cardOnHand, pos);
            UpdateSacrificeIcon();
        }
    }

    void DeleteSacrificeCardOnHand()
    {
        for (int i = 0; i < sacrificeCardOnHandArray.Count; i++)
        {
            if (sacrificeCardOnHandArray[i] != null)
            {
                CardOnHandDao.GetInst().Delete(sacrificeCardOnHandArray[i]);
            }
        }
    }

    /// <summary>
    /// GetEx(n) is the exp needed to reach level n from level n-1. For example, with level 10, ex
    /// 50, expEarned 200, GetEx(11)=100 and GetEx(12)=120: 250 becomes level 11 with 150, then
    /// level 12 with 30, and the loop stops if 30 is below GetEx(13). At the cap, the loop stops
    /// leveling and the leftover exp stays in ex.
    /// </summary>
    void CalculateLeaderNewInfo()
    {
        int beforeEx = 0;
        int newEx = leaderCardInfo.ex + expEarned;
        int newLevel = leaderCardInfo.level;

        Card card = CardDao.GetInst().Get(leaderCardInfo.cardId);
        beforeEx = CardLevelDao.GetInst().GetEx(newLevel + 1);

        while (newEx >= beforeEx)
        {
            if (newLevel >= (int)(card.lvMax * leaderCardInfo.GetExceedLimitRate()))
            {
                break;
            }
            newLevel++;
            newEx = newEx - beforeEx;
            beforeEx = CardLevelDao.GetInst().GetEx(newLevel + 1);
        }

        leaderCardInfo.level = newLevel;
        leaderCardInfo.ex = newEx;

        CardOnHandDao.GetInst().Update(leaderCardInfo);
    }

    bool CheckLeaderLevel(CardOnHand cardOnHand)
    {
        Card card = CardDao.GetInst().Get(cardOnHand.cardId);

        // The cap is lvMax times the exceed rate, truncated. For example, lvMax 50 and rate 1.2
        // give a cap of 60.
        if (cardOnHand.level >= (int)(card.lvMax * cardOnHand.GetExceedLimitRate()))
        {
            return true;
        }

        return false;
    }

    void SetSacrificeData(CardOnHand cardOnHand, int pos)
    {
        // A null card removes the card at pos and re-enables its icon. A non-null card is appended
        // and pos is not used.
        if (cardOnHand == null)
        {
            partSelectController.EnableIcon(sacrificeCardOnHandArray[pos].id);
            sacrificeCardOnHandArray.Remove(sacrificeCardOnHandArray[pos]);
        }
        else
        {
            sacrificeCardOnHandArray.Add(cardOnHand);
            partSelectController.SetDisableIcon(cardOnHand.id, nameSacrifice);
        }
        partSelectController.UpdateIconList(false);
    }

    private void GetExperience()
    {
        expEarned = 0;
        Card card = CardDao.GetInst().Get(leaderCardInfo.cardId);
        int leaderAttr = card.attribute;
        // Bounded by the slot count, so at most eight sacrifices add exp, each scored against the
        // leader's attribute and card.
        for (int i = 0; i < partDeleteIconControllerArray.Length; i++)
        {
            if (i < sacrificeCardOnHandArray.Count)
            {
                expEarned = expEarned + StrengthenLogic.CalculateExp(leaderAttr, sacrificeCardOnHandArray[i], card);
            }
        }

        nowExpText.text = "Exp: " + expEarned;

        int afterLevel = (int)(card.lvMax * leaderCardInfo.GetExceedLimitRate());
        // The exp still needed from the current level and ex to reach the capped level.
        int expNeeded = CardLevelDao.GetInst().GetNeedAmountUntilMaxLevel(afterLevel, leaderCardInfo.level) - leaderCardInfo.ex;

        nowExpText.text += "\nMax:" + expNeeded;
    }

    private void GetGoldNeeded()
    {
        goldCost = 0;
        for (int i = 0; i < partDeleteIconControllerArray.Length; i++)
        {
            if (i < sacrificeCardOnHandArray.Count)
            {
                // The per-sacrifice cost depends only on the leader, so 3 sacrifices at 100 each
                // cost 300.
                goldCost = goldCost + StrengthenLogic.CalculateGold(leaderCardInfo);
            }
        }
        nowGoldNeededText.text = goldCost + string.Empty;
    }

    private void UpdateSacrificeIcon()
    {
        // Slots past the end of the list are cleared by passing null.
        for (int i = 0; i < partDeleteIconControllerArray.Length; i++)
        {
            if (i < sacrificeCardOnHandArray.Count)
            {
                partDeleteIconControllerArray[i].DisplayDeleteIcon(sacrificeCardOnHandArray[i]);
            }
            else
            {
                partDeleteIconControllerArray[i].DisplayDeleteIcon(null);
            }
        }
        EnableDisableOkButton();
        // The exp and gold texts are recomputed only while a leader is set.
        if (leaderCardInfo != null)
        {
            GetExperience();
            GetGoldNeeded();
        }
        // Re-reads the gold from storage so the cached value and the display match the current
        // balance.
        goldHaving = UserInfoDao.GetInst().gold;
        totalUserGoldText.text = goldHaving + string.Empty;
    }

    private void SetLeaderData(CardOnHand cardOnHand)
    {
        // The outgoing leader's icon is re-enabled before the new card replaces it.
        if (leaderCardInfo != null)
        {
            partSelectController.EnableIcon(leaderCardInfo.id);
        }
        leaderCardInfo = cardOnHand;
        if (leaderCardInfo != null)
        {
            GetExperience();
            GetGoldNeeded();
        }
        else
        {
            // With no leader, the texts are reset to zero.
            nowExpText.text = "Exp: 0";
            nowGoldNeededText.text = "0";
        }

        EnableDisableOkButton();
    }

    private void UpdateLeaderImage(CardOnHand cardOnHand)
    {
        partLeaderController.DisplayDeckCard(cardOnHand);
    }

    private void EnableDisableOkButton()
    {
        // The button needs both a leader and at least one sacrifice. Disabling the collider blocks
        // taps and the off sprite shows it.
        if (sacrificeCardOnHandArray.Count == 0 || leaderCardInfo == null)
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

    /// <summary>
    /// Called when a leader is placed. EnableDeckTeamId undoes it when the leader is dragged off.
    /// </summary>
    private void DisableDeckTeamId()
    {
        foreach(int targetId in deckArray)
        {
            partSelectController.SetDisableIcon(targetId, nameTeam);
        }
        partSelectController.UpdateIconList(false);
    }

    private void EnableDeckTeamId()
    {
        foreach (int targetId in deckArray)
        {
            partSelectController.EnableIcon(targetId);
        }
        partSelectController.UpdateIconList(true);
    }
}
