/*
 * Saves or discards a pending deck change from a confirmation dialog, then leaves for the quest
 * screen and reopens the team popup.
 */
using UnityEngine;

/// <summary>
/// Confirm deck change controller.
/// 
/// デッキ確認ダイアログのコントローラクラスです。
/// 
/// </summary>
public class ConfirmDeckChangeController : MonoBehaviour {

    /// <summary>
    /// The deck array.
    /// キャラのリストを保持しておくための配列
    /// </summary>
    public CardOnHand[] deckArray = new CardOnHand[5];

    public void ButtonYes() {
        // 変更内容を保存する
        int teamId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_NOW_DECKID",0);
		// Slot i goes to deck position i+1 of the current deck (PREF_KEY_NOW_DECKID, default 0),
		// with 0 stored for an empty slot; ButtonYes then reuses ButtonNo to close.
		for (int i = 0; i < deckArray.Length; i++) {
			if (deckArray[i] == null) {
				DeckInfoArrayDao.GetInst().Set(teamId, i+1, 0);
			} else {
				 DeckInfoArrayDao.GetInst().Set(teamId, i+1, deckArray[i].id);
			}
		}
        ButtonNo();
    }

    public void ButtonNo() {
        // 画面を消して
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
        // チームのダイアログを表示する
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTeam", 1);
    }
}
