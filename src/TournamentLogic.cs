/*
 * Static tournament helpers: they fetch the server date and end two 31-day purchased effects,
 * choose and remember a province, fetch opponents and cache them as JSON in player prefs, turn
 * that JSON into models, rank lists by turn or deck cost, and send the player's record. They share
 * state through player-prefs keys for the province, the opponent JSON and the race count.
 * GetOpponentsList calls GetProvince first, so a province is stored before opponents for it are
 * requested.
 */
using System;
using MiniJSON;
using System.Collections.Generic;
using System.Collections;
using System.Globalization;

/// <summary>
/// 茅門相撲専用Logic
/// </summary>
public class TournamentLogic
{
    /// <summary>
    /// ターンランキングを作る
    /// </summary>
    /// <param name="callback"></param>
    public static void GetTurnRank(Action<int> callback)
    {
        // The player's own record comes from player prefs; the rank is 0 when no race was
        // recorded, when the record is from an earlier race count, or when the opponent fetch
        // fails.
        TournamentRecordModel myRank = IxdaLixUtil.LoadModelFromPlayerPrefs<TournamentRecordModel>(new TournamentRecordModel());
        if (myRank.countRace == 0)
        {
            callback(0);
            return;
        }
        int count = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTRACE", 0);
        if (myRank.countRace != count)
        {
            callback(0);
            return;
        }
        //対戦相手のリストを取得、取得してないなら取得
        GetOpponentsList(targetOpponentList =>
        {
            if (targetOpponentList == null)
            {
                callback(0);
                return;
            }
            // The player's record is added and ranked with the opponents, and its rank is then
            // read back from the same object, since sorting writes rank into each record.
            targetOpponentList.Add(myRank);
            SortAndPutRankByTurn(targetOpponentList);
            int rank = myRank.rank;
            callback(rank);
        });
    }

    /// <summary>
    /// デッキコスト昇順にソートして順位をつける
    /// </summary>
    /// <param name="targetOpponentList"></param>
    public static void SortAndPutRankByDeckCost(List<TournamentRecordModel> targetOpponentList)
    {
        // Sorts ascending and gives tied entries the same rank, with the next distinct value
        // taking its position: costs 10, 10, 12 get ranks 1, 1, 3. If the first entry's cost is 0
        // it matches lastKey and still gets rank 1.
        targetOpponentList.Sort(SortByDeckCost);
        int lastKey = 0;
        int lastRank = 1;
        int nowRank = 1;
        foreach (TournamentRecordModel target in targetOpponentList)
        {
            if (lastKey == target.deckCost)
            {
                target.rank = lastRank;
            }
            else
            {
                lastRank = nowRank;
                target.rank = lastRank;
                lastKey = target.deckCost;
            }
            nowRank++;
        }
    }
    private static int SortByDeckCost(TournamentRecordModel x, TournamentRecordModel y)
    {
        // The difference is negative when x costs less, so lower cost comes first.
        return x.deckCost - y.deckCost;
    }

    /// <summary>
    /// 昇順にソートして順位をつける
    /// </summary>
    /// <param name="targetOpponentList"></param>
    public static void SortAndPutRankByTurn(List<TournamentRecordModel> targetOpponentList)
    {
        // Same ranking as by deck cost, using turn count, so fewer turns ranks higher and equal
        // turns share a rank.
        targetOpponentList.Sort(SortByTurn);
        int lastKey = 0;
        int lastRank = 1;
        int nowRank = 1;
        foreach (TournamentRecordModel target in targetOpponentList)
        {
            if (lastKey == target.turn)
            {
                target.rank = lastRank;
            }
            else
            {
                lastRank = nowRank;
                target.rank = lastRank;
                lastKey = target.turn;
            }
            nowRank++;
        }
    }
    private static int SortByTurn(TournamentRecordModel x, TournamentRecordModel y)
    {
        return x.turn - y.turn;
    }

    /// <summary>
    /// デッキコストランキングを作る
    /// </summary>
    /// <param name="callback"></param>
    public static void GetDeckCostRank(Action<int> callback)
    {
        TournamentRecordModel myRank = IxdaLixUtil.LoadModelFromPlayerPrefs<TournamentRecordModel>(new TournamentRecordModel());
        if (myRank.countRace == 0)
        {
            callback(0);
            return;
        }
        int count = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTRACE", 0); 
        if (myRank.countRace != count)
        {
           callback(0);
           return;
        }
        //対戦相手のリストを取得、取得してないなら取得
        GetOpponentsList(targetOpponentList =>
        {
            if (targetOpponentList == null)
            {
                callback(0);
                return;
            }
            targetOpponentList.Add(myRank);
            SortAndPutRankByDeckCost(targetOpponentList);
            int rank = myRank.rank;
            callback(rank);
        });
    }

    /// <summary>
    /// ターン数と、デッキコストの送信
    /// </summary>
    public static void SendInfoToServer(TournamentRecordModel record)
    {
        // A turn count of 0 is treated as no result, and nothing is sent.
        if (record.turn == 0)
        {
            UnityEngine.Debug.Log("Skip");
            return;
        }
        string json = record.GetJson();
        Dictionary<string, string> dic = new Dictionary<string, string>();
        dic.Add("json", json);
        dic.Add("userId", UserInfoDao.GetInst().userId);
        // The response callback is empty, so the caller never learns whether the record was
        // stored.
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("http://backend.example/RegisterTournamentRecord", dic, (success, result) => { }, null, 10f);
    }

    /// <summary>
    /// サーバーの時間と、あなたの日刊の日が同じかを確認
    /// </summary>
    public static void ConfirmDate(Action<DateTime> callback)
    {
        SingletonMonoBehaviour<NetWorkManager>.Instance.Get("http://backend.example/ConfirmDate"
        , (success, result) =>
        {
            if (!success)
            {
                // Failure is reported as a default DateTime, which callers compare against new
                // DateTime().
                callback(new DateTime());
                return;
            }
            DateTime serverDate;

            //うまく時間が取れなかった時用
            try
            {
                // The server answer must be a 14-digit timestamp string; anything else lands in
                // the catch and is reported like a failure.
                serverDate = DateTime.ParseExact(result, "yyyyMMddHHmmss", CultureInfo.InvariantCulture);
            }
            catch (Exception e)
            {
                UnityEngine.Debug.Log(e.ToString());
                callback(new DateTime());
                return;
            }

            //AP無限の処理
            if (GameFlagDao.GetInst().boughtShrineApUnlimited)
            {
                // The stored value is read as a tick count; the effect ends once server time plus
                // nine hours passes 31 days after it. A missing key reads as 0, year 1, so the
                // effect ends at once.
                long apUnlimitedTime = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_AP_UNLIMITD_TIME", "0"));
                if (serverDate.AddHours(9).Ticks > new DateTime(apUnlimitedTime).AddDays(31).Ticks)
                {
                    GameFlagDao.GetInst().boughtShrineApUnlimited = false;
                    GameFlagDao.GetInst().Commit("boughtShrineApUnlimited");

                    // When unlimited AP ends, AP is set back to the maximum and a notice is queued
                    // to be shown later.
                    UserInfoDao.GetInst().SetAp(UserInfoDao.GetInst().maxAp);

                    SingletonMonoBehaviour<PopUpManager>.Instance.PutQueuedPopUp(() =>
                    {
                        ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                        confirm.SetTitle("気力無限の効果がきれました。");
                        confirm.SetNote("ご購入ありがとうございました！");
                    });
                }
            }
            //1等祈願の処理
            if (GameFlagDao.GetInst().boughtShrineLetteryLucky)
            {
                long limitTime = long.Parse(IxdaLixPlayerPrefs.GetString("PRE_KEY_LUCKY_TIME", "0"));
                if (serverDate.AddHours(9).Ticks > new DateTime(limitTime).AddDays(31).Ticks)
                {
                    GameFlagDao.GetInst().boughtShrineLetteryLucky = false;
                    GameFlagDao.GetInst().Commit("boughtShrineLetteryLucky");

                    SingletonMonoBehaviour<PopUpManager>.Instance.PutQueuedPopUp(() =>
                    {
                        ConfirmCommon confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true).GetComponent<ConfirmCommon>();
                        confirm.SetTitle("１等祈願の効果がきれました。");
                        confirm.SetNote("ご購入ありがとうございました！");
                    });
                }
            }

            string targetDay = IxdaLixPlayerPrefs.GetString("PREF_KEY_REVIEW_TARGET_DAY", string.Empty);
            // The daily review reward flag is cleared once per shifted calendar day, and that day
            // is stored so the reset runs only once.
            if (targetDay != serverDate.AddHours(9).ToShortDateString())
            {
                IxdaLixUtil.SetBool("PREF_KEY_GET_REVIEW_REWARD", false);
                IxdaLixPlayerPrefs.SetString("PREF_KEY_REVIEW_TARGET_DAY", serverDate.AddHours(9).ToShortDateString());
            }

            // The callback gets the unshifted server date; the tournament screen adds the nine
            // hours itself.
            callback(serverDate);
        }, null);
    }

    /// <summary>
    /// 全国大会、または勇者の旅の中からランダムに大本を取得
    /// </summary>
    /// <returns></returns>
    public static Province ChooseProvince()
    {
        int preProvinceId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_TARGET_PROVINCE", 0);
        List<Province> provinceList = ProvinceDao.GetInst().GetTournamentProvinceList(preProvinceId);
        // Picks a random list index; an empty list would make Next(0) return 0 and the index would
        // fail.
        return provinceList[new Random().Next(provinceList.Count)];
    }

    /// <summary>
    /// 対戦相手の情報を取得
    /// </summary>
    public static void ChooseOpponentsList(Province province, Action<string> callback)
    {
        Dictionary<string, string> bodyDic = new Dictionary<string, string>();
        bodyDic.Add("userLevel", UserInfoDao.GetInst().lv + string.Empty);
        bodyDic.Add("userId", UserInfoDao.GetInst().userId);
        bodyDic.Add("courseId", province.id + string.Empty);
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("http://backend.example/GetTournamentOpponentsList"
        , bodyDic
        , (bool success, string result) =>
        {
            if (!success)
            {
                callback(null);
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
                return;
            }
            else
            {
                // Each successful fetch starts a new race: COUNTRACE rises by one and the
                // challenge count resets to 0. This count decides whether the player's saved
                // record still belongs to the current list.
                int ctTry = IxdaLixPlayerPrefs.GetInt("PREF_KEY_COUNTRACE", 0);
                ctTry++;
                IxdaLixPlayerPrefs.SetInt("PREF_KEY_COUNTRACE", ctTry);
                IxdaLixPlayerPrefs.SetInt("PREF_KEY_COUNTCHALLENGE", 0);
                callback(result);
                SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            }
        }, null, 10f);
    }

    /// <summary>
    /// 対戦相手が記録されているか確認し
    /// 記録されていないなら取得、記録してcallbackする
    /// </summary>
    /// <param name="callBack"></param>
    public static void GetOpponentsList(Action<List<TournamentRecordModel>> callBack)
    {
        // May choose and store a new province when none is stored, so the list always belongs to
        // the stored province.
        Province province = GetProvince();
        string prefKyeOpponents = "PREF_KEY_TARGET_OPPONENTS";
        string opponentsJson = IxdaLixPlayerPrefs.GetString(prefKyeOpponents, string.Empty);
        // Only an empty stored string triggers a server fetch with a loading animation; otherwise
        // the cached JSON is parsed directly.
        if (opponentsJson == string.Empty)
        {
            SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(() =>
            {
                ChooseOpponentsList(province, (json) =>
                 {
                     // A failed fetch passes null on; a good response is stored so later calls
                     // skip the network.
                     if (json == null)
                     {
                         callBack(null);
                         return;
                     }
                     opponentsJson = json;
                     IxdaLixPlayerPrefs.SetString(prefKyeOpponents, opponentsJson);
                     callBack(BuildOpponentsListFromJson(opponentsJson));
                 });
            });
        }
        else
        {
            callBack(BuildOpponentsListFromJson(opponentsJson));
        }
    }

    /// <summary>
    /// Jsonから対戦相手の情報を生成
    /// </summary>
    /// <param name="opponentsJson"></param>
    /// <returns></returns>
    private static List<TournamentRecordModel> BuildOpponentsListFromJson(string opponentsJson)
    {
        IList list;
        List<TournamentRecordModel> result = new List<TournamentRecordModel>();
        try
        {
            // Bad JSON or a non-array result clears the cache, so the next call fetches again, and
            // an empty list is returned.
            list = Json.Deserialize(opponentsJson) as IList;
        }
        catch (Exception)
        {
            IxdaLixPlayerPrefs.SetString("PREF_KEY_TARGET_OPPONENTS", string.Empty);
            return result;
        }
        if (list == null)
        {
            IxdaLixPlayerPrefs.SetString("PREF_KEY_TARGET_OPPONENTS", string.Empty);
            return result;
        }
        // Each array element must be a JSON object; the model constructor reads its fields.
        foreach (IDictionary jsonItem in list)
        {
            result.Add(new TournamentRecordModel(jsonItem));
        }
        return result;
    }

    /// <summary>
    /// 今のProvinceを取得
    /// </summary>
    /// <returns></returns>
    public static Province GetProvince()
    {
        int preProvinceId = IxdaLixPlayerPrefs.GetInt("PREF_KEY_TARGET_PROVINCE", 0);
        // 0 means no province is stored; a chosen one is saved so later calls and the opponent
        // request agree. A nonzero id is cast to EnumProvince for the lookup.
        if (preProvinceId == 0)
        {
            //ない時
            Province province = ChooseProvince();
            IxdaLixPlayerPrefs.SetInt("PREF_KEY_TARGET_PROVINCE", province.id);
            return province;
        }
        else
        {
            //あった時
            return ProvinceDao.GetInst().Get((EnumProvince)preProvinceId);
        }
    }
}
