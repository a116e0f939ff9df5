/**
 * クーポン取得を管理するクラス
 */
public class PartPrizeController : IxdaLixPartBase {

    public void Button()
    {
        // Opens the coupon list popup when the button is pressed.
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpCouponList", 1, false, true);
    }
}
