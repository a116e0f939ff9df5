/*
 * Tracks the tag-match event: it computes ticket motivation totals, moves the player's rank
 * through the match lifecycle, checks with the server whether an event is running, and submits
 * ranking data. All persistent state lives in IxdaLixPlayerPrefs keys. The ticket list and the
 * saved rank and streak live in static fields. Before a match, RankDownBefore applies a loss in
 * advance and saves the old values. RankChange then writes the real result, or FinishTagPlayCustom
 * calls RankRecover to undo the advance loss after a connection failure. CheckEvent calls
 * ResetData, which wipes the per-event counters whenever the server reports a new event id.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;
using System.Globalization;
using System;

/// <summary>
/// Static-only helper. The amount getters need SetTicketList to have been called with a non-empty
/// list. RankRecover relies on RankDownBefore having already filled beforeRank and beforeCWin
/// during this run.
/// </summary>
public class TGEventUtil
{
	
    /// <summary>
    /// タグマッチ中かどうか
    /// </summary>
    public static bool isInGame = false;
    /// <summary>
    /// 負けた時のランク戻し処理用
    /// </summary>
    static int beforeRank;
    /// <summary>
    /// 負けた時の連勝戻し処理用
    /// </summary>
    static int beforeCWin;
    /// <summary>
    /// タグマッチチケットのリスト
    /// </summary>
    public static List<int> ticket = null;

    /// <summary>
    /// タグマッチチケットのリスト
    /// </summary>
    /// <param name="ticket">Ticket.</param>
    public static void SetTicketList(List<int> ticket)
    {
        // Stores the caller's list reference itself, so later changes to that list are seen by the
        // four amount getters.
        TGEventUtil.ticket = ticket;
    }

    /// <summary>
    /// 今回かせいだ合計やる気量を返す
    /// </summary>
    /// <returns>The before amount for finish ticket.</returns>
    public static int GetBeforetAmountForFinishTicket()
    {
        // Sums the motivation from finish tickets already claimed: each entry counts three times
        // its value. Example: ticket [2,5] with 3 claims gives 6 + 15 + 15 = 36.
        int volumeTotal = 0;
        // Number of finish tickets claimed so far; 0 when the key is unset, in which case the loop
        // is skipped and the result is 0.
        int times = IxdaLixPlayerPrefs.GetInt("PK_TGE_GETTICKET_FIN", 0);
        for (int i = 0; i < times; i++)
        {
            if (ticket.Count > i)
            {
                volumeTotal += ticket[i]*3;
            } else
            {
                // Past the end of the list the last entry repeats for every further claim, but a
                // last entry of 0 adds a flat 10 instead of 0*3.
                if (ticket [ticket.Count - 1] == 0)
                {
                    volumeTotal += 10;                                   
                }
                else
                {
                    volumeTotal += ticket [ticket.Count - 1]*3;
                }
            }
        }
        return volumeTotal;
    }

    /// <summary>
    /// 次かせいだ合計やる気量を返す
    /// </summary>
    /// <returns>The next amount for finish ticket.</returns>
    public static int GetNextAmountForFinishTicket()
    {
        int volumeTotal = 0;
        int times = IxdaLixPlayerPrefs.GetInt("PK_TGE_GETTICKET_FIN", 0);
        // Runs one more iteration than the "before" version, so the result includes the claim that
        // comes next. Example: ticket [2,5] with 1 claim gives 6 + 15 = 21, against 6 before.
        for (int i = 0; i < times + 1; i++)
        {
            if (ticket.Count > i)
            {
                volumeTotal += ticket[i]*3;
            }
            else
            {
                if (ticket [ticket.Count - 1] == 0)
                {
                    volumeTotal += 10;                                   
                }
                else
                {
                    volumeTotal += ticket [ticket.Count - 1]*3;
                }
            }
        }
        return volumeTotal;
    }

    /// <summary>
    /// 次かせいだ合計やる気量を返す
    /// </summary>
    /// <returns>The next amount for win ticket.</returns>
    public static int GetNextAmountForWinTicket()
    {
        // Same scheme as the finish getters, but based on the win-ticket count and without the
        // times-3 factor. Example: ticket [1,2] with 2 claims gives 1 + 2 + 2 = 5.
        int times = IxdaLixPlayerPrefs.GetInt("PK_TGE_GETTICKET", 0);
        int volumeTotal = 0;
        for (int i = 0; i < times + 1; i++)
        {
            if (ticket.Count > i)
            {
                volumeTotal += ticket[i];
            }
            else
            {
                if (ticket [ticket.Count - 1] == 0)
                {
                    volumeTotal += 10;                                   
                }
                else
                {
                    volumeTotal += ticket [ticket.Count - 1];
                }
            }
        }
        return volumeTotal;
    }

    /// <summary>
    /// 今回かせいだ合計やる気量を返す
    /// </summary>
    /// <returns>The before amount for win ticket.</returns>
    public static int GetBeforeAmountForWinTicket()
    {
        int times = IxdaLixPlayerPrefs.GetInt("PK_TGE_GETTICKET", 0);
        int volumeTotal = 0;
        // Loops only over claims already made, so this minus GetNextAmountForWinTicket's result is
        // the value of the next single claim.
        for (int i = 0; i < times; i++)
        {
            if (ticket.Count > i)
            {
                volumeTotal += ticket[i];
            }
            else
            {
                if (ticket [ticket.Count - 1] == 0)
                {
                    volumeTotal += 10;                                   
                }
                else
                {
                    volumeTotal += ticket [ticket.Count - 1];
                }
            }
        }
        return volumeTotal;
    }

    /// <summary>
    /// ランク状態を1マッチ前に戻す
    /// </summary>
    public static void RankRecover(){
        // Writes back the rank and streak that RankDownBefore saved. Without that earlier call in
        // this run, both statics are still 0.
        IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK", beforeRank);
        IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN", beforeCWin);
    }

    /// <summary>
    /// 入室前にランクを変更
    /// </summary>
    public static void RankDownBefore(){
        // Saves the current rank and streak so that RankRecover can undo the loss applied below.
        beforeRank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
        beforeCWin = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN", 0);


        //プレイして欠けた時に試合数だけマイナスする
        IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN", 0);
        // Applies a loss in advance, so leaving mid-match already costs rank. The deduction
        // matches RankChange's loss branch: bands 0–3 (ranks 1–39) lose 2, band 4 (40–49) loses 4.
        // Example: rank 43 becomes 39.
        int rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
        switch(rank / 10){
        case 0:
        case 1:
        case 2:
            rank -= 2;
            break;
        case 3:
            rank -= 2;
            break;
        case 4:
            rank-=4;
            break;
        }

        // Keeps rank within 1–49. Example: rank 2 minus 2 gives 0, stored as 1. A band-5 value
        // matches no case, so it is unchanged and then clamped to 49.
        if(rank < 1)
        {
            rank = 1;
        }
        else if(rank > 49)
        {
            rank = 49;
        }

        IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK", rank);
    }
    /// <summary>
    /// 勝てば上がるポイント数
    /// </summary>
    /// <returns>The win rank up.</returns>
    public static float GetWinRankUp(){
        // Points shown for a win, by band: 6 for ranks 1–9, 4 for 10–19, 2 above. These figures
        // are separate from RankChange's own table.
        int rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
        switch(rank / 10){
        case 0:
            return 6;
        case 1:
            return 4;
        case 2:
            return 2;
        case 3:
            return 2;
        case 4:
            return 2;
        }
        // Reached for ranks of 50 or more, or negative values whose band matches no case.
        return 2;
    }
    /// <summary>
    /// ランクの増減
    /// </summary>
    /// <param name="isWin">If set to <c>true</c> is win.</param>
    /// <param name="isComp">If set to <c>true</c> is comp.</param>
    public static int RankChange(bool isWin, bool isComp){
        // Applies a match result to the stored rank. isComp is tested first, so it takes
        // precedence over isWin. Gains are +6/+4 (comp/win) in bands 0–1 and +4/+2 in bands 2–4.
        // Losses are −2, except −4 in band 4.
        int rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
        switch(rank / 10){
        case 0:
            if(isComp){
                rank += 6;
            }
            else if(isWin)
            {
                rank += 4;
            }else{
                rank -= 2;
            }
            break;
        case 1:
            if(isComp){
                rank += 6;
            }
            else if(isWin)
            {
                rank += 4;
            }else{
                rank -= 2;
            }
            break;
        case 2:
            if(isComp){
                rank += 4;
            }
            else if(isWin)
            {
                rank += 2;
            }
            else
            {
                rank -= 2;
            }
            break;
        case 3:
            if(isComp){
                rank += 4;
            }
            else if(isWin)
            {
                rank += 2;
            }
            else
            {
                rank -= 2;
            }
            break;
        case 4:
            if(isComp){
                rank += 4;
            }
            else if(isWin)
            {
                rank += 2;
            }
            else
            {
                rank-=4;
            }
            break;
        }

        // Same 1–49 clamp as RankDownBefore. Example: rank 48 with isComp gives 52, stored as 49.
        if(rank < 1)
        {
            rank = 1;
        }
        else if(rank > 49)
        {
            rank = 49;
        }

        // Runs after the new rank is saved. The flag below changes in steps with a gap between its
        // up and down thresholds: 0→1 above 20, 1→2 above 40, 1→0 below 10, and 2→1 below 30.
        IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK", rank);
        // 倒すフラグ
        int op = IxdaLixPlayerPrefs.GetInt("PK_TGE_SFLAG", 0);

        // Example: with flag 0, a jump to rank 25 sets 1. Dropping back to 15 leaves it at 1,
        // because flag 1 only returns to 0 below 10.
        if (op == 0)
        {
            if (rank > 20)
            {
                IxdaLixPlayerPrefs.SetInt("PK_TGE_SFLAG", 1);
            }
        } else if (op == 1)
        {
            if(rank > 40){
                IxdaLixPlayerPrefs.SetInt("PK_TGE_SFLAG", 2);
            }
            if (rank < 10)
            {
                IxdaLixPlayerPrefs.SetInt("PK_TGE_SFLAG", 0);
            }
        } else if (op == 2)
        {
            if (rank < 30)
            {
                IxdaLixPlayerPrefs.SetInt("PK_TGE_SFLAG", 1);
            }
        }
        // Returns the clamped rank; the caller does not need to read the prefs again.
        return rank;
    }

    /// <summary>
    /// ランクからランク区分を出す
    /// </summary>
    /// <returns>The rank.</returns>
    /// <param name="rank">Rank.</param>
    public static int GetRank(int rank)
    {
        // Band 0–4 for ranks 1–49 (integer division). GetRankText maps it to D, C, B, A, S.
        return rank/ 10;
    }

    /// <summary>
    /// ランクから中の区分を出す
    /// </summary>
    /// <returns>The detail.</returns>
    /// <param name="rank">Rank.</param>
    public static int GetDetail(int rank)
    {
        // Sub-step within a band, from 0 to 4. Example: 13 gives (3−1)/2 = 1, and 19 gives 4. For
        // a multiple of ten, (0−1)/2 truncates toward zero to 0.
        return (rank % 10 - 1) / 2;
    }




    /// <summary>
    /// 開催中かどうかチェック
    /// </summary>
    /// <param name="action">Action.</param>
    public static void CheckEvent(System.Action<bool,int, bool,bool> action){




        // Until stage 5 is cleared, and when offline below, the callback receives (false, 0,
        // false, false) and no request is sent.
        if(!StageStateDao.GetInst().IsClear(5)){
            action.Invoke(false,0,false,false);
            return;
        }

        if (!IxdaLixUtil.IsOnline()) {
            action.Invoke(false,0,false,false);
            return;
        }

        string url = "https://tagserver.example/TGEventCheck";
        Dictionary<string, string> param = new Dictionary<string, string> (); 
        param.Add ("os",IxdaLixUtil.GetOs()); 
        param.Add ("ver", EasyBundleInfoUtil.GetVersionName());
        param.Add ("userId", UserInfoDao.GetInst().userId);
        // Posts the OS, version name and user id. Everything below runs inside the network
        // callback, so the action is always invoked asynchronously.
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post(url,param, 
            delegate(bool success, string result) {
                if(success) {
                    // The tag-card part is handled before the isEvent check, so the card id and
                    // event name are stored even when no event is running.
                    IDictionary dict = (IDictionary)Json.Deserialize (result);
                    if (dict.Contains ("isTagEvent") && dict ["isTagEvent"].ToString() == "1") {
                        int cardId = int.Parse(dict ["tagCardId"].ToString ());
                        string eventName = dict ["tagEventName"].ToString();
                        int preCardId = IxdaLixPlayerPrefs.GetInt("T_CARDID", 0);
                        // When the tag card differs from the stored one, the tag gacha count
                        // restarts at 0.
                        if (cardId != preCardId) {
                            IxdaLixPlayerPrefs.SetInt ("T_GACHACOUNT", 0);
                        }
                        IxdaLixPlayerPrefs.SetInt ("T_CARDID", cardId);
                        IxdaLixPlayerPrefs.SetString("T_EV_NAME", eventName);

                    } else {
                        // No tag event: card id 0 is stored, and the previous event name is left
                        // as it is.
                        IxdaLixPlayerPrefs.SetInt ("T_CARDID", 0);
                    }


                    // The payload states that no event is running. The callback gets the same
                    // all-false result as a failed request.
                    if(dict["isEvent"].ToString() == "0")
                    {
                        action.Invoke(false,0,false,false);
                        return;
                    }

                    // Times arrive as 14-digit strings, for example "20240101120000" for 12:00:00.
                    // The check below uses the server's "now", not the device clock.
                    long startTick = DateTime.ParseExact(dict["start"].ToString(),"yyyyMMddHHmmss",CultureInfo.InvariantCulture).Ticks;
                    DateTime tempNow = DateTime.ParseExact(dict["now"].ToString(),"yyyyMMddHHmmss",CultureInfo.InvariantCulture);
                    long nowTick = tempNow.Ticks;
                    long endTick = DateTime.ParseExact(dict["end"].ToString(),"yyyyMMddHHmmss",CultureInfo.InvariantCulture).Ticks;
                    int eventId = int.Parse(dict["eventId"].ToString());
                    int themeId = int.Parse(dict["themeId"].ToString());

                    int noticeStartTime = int.Parse(dict["closeTime"].ToString());
                    int noticeEndTime = int.Parse(dict["openTime"].ToString());

                    // Both comparisons are strict, so a "now" exactly equal to start or end goes
                    // to the else branch.
                    if(startTick < nowTick && nowTick < endTick)
                    {
                        // Time of day as an integer. Example: 13:05:09 gives 130509, compared
                        // against the closeTime and openTime values parsed above.
                        int nowTime = int.Parse (tempNow.ToString("HHmmss"));
                        bool isNoticeTime;
                        // Strictly between closeTime and openTime gives false for the third
                        // argument; any other time, including either bound, gives true.
                        if (noticeStartTime < nowTime && nowTime < noticeEndTime) {
                            isNoticeTime = false; //通知可能時間
                        } else {
                            isNoticeTime = true; //通知不可能時間
                        }

                        // Runs before the callback so that a new event's counters are already
                        // reset when the caller reads them.
                        ResetData(eventId,themeId);
                        action.Invoke(true,themeId,isNoticeTime,false);
                    }else{
                        // The event exists but "now" is outside its period. The second argument is
                        // themeId and the fourth is true; ResetData is not called.
                        action.Invoke(true,themeId,false,true);
                    }

                }else{
                    // Request failure: the same (false, 0, false, false) result as the early
                    // exits.
                    action.Invoke(false,0,false,false);
                } 
            }
        );
    }

    /// <summary>
    /// イベントが開催したら用データを初期化する
    /// </summary>
    /// <param name="nowEventId">Now event id.</param>
    /// <param name="themeId">Theme id.</param>
    public static void ResetData(int nowEventId, int themeId){
        // Does nothing while the stored event id matches, so repeated CheckEvent calls keep
        // progress. A new id resets every counter, sets rank and best rank to 1, and records the
        // theme id.
        int eventId = IxdaLixPlayerPrefs.GetInt("PK_TG_EVENTID", 0);
        if (nowEventId != eventId) {
            IxdaLixPlayerPrefs.SetInt("PK_TG_EVENTID", nowEventId);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_CWIN_BEST", 0);//連勝→連勝中最高
            IxdaLixPlayerPrefs.SetInt("PK_TGE_GACHATRY",0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_GETTICKET",0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_GETTICKET_FIN",0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK", 1);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_RANK_BEST", 1);//到達→連勝中最高
            IxdaLixPlayerPrefs.SetInt("PK_TGE_TWIN", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_OPEN", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_ENTRY", 0);//到達→エントリー回数
            IxdaLixPlayerPrefs.SetInt("PK_TGE_BATTLE", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_GACHA", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_LOSE", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TG_THEMEID", themeId);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_MONZETSU",0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_SFLAG", 0);
            IxdaLixPlayerPrefs.SetInt("PK_TGE_FASTEST", 0);
        }
    }

    /// <summary>
    /// メインメニュー画面に戻る時の処理
    /// </summary>
    public static void Disconnect(){
        // The matching controller may not exist, for example before any match. It is only
        // disconnected if present; popups are cleared and the quest screen shown in every case.
        if (SingletonMonoBehaviour<TGMoMatchingController>.HasInstance ()) {
            SingletonMonoBehaviour<TGMoMatchingController>.Instance.DisConnectServer();
        }
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest");
    }
    /// <summary>
    /// 模擬戦メインメニュー画面に戻る時の処理
    /// </summary>
    public static void DisconnectWithoutQuest(){
        // Same teardown as Disconnect, but the current screen stays.
        if (SingletonMonoBehaviour<TGMoMatchingController>.HasInstance ()) {
            SingletonMonoBehaviour<TGMoMatchingController>.Instance.DisConnectServer();
        }
        SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
    }

    public static void ShowNetWorkError(System.Action callBack,string reason){
        // The note combines the reason with the current ping. callBack runs only after the user
        // confirms.
        ConfirmCommon comp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError",true).GetComponent<ConfirmCommon>();
		comp.SetNote ("error:"+reason+"_"+PhotonNetwork.GetPing());
        comp.onYes = delegate () {
            callBack();
        };
    }

    /// <summary>
    /// TGタグマッチログ出力
    /// </summary>
    public static void TagDebugLog(string reason){
        Debug.Log("reason"+ reason);
    }


    /// <summary>
    /// ランキングに提出
    /// </summary>
    public static void SendRank(){
        // Collects every event counter from prefs and posts them with the user, event and name.
        int shori = IxdaLixPlayerPrefs.GetInt("PK_TGE_TWIN", 0);
        int rensho = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN", 0);
        int renshoBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_CWIN_BEST", 0);
        int rank = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK", 1);
        int rankBest = IxdaLixPlayerPrefs.GetInt("PK_TGE_RANK_BEST", 1);
        int monzetsu = IxdaLixPlayerPrefs.GetInt("PK_TGE_MONZETSU", 0);
        int open = IxdaLixPlayerPrefs.GetInt("PK_TGE_OPEN", 0);
        int entry = IxdaLixPlayerPrefs.GetInt("PK_TGE_ENTRY", 0);
        int battle = IxdaLixPlayerPrefs.GetInt("PK_TGE_BATTLE", 0);
        int gacha = IxdaLixPlayerPrefs.GetInt("PK_TGE_GACHA", 0);
        int lose = IxdaLixPlayerPrefs.GetInt("PK_TGE_LOSE", 0);
        int fastest = IxdaLixPlayerPrefs.GetInt("PK_TGE_FASTEST", 0);

        // Uses the card in deck slot (0, 1); when no card is found there, 9999 is sent.
        CardOnHand card = CardOnHandDao.GetInst().Get(DeckInfoArrayDao.GetInst().Get(0, 1));
        int cardId;
        if (card != null) {
            cardId = card.cardId;
        } else {
            cardId = 9999;
        }
        string userName = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        string userId = UserInfoDao.GetInst().userId;
        int eventId = IxdaLixPlayerPrefs.GetInt("PK_TG_EVENTID", 0);

        Dictionary<string, string> param = new Dictionary<string, string>();
        param.Add("userId", userId);
        param.Add("eventId", eventId.ToString());
        param.Add("name", userName);
        param.Add("cardId", cardId.ToString());
        param.Add("shori", shori.ToString());
        param.Add("rensho", rensho.ToString());
        param.Add("rank", rank.ToString());
        param.Add("monzetsu", monzetsu.ToString());
        param.Add("open", open.ToString());
        param.Add("entry", entry.ToString());
        param.Add("battle", battle.ToString());
        param.Add("gacha", gacha.ToString());
        param.Add("lose", lose.ToString());
        param.Add("renshoBest", renshoBest.ToString());
        param.Add("rankBest", rankBest.ToString());
        param.Add("fastest", fastest.ToString());

        string url = "https://tagserver.example/TGEventRankingRegister";
        // The response is ignored, so a failed submission goes unnoticed here.
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post(url, param,
            delegate(bool success, string result) {
            }
        );
    }

    /// <summary>
    /// ルームへの入室申請が失敗した時
    /// </summary>
    public static void FaildToJoin(string reasonFail = ""){
        // When Photon is disconnected, this hands off to FinishTagPlay, which only shows its
        // dialog if isInGame is still true.
        if(!PhotonNetwork.connected){
            FinishTagPlay("joinroom error"+reasonFail);
            return;
        }
        // Leaves game state and clears every loading and effect overlay, so the confirm dialog can
        // be tapped.
        isInGame = false;
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
        SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
        SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
        ConfirmCommon comp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon",true).GetComponent<ConfirmCommon>();
        comp.SetTitle("入室に失敗しました。");
        comp.SetNote("再度お試し頂きたいです。\n"+reasonFail);
        comp.onYes = delegate () {
            // After confirmation there are three cases: leave the room, join the lobby if not in
            // it, or just close the popup when already in the lobby.
            SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(delegate () {
                if (PhotonNetwork.inRoom) { 
                    // The lobby callback is registered before LeaveRoom, so it is in place when
                    // the lobby join is reported.
                    SingletonMonoBehaviour<TGMoMatchingController>.Instance.SetOnJoinLobbyCallBack(delegate(bool isSuccess,string reason) {
                        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                        if(isSuccess){
                            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                            // On success, the popup is popped and the send rate set to 1. On
                            // failure, the error dialog disconnects and clears popups.
                            PhotonNetwork.sendRate = 1;
                        }else{
                            ShowNetWorkError(delegate () {
                                Disconnect();
                                SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
                            },"SetOnJoinLobbyCallBack:"+reason);
                        }
                    });
                    PhotonNetwork.LeaveRoom ();
                } else if (!PhotonNetwork.insideLobby) { //入室ボタン
                    SingletonMonoBehaviour<TGMoMatchingController>.Instance.SetOnJoinLobbyCallBack(delegate(bool isSuccess,string reason) {
                        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                        if(isSuccess){
                            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                            PhotonNetwork.sendRate = 1;
                        }else{
                            ShowNetWorkError(delegate () {
                                Disconnect();
                                SingletonMonoBehaviour<PopUpManager>.Instance.Clear();
                            },"SetOnJoinLobbyCallBack:"+reason);
                        }
                    });
                    // Not in a room and not in a lobby: this uses the same callback pattern,
                    // starting from JoinLobby.
                    PhotonNetwork.JoinLobby ();
                }else{
                    // Already in the lobby: no network call is needed, only the UI teardown and
                    // the popup pop.
                    SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                    SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                    SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
                    SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
                    SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                    PhotonNetwork.sendRate = 1;
                }
            });
        };
    }

    /// <summary>
    /// ゲーム途中でマッチングが終わったの処理
    /// </summary>
    public static void FinishTagPlay(string reason){
        // Acts only while isInGame is set and clears it first, so a second call just logs and
        // returns.
        if (!isInGame) {
            Debug.Log ("FinishTagPlay" + reason);
            return;
        }
		isInGame = false;
        Debug.Log ("reason:" + PhotonNetwork.GetPing());
        Debug.Log ("reason:" + reason);
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
        // Unlike FinishTagPlayCustom, this does not call RankRecover, so the loss already applied
        // by RankDownBefore stands.
        Disconnect();
		ConfirmCommon comp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError",true).GetComponent<ConfirmCommon>();
		// SetNote is called twice on the same dialog; the second text carries the reason and ping.
		comp.SetNote ("Rankダウンや連勝ストップ、\nやる気消費が発生しました");
		comp.SetNote ("error:"+reason+"_"+PhotonNetwork.GetPing());
        comp.onYes = delegate () {
        };
    }

    /// <summary>
    /// カスタムマッチでは返却式タグマッチに変更
    /// </summary>
    public static void FinishTagPlayCustom(string reason,Stage stage){
        // Same guard and teardown as FinishTagPlay, but the match penalty is then reversed.
        if (!isInGame) {
            Debug.Log ("FinishTagPlay" + reason);
            return;
        }
		isInGame = false;
		SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
		SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
		SingletonMonoBehaviour<EffectManager>.Instance.EnableClick();
		SingletonMonoBehaviour<EffectManager>.Instance.DismissAllEffect();
        Disconnect();
        // Restores the rank and streak saved before the match; this needs RankDownBefore to have
        // run for this match.
        RankRecover();
        // Refunds the stage's ap cost, matching the dialog's statement that no motivation was
        // consumed.
        UserInfoDao.GetInst().AddAp(stage.ap);

		ConfirmCommon comp = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError2",true).GetComponent<ConfirmCommon>();
            comp.SetTitle ("通信障害が発生しました。");
		comp.SetNote ("これによるRankダウンや連勝ストップ、\nやる気消費はありません。\n"+reason+"_"+PhotonNetwork.GetPing());
        comp.onYes = delegate () {
        };
    }

    /// <summary>
    /// ランクからランク表記を取る
    /// </summary>
    /// <returns>The rank text.</returns>
    /// <param name="rank">Rank.</param>
    public static string GetRankText(int rank){
        // Letter from the band, then a suffix from the sub-step. Example: 45 gives "S" + "+" =
        // "S+", 23 gives "B" with an empty suffix, and 49 gives "S+++".
        string str = string.Empty;
        switch (GetRank(rank)) {
            case 0:
            str += "D";
            break;
            case 1:
            str += "C";
            break;
            case 2:
            str += "B";
            break;
            case 3:
            str += "A";
            break;
            case 4:
            str += "S";
            break;
        }
        // A value outside 0–4 from either switch adds nothing, so a rank outside 1–49 can yield a
        // partial or empty string.
        switch(GetDetail(rank)){
            case 0:
            str += "-";
            break;
            case 1:
            str += "";
            break;
            case 2:
            str += "+";
            break;
            case 3:
            str += "++";
            break;
            case 4:
            str += "+++";
            break;
        }
        return str;
    }
}
