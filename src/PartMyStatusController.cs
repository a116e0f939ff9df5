/*
 * Drives the player status bar by copying UserInfoDao values into text meshes and gauge scales,
 * and redraws them whenever UserInfoDao notifies this observer. It also grants action points as
 * real time passes. Start registers the observer and picks the campaign image, either from a
 * stored start-dash campaign or from UpdateLogo. It then sets the recovery period before the first
 * Recover. Update ticks once per second to call Recover and redraw the recovery gauge, countdown
 * and campaign timer, and it stops entirely once unlimited AP is bought. The recovery timestamp
 * and the banner choice persist through IxdaLixPlayerPrefs.
 */
using UnityEngine;
using MiniJSON;
using System;
using System.Collections;
using System.Collections.Generic;

/**
 * プレイヤーの状態を表すクラス
 */
public class PartMyStatusController : IxdaLixPartBase, UserInfoDao.Observer
{
    // ID
    private const string PURCHASE_ID_APUNLIMITED = "ap_unlimited";
    /// <summary>
    /// These ids are added to the candidate list and also serve as switch labels when a random
    /// purchase banner is picked.
    /// </summary>
    private const string PURCHASE_ID_LUCKY = "lottery_lucky";
    //AP回復のキー
    private const string keyOfTimeStamp = "RecoverAp.timestamp";
    

    /**
     * AP回復ゲージ
     */
    public GameObject apRecoverGage;
    /**
     * 次のレベルまでの経験値
     */
    public TextMesh nextLevelText;
    /**
     * 次のAPまでの時間
     */
    public TextMesh nextApText;
    /// <summary>
    /// キャンペーンイメージ.
    /// </summary>
    public SpriteRenderer campaignImage;
    /// <summary>
    /// キャンペーン時間テキスト.
    /// </summary>
    public TextMesh campaignTimeText;

    /// <summary>
    /// キャンペーン終了時間.
    /// </summary>
    private DateTime campaignDeadLineTime = DateTime.MinValue;

    /**
     * 前回回復した時間のタイムタンプ
     */
    private long before;

    /**
     * レベルのビュー
     */
    public TextMesh levelView;
    /**
     * チョコレートのビュー
     */
    public TextMesh chocolateView;
    /**
     * ゴールドのビュー
     */
    public TextMesh goldView;
    /**
     * クッキーのビュー
     */
    public TextMesh cookieView;
    /**
     * 最大APのビュー
     */
    public TextMesh maxApView;
    /**
     * 現在のAPのビュー
     */
    public TextMesh nowApView;
    /// <summary>
    /// ShowMyStatus stretches these along local X, up to 300 units for experience and 120 for AP.
    /// </summary>
    public GameObject exGage;
    public GameObject apGage;

    /// <summary>
    /// Click handler of the title logo. Every SetTitleLog call replaces it, TitleLogo runs it, and
    /// it may be null.
    /// </summary>
    public Action onTitleLogoClick;

    /// <summary>
    /// Seconds accumulated since the last once-per-second tick in Update.
    /// </summary>
    float time;

    /**
     * ActionPoing回復時間
     */
    float recoverMinute;

    /// <summary>
    /// Seconds left until the next AP grant; Recover writes it and Update draws it.
    /// </summary>
    public int untilRecoverSec = 0;

    void Awake()
    {
        // Starting above 1 makes the first Update, including the direct call at the end of Start,
        // tick at once instead of a second later.
        time = 2;
    }

    void UpdateLogo()
    {
        // BANNERTIME holds the tick count of the last banner draw. A missing key parses as 0, so
        // the first call always draws a case.
        long limit = Int64.Parse(IxdaLixPlayerPrefs.GetString("BANNERTIME", "0"));
        int bannerCase = 0;
        bool isCaseChanged = false;
        // A new case is drawn whenever the stored ticks are earlier than the current local ticks,
        // and the draw time then becomes the stored value.
        if (limit < DateTime.Now.AddHours(0).Ticks)
        {
            // The pick over three weights, plus one, gives the banner case. Cases 1 to 3 are
            // handled below, and any other value leaves the logo untouched.
            bannerCase = IxdaLixUtil.EncountArray(new float[] { 20f, 30f, 50f }) + 1;
            IxdaLixPlayerPrefs.SetInt("BANNERCASE", bannerCase);
            IxdaLixPlayerPrefs.SetString("BANNERTIME", DateTime.Now.Ticks.ToString());
            isCaseChanged = true;
        }
        else
        {
            // Without a new draw the stored case is reused, defaulting to case 3, the plain logo.
            bannerCase = IxdaLixPlayerPrefs.GetInt("BANNERCASE", 3);
            isCaseChanged = false;
        }

        switch (bannerCase)
        {
            //通知情報からバナーを取得
            case 1:
                // Case 1 passes the banner fields from the stored server notification JSON,
                // together with this controller, to ServerNotificationManager. When no JSON is
                // stored, or it does not deserialize to a dictionary, the default logo is shown
                // instead.
                string jsonStr = IxdaLixPlayerPrefs.GetString("P_K_SERVER_NOTIFICATION_INFO", string.Empty);
                if (jsonStr == string.Empty)
                {
                    SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                    return;
                }
                IDictionary dictionary = (IDictionary)Json.Deserialize(jsonStr);
                if (dictionary == null)
                {
                    SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                    return;
                }
                string bannerId = dictionary["bannerId"].ToString();
                string bannerUrl = dictionary["bannerUrl"].ToString();
                string bannerActionId = dictionary["bannerActionId"].ToString();
                string bannerAction = dictionary["bannerAction"].ToString();
                ServerNotificationManager.UpdateBanner(bannerId, bannerUrl, bannerActionId, bannerAction, this);
                break;
            //購入フラグを見てランダムにバナー表示
            case 2:
                //isCaseChangedが立ってたら、新しくランダムで決定。立って無ければ以前のやつ
                if (isCaseChanged)
                {
                    //購入可能なIDを列挙していく(ここに付け加えれば追加される)
                    bool isPackOn = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false);
                    // Each flag turns true once that item has been bought. Only unbought items
                    // become candidates, so a bought item is never picked for a new random banner.
                    bool is3500on = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 3, false);
                    bool isBeginnerOn = GameFlagDao.GetInst().GetFlag("firstbuy", false);
                    bool is10RenOn = GameFlagDao.GetInst().GetFlag("tengachabuy", false);
                    bool isApUnlimitedOn = GameFlagDao.GetInst().boughtShrineApUnlimited;
                    bool isLetteryLuckyOn = GameFlagDao.GetInst().boughtShrineLetteryLucky;

                    List<string> packIdList = new List<string>();
                    if (!isPackOn)
                    {
                        packIdList.Add("toiec_word");
                    }
                    if (!is3500on)
                    {
                        packIdList.Add("rk_pronunciation");
                    }
                    if (!isBeginnerOn)
                    {
                        packIdList.Add("firstbuy");
                    }
                    if (!is10RenOn)
                    {
                        packIdList.Add("tengachabuy");
                    }
                    if (!isApUnlimitedOn)
                    {
                        packIdList.Add(PURCHASE_ID_APUNLIMITED);
                    }
                    if (!isLetteryLuckyOn)
                    {
                        packIdList.Add(PURCHASE_ID_LUCKY);
                    }
                    // When every item is bought the default logo is shown and BANNERCASE2 keeps
                    // its previous value.
                    if (packIdList.Count == 0)
                    {
                        SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                        return;
                    }

                    // Range with int bounds excludes the upper bound, so with three candidates r
                    // is 0, 1 or 2, each equally likely.
                    int r = UnityEngine.Random.Range(0, packIdList.Count);
                    Sprite titleLogo = null;
                    Action onTitleLogoClickAction = null;

                    switch (packIdList[r])
                    {
                        case "toiec_word":
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerTOEICPack");
                            onTitleLogoClickAction = () =>
                            {
                                SingletonMonoBehaviour<PopUpManager>.Instance.
                                        ShowPopUp("PopUpCategoryDetailToeicWord", 1, false, true);
                            };
                            break;
                        case "rk_pronunciation":
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerRKPack");
                            onTitleLogoClickAction = () =>
                            {
                                SingletonMonoBehaviour<PopUpManager>.Instance.
                                        ShowPopUp("PopUpCategoryDetailPronunciation", 1, false, true);
                            };
                            break;
                        case "firstbuy":
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerBeginnerPack");
                            onTitleLogoClickAction = () =>
                            {
                                SingletonMonoBehaviour<PopUpManager>.Instance.
                                        ShowPopUp("PopUpShop", 1, false, true);
                            };
                            break;
                        case "tengachabuy":
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/Banner10renPack");
                            onTitleLogoClickAction = () =>
                            {
                                SingletonMonoBehaviour<PopUpManager>.Instance.
                                        ShowPopUp("ScreenGacha", 1, false, true);
                            };
                            break;
                        case PURCHASE_ID_APUNLIMITED:
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerUnlimitedAp");
                            onTitleLogoClickAction = () =>
                            {
                                SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>().SetPage(2);
                            };
                            break;
                        case PURCHASE_ID_LUCKY:
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerFukumiki");
                            onTitleLogoClickAction = () =>
                            {
                                // The lottery banner opens the shrine at page 3 once
                                // boughtShrineDeckAdd5 is set, and otherwise at page 2, the same
                                // page the unlimited AP banner opens.
                                if (GameFlagDao.GetInst().boughtShrineDeckAdd5)
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>().SetPage(3);
                                }
                                else
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShrine", 1, false, true).GetComponent<PopUpShrineController>().SetPage(2);
                                }
                            };
                            break;
                        default:
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/LogoDef");
                            break;
                    }

                    SetTitleLog(titleLogo, onTitleLogoClickAction);
                    // The chosen id is remembered, so later calls that reuse case 2 show the same
                    // banner without drawing again.
                    IxdaLixPlayerPrefs.SetString("BANNERCASE2", packIdList[r]);
                }
                else
                {
                    //以前のやつを判別して画像を設定
                    string lastTitleLogo = IxdaLixPlayerPrefs.GetString("BANNERCASE2", "toiec_word");
                    Sprite titleLogo = null;
                    Action onTitleLogoClickAction = null;
                    switch (lastTitleLogo)
                    {
                        case "toiec_word":
                            bool isPackOn = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 5, false);
                            if (isPackOn)
                            {
                                SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                            }
                            else
                            {
                                titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerTOEICPack");
                                onTitleLogoClickAction = () =>
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.
                                            ShowPopUp("PopUpCategoryDetailToeicWord", 1, false, true);
                                };
                            }
                            break;
                        case "rk_pronunciation":
                            bool is3500on = GameFlagDao.GetInst().GetFlag("CategoryPurChase" + 3, false);
                            if (is3500on)
                            {
                                SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                            }
                            else
                            {
                                titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerRKPack");
                                onTitleLogoClickAction = () =>
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.
                                            ShowPopUp("PopUpCategoryDetailPronunciation", 1, false, true);
                                };
                            }
                            break;
                        case "firstbuy":
                            bool isBeginnerOn = GameFlagDao.GetInst().GetFlag("firstbuy", false);
                            if (isBeginnerOn)
                            {
                                SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                            }
                            else
                            {
                                titleLogo = Resources.Load<Sprite>("Sprite/Campaign/BannerBeginnerPack");
                                onTitleLogoClickAction = () =>
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.
                                            ShowPopUp("PopUpShop", 1, false, true);
                                };
                            }
                            break;
                        case "tengachabuy":
                            bool is10RenOn = GameFlagDao.GetInst().GetFlag("tengachabuy", false);
                            if (is10RenOn)
                            {
                                SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                            }
                            else
                            {
                                titleLogo = Resources.Load<Sprite>("Sprite/Campaign/Banner10renPack");
                                onTitleLogoClickAction = () =>
                                {
                                    SingletonMonoBehaviour<PopUpManager>.Instance.
                                            ShowPopUp("ScreenGacha", 1, false, true);
                                };
                            }
                            break;
                        // Remembered ids without a case here, including the two shrine ids, get
                        // the default logo with no click action.
                        default:
                            titleLogo = Resources.Load<Sprite>("Sprite/Campaign/LogoDef");
                            break;
                    }
                    SetTitleLog(titleLogo, onTitleLogoClickAction);
                }
                break;

            //コロコロ通常（時間経過不要）
            case 3:
                // Case 3 shows the default logo with an empty click action.
                SetTitleLog(Resources.Load<Sprite>("Sprite/Campaign/LogoDef"), () => { });
                break;

            default:
                break;
        }
    }

    /// <summary>
    /// Wired to the logo button; it does nothing until a handler has been set.
    /// </summary>
    public void TitleLogo()
    {
        if (onTitleLogoClick != null)
        {
            onTitleLogoClick();
        }
    }

    /// <summary>
    /// Sets the image and its click handler in one step; the campaign-end branch of Update changes
    /// only the sprite.
    /// </summary>
    public void SetTitleLog(Sprite titleLogo, Action onTitleLogoClick)
    {
        this.campaignImage.sprite = titleLogo;
        this.onTitleLogoClick = onTitleLogoClick;
    }

    void Update()
    {
        // With unlimited AP the whole tick stops, including the campaign countdown; ShowMyStatus
        // then shows ∞ instead of numbers.
        if (GameFlagDao.GetInst().boughtShrineApUnlimited)
        {
            return;
        }

        time += Time.deltaTime;
        // Limits the work to about once per second. time is reset to 0 rather than reduced by one,
        // so leftover fractions of a second are dropped.
        if (time > 1)
        {
            time = 0;

            // Recover runs first so untilRecoverSec is current before the gauge and countdown are
            // drawn.
            Recover();

            // The gauge fills over a fixed 300 second span: with 120 seconds left it is
            // (300-120)/300 = 0.6 of 120, a scale of 72.
            float gagePercent = (300f - untilRecoverSec) / 300f;
            float localScaleX = 120f * gagePercent;
            apRecoverGage.gameObject.transform.SetLocalScaleX(localScaleX);

            int secX = untilRecoverSec;
            // Minutes and seconds are each padded to two digits, so 125 seconds reads 02:05.
            nextApText.text = String.Format("{0:D2}", secX / 60) + ":" + String.Format("{0:D2}", secX % 60);

            // Hidden on every tick and shown again below only while the campaign deadline lies in
            // the future.
            campaignTimeText.gameObject.SetActive(false);
            if (campaignDeadLineTime != DateTime.MinValue)
            {
                //キャンペーン中
                if (campaignDeadLineTime.CompareTo(DateTime.Now) > 0)
                {
                    TimeSpan remainTime = campaignDeadLineTime - DateTime.Now;
                    // Hours is only the hours component of the span. With 1 hour 30 minutes left
                    // the text uses hours and minutes, and below one hour it switches to minutes
                    // and seconds.
                    int remainTimeHour = remainTime.Hours;
                    if (remainTimeHour > 0)
                    {
                        campaignTimeText.text = "あと" + remainTimeHour + "時間" + remainTime.Minutes + "分";
                    }
                    else
                    {
                        campaignTimeText.text = "あと" + remainTime.Minutes + "分" + remainTime.Seconds + "秒";
                    }
                    campaignTimeText.gameObject.SetActive(true);
                }
                else　//キャンペーン終了
                {
                    // Expiry clears the stored start time so the next Start skips the campaign. It
                    // also resets the sentinel so this branch runs once, and restores the default
                    // logo.
                    IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
                    campaignDeadLineTime = DateTime.MinValue;
                    campaignImage.sprite = Resources.Load<Sprite>("Sprite/Campaign/LogoDef");
                }
            }
        }
    }

    void Start()
    {
        // Registering before the first ShowMyStatus lets later UserInfoDao changes reach Notify;
        // OnDestroy removes the registration.
        UserInfoDao userInfo = UserInfoDao.GetInst();
        userInfo.addObserver(this);
        ShowMyStatus(userInfo);

        string campaignStartTime = IxdaLixPlayerPrefs.GetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
        campaignTimeText.gameObject.SetActive(false);
        if (campaignStartTime != string.Empty)
        {
            // The stored start string is parsed as a DateTime, and the campaign lasts one day from
            // it; an expired one is erased.
            DateTime campaignDeadLineTimeTemp = DateTime.Parse(campaignStartTime).AddDays(1);
            if (campaignDeadLineTimeTemp.CompareTo(DateTime.Now) < 0)
            {
                IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
            }
            else
            {
                campaignDeadLineTime = campaignDeadLineTimeTemp;
                campaignTimeText.gameObject.SetActive(true);

                // The start-dash image follows the first of provinces 1 to 4 that is not yet
                // clear; with all four clear the campaign ends at once.
                if (!ProvinceStateDao.GetInst().isClear(1))
                {
                    campaignImage.sprite = Resources.Load<Sprite>("Sprite/Campaign/StartDash1");
                }
                else if (!ProvinceStateDao.GetInst().isClear(2))
                {
                    campaignImage.sprite = Resources.Load<Sprite>("Sprite/Campaign/StartDash2");
                }
                else if (!ProvinceStateDao.GetInst().isClear(3))
                {
                    campaignImage.sprite = Resources.Load<Sprite>("Sprite/Campaign/StartDash3");
                }
                else if (!ProvinceStateDao.GetInst().isClear(4))
                {
                    campaignImage.sprite = Resources.Load<Sprite>("Sprite/Campaign/StartDash4");
                }
                else
                {
                    IxdaLixPlayerPrefs.SetString("PRF_KEY_CAMPAIGN_START_TIME", string.Empty);
                    campaignTimeText.gameObject.SetActive(false);
                    campaignDeadLineTime = DateTime.MinValue;
                }
            }
        }
        else
        {
            // UpdateLogo is consulted only when no campaign start time is stored.
            UpdateLogo();
        }

        // Order matters: Recover needs recoverMinute set and before loaded. A missing timestamp
        // loads as 0, which makes the first interval very large.
        UpdateRecoverMinute();
        before = Convert.ToInt64(IxdaLixPlayerPrefs.GetString(keyOfTimeStamp, "0"));
        Recover();
        // Calling Update directly draws the gauge and timers right away, because time starts above
        // 1.
        Update();
    }

    void OnDestroy()
    {
        // Unregistering is skipped when no StorageManagerFacade instance exists, and UserInfoDao
        // is then not touched.
        if (!SingletonMonoBehaviour<StorageManagerFacade>.HasInstance())
        {
            return;
        }
        UserInfoDao userInfo = UserInfoDao.GetInst();
        userInfo.removeObserver(this);
    }

    /// <summary>
    /// Observer callback from UserInfoDao; redraws every status field from the instance passed in.
    /// </summary>
    public void Notify(UserInfoDao userInfo)
    {
        this.ShowMyStatus(userInfo);
    }

    private void ShowMyStatus(UserInfoDao userInfo)
    {
        // Shows the experience still needed: maxEx 500 and nowEx 320 display 180.
        nextLevelText.text = (userInfo.maxEx - userInfo.nowEx) + "";
        levelView.text = userInfo.lv + "";
        chocolateView.text = userInfo.chocolate + "";
        goldView.text = userInfo.gold + "";
        cookieView.text = userInfo.cookie + "";

        // Unlimited AP replaces both AP numbers with ∞ and the countdown with a dash, but the
        // gauge below is still scaled from the real values.
        if (GameFlagDao.GetInst().boughtShrineApUnlimited)
        {
            maxApView.text = "∞";
            nowApView.text = "∞";
            nextApText.text = "-";
        }
        else
        {
            maxApView.text = userInfo.maxAp + "";
            nowApView.text = userInfo.NowAp + "";
        }

        if (userInfo.maxAp == 0)
        {
            Debug.LogError("maxAp should not be 0");
        }
        // The gauges scale in proportion: NowAp 30 of maxAp 60 gives 120*30/60 = 60, and the
        // experience gauge uses 300 as its full width.
        float localScaleXAp = 120 * userInfo.NowAp / userInfo.maxAp;
        apGage.transform.SetLocalScaleX(localScaleXAp);

        float localScaleXEx = 300f * userInfo.NowEx / userInfo.maxEx;
        exGage.transform.SetLocalScaleX(localScaleXEx);
    }

    /**
     * 回復時間を更新
     */
    public void UpdateRecoverMinute()
    {
        // The recovery period in minutes is 2.5 once boughtShrineApTwice is set and 5 otherwise,
        // that is 150 or 300 seconds per grant. Start reads the flag once, and this public method
        // reads it again.
        if (GameFlagDao.GetInst().boughtShrineApTwice)
        {
            recoverMinute = 2.5f;
        }
        else
        {
            recoverMinute = 5f;
        }
    }

    /**
     * 回復する
     */
    private void Recover()
    {
        // Both values are whole seconds of local DateTime ticks, the same unit stored under
        // keyOfTimeStamp.
        long now = GetNowTimeSec();
        long interval = now - before;

        // シリアライズしていないとき、数字がおかしくなる
        if (interval < 0)
        {
            // A negative interval, as after the clock moved back, restarts counting from now
            // without granting anything.
            IxdaLixPlayerPrefs.SetString(
                    keyOfTimeStamp,
                    now.ToString());
            before = now;
            return;
        }

        // Before a full period has passed, only the countdown is updated: with a 5 minute period
        // and 100 seconds elapsed, 200 seconds remain.
        if (interval < (recoverMinute * 60))
        {
            untilRecoverSec = (int)(recoverMinute * 60 - interval);
            return;
        }

        // Each full period grants max(5% of maxAp, 1) points, truncated to int, so maxAp 50 gives
        // 2 and maxAp 10 gives 1. Granting stops as soon as AP reaches maxAp.
        while ((recoverMinute * 60) <= interval)
        { // インターバルが回復時間以上の時は
            interval -= (long)(recoverMinute * 60);    // 前回回復した時間から回復時間分開けて
            if (UserInfoDao.GetInst().nowAp < UserInfoDao.GetInst().maxAp)
            {
                int r = (int)Mathf.Max(UserInfoDao.GetInst().maxAp * 0.05f, 1);
                UserInfoDao.GetInst().AddAp(r);
            }
            // Once AP is full the timestamp restarts from now, so elapsed time does not bank up
            // while AP is full.
            if (UserInfoDao.GetInst().nowAp >= UserInfoDao.GetInst().maxAp)
            {
                IxdaLixPlayerPrefs.SetString(
                        keyOfTimeStamp,
                        now + "");
                before = now;
                break;
            }
        }
        // 全回復の時も時刻は更新
        IxdaLixPlayerPrefs.SetString(
                keyOfTimeStamp,
                now + "");
        // Any part of the interval left after the loop is dropped, because before becomes now on
        // every granting path.
        before = now;
    }

    /**
     * その時の時間を出す(秒で)
     */
    private long GetNowTimeSec()
    {
        // Ticks divided by TicksPerSecond give whole seconds since DateTime.MinValue in local
        // time.
        return DateTime.Now.Ticks / System.TimeSpan.TicksPerSecond;
    }

    public void ButtonChokcoShop()
    {
        // Opens the shop popup, tells it the player came from Village, then sends a Click
        // analytics event labelled ChocoShopFromTop.
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUp("PopUpShop", 1, false, true).
                GetComponent<PopUpShopController>().
                SetFromInfo("Village");
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.SendEvent(
                "Click",
                Analytics.CountEventAction.Count + "",
                "ChocoShopFromTop");
    }
}
