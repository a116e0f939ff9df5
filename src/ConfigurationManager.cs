/*
 * Fetches a server configuration at most once per server day and applies its news page, user
 * credentials, background name and login bonus. UpdateConfiguration stores the caller's callback
 * in the shared afterFinish and shows a locked loading overlay. ConfirmServer then posts device
 * and user fields. OnFinishNetwork parses the reply and passes it to UpdateNews, UpdateUserInfo
 * and, when present, UpdateLogin, and each branch ends by invoking afterFinish, directly or from a
 * popup callback. CheckBackImage is separate: it downloads the stored background image and applies
 * it.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;
using System.IO;
public class ConfigurationManager {
    /// <summary>
    /// Holds the callback of the latest UpdateConfiguration call, which OnFinishNetwork and
    /// UpdateLogin invoke to resume the caller.
    /// </summary>
    public static System.Action afterFinish;
    private static int INTERVAL_HOUR = 1;
    /// <summary>
    /// Stores, as a string of epoch milliseconds, the local time before which no new fetch is made;
    /// UpdateLogin writes it from the server's next-day start.
    /// </summary>
    private static string PRE_KEY_SUCCESS_TIME = "PRE_KEY_SUCCESS_TIME";
    /// <summary>
    /// Remembers the configuration id whose news page was last closed, so non-repeating news shows
    /// once.
    /// </summary>
    private static string PRE_KEY_CONFIGURATION_ID = "PRE_KEY_CONFIGURATION_ID";

    public static void UpdateConfiguration(Action callBack)
    {

        // When offline, nothing is fetched and the caller continues at once.
        if (!IxdaLixUtil.IsOnline() )
        {

            callBack();
            return;
        }
        // The "0" default makes the first run always fetch.
        double successTime = double.Parse(IxdaLixPlayerPrefs.GetString(PRE_KEY_SUCCESS_TIME, "0"));
        double currentTime = IxdaLixUtil.GetCurrentMilli();

        if (currentTime < successTime)
        {
            // A gap over 24 hours cannot come from a one-day wait, so the stored time is reset to
            // now. Example: stored is now plus 30 hours, it becomes now, and the next call
            // fetches.
            if (successTime - currentTime > 60 * 60 * 1000 * 24)
            {
                IxdaLixPlayerPrefs.SetString(PRE_KEY_SUCCESS_TIME, currentTime.ToString());
                callBack();
            }
            else
            {

                callBack();
            }
            return;
        }
        // afterFinish must be set before the request, because OnFinishNetwork calls it with no
        // other reference to the caller.
        afterFinish = callBack;
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = true;
        SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithoutAnim(() =>
        {
            ConfirmServer();
        });

    }
    public static void ConfirmServer()
    {
        // A missing id is sent as an empty field; UpdateUserInfo then adopts the id the server
        // returns.
        if (UserInfoDao.GetInst().userId == null)
        {
            UserInfoDao.GetInst().userId = string.Empty;
        }
        Dictionary<string, string> hash = new Dictionary<string, string>();
        hash.Add("os", IxdaLixUtil.GetOs());
        hash.Add("ver", EasyBundleInfoUtil.GetVersionName());
        hash.Add("pkg", EasyBundleInfoUtil.GetIdentifier());
        hash.Add("userId", UserInfoDao.GetInst().userId);

        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-server.example/Configuration", hash, OnFinishNetwork);

    }
    public static void OnFinishNetwork(bool success, string result)
    {
        // The overlay is released before the success check, so it closes on failure too.
        SingletonMonoBehaviour<EffectManager>.Instance.lockLoading = false;
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
        if (!success)
        {

            afterFinish();
            return;
        }
        Debug.Log("result:" + result);
        IDictionary groupListJson = (IDictionary)MiniJSON.Json.Deserialize(result);

        // UpdateNews queues its news popup before UpdateLogin queues the bonus popup, so news
        // appears first.
        UpdateNews(groupListJson);

        UpdateUserInfo(groupListJson);

        // Without a login block the success time is not updated, so the next call fetches again.
        if (groupListJson.Contains("login"))
        {
            UpdateLogin(groupListJson);
        }
        else
        {
            afterFinish();
        }
    }
    public class NewsInfo
    {
        public int configuratioId;
        public int repeat;
        public string url;

        public NewsInfo(int configuratioId, int repeat, string url)
        {
            this.configuratioId = configuratioId;
            this.repeat = repeat;
            this.url = url;
        }
        public NewsInfo()
        {
        }
    }
    /// <summary>
    /// Persisted through SaveModel and LoadModelFromPlayerPrefs; doneGet marks that the bonus popup
    /// for this day has been shown.
    /// </summary>
    public class LoginInfo
    {
        public int continuousLoginDay;
        public int continuousLoginPresentType;
        public int continuousLoginPresentAmount;
        public int totalLoginDay;
        public int totalLoginPresentType;
        public int totalLoginPresentAmount;
        public long newDayStart;
        public long nowTime;

        public bool doneGet;

        public LoginInfo(IDictionary loginInfoJson)
        {
            continuousLoginDay = int.Parse(loginInfoJson["continuousLoginDay"].ToString());
            continuousLoginPresentType = int.Parse(loginInfoJson["continuousLoginPresentType"].ToString());
            continuousLoginPresentAmount = int.Parse(loginInfoJson["continuousLoginPresentAmount"].ToString());
            totalLoginDay = int.Parse(loginInfoJson["totalLoginDay"].ToString());
            totalLoginPresentType = int.Parse(loginInfoJson["totalLoginPresentType"].ToString());
            totalLoginPresentAmount = int.Parse(loginInfoJson["totalLoginPresentAmount"].ToString());
            // These two are cast directly, unlike the fields above, so the parsed JSON must hold
            // them as long.
            newDayStart = (long)loginInfoJson["newDayStart"];
            nowTime = (long)loginInfoJson["nowTime"];
            doneGet = false;
        }
        public LoginInfo()
        {
        }
    }
    private static void UpdateLogin(IDictionary groupListJson)
    {
        IDictionary loginInfoJson = (IDictionary)groupListJson["login"];

        LoginInfo info = new LoginInfo(loginInfoJson);
        LoginInfo savedInfo = IxdaLixUtil.LoadModelFromPlayerPrefs<LoginInfo>(new LoginInfo());

        // Milliseconds until the server's next day. Example: 3,600,000 gives seconds = 3600 and a
        // success time one hour from local now, so fetches are skipped for that hour.
        long timeAfter24 = info.newDayStart - info.nowTime;
        int seconds = (int)(timeAfter24 / 1000);
        double bar = ((double)timeAfter24) + IxdaLixUtil.GetCurrentMilli();
        IxdaLixPlayerPrefs.SetString(PRE_KEY_SUCCESS_TIME, bar + string.Empty);
        // The saved day is the same or newer, so no new bonus is given; only the reminder
        // notification with id 2 is rescheduled, when that setting is on.
        if (savedInfo.newDayStart >= info.newDayStart)
        {
            if (GameFlagDao.GetInst().GetFlag("SettingNotification2", false))
            {
                EasyNotificationUtil.Cancel(2);
                EasyNotificationUtil.Notify(seconds, "ログインボーナスが貰えるよ!", 2);
                
            }
            afterFinish();
            return;
        }
        
        // A new day: any pending reminder is cancelled and the fresh info is saved with doneGet
        // false.
        EasyNotificationUtil.Cancel(2);
        GameFlagDao.GetInst().SaveModel<LoginInfo>(info);
        // During the tutorial the info is saved but no bonus popup is queued.
        if (GameFlagDao.GetInst().needTutorial)
        {
            afterFinish();
            return;
        }
        
        SingletonMonoBehaviour<PopUpManager>.Instance.PutQueuedPopUp(() =>
        {
            // Reloaded when the queue reaches this popup, since the stored info may have changed
            // after queuing.
            LoginInfo savedInfo2 = IxdaLixUtil.LoadModelFromPlayerPrefs<LoginInfo>(new LoginInfo());

            // A zero total day count or an already shown bonus ends here without a popup.
            if (savedInfo2.totalLoginDay == 0 || savedInfo2.doneGet)
            {
                afterFinish();
                return;
            }
            SingletonMonoBehaviour<PopUpManager>.Instance.Save();
            GameObject loginPopUp = SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpLoginBonus", 1);
            loginPopUp.GetSafeComponent<PopUpLoginBonusController>().Set(savedInfo2);
            // afterFinish waits until the player closes the bonus popup.
            loginPopUp.GetSafeComponent<PopUpLoginBonusController>().onFinish = () =>
            {
                SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
                afterFinish();
            };
            // Marked as shown and saved at once, so running this popup again skips it.
            savedInfo2.doneGet = true;
            GameFlagDao.GetInst().SaveModel<LoginInfo>(savedInfo2);
        });
        SingletonMonoBehaviour<PopUpManager>.Instance.ShowQueuedPopUp();
    }

    /// <summary>
    /// Downloads the background named in PK_BACK into storage and, when the village screen is the
    /// first shown screen, puts the image on it.
    /// </summary>
    public static void CheckBackImage()
    {
        string backName = IxdaLixPlayerPrefs.GetString("PK_BACK", string.Empty);
        if (string.IsNullOrEmpty(backName))
        {
            return;
        }
        // The name comes from the server, so names that resolve outside the storage folder, such
        // as "../x", are rejected.
        if (!IsInsideFolder(IxdaLixUtil.GetStorageBasePath(), IxdaLixUtil.GetStorageBasePath() + "/" + backName))
        {
            return;
        }
        SingletonMonoBehaviour<NetWorkManager>.Instance.LoadByteArrayFromUrl("http://app-server.example/img/" + backName + ".png", IxdaLixUtil.GetStorageBasePath() + "/" + backName, 10,
                                                (isDone,stringPath) =>
                                                {
                                                    if (!IxdaLixUtil.HasFile(stringPath))
                                                    {
                                                        return;
                                                    }
                                                    if (SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen.Count > 0 && SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenVillageController>() != null)
                                                    {
                                                        Texture2D lTexture;
                                                        // The 2x2 size is a placeholder; LoadImage resizes
                                                        // the texture to the image.
                                                        lTexture = new Texture2D(2, 2);
                                                        lTexture.LoadImage(File.ReadAllBytes(stringPath));
                                                        Sprite sprite = Sprite.Create(lTexture, new Rect(0, 0, lTexture.width, lTexture.height), Vector2.zero, 1);
                                                        ScreenVillageController villageController = SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenVillageController>();
                                                        villageController.backSprite.sprite = sprite;
                                                        villageController.SetBackName(backName);
                                                    }
                                                }
                                                , false);
    }



    /// <summary>
    /// Both paths are made absolute and the folder is given one trailing separator. The path must
    /// start with it and be longer, so the folder itself fails. Example: base "/s" and path
    /// "/s/../e" resolve to "/s/" and "/e", which fails. Any path exception gives false.
    /// </summary>
    private static bool IsInsideFolder(string folder, string path)
    {
        try
        {
            string fullFolder = Path.GetFullPath(folder + "/").TrimEnd(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar) + Path.DirectorySeparatorChar;
            string fullPath = Path.GetFullPath(path);
            return fullPath.Length > fullFolder.Length && fullPath.StartsWith(fullFolder, StringComparison.Ordinal);
        }
        catch (Exception)
        {
            return false;
        }
    }

    private static void UpdateNews(IDictionary groupListJson)
    {
        // The keys id, repeat, back and url must all be present; a missing key throws.
        int configuratioId = int.Parse(groupListJson["id"].ToString());
        int repeat = int.Parse(groupListJson["repeat"].ToString());

        string backName = groupListJson["back"].ToString();
        string preBackName = IxdaLixPlayerPrefs.GetString("PK_BACK", string.Empty);
        if (backName != preBackName)
        {
            // Only the name is stored here; the image is fetched later by CheckBackImage.
            IxdaLixPlayerPrefs.SetString("PK_BACK", backName);
        }
        string url = groupListJson["url"].ToString();
        GameFlagDao.GetInst().SaveModel<NewsInfo>(new NewsInfo(configuratioId, repeat, url));
        // CheckNews reads the just saved model back from storage instead of using these locals.
        CheckNews();
    }
    static void CheckNews()
    {

        NewsInfo newInfo = IxdaLixUtil.LoadModelFromPlayerPrefs<NewsInfo>(new NewsInfo());
        int configuratioId = newInfo.configuratioId;
        int repeat = newInfo.repeat;
        string url = newInfo.url;

        // No url or an id of 0 means there is no news to show.
        if (url == string.Empty || configuratioId == 0 || url == null)
        {
            return;
        }
        int prevConfigurationId = GameFlagDao.GetInst().GetInt(PRE_KEY_CONFIGURATION_ID, 0);
        // With repeat 0 a page is shown once per configuration id; any other value shows it on
        // every fetch.
        if (repeat == 0 && prevConfigurationId == configuratioId)
        {
            return;
        }
        // Runs when the popup queue reaches it: ads are hidden and the web view opens. On close
        // the queue continues and the id is recorded.
        DelegateList.OnFinish onFinish = delegate {
            SingletonMonoBehaviour<AdmobFacade>.Instance.Hide();
            SingletonMonoBehaviour<WebViewManager>.Instance.Show(url, SingletonMonoBehaviour<StorageManagerFacade>.Instance.gameObject, () =>
            {
                SingletonMonoBehaviour<PopUpManager>.Instance.ShowQueuedPopUp();
                GameFlagDao.GetInst().SetInt(PRE_KEY_CONFIGURATION_ID, configuratioId);
            });
        };
        SingletonMonoBehaviour<PopUpManager>.Instance.PutQueuedPopUp(onFinish);

    }
    static void UpdateUserInfo(IDictionary groupListJson)
    {
        // Server credentials are adopted only when no user id is stored yet, and both are
        // committed separately.
        if (UserInfoDao.GetInst().userId == null || UserInfoDao.GetInst().userId == string.Empty)
        {
            long userId = long.Parse(groupListJson["userId"].ToString());
            int password = int.Parse(groupListJson["password"].ToString());
            UserInfoDao.GetInst().userId = userId + string.Empty;
            UserInfoDao.GetInst().password = password;
            UserInfoDao.GetInst().Commit("userId");
            UserInfoDao.GetInst().Commit("password");
        }
    }

}
