/*
 * Shows the confirmation text after a purchase, chosen by purchase id, and on OK dismisses itself
 * and then calls onClose.
 */
using UnityEngine;

public class ConfirmBoughtPrayController : MonoBehaviour {

	//delegates
	public TextMesh explain;
	public DelegateList.OnClose onClose;

	/// <summary>
	/// Each id and its _nonconsumable variant share a message, except deck_add10, ap_unlimited and
	/// lottery_lucky, which are matched by one id each. Every message breaks its line with a
	/// carriage return plus newline.
	/// </summary>
	public void SetBoughtPrayId(string playId) {
		switch (playId) {
			case "delete_ad":
			case "delete_ad_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\n画面下の広告が削除されました。";
				break;

			case "ap_twice":
			case "ap_twice_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\nやる気回復速度が２倍になりました。";
				break;

			case "progress_half":
			case "progress_half_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\n進化費用が常に1/2になりました。";
				break;

			case "deckcost_add25":
			case "deckcost_add25_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\nデッキコストが25増加しました。";
				break;

			case "droprate_add50":
			case "droprate_add50_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\nドロップ率が常に1.5倍になりました。";
				break;

			case "maxcard_add50":
			case "maxcard_add50_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\nゆるキャラ上限が50増加しました。";
				break;

			case "maxfriend_add10":
			case "maxfriend_add10_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\n友達上限が10増加しました。";
				break;

			case "deck_add5":
			case "deck_add5_nonconsumable":
                explain.text = "願いが聞き届けられ、\r\nデッキが10個まで選択可能になりました。";
				break;

			case "deck_add10":
                explain.text = "願いが聞き届けられ、\r\nデッキが20個まで選択可能になりました。";
				break;

			case "ap_unlimited":
				explain.text = "願いが聞き届けられ、\r\n31日間やる気が無限になりました。";
				break;

			case "lottery_lucky":
				explain.text = "願いが聞き届けられ、\r\n１等確率が２倍になりました。";
				break;

			// An unknown id, including null, leaves explain showing whatever text it already had.
			default:
                break;
		}
	}

	public void ButtonOk ()
	{
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss (gameObject);

		if(onClose != null) {
			onClose();
		}
	}
}
