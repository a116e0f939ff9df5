/*
 * Drives one slot of the paged card-on-hand grid. The selection controller fills it with
 * DisplayIcon, empties it with HideIcon, and may grey it out with DisableIcon and restore it with
 * EnableIcon, both matched by card id. While the pointer is held, a clickable icon follows it, and
 * a mostly horizontal flick turns the page through the owner instead. Releasing over a team slot
 * that implements IGetIconPositionable hands the card to that slot, and releasing where the icon
 * started opens the card detail. The text under the icon depends on the current sort key, so it
 * shows the value the list is ordered by.
 */
using UnityEngine;

public class PartIconOnHandController : IxdaLixPartableBehaviour<PartIconSelectionController>
{

    /// <summary>
    /// Child part whose PartTeamIconInfoController draws the card image, the sort text and the
    /// greyed overlay; the whole part is hidden while the slot is empty.
    /// </summary>
    public IxdaLixPart partIcon;

    /// <summary>
    /// Card shown in this slot, or null when the slot is empty; DisableIcon and EnableIcon compare
    /// its id with the one they are given.
    /// </summary>
    public CardOnHand cardOnHand;

    #region icon single click and double click

    /// <summary>
    /// Only its z is read, as the depth for the pointer conversion on press.
    /// </summary>
    private Vector3 screenSpace;
    /// <summary>
    /// Icon position minus pointer world position at press. OnDrag adds it back, so the icon keeps
    /// the spot where it was grabbed instead of snapping its centre to the pointer.
    /// </summary>
    private Vector3 offset;

    /// <summary>
    /// Captured once in Start. Every release, flick and InitPosition returns the icon here, and the
    /// release test compares against it to recognise a tap.
    /// </summary>
    private Vector3 originalPosition;

    /// <summary>
    /// True from press until release, a page flick or InitPosition. The release and drag handlers
    /// do nothing while it is false, so a cancelled press cannot also drop the card.
    /// </summary>
    private bool isPress = false;
    /// <summary>
    /// Where OnDrag would place the icon if the pointer had not moved, so drag deltas measured from
    /// it start at zero.
    /// </summary>
    private Vector3 pressPoint;

    /// <summary>
    /// Stays true until the drag has risen 0.1 or more in y; after that the press can only drag,
    /// never flick a page.
    /// </summary>
    private bool needFlick = false;

    /// <summary>
    /// Position of the card in the owner's full sorted list, not within the page; passed to
    /// ShowCardDetail so the popup opens on this card.
    /// </summary>
    private int index;

    /// <summary>
    /// These three labels are switched on by ShowLabal according to the card id.
    /// </summary>
    public GameObject strenghtenLabel;
    public GameObject cellLabel;
    public GameObject progressLabel;

    /// <summary>
    /// Whether the card may be dragged and dropped on a team slot. It is cleared for empty and
    /// greyed slots, and the button scale effect is toggled along with it.
    /// </summary>
    public bool clickableCard = true;
    void Start()
    {
        originalPosition = this.gameObject.transform.position;
    }

    /// <summary>
    /// Needs a non-null card, because SortingNameUse reads cardOnHand for every sort key; that is
    /// why the field is assigned before that call. Clickability is turned back on here, but a
    /// greyed overlay is not cleared; HideIcon, which the owner calls first, does that.
    /// </summary>
    public void DisplayIcon(int index, CardOnHand cardOnHand, string name)
    {
        this.index = index;
        partIcon.gameObject.SetActive(true);
        this.cardOnHand = cardOnHand;
        partIcon.part.GetComponent<PartTeamIconInfoController>().Show(cardOnHand);
        SortingNameUse(name);
        clickableCard = true;
        GetComponent<UIButtonScale>().scaleEnable = true;
    }

    /// <summary>
    /// Hides all three labels first so that a slot reused for another card keeps no label from the
    /// previous card. Each helper then shows at most its own label.
    /// </summary>
    public void ShowLabal()
    {
        strenghtenLabel.SetActive(false);
        cellLabel.SetActive(false);
        progressLabel.SetActive(false);

        ShowStrengthenLabal();
        ShowSellLabal();
        ShowProgressLabal();
    }

    private void ShowStrengthenLabal()
    {
        if (cardOnHand != null)
        {
            // Shown only for these card ids; any other id leaves the label hidden.
            if (cardOnHand.cardId == 153 || cardOnHand.cardId == 154 || cardOnHand.cardId == 155 || cardOnHand.cardId == 345 || cardOnHand.cardId == 346 || cardOnHand.cardId == 347)
            {
                strenghtenLabel.SetActive(true);
            }
        }
    }
    private void ShowSellLabal()
    {
        if (cardOnHand != null)
        {
            // Same rule as above, with its own set of ids.
            if (cardOnHand.cardId == 152 || cardOnHand.cardId == 344)
            {
                cellLabel.SetActive(true);
            }
        }
    }

    private void ShowProgressLabal()
    {
        if (cardOnHand != null)
        {
            if (cardOnHand.cardId == 133 || cardOnHand.cardId == 134 || cardOnHand.cardId == 135)
            {
                progressLabel.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Resets the overlay through Enable so the next card shown here does not start greyed out.
    /// Clearing the card makes later DisableIcon and EnableIcon calls skip this slot.
    /// </summary>
    public void HideIcon()
    {
        strenghtenLabel.SetActive(false);
        cellLabel.SetActive(false);
        progressLabel.SetActive(false);

        partIcon.gameObject.SetActive(false);
        partIcon.part.GetComponent<PartTeamIconInfoController>().Enable();
        cardOnHand = null;
        clickableCard = false;
        GetComponent<UIButtonScale>().scaleEnable = false;
    }

    /// <summary>
    /// Greys the slot only when its card has the same id as compareCard, writing name on the
    /// overlay; a later call overwrites the earlier label. A null on either side does nothing.
    /// </summary>
    public void DisableIcon(CardOnHand compareCard, string name)
    {
        if (compareCard == null || cardOnHand == null)
        {
            return;
        }
        if (cardOnHand.id == compareCard.id)
        {
            partIcon.part.GetComponent<PartTeamIconInfoController>().Disable(name);
            clickableCard = false;
            GetComponent<UIButtonScale>().scaleEnable = false;
        }
    }

    /// <summary>
    /// Can be called on every slot with one id: only the slot holding that card is re-enabled, and
    /// an empty slot returns at once.
    /// </summary>
    public void EnableIcon(int cardID)
    {
        if (cardOnHand == null)
        {
            return;
        }
        if (cardOnHand.id == cardID)
        {
            partIcon.part.GetComponent<PartTeamIconInfoController>().Enable();
            clickableCard = true;
            GetComponent<UIButtonScale>().scaleEnable = true;
        }
    }

    public void OnPress(bool pressed)
    {
        if (pressed)
        {
            offset = this.gameObject.transform.position - Camera.main.ScreenToWorldPoint(
                new Vector3(Input.mousePosition.x, Input.mousePosition.y, screenSpace.z));
            // Built with the same pointer-plus-offset formula and depth as OnDrag, so the flick
            // delta measures exactly how far the icon has been dragged.
            pressPoint = Camera.main.ScreenToWorldPoint(new Vector3(Input.mousePosition.x, Input.mousePosition.y)) + offset; ;
            // Every press starts as a possible flick.
            needFlick = true;
            isPress = true;
        }
        else
        {
            // A flick or InitPosition has already ended the press, so only the position reset and
            // page-button re-enable below run.
            if (isPress)
            {
                isPress = false;
                GetComponent<UIButtonScale>().OffHoverEffect();
                Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
                RaycastHit hit = new RaycastHit();
                // The page buttons were disabled during the drag; turning them back on before the
                // raycast means no path leaves them off, including the early return below.
                owner.GetComponent<PartIconSelectionController>().EnablePageClick();
                // A ray from the release point, at most 10 units long, finds what the icon was
                // dropped on.
                if (Physics.Raycast(ray, out hit, 10))
                {
                    GameObject obj = hit.collider.gameObject;
                    if (obj != null)
                    {
                        var on = obj.GetComponent(typeof(IGetIconPositionable)) as IGetIconPositionable;
                        // if user chose off team card
                        if (on == null)
                        {
                            // A hit within 0.05 of the slot's resting place counts as a tap on
                            // this slot and opens the detail view. Any other object without the
                            // interface just snaps the icon back.
                            if (Vector3.Distance(obj.transform.position, originalPosition) < 0.05f && cardOnHand != null)
                            {
                                owner.ShowCardDetail(index);
                            }
                            this.gameObject.transform.position = originalPosition;
                            return;
                        }
                        // if user chose teamCard(i.e leader, frined, normal)
                        else if (clickableCard)
                        {
                            // Only clickable cards are handed to the team slot; a greyed card
                            // dropped there falls through to the reset below.
                            on.PutSwapTeamCard(cardOnHand);
                        }
                    }

                }
            }
            // Reached after a miss, after a team-slot drop and after a flick, so the icon never
            // stays where it was released.
            this.gameObject.transform.position = originalPosition;
            owner.GetComponent<PartIconSelectionController>().EnablePageClick();
        }
    }

    /// <summary>
    /// Called repeatedly while the press moves. Dragging and flicking are checked in the same call,
    /// so an icon can follow the pointer briefly before a flick turns the page.
    /// </summary>
    void OnDrag(Vector2 delta)
    {
        if (isPress)
        {
            var vec = new Vector3(Input.mousePosition.x, Input.mousePosition.y);
            var newPosition = Camera.main.ScreenToWorldPoint(vec) + offset;
            // Greyed cards stay in place but can still flick, so paging works from any slot.
            if (clickableCard)
            {
                GetComponent<UIButtonScale>().OnHoverEffect();
                this.gameObject.transform.position = newPosition;
                owner.GetComponent<PartIconSelectionController>().DisablePageClick();
            }
            if (!needFlick)
            {
                return;
            }
            // Example: a move of 0.5 right with a 0.05 rise gives delta (0.5, 0.05), which passes
            // the y test and goes back a page. The same move with a 0.2 rise clears needFlick, and
            // the press stays a plain drag. Downward movement always passes, because only delta.y
            // < 0.1 is tested.
            var delata = newPosition - pressPoint;
            if (delata.y < 0.1f)
            {
                if (delata.x > 0.4f)
                {
                    GetComponent<UIButtonScale>().OffHoverEffect();
                    // InitPosition runs while isPress is still true, so it puts the icon back and
                    // ends the press before the page is redrawn; the later release then finds
                    // isPress false.
                    InitPosition();
                    isPress = false;
                    owner.NaviBackPage();
                }
                else if (delata.x < -0.4f)
                {
                    GetComponent<UIButtonScale>().OffHoverEffect();
                    InitPosition();
                    isPress = false;
                    owner.NaviNextPage();
                }
            }
            else
            {
                needFlick = false;
            }
        }
    }

    /// <summary>
    /// Cancels a press in progress. It is used after a flick and by the owner whenever it greys a
    /// slot, so a card being held cannot be dropped after it was disabled. Does nothing when no
    /// press is active.
    /// </summary>
    public void InitPosition()
    {
        if (isPress)
        {
            this.gameObject.transform.position = originalPosition;
            isPress = false;
        }
    }

    #endregion

    /// <summary>
    /// Replaces the sort text with the card's exceed-limit count; the owner calls this after
    /// DisplayIcon when its exceed-limit mode is on.
    /// </summary>
    public void ShowExceedLimit()
    {
        partIcon.part.GetComponent<PartTeamIconInfoController>().SordExceedLimit(cardOnHand);
    }

    /// <summary>
    /// Writes the text under the icon for the active sort key, which comes from the owner's
    /// sortingNameUse table. A key not matched below leaves the text unchanged and only logs.
    /// </summary>
    private void SortingNameUse(string name)
    {
        switch (name)
        {
            // Lv and Form both show the level against the exceed-adjusted cap.
            case "Lv":
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortLevel(cardOnHand);
                break;
            case "HP":
                // HP and power are computed at the card's current level, not shown as base values.
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortText(name, CardDao.GetInst().Get(cardOnHand.cardId).GetHp(cardOnHand.level));
                break;
            case "Cost":
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortText(name, CardDao.GetInst().Get(cardOnHand.cardId).cost);
                break;
            case "Pw":
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortText(name, CardDao.GetInst().Get(cardOnHand.cardId).GetStr(cardOnHand.level));
                break;
            case "Sale":
                // Sale uses the fixed label G instead of the key.
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortText("G", CardDao.GetInst().Get(cardOnHand.cardId).salePrice);
                break;
            case "Rare":
                string rareName = string.Empty;
                // Rarity 4 and 5 share one label; a value outside 1–5 leaves an empty string.
                switch (CardDao.GetInst().Get(cardOnHand.cardId).rare)
                {
                    case 1:
                        rareName = "ノーマル";
                        break;
                    case 2:
                        rareName = "レア";
                        break;
                    case 3:
                        rareName = "超レア";
                        break;
                    case 4:
                        rareName = "超絶レア";
                        break;
                    case 5:
                        rareName = "超絶レア";
                        break;
                }
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(rareName);
                break;
            case "Lb":
                var stageID = CardDao.GetInst().Get(cardOnHand.cardId).stageId;
                // Stage id picks the label: fixed negative values and zero get fixed texts, and
                // ids of 10000 and above are looked up as provinces, with a fallback text when
                // none is found. Every other id uses the card's province name.
                if (stageID == -1)
                {
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr("その他");
                }
                else if (stageID == -2)
                {
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr("Extra");
                }
                else if (stageID == -4)
                {
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr("福引き");
                }
                else if (stageID == 0)
                {
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr("バグ");
                }
                else if (stageID >= 10000)
                {
                    var prov = ProvinceDao.GetInst().GetId(stageID);
                    string provName;
                    if (prov != null)
                    {
                        provName = prov.nameJp;
                    }
                    else
                    {
                        provName = "イベント?";
                    }
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(provName);
                }
                else if (stageID == -9)
                {
                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr("色違い");
                }
                else
                {
                    string provinceNameJp = CardDao.GetInst().GetProvinceNameJp(cardOnHand.cardId);
                    if (provinceNameJp == null)
                    {
                        provinceNameJp = "error";
                    }
                    // Names longer than four characters become their first three plus "...", e.g.
                    // a six-character name shows three characters and the dots; a name of exactly
                    // four stays whole.
                    if (provinceNameJp.Length > 4)
                    {
                        provinceNameJp = provinceNameJp.Substring(0, 3) + "...";
                    }

                    partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(provinceNameJp);
                }
                break;
            case "Form":
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortLevel(cardOnHand);
                break;
            case "Turn":
                // Shows the skill kind with its needed turn count. Unlike Ns, it adds no
                // ally-range suffix.
                Card card = CardDao.GetInst().Get(cardOnHand.cardId);
                string ns = string.Empty;
                switch (card.nsId)
                {
                    case 1:
                        ns = "攻撃↑";
                        break;
                    case 2:
                        ns = "連続";
                        break;
                    case 3:
                        ns = "全体";
                        break;
                    case 4:
                        ns = "防御↑";
                        break;
                    case 5:
                        ns = "回復";
                        break;
                    case 6:
                        ns = "蘇生";
                        break;
                    case 7:
                        ns = "変化";
                        break;
                    case 8:
                        ns = "スキル";
                        break;
                    case 9:
                        ns = "遅延";
                        break;
                    case 10:
                        // Kind 10 has two labels, chosen by whether the ally range is 5.
                        if (card.nsAllyRange == 5)
                        {
                            ns = "かばう";
                        }
                        else
                        {
                            ns = "かわす";
                        }
                        break;
                }
            	// A non-zero count is put in front, e.g. needCount 3 gives "(3) " before the kind;
            	// a zero count shows the kind alone.
            	if(card.needCount != 0)
            		ns = "(" + card.needCount + ") " + ns;
                // Enemy range 1–4 wraps the text in a TextMesh rich-text colour tag; any other
                // value leaves it uncoloured.
                switch (card.nsEnemyRange)
                {
                    case 1:
                        ns = "<color=#F4B4D0>" + ns + "</color>";
                        break;
                    case 2:
                        ns = "<color=aqua>" + ns + "</color>";
                        break;
                    case 3:
                        ns = "<color=lime>" + ns + "</color>";
                        break;
                    case 4:
                        ns = "<color=white>" + ns + "</color>";
                        break;
                }
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(ns);
                break;
            case "Ns":
                Card cardNs = CardDao.GetInst().Get(cardOnHand.cardId);
                string nsName = string.Empty;
                switch (cardNs.nsId)
                {
                    case 1:
                        nsName = "攻撃↑";
                        break;
                    case 2:
                        nsName = "連続";
                        break;
                    case 3:
                        nsName = "全体";
                        break;
                    case 4:
                        nsName = "防御↑";
                        break;
                    case 5:
                        nsName = "回復";
                        break;
                    case 6:
                        nsName = "蘇生";
                        break;
                    case 7:
                        nsName = "変化";
                        break;
                    case 8:
                        nsName = "スキル";
                        break;
                    case 9:
                        nsName = "遅延";
                        break;
                    case 10:
                        if (cardNs.nsAllyRange == 5)
                        {
                            nsName = "かばう";
                        }
                        else
                        {
                            nsName = "かわす";
                        }
                        break;
                }
                // Ns appends a suffix for ally ranges 1–6, then colours the text by enemy range as
                // Turn does.
                switch (cardNs.nsAllyRange)
                {
                    case 1:
                        nsName += ": 火";
                        break;
                    case 2:
                        nsName += ": 水";
                        break;
                    case 3:
                        nsName += ": 風";
                        break;
                    case 4:
                        nsName += ": 全";
                        break;
                    case 5:
                        nsName += ": 自";
                        break;
                    case 6:
                        nsName += ": リ";
                        break;
                }
                switch (cardNs.nsEnemyRange)
                {
                    case 1:
                        nsName = "<color=#F4B4D0>" + nsName + "</color>";
                        break;
                    case 2:
                        nsName = "<color=aqua>" + nsName + "</color>";
                        break;
                    case 3:
                        nsName = "<color=lime>" + nsName + "</color>";
                        break;
                    case 4:
                        nsName = "<color=white>" + nsName + "</color>";
                        break;
                }
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(nsName);
                break;
            case "Ls":
                Card cardLs = CardDao.GetInst().Get(cardOnHand.cardId);
                string lsName = string.Empty;
                switch (cardLs.lsId)
                {
                    case 1:
                        lsName = "HP↑";
                        break;
                    case 2:
                        lsName = "攻撃↑";
                        break;
                    case 3:
                        lsName = "防御↑";
                        break;
                    case 4:
                        lsName = "ドロ率↑";
                        break;
                    case 5:
                        lsName = "お金↑";
                        break;
                    case 6:
                        lsName = "経験↑";
                        break;
                    case 7:
                        lsName = "かばう";
                        break;
                    case 8:
                        lsName = "連続";
                        break;
                    case 9:
                        lsName = "全体";
                        break;
                }
                // The leader-skill suffix covers ranges 1–7, with 7 using the same text as 4.
                switch (cardLs.lsAllyRange)
                {
                    case 1:
                        lsName += ": 火";
                        break;
                    case 2:
                        lsName += ": 水";
                        break;
                    case 3:
                        lsName += ": 風";
                        break;
                    case 4:
                        lsName += ": 全";
                        break;
                    case 5:
                        lsName += ": 自";
                        break;
                    case 6:
                        lsName += ": リ";
                        break;
                    case 7:
                        lsName += ": 全";
                        break;
                }
                switch (cardLs.lsEnemyRange)
                {
                    case 1:
                        lsName = "<color=#F4B4D0>" + lsName + "</color>";
                        break;
                    case 2:
                        lsName = "<color=aqua>" + lsName + "</color>";
                        break;
                    case 3:
                        lsName = "<color=lime>" + lsName + "</color>";
                        break;
                    case 4:
                        lsName = "<color=white>" + lsName + "</color>";
                        break;
                }
                partIcon.part.GetComponent<PartTeamIconInfoController>().SortTextStr(lsName);
                break;
            default:
                Debug.Log("case should only be Lv HP Cost Pow Lb Form Ns Ls");
                break;
        }
    }
}
