/*
 * Runs the ticket shop popup. Start shows the stored ticket count and chocolate balance, fills
 * three labels with localized store prices, and logs a view event. Buttons 1 to 3 pass real-money
 * purchases to PurchaseManager, and buttons 4 to 6 trade chocolate for tickets through a Yes/No
 * dialog. The ticket count lives only in the prefs key "PK_TGE_NOWTICKET", read and written by the
 * static AddTicket and ConsumeTicket so other code can change it. UpdateView must run afterwards
 * to refresh the labels.
 */
using UnityEngine;

public class PopUpTicketShopController : MonoBehaviour
{
    public TextMesh ticketText;
    public TextMesh chocoText, highText, mightText, lowText;
    void Start()
    {
        UpdateView();

        // Each product id maps to one label: low to lowText, middle to mightText, high to
        // highText.
        var iBuyStone3 = Unibiller.GetPurchasableItemById("ticket_low");
        lowText.text = iBuyStone3.localizedPriceString;
      
        var buyStone2 = Unibiller.GetPurchasableItemById("ticket_middle");
        mightText.text = buyStone2.localizedPriceString;
        var buyStone1 = Unibiller.GetPurchasableItemById("ticket_high");
        highText.text = buyStone1.localizedPriceString;

	    FirebaseAnalyticsWrapper101.EventViewItemList("TicketShop");
    }

    #region Button
    public void ButtonClose()
    {
        // Dismiss and Pop run before the refresh, so index 0 of nowShownPopUp is the popup
        // underneath. That popup must carry PopUpTGEventGachaController.
        PopUpManager.Instance.Dismiss(this.gameObject);
        PopUpManager.Instance.Pop();
        //一個後ろのポップアップのUIを更新する
        PopUpManager.Instance.nowShownPopUp[0].GetComponent<PopUpTGEventGachaController>().UpdateView();
    }

    public void ButtonLegal()
    {
	    WebViewManager.Instance.Show("http://app-site.example/?p=618", this.gameObject);
    }

    public void Button1()
    {
        PurchaseManager.GetInst(gameObject).OpenPurchasePopUp("ticket_high", "TGEvent");
    }

    public void Button2()
    {
        PurchaseManager.GetInst(gameObject).OpenPurchasePopUp("ticket_middle", "TGEvent");
    }

    public void Button3()
    {
        PurchaseManager.GetInst(gameObject).OpenPurchasePopUp("ticket_low", "TGEvent");
    }

    public void Button4()
    {
        // Exchange rates: 1 ticket for 5 chocolate, 2 for 8, 4 for 15. Larger bundles cost less
        // per ticket, for example 3.75 chocolate each for the 4-ticket bundle.
        ShowConfirm(1, 5);
    }

    public void Button5()
    {
        ShowConfirm(2, 8);
    }

    public void Button6()
    {
        ShowConfirm(4, 15);
    }

    #endregion

    #region Util
    public void UpdateView()
    {
        // An unset key reads as 0 tickets.
        int nowTicket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
        ticketText.text = nowTicket.ToString();
        chocoText.text = UserInfoDao.GetInst().chocolate.ToString();
    }

    /// <summary>
    /// 課金商品を購入したときはこれ
    /// </summary>
    public static void ShowAddConfirm(int ticket)
    {
		// This method is static, so it only saves the new count and shows the thank-you dialog. An
		// open shop view keeps its old number until UpdateView is called.
		AddTicket(ticket);
        SoundManagerFacede.Instance.PlayEffect("SfxReviewBonusSuccess");
        ConfirmCommon common = SingletonMonoBehaviour<ConfirmManager>.Instance.
            ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
        common.SetTitle("チケット" + ticket + "枚を購入しました。");
        common.SetNote("ご購入ありがとうございました！");
    }

    /// <summary>
    /// チョコ消費で購入する
    /// </summary>
    void ShowConfirm(int ticket, int chocolate)
    {
        if (!UserInfoDao.GetInst().HasEnoughChocolate(chocolate))
        {
            // When the balance is short, only the shortage dialog opens, tagged with its source.
            // No chocolate or tickets change.
            SingletonMonoBehaviour<ConfirmManager>.Instance.
                ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("TGEventTicket");
        }
        else
        {
            ConfirmCommon commonYesNo = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommonYesNo", true).GetComponent<ConfirmCommon>();
            commonYesNo.SetTitle("チケット" + ticket + "枚を購入しますか？");
	        commonYesNo.SetNote("チョコ" + chocolate + "個を消費します。");
	        // Nothing is spent until Yes is pressed. The delegate captures ticket and chocolate,
	        // so Button5 reports 2 tickets and 8 chocolate. Chocolate is consumed before tickets
	        // are added, and UpdateView then refreshes both labels.
	        commonYesNo.onYes = delegate ()
			{
				SoundManagerFacede.Instance.PlayEffect("SfxReviewBonusSuccess");
                ConfirmCommon common = SingletonMonoBehaviour<ConfirmManager>.Instance.
                    ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                common.SetTitle("チケット" + ticket + "枚を購入しました。");
                common.SetNote("チョコ" + chocolate + "個を消費しました。");
                UserInfoDao.GetInst().ConsumeChocolate(chocolate, "BuyTicket");
				AddTicket(ticket);
                UpdateView();
			};
        }
    }

    public static void AddTicket(int ticket)
    {
        // Read, add and write back on the stored count. For example, 3 stored plus a 4-ticket
        // bundle stores 7.
        int nowTicket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
        nowTicket += ticket;
        IxdaLixPlayerPrefs.SetInt("PK_TGE_NOWTICKET", nowTicket);
    }

    public static void ConsumeTicket(int ticket)
    {
        int nowTicket = IxdaLixPlayerPrefs.GetInt("PK_TGE_NOWTICKET", 0);
        // The same read-modify-write with subtraction. For example, 3 stored and 1 consumed stores
        // 2.
        nowTicket -= ticket;
        IxdaLixPlayerPrefs.SetInt("PK_TGE_NOWTICKET", nowTicket);
    }
    #endregion
}
