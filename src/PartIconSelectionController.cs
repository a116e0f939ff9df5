/*
 * Pages the player's owned cards fifteen at a time into PartIconOnHandController slots, rebuilding
 * the ordered id list through TeamCardUtil from the saved sort option and order. UpdateIconList
 * redraws the current page and greys slots from two sources: entries in disableIconProtect, which
 * outlive page changes, and the rules of whichever mode flags are set. Slot controllers call back
 * here to turn pages, to open the card detail popup and to block the page buttons while a card is
 * dragged. The owner hides and shows the team around that popup.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using System.Linq;

public class PartIconSelectionController : IxdaLixPartableBehaviour<ICardSelectable>
{
    public TextMesh textPageNumber;
    public TextMesh textPageNumberTotal;

    public GameObject objNextButton;
    public GameObject objBackButton;

    /// <summary>
    /// 1-based current page, kept between 1 and the page count by the navigation and list-rebuild
    /// code.
    /// </summary>
    private int nowPageNumber = 1;
    /// <summary>
    /// Ceiling of the list length over 15; 0 for an empty list.
    /// </summary>
    private int totalNumberOfPage = 0;

    public IxdaLixPart[] objIconList = new IxdaLixPart[MAX_ICON_LIST];

    /// <summary>
    /// Filled lazily from objIconList by UpdateIconList, so EnableIcon and ClearDisableIconProtect
    /// need at least one redraw first.
    /// </summary>
    private PartIconOnHandController[] iconArray = new PartIconOnHandController[MAX_ICON_LIST];

    public TextMesh partTextSorting;


    private string popupSorting = "PopupSorting";

    /// <summary>
    /// Card-on-hand ids in display order; the slot for list position n shows element n.
    /// </summary>
    private List<int> listCardOnHand;
    private string nameSortUse;
    /// <summary>
    /// Maps a card id to the overlay label for cards greyed by callers through SetDisableIcon.
    /// Entries are reapplied on every redraw until EnableIcon or ClearDisableIconProtect removes
    /// them.
    /// </summary>
    public Dictionary<int, string> disableIconProtect = new Dictionary<int, string>();

    private const int MAX_ICON_LIST = 15;
    private const int MAX_TEAM_ID = 5;

    public GameObject filterLabel;
    /// <summary>
    /// Mode flags read by UpdateIconList. More than one may be set; their rules run in order, and
    /// the last DisableIcon label wins.
    /// </summary>
    public bool isProgress;
    public bool isStrengthen;
    public bool isExceelLimit;
    public bool isSell;

    private PopUpCharactorDetailController charactorDetail;

    private string[] nameSortingButton = new string[] { "入手順", "コスト", "属性", "HP", "レベル", "攻撃力", "売却", "図鑑", "スキルターン", "リーダスキル", "ゆるスキル", "レア" };
    /// <summary>
    /// Parallel to nameSortingButton: entry n is the sort key passed to each slot while sort option
    /// n is active, so several options show the level.
    /// </summary>
    private string[] sortingNameUse = new string[] { "Lv", "Cost", "Lv", "HP", "Lv", "Pw", "Sale", "Lb", "Turn", "Ls", "Ns", "Rare" };


    public void InitListCardOnHand()
    {
        SetNewListCardOnHand();
        int total_of_list = listCardOnHand.Count;
        // e.g. 31 cards give ceil(31 / 15) = 3 pages.
        totalNumberOfPage = (int)Mathf.Ceil(total_of_list / (float)MAX_ICON_LIST);
        textPageNumberTotal.text = totalNumberOfPage + "";
        textPageNumber.text = nowPageNumber + "";
    }

    public TextMesh cardNumberText;

    /// <summary>
    /// index is the position in the full list, and the popup receives the whole list so it can step
    /// between cards. When the popup closes it calls ShowTeamPart with an index that picks the page
    /// to return to.
    /// </summary>
    public void ShowCardDetail(int index)
    {
        if (GameFlagDao.GetInst().needTutorial)
        {
            return;
        }

        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxButtonClick");

        GameObject gameObjectPopUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpCharactorDetail", 1);

        charactorDetail = gameObjectPopUp.GetComponent<PopUpCharactorDetailController>();

        charactorDetail.SetCardOnHandIdList(index, listCardOnHand);

        HideTeamPart();

        charactorDetail.onClose = ShowTeamPart;
    }

    public void HideTeamPart()
    {
        owner.HideTeam();
    }

    public void ShowTeamPart(int index)
    {
        owner.ShowTeam(index);

        // Returns to the page holding that card, e.g. index 14 gives page 1 and indexes 15 and 17
        // give page 2.
        nowPageNumber = 1 + (index / MAX_ICON_LIST);
        textPageNumber.text = nowPageNumber + "";

        // The list is rebuilt only when a lock changed in the popup and exactly one of the two
        // lock filters is on; otherwise the existing list is just redrawn.
        bool isLocked = IxdaLixUtil.GetBool("FilterLocked", true);
        bool isUnLocked = IxdaLixUtil.GetBool("FilterUnLocked", true);
        if (charactorDetail != null && charactorDetail.lockChanged && isLocked != isUnLocked)
        {
            SetNewListCardOnHand();
        }

        UpdateIconList(forSelectLeader);
    }

    /// <summary>
    /// Turned off while a slot is being dragged and back on when it is released.
    /// </summary>
    public void DisablePageClick()
    {
        objNextButton.GetComponent<BoxCollider>().enabled = false;
        objBackButton.GetComponent<BoxCollider>().enabled = false;
    }

    /// <summary>
    /// The new sort choice takes effect only when the popup reports it has finished, by rebuilding
    /// the list.
    /// </summary>
    public void PartSortingButton()
    {
        GameObject gameObjectPopUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim(popupSorting, 1);
        gameObjectPopUp.GetComponent<PopupSortingController>().onFinish = delegate
        {
            SetNewListCardOnHand();
        };
    }

    public void EnablePageClick()
    {
        objNextButton.GetComponent<BoxCollider>().enabled = true;
        objBackButton.GetComponent<BoxCollider>().enabled = true;
    }

    /// <summary>
    /// Wraps from page 1 to the last page; Max keeps page 1 when the list is empty and there are no
    /// pages.
    /// </summary>
    public void NaviBackPage()
    {
        nowPageNumber--;
        if (nowPageNumber == 0)
        {
            nowPageNumber = Mathf.Max(totalNumberOfPage, 1);
        }
        textPageNumber.text = nowPageNumber + "";
        UpdateIconList(forSelectLeader);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
    }

    /// <summary>
    /// Wraps past the last page to page 1; with no pages, 1 &gt; 0 also lands on page 1.
    /// </summary>
    public void NaviNextPage()
    {
        nowPageNumber++;
        if (nowPageNumber > totalNumberOfPage)
        {
            nowPageNumber = 1;
        }
        textPageNumber.text = nowPageNumber + "";
        UpdateIconList(forSelectLeader);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
    }

    /// <summary>
    /// The protection is removed first, or the next redraw would grey the card again. Then
    /// whichever visible slot holds the card is re-enabled.
    /// </summary>
    public void EnableIcon(int cardOnHandID)
    {

        disableIconProtect.Remove(cardOnHandID);
        for (int i = 0; i < objIconList.Length; i++)
        {
            iconArray[i].EnableIcon(cardOnHandID);
        }

    }

    /// <summary>
    /// Only visible slots are re-enabled directly; the others simply find no entry on their next
    /// redraw.
    /// </summary>
    public void ClearDisableIconProtect()
    {
        List<int> disableIconIDList = new List<int>(disableIconProtect.Keys);
        for (int i = 0; i < objIconList.Length; i++)
        {
            if (iconArray[i].cardOnHand != null && disableIconIDList.Contains(iconArray[i].cardOnHand.id))
            {
                iconArray[i].EnableIcon(iconArray[i].cardOnHand.id);
            }
        }

        disableIconProtect.Clear();
    }

    /// <summary>
    /// Id 0 is ignored, and a card already protected keeps its first label. Visible slots are not
    /// greyed until the next UpdateIconList.
    /// </summary>
    public void SetDisableIcon(int cardOnHandId, string name)
    {
        if (cardOnHandId != 0)
        {
            if (!disableIconProtect.ContainsKey(cardOnHandId))
            {
                disableIconProtect.Add(cardOnHandId, name);
            }
        }
    }

    bool forSelectLeader = false;

    /// <summary>
    /// The flag is stored so that page turns and list rebuilds redraw in the same leader-selection
    /// state.
    /// </summary>
    public void UpdateIconList(bool forSelectLeader = false)
    {
        this.forSelectLeader = forSelectLeader;
        // An owned count above the limit is shown in red, e.g. 105/100.
        if (CardOnHandDao.GetInst().GetAmount() > UserInfoDao.GetInst().limitCard)
        {
            cardNumberText.text = "<color=red>" + CardOnHandDao.GetInst().GetAmount() +
                "/" + UserInfoDao.GetInst().limitCard + "</color>";
        }
        else
        {
            cardNumberText.text = CardOnHandDao.GetInst().GetAmount() + "/" + UserInfoDao.GetInst().limitCard;
        }

        // The page buttons are hidden only when there is exactly one page.
        if (totalNumberOfPage == 1)
        {
            objBackButton.SetActive(false);
            objNextButton.SetActive(false);
        }
        else
        {
            objBackButton.SetActive(true);
            objNextButton.SetActive(true);
        }

        // First list position on this page, e.g. page 3 starts at 30 and shows positions 30–44.
        int initIndex = (nowPageNumber - 1) * MAX_ICON_LIST;
        for (int i = 0; i < MAX_ICON_LIST; i++)
        {
            int index = i + initIndex;

            if (iconArray[i] == null)
            {
                iconArray[i] = objIconList[i].part.GetComponent<PartIconOnHandController>();
            }

            // Every slot is emptied first, so slots past the end of the list stay blank.
            iconArray[i].HideIcon();
            if (index < listCardOnHand.Count)
            {
                CardOnHand cardOnHand = CardOnHandDao.GetInst().Get(listCardOnHand[index]);
                iconArray[i].DisplayIcon(index, cardOnHand, nameSortUse);

                // Protection is applied before the mode rules; a later DisableIcon on the same
                // slot replaces its label.
                if (disableIconProtect.ContainsKey(cardOnHand.id))
                {
                    iconArray[i].DisableIcon(cardOnHand, disableIconProtect[cardOnHand.id]);
                    iconArray[i].InitPosition();
                }
                if (isStrengthen)
                {
                    if (forSelectLeader)
                    {
                        // The cap is the level max times the exceed-limit rate, truncated. In
                        // leader selection, a card at exactly that level is greyed as Max.
                        int maxLevel9 = (int)(CardDao.GetInst().GetLevelMax(cardOnHand.cardId) * cardOnHand.GetExceedLimitRate());
                        if (maxLevel9 == cardOnHand.level)
                        {
                            iconArray[i].DisableIcon(cardOnHand, "Max");
                            iconArray[i].InitPosition();
                        }
                    }
                    else
                    {
                        if (cardOnHand.locked)
                        {
                            iconArray[i].DisableIcon(cardOnHand, "Locked");
                            iconArray[i].InitPosition();
                        }
                    }
                }
                if (isProgress)
                {
                    if (!forSelectLeader)
                    {
                        if (cardOnHand.locked)
                        {
                            iconArray[i].DisableIcon(cardOnHand, "Locked");
                            iconArray[i].InitPosition();
                        }
                    }
                    Card targetCard = CardDao.GetInst().Get(cardOnHand.cardId);
                    // An evolutionId of 0 or a positive exceedLimit greys the card. Otherwise the
                    // slot is marked clickable when it is a leader pick or unlocked.
                    if (targetCard.evolutionId == 0)
                    {
                        iconArray[i].DisableIcon(cardOnHand, "Final");
                        iconArray[i].InitPosition();
                    }
                    else if (cardOnHand.exceedLimit > 0)
                    {
                        iconArray[i].DisableIcon(cardOnHand, "<color=yellow>Limit</color>");
                        iconArray[i].InitPosition();
                    }
                    else if (forSelectLeader || !cardOnHand.locked)
                    {
                        iconArray[i].GetComponent<UIButtonScale>().scaleEnable = true;
                        iconArray[i].clickableCard = true;
                    }
                }
                if (isExceelLimit)
                {
                    // Only slots still clickable after the earlier rules are tested, so an earlier
                    // label is kept.
                    if (iconArray[i].clickableCard)
                    {
                        Card targetCard = CardDao.GetInst().Get(cardOnHand.cardId);
                        // Refused unless the card is at its max form, its exceed count is below
                        // its rank and its level cap is above 1.
                        if (targetCard.maxForm != targetCard.nowForm || targetCard.rank <= cardOnHand.exceedLimit || targetCard.lvMax == 1)
                        {
                            iconArray[i].DisableIcon(cardOnHand, "Can't");
                            iconArray[i].InitPosition();
                        }
                        else if (!forSelectLeader && cardOnHand.locked)
                        {
                            iconArray[i].DisableIcon(cardOnHand, "Locked");
                            iconArray[i].InitPosition();
                        }
                    }
                    // Runs for every filled slot in this mode and replaces the sort text with the
                    // exceed count.
                    iconArray[i].ShowExceedLimit();
                }
                if (isSell)
                {
                    if (cardOnHand.locked)
                    {
                        iconArray[i].DisableIcon(cardOnHand, "Locked");
                        iconArray[i].InitPosition();
                    }
                }
                // Labels are set last, after all greying.
                iconArray[i].ShowLabal();
            }
        }
    }

    void SetNewListCardOnHand()
    {
        // The option must be 0–11, since it indexes both twelve-entry name tables.
        int option = IxdaLixPlayerPrefs.GetInt("SortingOption", 0);
        int orderVal = IxdaLixPlayerPrefs.GetInt("SortingOrder", 0);
        bool isOrder = Convert.ToBoolean(orderVal);
        listCardOnHand = TeamCardUtil.SwitchOrder(option, isOrder);
        partTextSorting.text = nameSortingButton[option];
        // Longer labels get smaller text: six or more characters use 9, five use 10, and shorter
        // labels use 12.
        if (nameSortingButton[option].Length > 5)
        {
            partTextSorting.characterSize = 9;
        }
        else if (nameSortingButton[option].Length > 4)
        {
            partTextSorting.characterSize = 10;
        }
        else
        {
            partTextSorting.characterSize = 12;
        }

        nameSortUse = sortingNameUse[option];
        int total_of_list = listCardOnHand.Count;
        totalNumberOfPage = (int)Mathf.Ceil(total_of_list / (float)MAX_ICON_LIST);
        textPageNumberTotal.text = totalNumberOfPage + "";
        // Clamps to the last page and then to 1, so an empty list with 0 pages still shows page 1.
        if (nowPageNumber > totalNumberOfPage)
        {
            nowPageNumber = totalNumberOfPage;
        }
        if (nowPageNumber < 1)
        {
            nowPageNumber = 1;
        }
        textPageNumber.text = nowPageNumber + "";
        UpdateIconList(forSelectLeader);
        bool isFilter = IxdaLixUtil.GetBool("PREF_KEY_ISFILTER", false);
        bool hasFilter = TeamCardUtil.HasFilter();
        // The filter label shows only when filtering is switched on and a filter is actually set.
        if (isFilter && hasFilter)
        {
            filterLabel.SetActive(true);
        }
        else
        {
            filterLabel.SetActive(false);
        }

    }

}
