/*
 * Runs the tournament screen: it gets the server date from TournamentLogic (or the last cached
 * date when that fails), clears the stored opponent, province and reward state when the day has
 * changed, then loads the opponent list and fills two five-row ranking tables, one by turn count
 * and one by deck cost. The loading overlay stays locked from GetNowTime until GetRankInfo's
 * callback or an error path unlocks and dismisses it. Update redraws a countdown text about once a
 * second from the start date plus elapsed game time. Buttons open dialogs, and changing race
 * spends one chocolate and reloads the list.
 */
using UnityEngine;
using System;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// 茅門相撲管理者
/// </summary>
public class ScreenTournamentController : MonoBehaviour, IBackable
{
    /// <summary> 情報を表示するテキスト </summary>
    public TextMesh infoText;

    /// <summary> 今のコースの名前 </summary>
    public TextMesh courseText;

    /// <summary> 自分の順位を示すテキスト </summary>
    public TextMesh userRankText;

    /// <summary> デッキコストランキングのタブ </summary>
    public GameObject tabCategoryDeckCost;

    /// <summary> ターンランキングのタブ </summary>
    public GameObject tabCategoryTurn;

    /// <summary> デッキコストランキンググループ </summary>
    public GameObject groupDeckCostRank;

    /// <summary> ターンランキンググループ </summary>
    public GameObject groupTurnRank;

    /// <summary> デッキコストランキングの表示用リスト </summary>
    public List<IxdaLixPart> deckCostRankRecordList;

    /// <summary> ターンランキングの表示用リスト </summary>
    public List<IxdaLixPart> turnRankRecordList;

    /// <summary> ページめくり表示用ナビ </summary>
    public SimplePageNavi simplePageNavi;

    /// <summary> タブ周りの処理 </summary>
    public IxdaLixViewRadioGroup tabCategory;

    /// <summary> 表示ページ番号 </summary>
    private int nowPage = 1;

    /// <summary> 開始時のデータ </summary>
    private DateTime startDateTime;

    /// <summary> 開始時の時間 </summary>
    private float startTime;

    /// <summary> 最終更新時 </summary>
    private float intervalTime;

    /// <summary> 対戦相手のリスト </summary>
    private List<TournamentRecordModel> targetOpponentList;

    /// <summary> 今のコースをクリアしたか </summary>
    private bool clearFlag;

    /// <summary> 現在日で面を出さないためのフラグ </summary>
    private bool falseGateDate;

    /// <summary>
    /// The turn group is shown first, which matches tab 0 in the tab listener set up in UpdateView;
    /// the load chain then starts.
    /// </summary>
    private void Start()
    {
        groupTurnRank.SetActive(true);
        groupDeckCostRank.SetActive(false);
        GetNowTime();
    }

    private void Update()
    {
        // Frame time is summed so the countdown text is rebuilt about once a second instead of
        // every frame; resetting to 0 rather than subtracting drops the leftover fraction.
        intervalTime += Time.deltaTime;
        if (intervalTime > 1)
        {
            UpdateTimeView();
            intervalTime = 0;
        }
    }

    /// <summary>
    /// 現在時刻を記録する
    /// </summary>
    private void GetNowTime()
    {
        // The lock is held across both async steps, GetNowTime and then GetRankInfo; every exit of
        // that chain clears it and dismisses the loading overlay.
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        TournamentLogic.ConfirmDate(dateTime =>
        {
            // A default DateTime is the value ConfirmDate passes on any failure, so equality with
            // it means the server time could not be obtained.
            if (dateTime.CompareTo(new DateTime()) == 0)
            {
                // Falls back to the date saved on an earlier successful visit; if none was ever
                // saved, the screen cannot go on and shows the error dialog instead.
                string cache = IxdaLixPlayerPrefs.GetString("PRE_KEY_TOURNAMENT_CACHEDATE", string.Empty);
                if (cache == string.Empty)
                {
                    ShowErrorConfirm();
                    SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                    SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                    return;
                }
                dateTime = DateTime.Parse(cache);
                // Marks the date as stale, so UpdateTimeView prints the error text instead of a
                // countdown.
                falseGateDate = true;
            }
            else
            {
                // Only a fresh server date is shifted by nine hours; the date cached below is
                // already shifted, so the fallback path must not shift it again.
                dateTime = dateTime.Add(new TimeSpan(9, 0, 0));
            }
            IxdaLixPlayerPrefs.SetString("PRE_KEY_TOURNAMENT_CACHEDATE", dateTime.ToString()); //networkがクソだった時用
            startDateTime = dateTime;
            // Time.time is paired with startDateTime so the current time can later be derived as
            // start plus elapsed seconds without asking the server again.
            startTime = Time.time;
            string targetDay = IxdaLixPlayerPrefs.GetString("PREF_KEY_TARGET_DAY", string.Empty);
            // On a new day the stored opponents, province and reward flags are cleared, so the
            // next GetOpponentsList picks a fresh province and fetches new opponents. The target
            // day is written only after opponents load successfully.
            if (targetDay != dateTime.ToShortDateString())
            {
                IxdaLixPlayerPrefs.SetString("PREF_KEY_TARGET_OPPONENTS", string.Empty);
                IxdaLixPlayerPrefs.SetInt("PREF_KEY_TARGET_PROVINCE", 0);
                IxdaLixUtil.SetBool("PREF_KEY_GET_DECKCOST_RANK_REWARD", false);
                IxdaLixUtil.SetBool("PREF_KEY_GET_TURN_RANK_REWARD", false);
            }
            GetRankInfo();
        });
    }

    /// <summary>
    /// 対戦相手の情報を取得する
    /// </summary>
    private void GetRankInfo()
    {
        // The callback may run later after a server fetch with a loading animation, or at once
        // from the opponent JSON already stored.
        TournamentLogic.GetOpponentsList(opponentList =>
        {
            // Null only comes from a failed server request; stored JSON that cannot be parsed
            // yields an empty list instead.
            if (opponentList == null)
            {
                ShowErrorConfirm();
                SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                return;
            }
            // Today is recorded only after opponents were obtained, so a failed fetch leaves the
            // day unmarked and the next visit resets again.
            IxdaLixPlayerPrefs.SetString("PREF_KEY_TARGET_DAY", startDateTime.ToShortDateString());
            targetOpponentList = opponentList;
            TournamentRecordModel myRecord = IxdaLixUtil.LoadModelFromPlayerPrefs<TournamentRecordModel>(new TournamentRecordModel());

            // COUNTRACE goes up by one each time a new opponent list is fetched, and
            // COUNTCHALLENGE is reset to 0 then; any nonzero challenge count sets clearFlag.
            int prefTarget = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTRACE", 0);
            int clearCheck = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTCHALLENGE", 0);
            if (clearCheck == 0)
            {
                clearFlag = false;
            }
            else
            {
                clearFlag = true;
            }
            // The player's own saved record joins the ranking only when it belongs to the current
            // race count; for example, a record saved at race 3 is left out once switching race
            // has moved the counter to 4.
            if (myRecord.countRace == prefTarget)
            {
                targetOpponentList.Add(myRecord);
            }

            UpdateView();
            SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
        });
    }

    /// <summary>
    /// 時刻の表示を更新する
    /// </summary>
    private void UpdateTimeView()
    {
        if (falseGateDate)
        {
            infoText.text = "通信エラー";
            return;
        }
        // Start date plus elapsed seconds gives the current time, and the countdown is 23−h, 59−m,
        // 59−s; at 21:15:30 it shows 2時間44分29秒, the time left until the next midnight on that
        // clock.
        DateTime timeUp = startDateTime.AddSeconds(Time.time - startTime);
        infoText.text = string.Format("山登り終了まで{0}時間{1}分{2}秒",23-timeUp.Hour,59-timeUp.Minute,59-timeUp.Second);
    }

    /// <summary>
    /// そろえて表示しなおす
    /// </summary>
    private void UpdateRankRecord()
    {
        // Sorting reorders the shared list and overwrites each record's rank, and the list is
        // sorted again by turn below, so each table has to be read right after its own sort.
        TournamentLogic.SortAndPutRankByDeckCost(targetOpponentList);
        for (int i = 0; i < 5; i++)
        {
            // Slot index plus page offset gives the rank, read at index rank−1; page 2, slot 0 is
            // rank 6 at index 5. Slots past the end of the list are hidden.
            int rank = i + 1 + ((nowPage - 1) * 5);
            if (targetOpponentList.Count >= rank)
            {
                deckCostRankRecordList[i].part.GetComponent<PartTournamentRankRecordController>().SetDcRecord(targetOpponentList[rank - 1], clearFlag);
                deckCostRankRecordList[i].part.SetActive(true);
            }
            else
            {
                deckCostRankRecordList[i].part.SetActive(false);
            }
        }
        TournamentLogic.SortAndPutRankByTurn(targetOpponentList);
        for (int i = 0; i < 5; i++)
        {
            int rank = i + 1 + ((nowPage - 1) * 5);
            if (targetOpponentList.Count >= rank)
            {
                turnRankRecordList[i].part.GetComponent<PartTournamentRankRecordController>().SetTurnRecord(targetOpponentList[rank - 1], clearFlag);
                deckCostRankRecordList[i].part.SetActive(true);
                turnRankRecordList[i].part.SetActive(true);
            }
            else
            {
                turnRankRecordList[i].part.SetActive(false);
            }
        }
    }

    /// <summary>
    /// 大本の表示を更新する
    /// GetRankInfo以外から呼び出さないこと
    /// </summary>
    private void UpdateView()
    {
        UpdateTimeView();
        // The province name is revealed only when clearFlag is set; otherwise a placeholder is
        // shown.
        if (clearFlag)
        {
            courseText.text = string.Format("【{0}】", TournamentLogic.GetProvince().nameJp);
        }
        else
        {
            courseText.text = string.Format("【 ？ 】", TournamentLogic.GetProvince().nameJp);
        }
        UpdateRankRecord();
        // Paging is fixed at two pages of five rows, so at most ten entries per table can be
        // shown; the listener stores the page and redraws both tables.
        simplePageNavi.Init(1, 2, nowPage =>
        {
            this.nowPage = nowPage;
            UpdateRankRecord();
        });
        // Tab 0 is the turn ranking and tab 1 the deck cost ranking; each switch also asks
        // TournamentLogic for the player's rank, where 0 means there is no valid record for this
        // race.
        tabCategory.AddOnChangeListner((no) =>
        {
            switch (no)
            {
                case 0: //ターンランキング
                    groupTurnRank.SetActive(true);
                    groupDeckCostRank.SetActive(false);
                    TournamentLogic.GetTurnRank(rank =>
                    {
                        if (rank == 0)
                        {
                            userRankText.text = "このレースはまだ走破してないよ";
                        }
                        else
                        {
                            userRankText.text = string.Format("あなたの順位は{0}位です！", rank);
                        }
                    });
                    break;
                case 1: //デッキコストランキング
                    groupTurnRank.SetActive(false);
                    groupDeckCostRank.SetActive(true);
                    TournamentLogic.GetDeckCostRank(rank =>
                    {
                        if (rank == 0)
                        {
                            userRankText.text = "このレースはまだ走破してないよ";
                        }
                        else
                        {
                            userRankText.text = string.Format("あなたの順位は{0}位です！", rank);
                        }
                    });
                    break;
                default:
                    Debug.LogError("no is wrong :" + no);
                    break;
            }
        });
        tabCategory.UpdateOwn();

        //名前を登録する
        string userName = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        // Both the default "unknown" and an empty stored name count as no name, and either opens
        // the name popup.
        if (userName == "unknown" || userName == string.Empty)
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTournamentName", 1);
        }
    }

    ///<summary>挑戦ボタン</summary>
    public void ButtonEnter()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTournamentChallenge", true);
    }

    ///<summary>Ruleボタン</summary>
    public void ButtonRule()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpTournamentRule", 1, false, true);
    }

    ///<summary>クエストへ戻る</summary>
    public void Back()
    {
        SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
    }

    ///<summary>別のレースへ</summary>
    public void ButtonOtherRace()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTournamentChange", true).GetComponent<ConfirmTournamentChange>().callBack = (obj) =>
        {
            // The confirm passes true when the player accepts the race change; a false answer does
            // nothing.
            if (obj)
            {
                //消費してからの処理
                if (UserInfoDao.GetInst().HasEnoughChocolate(1))
                {
                    // Clears the same keys as the day-change reset, so GetRankInfo's fetch selects
                    // a new province and a new opponent list; the page goes back to 1 first so the
                    // redraw starts at the top.
                    IxdaLixPlayerPrefs.SetString("PREF_KEY_TARGET_OPPONENTS", string.Empty);
                    IxdaLixPlayerPrefs.SetInt("PREF_KEY_TARGET_PROVINCE", 0);
                    IxdaLixUtil.SetBool("PREF_KEY_GET_DECKCOST_RANK_REWARD", false);
                    IxdaLixUtil.SetBool("PREF_KEY_GET_TURN_RANK_REWARD", false);
                    nowPage = 1;
                    GetRankInfo();
                    UserInfoDao.GetInst().ConsumeChocolate(1, "Tournament");
                    // The current challenge count is sent to analytics with the spend of one
                    // chocolate.
                    int time = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTCHALLENGE", 0);
                    SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("TournamentChange", time.ToString(), -1);
                }
                else
                {
                    SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>().SetFromInfo("TournamentChange");
                }
            }
        };
    }

    ///<summary>名前登録</summary>
    public void ButtonName()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpTournamentName", 1);
    }

    /// <summary>
    /// 通信エラー用
    /// </summary>
    private void ShowErrorConfirm()
    {
        // Accepting the network error dialog leaves for the quest screen, because this screen
        // cannot be drawn without the date or opponents.
        ConfirmCommon controller = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true).GetComponent<ConfirmCommon>();
        controller.onYes = () =>
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenQuest", null, false);
        };
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
    }
}
