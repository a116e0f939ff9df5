/*
 * Team menu popup. It shows how many cards the player holds against the limit, and sends each
 * button to a screen, popup or confirm dialog. Most screen buttons save ScreenManager and
 * PopUpManager state first, then attach an onFinish callback that asks any
 * PartQuestionJapanController in the scene to recheck achievements. Close dismisses the popup and
 * then fires the optional close delegate.
 */
using UnityEngine;
using UnityEngine.UI;

public class PopUpTeamController : MonoBehaviour, IClosable
{
    /// <summary>
    /// Optional; it is called only after the popup has been dismissed in Close.
    /// </summary>
    public DelegateList.OnClose close;
    public TextMesh nowAmountText;
    
    private GameObject partBlackOutHalf;

    void Start()
    {
        // Reuses the PopUpManager's half blackout view and moves it to local y 250 for this popup.
        partBlackOutHalf = SingletonMonoBehaviour<PopUpManager>.Instance.blackOutHaftView;
        partBlackOutHalf.transform.SetLocalPositionY(250f);
    }

    void OnEnable()
    {
        // Refreshes the count each time the popup is enabled, so changes made on other screens
        // show on return.
        UpdateCardAmount();
    }

    public void UpdateCardAmount()
    {
        int maxCardAmount = UserInfoDao.GetInst().limitCard;
        int nowCardAmount = CardOnHandDao.GetInst().GetAmount(); 
        // Example: 12 cards held with a limit of 50 gives 現在12体/Max50体.
        nowAmountText.text = "現在" + nowCardAmount + "体" + "/Max"+maxCardAmount+ "体";
    }

    public void Close()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
        if (close != null) { close(); }
    }

    public void Button1Edit()
    {
        // State of both managers is saved before the screen changes. Edit, sell, strengthen and
        // progress all do this; the library button calls neither Save.
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenDeckEdit");
    }

    public void Button4Sell()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        // The callback runs once the sell screen has been shown. The achievement check is
        // null-guarded because no PartQuestionJapanController may exist at that moment.
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenCardSell", (screen) =>
        {
            screen.GetComponent<ScreenCardSellController>().onFinish = () =>
            {
                var partQuestion = FindObjectOfType<PartQuestionJapanController>();
                if (partQuestion != null)
                {
                    partQuestion.CheckUpdateAchievement();
                }
            };
        });

    }

    public void Button2Strengthen()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamStrengthen",(screen) =>
        {
            screen.GetComponent<ScreenTeamStrengthenController>().onFinish = () =>
            {
                var partQuestion = FindObjectOfType<PartQuestionJapanController>();
                if (partQuestion != null)
                {
                    partQuestion.CheckUpdateAchievement();
                }
            };
        });
    }

    public void Button3Progress()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenTeamProgress",(screen) =>
        {
            screen.GetComponent<ScreenTeamProgressController>().onFinish = () =>
            {
                var partQuestion = FindObjectOfType<PartQuestionJapanController>();
                if (partQuestion != null)
                {
                    partQuestion.CheckUpdateAchievement();
                }
            };
        });
    }

    public void Button6AddLimit()
    {

        GameObject popUpAddMaxCard = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAddMaxCard");
        // The count text is refreshed when the limit-raising confirm finishes.
        popUpAddMaxCard.GetComponent<ConfirmAddMaxCardController>().onFinish = UpdateCardAmount;
    }

    public void Button5Library()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenLibrary",(screen)=> {
            // Province and page come from saved preferences, each defaulting to 1 when unset.
            var province = (EnumProvince)IxdaLixPlayerPrefs.GetInt("PRE_KEY_LIBRARY_PROVINCE", 1);
            var page = IxdaLixPlayerPrefs.GetInt("PRE_KEY_LIBRARY_NOWPAGE",1);
            screen.GetComponent<ScreenLibraryController>().Show(province, page, true);
        });
    }

    public void ButtonCardShop()
    {
        // Popup state is saved before the card shop opens.
        SingletonMonoBehaviour<PopUpManager>.Instance.Save();
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCardShop",1);
    }
}
