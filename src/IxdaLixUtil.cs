/*
 * Collects static helpers for a Unity game: platform and network checks, Android storage paths
 * fetched through Java calls on the current activity, weighted random rolls, and persistence of
 * counters, flags and whole objects in IxdaLixPlayerPrefs. The model save and load methods walk an
 * object's instance fields by reflection and key each one as type name plus field name, so a save
 * and a later load of the same type use the same keys. Booleans are stored as 1 or 0 ints through
 * SetBool and GetBool, and the dictionary and model methods share that layout. The Base64 pair
 * packs an ASCII string as a length header plus a BZip2 stream and unpacks it the same way.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Reflection;
using UnityEngine;
using ICSharpCode.SharpZipLib.BZip2;

/// <summary>
/// Static helpers shared across the game; preference reads and writes all go through
/// IxdaLixPlayerPrefs.
/// </summary>
public static class IxdaLixUtil
{
    public const string ANDROID = "android";

    public const string IOS = "ios";

    public const string Other = "other";

    public const string BaseDirectoryName = "ios";

    public const string AMAZON = "amazon";

    /// <summary>
    /// Logs tag, an underscore and the milliseconds since startTime, which must be a value read
    /// earlier from Time.realtimeSinceStartup; a start of 1.5 logged at 1.75 prints tag_250.
    /// </summary>
    public static void TimeStamp(string tag, float startTime)
    {
        Debug.Log(tag + "_" + (Time.realtimeSinceStartup - startTime) * 1000F);
    }

	/// <summary>
	/// Tints every material on every Renderer under ef, ef included, white with alpha 0 through the
	/// _Color property. Renderer.materials returns per-renderer material instances, so other
	/// objects that share the material keep their colour.
	/// </summary>
	public static void FadeZelo(GameObject ef)
	{
		Color c = new Color(1f,1f,1f,0f);
		foreach(Renderer r in ef.GetComponentsInChildren<Renderer>()){
			for (int n = 0; n < r.materials.Length; n++) {
				r.materials [n].SetColor (iTween.NamedValueColor._Color.ToString (), c);
			}
		}

	}

	/// <summary>
	/// Same walk as FadeZelo, but with alpha 1 for full opacity.
	/// </summary>
	public static void FadeOne(GameObject ef)
	{
		Color c = new Color(1f,1f,1f,1f);
		foreach(Renderer r in ef.GetComponentsInChildren<Renderer>()){
			for (int n = 0; n < r.materials.Length; n++) {
				r.materials [n].SetColor (iTween.NamedValueColor._Color.ToString (), c);
			}
		}

	}

    public static string GetAllPrefs()
    {
        return IxdaLixPlayerPrefs.GetAllPrefs();
    }

    /// <summary>
    /// 全ての値をしゅとく
    /// </summary>
    /// <returns></returns>
    public static string GetAllPrefsOld()
    {
        // Works only in an Android player: it calls the static getAllMap on the named Java class
        // with the current Unity activity and returns its string.
        AndroidJavaClass unityPlayerClass = new AndroidJavaClass("com.ixdalix.plugin.EasyPrefWrapper");
        AndroidJavaClass jc = new AndroidJavaClass ("com.unity3d.player.UnityPlayer");
        AndroidJavaObject currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");

        return unityPlayerClass.CallStatic<string>("getAllMap", currentActivity);
    }

    /// <summary>
    /// Counts LAN or Wi-Fi and carrier data as online and NotReachable as offline; this reflects
    /// only the device's network route, not whether a server answers.
    /// </summary>
    public static bool IsOnline()
    {
        if(Application.internetReachability == NetworkReachability.NotReachable)
        {
            return false;
        }
        if(Application.internetReachability == NetworkReachability.ReachableViaLocalAreaNetwork)
        {
            return true;
        }
        if(Application.internetReachability == NetworkReachability.ReachableViaCarrierDataNetwork)
        {
            return true;
        }
        // Fallback for a value outside the three enum members: it logs the value after a 4 and
        // reports offline.
        Debug.Log("4"+Application.internetReachability);
        return false;
    }

    /// <summary>
    /// A missing key counts as 0, so the first call stores 1.
    /// </summary>
    public static void CountUpPref(string key)
    {
        int wins = IxdaLixPlayerPrefs.GetInt(key, 0);
        wins++;
        IxdaLixPlayerPrefs.SetInt(key, wins);
    }

    /// <summary>
    /// Milliseconds since the Unix epoch in UTC, as a double that keeps the sub-millisecond
    /// fraction.
    /// </summary>
    public static double GetCurrentMilli()
    {
        DateTime d1970 = new DateTime(1970,1,1,0,0,0,DateTimeKind.Utc);
        TimeSpan ts = DateTime.UtcNow - d1970;
        return ts.TotalMilliseconds;
    }


    //ユーザーが用意している直書きのプライベート領域内に、ファイルを保存したい場合 
    public static string GetStorageBasePath()
    {
        // Android only. When HasSdCard passes, returns the app's external files directory from
        // getExternalFilesDir(null); otherwise returns the internal getFilesDir. getCanonicalPath
        // resolves links, and the using blocks release each Java reference after every call.
        if (HasSdCard())
        {
            using(AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject filesDir = obj_Activity.Call<AndroidJavaObject>("getExternalFilesDir", null))
                    { 
                        return filesDir.Call<string>("getCanonicalPath");
                    }
                }
            }
        }
        else
        {
            using (AndroidJavaClass cls_UnityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
            {
                using (AndroidJavaObject obj_Activity = cls_UnityPlayer.GetStatic<AndroidJavaObject>("currentActivity"))
                {
                    using (AndroidJavaObject filesDir = obj_Activity.Call<AndroidJavaObject>("getFilesDir"))
                    {
                        return filesDir.Call<string>("getCanonicalPath");
                    }
                }
            }
        }
    }
    public static string GetStreamingAssetsPath()
    {
        return Application.streamingAssetsPath;
    }

    public static void CreateBaseDirectory()
    {
        if (Directory.Exists(IxdaLixUtil.GetStorageBasePath()) == false)
        {
            Directory.CreateDirectory(IxdaLixUtil.GetStorageBasePath());
        }
    }

    /// <summary>
    /// directoryName is joined to the base with '/', and it may hold several levels because
    /// Directory.CreateDirectory builds every missing parent.
    /// </summary>
    public static void CreateDirectory(string directoryName)
    {
        if (Directory.Exists(IxdaLixUtil.GetStorageBasePath() + "/" + directoryName) == false)
        {
            Directory.CreateDirectory(IxdaLixUtil.GetStorageBasePath() + "/" + directoryName);
        }
    }

    public static bool HasFile(string path)
    {
        if(File.Exists(path))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// True only when persistentDataPath contains the case-sensitive text sdcard anywhere and that
    /// directory exists.
    /// </summary>
    public static bool HasSdCard()
    {
        if(!Application.persistentDataPath.Contains("sdcard"))
        {
            return false;
        }
        if(Directory.Exists(Application.persistentDataPath))
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// On Android this reads amazonBuild from the AnalyticsFacade singleton, so one must exist in
    /// the scene, or Instance returns null and this line throws.
    /// </summary>
    public static string GetOs()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            if(SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild){
                return AMAZON;
            }
            return ANDROID;
        }else if(Application.platform == RuntimePlatform.IPhonePlayer)
        {
            return IOS;
        }else
        {
            return Other;
        }
    }

    //対象確率の抽選(確率少なくたってResutl欲しい時はこっち)
    public static bool Encount(float persent)
    {
        // Rolls from 0 to 100 and succeeds at or below persent. So 30 succeeds about 30% of the
        // time, 100 or more always succeeds, and a negative value never does.
        var random = UnityEngine.Random.value*100;
        if(random <= persent)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Picks an index by walking a running sum of percent weights. For {30, 50, 20}, a roll of 65
    /// passes 30 and lands under 80, so it returns 1. A roll past the final sum returns the last
    /// index, and an empty array returns -1.
    /// </summary>
    public static int EncountArray(float [] persent)
    {
        var random = UnityEngine.Random.value*100;
        float sum = 0;
        for (int i = 0; i < persent.Length; i++) {
            sum+=persent[i];
            if(random <= sum)
            {
                return i;
            }
        }
        return persent.Length-1;
    }

    /// <summary>
    /// Stores the counter plus one and returns it. A missing key yields 1 first, and after
    /// InitAutoIncrementNo stores 1 the next call returns 2.
    /// </summary>
    public static int GetAutoIncrementNo(string key)
    {
        int id = IxdaLixPlayerPrefs.GetInt (key, 0);
        int result = id + 1;
        IxdaLixPlayerPrefs.SetInt (key, result);
        return result;
    }

    public static void InitAutoIncrementNo(string key)
    {
        IxdaLixPlayerPrefs.SetInt (key, 1);
    }

    /// <summary>
    /// Each entry is stored as 1 or 0 under tag followed by the key: tag stage with key 3 gives
    /// stage3. Stored keys that are absent from dict are left untouched.
    /// </summary>
    public static void SaveIntBoolDictionaryToPlayerPrefs(string tag, Dictionary<int,bool> dict)
    {
        Dictionary<int,bool>.KeyCollection keyColl = dict.Keys;
        foreach (int key in keyColl) {
            SetBool (tag + key, dict [key]);
        }
    }

    /// <summary>
    /// Reads back only the ids in idList. A missing key comes back as the -1 default and is left
    /// out, as is any stored value other than 0 or 1, so the result can be smaller than idList.
    /// </summary>
    public static Dictionary<int,bool> LoadIntBoolDictionaryToPlayerPrefs(string tag,List<int> idList)
    {
        Dictionary<int,bool> result = new Dictionary<int, bool> ();
        foreach (var id in idList) {
            int b = IxdaLixPlayerPrefs.GetInt (tag + id, -1);
            if (b == 1) {
                result.Add (id, true);
            } else if (b == 0) {
                result.Add (id, false);	
            }
        }
        return result;
    }

    public static void SaveIntIntDictionaryToPlayerPrefs(string tag, Dictionary<int,int> dict)
    {
        Dictionary<int,int>.KeyCollection keyColl = dict.Keys;
        foreach (int key in keyColl) {
            IxdaLixPlayerPrefs.SetInt (tag + key, dict [key]);
        }
    }

    /// <summary>
    /// Saves only fields whose names contain fieldName, a case-sensitive substring test, so coin
    /// also saves coinMax; keys and per-type storage match the all-fields overload.
    /// </summary>
    public static void SaveModelToPlayerPrefs<T>(T model, string fieldName)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
            BindingFlags.NonPublic;
        FieldInfo[] info = model.GetType ().GetFields (flags);
        foreach (FieldInfo fieldInfo in info) {
            //指定されたフィールド名のみ更新
            if (!fieldInfo.Name.Contains (fieldName)) {
                continue;
            }
            if (fieldInfo.FieldType == typeof(int)) {
                IxdaLixPlayerPrefs.SetInt (model.GetType().Name + fieldInfo.Name, (int)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(float)) {
                IxdaLixPlayerPrefs.SetFloat (model.GetType().Name + fieldInfo.Name, (float)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(string)) {
                IxdaLixPlayerPrefs.SetString (model.GetType().Name + fieldInfo.Name, (string)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(long)) {
                // long is saved as its decimal string, which the loader parses back with
                // Convert.ToInt64.
                IxdaLixPlayerPrefs.SetString (model.GetType().Name + fieldInfo.Name, fieldInfo.GetValue(model).ToString());
            } else if (fieldInfo.FieldType == typeof(bool)) {
                SetBool (model.GetType().Name + fieldInfo.Name, (bool)fieldInfo.GetValue (model));
            }
            else if(fieldInfo.FieldType == typeof(Dictionary<string,bool>)
                || fieldInfo.FieldType == typeof(Dictionary<string,int>)
                || fieldInfo.FieldType == typeof(Dictionary<string,float>))
            {
                //case nop
            }
            else {
                // Other field types are skipped and logged as errors; the three dictionary types
                // above are skipped silently.
                Debug.LogError ("SaveModelToPlayerPrefs save ignore " + model.GetType().Name + "'s" + fieldInfo.FieldType.Name + fieldInfo.Name);
            }
        }
    }

    /// <summary>
    /// Saves every instance field of model's runtime type, public or not, under type name plus
    /// field name, so coins on PlayerModel becomes PlayerModelcoins. Private fields declared in
    /// base classes are not returned by GetFields, so they are not saved.
    /// </summary>
    public static void SaveModelToPlayerPrefs<T>(T model)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
            BindingFlags.NonPublic;
        FieldInfo[] info = model.GetType ().GetFields(flags);
        foreach (FieldInfo fieldInfo in info) {
            if (fieldInfo.FieldType == typeof(int)) {
                IxdaLixPlayerPrefs.SetInt (model.GetType().Name + fieldInfo.Name, (int)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(float)) {
                IxdaLixPlayerPrefs.SetFloat (model.GetType().Name + fieldInfo.Name, (float)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(string)) {
                IxdaLixPlayerPrefs.SetString (model.GetType().Name + fieldInfo.Name, (string)fieldInfo.GetValue (model));
            } else if (fieldInfo.FieldType == typeof(long)) {
                IxdaLixPlayerPrefs.SetString (model.GetType().Name + fieldInfo.Name, fieldInfo.GetValue(model).ToString());
            } else if (fieldInfo.FieldType == typeof(bool)) {
                SetBool (model.GetType().Name + fieldInfo.Name, (bool)fieldInfo.GetValue (model));
            } 
            else if(fieldInfo.FieldType == typeof(Dictionary<string,bool>) 
                || fieldInfo.FieldType == typeof(Dictionary<string,int>)
                || fieldInfo.FieldType == typeof(Dictionary<string,float>))
            {
                //case nop
            }else {
                Debug.LogError ("SaveModelToPlayerPrefs save ignore " + model.GetType().Name + "'s" + fieldInfo.FieldType.Name + fieldInfo.Name);
            }
        }
    }

    /// <summary>
    /// Fills fields from the keys the save methods write, using 0, empty string or false when a key
    /// is absent, and returns the same object. Fields of other types keep their current values.
    /// </summary>
    public static T LoadModelFromPlayerPrefs<T>(T model)
    {
        BindingFlags flags = BindingFlags.Instance | BindingFlags.Public |
            BindingFlags.NonPublic;
        FieldInfo[] info = model.GetType ().GetFields (flags);
        foreach (FieldInfo fieldInfo in info) {
            if (fieldInfo.FieldType == typeof(int)) {
                int value = IxdaLixPlayerPrefs.GetInt (model.GetType().Name + fieldInfo.Name, 0);
                fieldInfo.SetValue (model, value);
            } else if (fieldInfo.FieldType == typeof(float)) {
                float value = IxdaLixPlayerPrefs.GetFloat (model.GetType().Name + fieldInfo.Name, 0);
                fieldInfo.SetValue (model, value);
            } else if (fieldInfo.FieldType == typeof(string)) {
                string value = IxdaLixPlayerPrefs.GetString (model.GetType().Name + fieldInfo.Name, string.Empty);
                fieldInfo.SetValue (model, value);
            }else if (fieldInfo.FieldType == typeof(long)) {
                string value = IxdaLixPlayerPrefs.GetString (model.GetType().Name + fieldInfo.Name, string.Empty);
                // An absent key yields the empty default, which Convert.ToInt64 cannot parse, so 0
                // is used instead.
                if(value == string.Empty) {
                    value = "0";
                }
                fieldInfo.SetValue (model, Convert.ToInt64(value));
            } else if (fieldInfo.FieldType == typeof(bool)) {
                bool value = GetBool(model.GetType().Name + fieldInfo.Name);
                fieldInfo.SetValue (model, value);
            }
            else if(fieldInfo.FieldType == typeof(Dictionary<string,bool>) 
                || fieldInfo.FieldType == typeof(Dictionary<string,int>)
                || fieldInfo.FieldType == typeof(Dictionary<string,float>))
            {
                //case nop
            }
            else {
                Debug.Log ("SaveModelToPlayerPrefs load ignore " + model.GetType().Name + "'s" + fieldInfo.FieldType.Name + fieldInfo.Name);
            }
        }
        return model;
    }


    /// <summary>
    /// GetBool treats only a stored 1 as true.
    /// </summary>
    public static void SetBool(string name, bool booleanValue)
    {
        IxdaLixPlayerPrefs.SetInt(name, booleanValue ? 1 : 0);
    }

    public static bool GetBool(string name)
    {
        return IxdaLixPlayerPrefs.GetInt(name, 0) == 1 ? true : false;
    }

    /// <summary>
    /// HasKey tells a missing key, which returns defaultValue, apart from a stored 0, which returns
    /// false.
    /// </summary>
    public static bool GetBool(string name, bool defaultValue)
    {
        if (IxdaLixPlayerPrefs.HasKey(name))
        {
            return GetBool(name);
        }

        return defaultValue;
    }

    /// <summary>
    /// Returns the Base64 of a 4-byte little-endian length followed by the BZip2-compressed ASCII
    /// bytes. Non-ASCII characters become question marks, so only ASCII text survives the round
    /// trip. Closing the BZip2 stream flushes its last block, and ToArray still works on the closed
    /// MemoryStream.
    /// </summary>
    public static string Base64FromStringComp(string sBuffer)
    {
        string sResult;

        MemoryStream _Stream = null;
        BZip2OutputStream bzip2out = null;
        try
        {
            _Stream = new MemoryStream();
            int iSize = sBuffer.Length;

            using (BinaryWriter outputFile = new BinaryWriter(_Stream, Encoding.ASCII))
            {
                outputFile.Write(iSize);
                // The length header goes straight into _Stream before BZip2 wraps it, so the
                // decoder reads it back as plain bytes.
                bzip2out = new BZip2OutputStream(_Stream);
                bzip2out.Write(Encoding.ASCII.GetBytes(sBuffer), 0, sBuffer.Length);
                bzip2out.Close();

                sResult = Convert.ToBase64String(_Stream.ToArray());

                _Stream.Close();
                outputFile.Close();
            }
        }
        finally
        {

            if (bzip2out != null)
            {
                bzip2out.Dispose();
            }
            if (_Stream != null)
            {
                _Stream.Dispose();
            }
        }
        return sResult;
    }

    /// <summary>
    /// Reverses Base64FromStringComp: it decodes Base64, reads the length header, decompresses that
    /// many bytes from the rest of the stream and decodes them as ASCII.
    /// </summary>
    public static string StringFromBase64Comp(string compbytes)
    {
        string sResult;
        MemoryStream _Stream = null;
        BZip2InputStream bzip2in = null;
        try
        {
            _Stream = new MemoryStream(Convert.FromBase64String(compbytes));
            using (BinaryReader inputFile = new BinaryReader(_Stream, Encoding.ASCII))
            {
                int iSize = inputFile.ReadInt32();
                bzip2in = new BZip2InputStream(_Stream);
                byte[] dataBuffer = new byte[iSize];
                bzip2in.Read(dataBuffer, 0, dataBuffer.Length);
                bzip2in.Close();

                _Stream.Close();
                sResult = Encoding.ASCII.GetString(dataBuffer);

                inputFile.Close();
            }
        }
        finally
        {
            if (bzip2in != null)
            {
                bzip2in.Dispose();
            }
            if (_Stream != null)
            {
                _Stream.Dispose();
            }
        }
        return sResult;
    }

}
