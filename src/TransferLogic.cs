/*
 * Moves a player's save data between devices through a backend. Register creates a numeric
 * password, stores it in prefs, and uploads all prefs plus the local database file, zipped and
 * Base64-encoded; Cancel and GetState later send the same userId and stored password. Recieve, on
 * the other device, checks the returned status code and, if it is none of the known error codes,
 * restores prefs and the database from the JSON payload, then calls Confirm to report completion.
 * The zip and Base64 helpers form the round trip between the file bytes and the uploaded text.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;
using MiniJSON;
using System.Text;
using System.IO;
using ICSharpCode.SharpZipLib;
using ICSharpCode.SharpZipLib.Zip;

public class TransferLogic : MonoBehaviour
{
    /// <summary>
    /// Server replies are compared as plain strings; note that STATE_REGISTER and
    /// STATE_NETWORK_SUCCESS are both "1", and which meaning applies depends on the request.
    /// </summary>
    public const string STATE_NORECRD = "-1";
    public const string STATE_WRONGPASSWORD = "-2";
    public const string STATE_SERVERERROR = "-3";

    public const string STATE_REGISTER = "1";
    public const string STATE_DONE = "2";
    public const string STATE_CANCELED = "3";
    public const string STATE_FAIL = "4";
    public const string STATE_LOWVERSION = "5";

    public const string STATE_NETWORK_SUCCESS = "1";
    static DelegateList.OnFinishNetwork FinishGetDamageDetailSuccess;


    /// <summary>
    /// Reads the single entry named asName out of an in-memory zip; the default name matches the
    /// one ZipFromBytes writes, so the two round-trip.
    /// </summary>
    static public byte[] UnZipFromBytes(byte[] data, string asName = "DEFAULT_NAME")
    {
        using (var ms = new MemoryStream(data))
        using (var zf = new ZipFile(ms))
        {
            ZipEntry ze = zf.GetEntry(asName);
            // A zip without that entry raises ArgumentException instead of returning an empty
            // array.
            if (ze == null)
            {
                throw new ArgumentException(asName, "not found in Zip");
            }

            using (Stream st = zf.GetInputStream(ze))
            {
                return ReadBinaryData(st);
            }
        }
    }

    /// <summary>
    /// Copies the stream to the end in 32 KB chunks, as the entry's full length is not read up
    /// front; a Read of 0 marks the end.
    /// </summary>
    static byte[] ReadBinaryData(Stream st)
    {
        byte[] asData = new byte[32 * 1024];
        using (var ms = new MemoryStream())
        {
            while (true)
            {
                int size = st.Read(asData, 0, asData.Length);
                if (size > 0)
                {
                    ms.Write(asData, 0, size);
                }
                else
                {
                    break;
                }
            }
            return ms.ToArray();
        }
    }


    /// <summary>
    /// Builds a zip with exactly one entry named asName holding data, stamped with the current
    /// time.
    /// </summary>
    static public byte[] ZipFromBytes(byte[] data, string asName = "DEFAULT_NAME")
    {
        using (var ms = new MemoryStream(data))
        using (var destinationMemoryStream = new MemoryStream())
        using (var zipStream = new ZipOutputStream(destinationMemoryStream))
        {
            byte[] Buffer = new byte[4096];
            ZipEntry zipEntry = new ZipEntry(asName);
            zipEntry.DateTime = DateTime.Now;
            zipStream.PutNextEntry(zipEntry);

            int size;
            // The loop also makes one final Write of zero bytes when Read returns 0, which adds
            // nothing.
            do
            {
                size = ms.Read(Buffer, 0, Buffer.Length);
                zipStream.Write(Buffer, 0, size);
            }
            while (size > 0);

            // Finish writes the zip's closing directory; without it the bytes would not form a
            // complete archive. MemoryStream.ToArray still returns the content after Close.
            zipStream.Finish();
            zipStream.Close();
            return destinationMemoryStream.ToArray();
        }
    }

    /// <summary>
    /// 最終確認をする
    /// </summary>
    /// <param name="userId"> ユーザーID </param>
    /// <param name="password"> パスワード </param>
    public static void Confirm(string userId, string password)
    {
        // Tells the server the transfer is complete; only a "1" reply clears the local transfer
        // flag, anything else is just logged.
        Dictionary<string, string> urlDic = new Dictionary<string, string>();
        urlDic.Add("userId", userId);
        urlDic.Add("password", password);
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-backend.example/TransferConfirm", urlDic,
        (bool success, string result) =>
        {
            if (!success)
            {
                Debug.Log("error");
                return;
            }
            if (result == STATE_NETWORK_SUCCESS)
            {
               IxdaLixUtil.SetBool("PRE_KEY_TRANSFER_FLAG", false);
            }
            else
            {
                Debug.Log("error:" + result);
            }
        }, null, 10f);
    }


    /// <summary>
    /// サーバーからデータを受け取る
    /// </summary>
    /// <param name="userId"> ユーザーID </param>
    /// <param name="password"> パスワード </param>
    public static void Recieve(string userId, string password)
    {
        // The app's version code is sent so the server can refuse a move to a lower version (reply
        // "5").
        Dictionary<string, string> urlDic = new Dictionary<string, string>();
        urlDic.Add("userId", userId);
        urlDic.Add("password", password);
        
        urlDic.Add("ver", EasyBundleInfoUtil.GetVersionCode());
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-backend.example/TransferRecieve", urlDic,
        (bool success, string result) =>
        {
            // Loading is dismissed before any check, so every outcome, including a network
            // failure, closes it.
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            if (!success)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                return;
            }
            // Each known status code shows a common confirm dialog with its own title and note and
            // stops; nothing local is changed on these paths.
            if (result == STATE_NORECRD || result == STATE_WRONGPASSWORD)
            {
                var obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
                var confirm = obj.GetComponent<ConfirmCommon>();
                confirm.SetTitle("id又はpasswordが未登録です");
                confirm.SetNote("何か問題が起きた場合はメール又は\nツイッターにてお問い合わせください。");
                return;
            }
            else if ( result == STATE_LOWVERSION )
            {
                var obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
                var confirm = obj.GetComponent<ConfirmCommon>();
                confirm.SetTitle("バージョンエラー。");
                confirm.SetNote("移行前のアプリのバージョンより\n低いバージョンのアプリへは移行できません。");
                return;

            }
            else if (result == STATE_SERVERERROR)
            {
                var obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
                var confirm = obj.GetComponent<ConfirmCommon>();
                confirm.SetTitle("サーバーで問題は発生しました。");
                confirm.SetNote("id・passwordと伴にメール又は\nツイッターにてお問い合わせください。");
                return;
            }
            else if (result == STATE_DONE)
            {
                var obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
                var confirm = obj.GetComponent<ConfirmCommon>();
                confirm.SetTitle("既に引継が行われてます");
                confirm.SetNote("重複して行う事は出来ません。\n何か問題が起きた場合はメール又は\nツイッターにてお問い合わせください。");
                return;
            }
            else if (result == STATE_CANCELED || result == STATE_FAIL)
            {
                var obj = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
                var confirm = obj.GetComponent<ConfirmCommon>();
                confirm.SetTitle("引継中止処理が行われました");
                confirm.SetNote("移行前の端末で再度引継処理を行ってください。\n何か問題が起きた場合はメール又は\nツイッターにてお問い合わせください。");
                return;
            }

            // Any other reply is taken as the payload; "%3E" and "%3C" are turned back into ">"
            // and "<" before JSON parsing.
            result = result.Replace("%3E", ">").Replace("%3C", "<");

            IDictionary dict = (IDictionary)Json.Deserialize(result);

            string prefData = dict["prefData"].ToString();

            // All current prefs are wiped and replaced by the received set, so no local setting
            // survives the move.
            IxdaLixPlayerPrefs.DeleteAll();
            IxdaLixPlayerPrefs.SavePrefs(prefData);

            // OldToNew runs at most once per device; the flag set right after it stops a later
            // transfer from running it again.
            if (!IxdaLixUtil.GetBool("PK_OLDTONEW", false))
            {
                UserInfoDao.OldToNew();
                IxdaLixUtil.SetBool("PK_OLDTONEW", true);
            }

            IxdaLixUtil.SetBool("PK_INIT_PREF", true);
            IxdaLixUtil.SetBool("PK_INIT_PREF_2_", true);

            // The received database overwrites the local database file; "dbDate" holds the Base64
            // of the zipped file as produced by Register.
            System.IO.File.WriteAllBytes(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath(), GetByteFromBase64String(dict["dbDate"].ToString()));
            // These run after the file is replaced, so the create and update calls work on the
            // received database.
            SegmentIndex.CreateTabel();
            QuestionIndex.CreateTabel();
            SegmentIndex.UpdateTable();
            QuestionIndex.UpdateTable();


            var obj2 = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmCommon", true);
            var confirm2 = obj2.GetComponent<ConfirmCommon>();
            confirm2.SetTitle("引継に成功しました！");
            confirm2.SetNote("いったんアプリを終了します。\n今後とも宜しく願いします！");
            // The success dialog's yes button quits the app.
            confirm2.onYes = delegate () { Application.Quit(); };


            // Confirm is sent right away, with the same credentials, without waiting for the
            // dialog; the cached DAO instances are cleared so they will be read anew from the
            // restored data.
            Confirm(userId, password);
            UserInfoDao.GetInst().ClearInst();
            GameFlagDao.GetInst().ClearInst();
            // The user info instance is rebuilt one frame later, followed by
            // BackUpManager.ChangeActive.
            CoroutineCommon.CallWaitForOneFrame(() => { UserInfoDao.GetInst(); BackUpManager.ChangeActive(); });


        }, null, 120f);
    }


    /// <summary>
    /// 取消
    /// </summary>
    /// <param name="callBack"> 結果を受け取るコールバック </param>
    public static void Cancel(System.Action<bool> callBack)
    {
        Dictionary<string, string> urlDic = new Dictionary<string, string>();
        urlDic.Add("userId", UserInfoDao.GetInst().userId.ToString());
        // The password is the int stored by Register, sent as text; 0 is sent when none has been
        // stored.
        urlDic.Add("password", IxdaLixPlayerPrefs.GetInt("PRE_KEY_TRANSFER_FROM_PASSWORD", 0).ToString());
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-backend.example/TransferCancel", urlDic,
        (bool success, string result) =>
        {
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            if (!success)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                callBack(false);
                return;
            }

            // Only "1" counts as cancelled; every other reply shows the network error dialog and
            // reports false.
            if (result == STATE_NETWORK_SUCCESS)
            {
                callBack(true);
            }
            else if (result == STATE_NORECRD || result == STATE_WRONGPASSWORD)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                callBack(false);
            }
            else
            {
                Debug.Log("error:" + result);
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                callBack(false);
            }
        }, null, 10f);
    }


    /// <summary>
    /// 状態を取得する
    /// </summary>
    public static void GetState(System.Action<bool> callBack)
    {
        Dictionary<string, string> urlDic = new Dictionary<string, string>();
        urlDic.Add("userId", UserInfoDao.GetInst().userId.ToString());
        urlDic.Add("password", IxdaLixPlayerPrefs.GetInt("PRE_KEY_TRANSFER_FROM_PASSWORD", 0).ToString());
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-backend.example/TransferState", urlDic,
        (bool success, string result) =>
        {
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            if (!success)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                callBack(false);
                return;
            }

            // These replies report true; pending ("1") or completed ("2") registrations show their
            // own dialogs and report false, and unknown replies show the network error dialog.
            if (result == STATE_NORECRD || result == STATE_WRONGPASSWORD || result == STATE_CANCELED || result == STATE_FAIL)
            {
                callBack(true);
            }
            else if (result == STATE_REGISTER)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransferCancel", true);
                callBack(false);
            }
            else if (result == STATE_DONE)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransferAlready", true);
                callBack(false);
            }
            else
            {
                Debug.Log("error:" + result);
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError", true);
                callBack(false);
            }
        }, null, 10f);
    }


    // =========================== テキスト変換用関数群 ===============================
    public static byte[] LoadBin(string path)
    {
        FileStream bs = new FileStream(path, FileMode.Open);
        BinaryReader br = new BinaryReader(bs);
        // Reads the whole file in one call; the length is cast to int, so the file must be under 2
        // GB.
        byte[] data = br.ReadBytes((int)br.BaseStream.Length);
        br.Close();
        return data;
    }

    /// <summary>
    /// Zips the bytes as a single "DEFAULT_NAME" entry, then Base64-encodes them;
    /// GetByteFromBase64String reverses both steps in the opposite order.
    /// </summary>
    public static string GetBase64StringFromByte(byte[] fromByteArrayOriginal)
    {
        byte[] data = ZipFromBytes(fromByteArrayOriginal, "DEFAULT_NAME");
        string base64String = System.Convert.ToBase64String(data);
        return base64String;
    }

    public static byte[] GetByteFromBase64String(string fromStr)
    {
        byte[] data = System.Convert.FromBase64String(fromStr);
        data = UnZipFromBytes(data, "DEFAULT_NAME");
        return data;
    }

    /// <summary>
    /// Plain UTF-8 conversions; no compression or Base64 is involved.
    /// </summary>
    public static byte[] GetByteFromUTF8String(string fromStr)
    {
        byte[] data = System.Text.UTF8Encoding.UTF8.GetBytes(fromStr);
        return data;
    }
    public static string GetUTF8StringFromByte(byte[] data)
    {
        return System.Text.UTF8Encoding.UTF8.GetString(data);
    }

    static int CreateTransferPassword()
    {
        using (var rng = new System.Security.Cryptography.RNGCryptoServiceProvider())
        {
            byte[] bytes = new byte[4];
            rng.GetBytes(bytes);
            uint value = BitConverter.ToUInt32(bytes, 0);
            // Maps 4 random bytes into 1111 to 99999998: value % 99998888 gives 0 to 99998887,
            // plus 1111, e.g. 0 gives 1111 and 99998887 gives 99999998.
            return 1111 + (int)(value % (99999999u - 1111u));
        }
    }


    /// <summary>
    /// 登録する
    /// </summary>
    public static void Register(System.Action<bool> callBack)
    {
        // A new password is stored before the request is built, and this same stored value is what
        // Cancel and GetState send later.
        IxdaLixPlayerPrefs.SetInt("PRE_KEY_TRANSFER_FROM_PASSWORD", CreateTransferPassword());

        // The numbered SetLog calls record progress steps on the loading screen.
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_2");

        Dictionary<string, string> urlDic = new Dictionary<string, string>();
        urlDic.Add("userId", UserInfoDao.GetInst().userId.ToString());
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_3");
        urlDic.Add("password", IxdaLixPlayerPrefs.GetInt("PRE_KEY_TRANSFER_FROM_PASSWORD", 0).ToString());
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_4");
        urlDic.Add("ver", EasyBundleInfoUtil.GetVersionCode());
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_5");


        // These drops and the vacuum act on the live local database file, shrinking what is
        // uploaded; on the receiving side Recieve calls CreateTabel and UpdateTable for
        // SegmentIndex and QuestionIndex.
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS AnswerRecord");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS Test");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS TestState");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS TestIndex");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS QuestionIndex");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("DROP TABLE IF EXISTS SegmentIndex");
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_6");
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.ExecuteNonQuery("vacuum");
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_7");
        // Prefs are collected after the password was stored, so the uploaded set includes it.
        string prefData = IxdaLixUtil.GetAllPrefs();

        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_8");

        // The database file is read, zipped and Base64-encoded into text that travels under the
        // key "dbDate".
        string dbDate = GetBase64StringFromByte(LoadBin(SingletonMonoBehaviour<StorageManagerFacade>.Instance.dynamicDB.GetDataBasePath()));

        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_9");

        urlDic.Add("prefData", prefData);
        urlDic.Add("dbDate", dbDate);

        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_10");




        // Only a "1" reply reports true; failure or any other reply reports false without a
        // dialog, and loading is dismissed in both cases.
        SingletonMonoBehaviour<NetWorkManager>.Instance.Post("https://app-backend.example/TransferRegister", urlDic,
        (bool success, string result) =>
        {
            SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_12");
            SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
            if (!success)
            {
                callBack(false);
                return;
            }

            if (result == STATE_NETWORK_SUCCESS)
            {
                callBack(true);
            }
            else
            {
                Debug.Log("error:" + result);
                callBack(false);
            }
        }, null, 120f
        );
        // Logged once Post returns; the callback logs "Register_12".
        SingletonMonoBehaviour<EffectManager>.Instance.loadingController.SetLog("Register_11");


    }
}
