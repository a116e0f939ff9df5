/*
 * Paged list of pending presents. UpdateList reads every present from PresentDao, fills one page
 * of PopupPresentList rows and sets the page buttons. ButtonGet grants a single present by its
 * type, deletes it and redraws. ButtonGetAll runs ButtonGet over the whole list and returns to
 * page one. Close dismisses the popup and tells the PartQuestionJapanController on the first shown
 * screen to refresh its present display.
 */
using UnityEngine;

public class PopupPresentController : MonoBehaviour, IClosable
{
    private const int PRESENT_LENGTH_PER_PAGE = 4;
    public GameObject popupPresent;
    public GameObject buttonNext;
    public GameObject buttonBack;
    /// <summary>
    /// Row holders; their count, not PRESENT_LENGTH_PER_PAGE, sets the page size.
    /// </summary>
    public GameObject[] anchorPresentHolder;
    public TextMesh textCurrentPageNum;
    public TextMesh textTotalPageNum;

    private int pageNo = 1;
    private int totalPageCounter;
    public GameObject getAll;

	// Use this for initialization
	void Start () {
        UpdateList();
	}
	
    public void UpdateList()
    {
        var presents = PresentDao.GetInst().GetAll();
        // The get-all button accepts taps only when there is something to collect.
        if (presents.Count == 0) { getAll.GetComponent<Collider>().enabled = false; }
        else { getAll.GetComponent<Collider>().enabled = true; }
        // Rounds up, and zero presents still gives one page. With 4 holders, 9 presents gives
        // 8/4+1 = 3 pages, and 0 presents gives -1/4+1 = 1, because integer division truncates
        // toward zero.
        totalPageCounter = (presents.Count - 1) / anchorPresentHolder.Length + 1;
        // Clamps the page after presents are removed. For example, taking the only item on page 3
        // leaves 2 pages and moves to page 2.
        if (pageNo > totalPageCounter) { pageNo = totalPageCounter; }
        textTotalPageNum.text = totalPageCounter.ToString();
        textCurrentPageNum.text = pageNo.ToString();

        // Next is hidden on the last page and Back on the first, so these buttons keep pageNo
        // between 1 and the total.
        if (pageNo == totalPageCounter) { buttonNext.SetActive(false); }
        else { buttonNext.SetActive(true); }
        
        if (pageNo > 1) { buttonBack.SetActive(true); }
        else { buttonBack.SetActive(false); }

        for (int i = 0; i < anchorPresentHolder.Length; i++)
        {
            // Row i on page p shows present (p-1)*holders+i; with 4 holders, page 2 covers indices
            // 4 to 7.
            int index = i + (pageNo-1) * anchorPresentHolder.Length;

            if (index < presents.Count)
            {
                anchorPresentHolder[i].SetActive(true);
                anchorPresentHolder[i].GetPartCompornent<PopupPresentList>().Show(presents[index]);
                // The flag is set after Show, so a row's new label appears the first time it is
                // drawn and is gone on the next redraw.
                presents[index].PutPresentShowFlag();
            }
            else
            {
                anchorPresentHolder[i].SetActive(false);
            }
        }
    }

    public void ButtonNextPage()
    {
        pageNo++;
        UpdateList();
    }

    public void ButtonBackPage()
    {
        pageNo--;
        UpdateList();
    }

    public void ButtonGetAll()
    {
        var presents = PresentDao.GetInst().GetAll();
        foreach (var present in presents)
        {
            ButtonGet(present);
        }
        // Returns to the first page after the batch, since the list has shrunk.
        pageNo = 1;
        UpdateList();
    }

    public void ButtonGet(Present present)
    {
        switch ((EnumPresentType)present.presentType)
        {
            case EnumPresentType.Chocolate:
                UserInfoDao.GetInst().ObtainChocolate(present.presentAmount);
                PresentDao.GetInst().Delete(present);
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("Present", present.reason, present.presentAmount);
                break;
            case EnumPresentType.Gold:
                int presentAmount = present.presentAmount;
                if (GameFlagDao.GetInst().boughtShrineMoreGold50)
                {
                    // Adds a 50% bonus, truncated: 15 gold becomes 22. Analytics records the
                    // boosted amount.
                    presentAmount = (int)(presentAmount * 1.5);
                }
                UserInfoDao.GetInst().ObtainGold(presentAmount);
                PresentDao.GetInst().Delete(present);
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Gold("Present", present.reason, presentAmount);
                break;
            case EnumPresentType.Cookie:
                UserInfoDao.GetInst().ObtainCookie(present.presentAmount);
                PresentDao.GetInst().Delete(present);
                SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie("Present", present.reason, present.presentAmount);
                break;
            case EnumPresentType.Card:
                //定数を超えた場合は、取得できない
                if (CardOnHandDao.GetInst().HasMaxCard())
                {
                    // When the hand is full, the present stays in PresentDao, this popup is
                    // dismissed and a max-card confirm appears.
                    SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmMaxCard");
                }
                else
                {
                    // For card presents, presentAmount carries the card id and lv the level.
                    CardOnHandDao.GetInst().GetNewCard(present.presentAmount, present.lv, 0);
                    PresentDao.GetInst().Delete(present);
                }
                break;
            default:
                Debug.Log("Present type is not available:" + present.presentType);
                break;
        }
        // Redraws after every type, including unknown types and a full hand where nothing was
        // removed.
        UpdateList();
    }

    public void Close()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
        // Expects the first shown screen to contain a PartQuestionJapanController.
        SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponentInChildren<PartQuestionJapanController>().UpdatePresent();
    }
}
