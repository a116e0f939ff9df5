/*
 * Stores int, float and string prefs in StorageManagerFacade's store, with three static per-type
 * dictionaries in front of it as a read cache. Get methods fill the cache on a miss. Set methods
 * update the cache and write through only when the value changed. SavePrefs and GetAllPrefs move
 * the whole store to and from one JSON object with stringDic, intDic and floatDic sections.
 * SaveOldToNew and DeleteAllOld handle legacy files, one directory per type, under the Android app
 * files directory: SaveOldToNew imports them into the store and wipes them, but leaves the caches
 * untouched.
 */
using System.Collections;
using System.Collections.Generic;
using System.IO;
using System;
using MiniJSON;
using UnityEngine;

public static class IxdaLixPlayerPrefs {

	// １：int１つのキー０００かどうかの場所分け示す文字
	public const string intName = "i";
	// ２：floatのやつに含まれてるかどうかで当て込み
	public const string floatName = "f";
	// ３：stringの中に含まれてるかどうか
	public const string stringName = "s";

	// int型保存場所
	public const string IntPref = "IntPref";
	// float型保存場所
	public const string FloatPref = "FloatPref";
	// string型保存場所
	public const string StringPref = "StringPref";

	/// <summary>
	/// Read cache for one type, keyed by pref key; the same key name can sit in more than one of
	/// the three maps because each type is stored separately.
	/// </summary>
	private static Dictionary<string, int> intMap = new Dictionary <string, int> ();
	private static Dictionary<string, float> floatMap = new Dictionary <string, float> ();
	private static Dictionary <string, string> stringMap = new Dictionary <string, string> ();

	/// <summary>
	/// Empties only the in-memory caches; stored values stay, and the next Get reloads them from
	/// the store.
	/// </summary>
	public static void Clear () {
		intMap.Clear ();
		floatMap.Clear ();
		stringMap.Clear();
	}

	/// <summary>
	/// Parses JSON shaped like GetAllPrefs output and bulk-writes each section to the store; a null
	/// string does nothing. Keys and string values are URL-unescaped, while ints and floats are
	/// parsed from their text.
	/// </summary>
	public static void SavePrefs (string jsonString) {
		if (jsonString == null) {
			return;
		} else {

			// The caches are emptied before the store is overwritten, so later Get calls fetch the
			// imported values instead of old cached ones.
			intMap.Clear ();
			stringMap.Clear();
			floatMap.Clear ();

			// If a section is missing, the non-generic indexer yields null and the foreach over
			// its Keys throws outside the per-entry try, so the import stops there.
			IDictionary dic = (IDictionary)Json.Deserialize (jsonString);
			IDictionary stringD = (IDictionary)dic ["stringDic"];
			IDictionary intD = (IDictionary)dic ["intDic"];
			IDictionary floatD = (IDictionary)dic ["floatDic"];
		
			Dictionary<string,int> setIntD = new Dictionary<string,int> ();
			Dictionary<string,string> setStringD = new Dictionary<string,string> ();
			Dictionary<string,float> setFloatD = new Dictionary<string,float> ();

			// Each entry has its own try, so a bad key or value is logged and skipped while the
			// rest still import. A repeated key or a null value goes to the error branch, and the
			// first value is kept.
			foreach (var rawKey in stringD.Keys) {
				try {
					var key = WWW.UnEscapeURL (rawKey.ToString ());

					if (!setStringD.ContainsKey (key) && stringD [key] != null) {
						// Single quotes are stripped before unescaping; GetAllPrefs escapes its
						// values, so a quote, plus or percent sign in them comes back as it was.
						setStringD.Add (key, WWW.UnEscapeURL (stringD [key].ToString ().Replace ("'", string.Empty)));
					} else {
						Debug.LogError ("sDic.ContainsKey (key)" + setStringD.ContainsKey (key));
						Debug.LogError ("key" + key);
						Debug.LogError ("stringDic [key]" + stringD [key]);
					}              
				} catch (Exception ex) {
					Debug.Log (ex.ToString ());
				}
			}
				// The batch is written even when some entries were skipped; an empty section still
				// calls SetStringPrefAll with an empty dictionary.
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetStringPrefAll (setStringD);

			foreach (var rawKey in intD.Keys) {
				try {
					var key = WWW.UnEscapeURL (rawKey.ToString ());
				
					if (!setIntD.ContainsKey (key) && intD [key] != null) {
						// int.Parse works on the value's text, so a fractional or out-of-range
						// number throws; only that key is lost, and it is logged through
						// Debug.Log.
						setIntD.Add (key, int.Parse (intD [key].ToString ()));
					} else {
						Debug.LogError ("intD.ContainsKey (key)" + setIntD.ContainsKey (key));
						Debug.LogError ("key" + key);
						Debug.LogError ("intDic [key]" + intD [key]);
					}            
				} catch (Exception ex) {
					Debug.Log (ex.ToString ());
				}
			}
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetIntPrefAll (setIntD);

			foreach (var rawKey in floatD.Keys) {
				try {
					var key = WWW.UnEscapeURL (rawKey.ToString ());
				
					if (!setFloatD.ContainsKey (key) && floatD [key] != null) {
						// float.Parse failures are handled the same way: that key is logged and
						// left out of the batch.
						setFloatD.Add (key, float.Parse (floatD [key].ToString ()));
					} else {
						Debug.LogError ("fDic.ContainsKey (key)" + setFloatD.ContainsKey (key));
						Debug.LogError ("key" + key);
						Debug.LogError ("floatDic [key]" + floatD [key]);
					}
				} catch (Exception ex) {
					Debug.Log (ex.ToString ());
				}
			}
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetFloatPrefAll (setFloatD);
		}
	}

	/// <summary>
	/// Builds the JSON that SavePrefs reads back, taken straight from the store rather than the
	/// caches. String values are URL-escaped and keys are written unescaped.
	/// </summary>
	public static string GetAllPrefs () {
		Dictionary<string,object> dic = new Dictionary<string,object> ();
		Dictionary<string,object> stringD = new Dictionary<string,object> ();
		Dictionary<string,object> intD = new Dictionary<string,object> ();
		Dictionary<string,object> floatD = new Dictionary<string,object> ();

		List<IntPref> intList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetAllIntPref ();
		foreach (var log in intList) {
			try {
				// Dictionary.Add throws ArgumentException on a repeated key. Every catch just
				// continues, so any failure drops only that entry and keeps the first value.
				intD.Add (log.key, log.value);
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}

		List<StringPref> stringList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetAllStringPref ();
		foreach (var log in stringList) {
			try {
				stringD.Add (log.key, WWW.EscapeURL (log.value));
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}

		List<FloatPref> floatList = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetAllFloatPref ();
		foreach (var log in floatList) {
			try {
				floatD.Add (log.key, log.value);
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}
		dic.Add ("stringDic", stringD);
		dic.Add ("intDic", intD);
		dic.Add ("floatDic", floatD);


		return Json.Serialize (dic);
	}





	//--------------------------------------
	//PlayerPrefsの代わり
	//--------------------------------------
	//移行処理
	public static void SaveOldToNew () {
		// Each legacy directory is created if absent so that Directory.GetFiles below does not
		// throw on a device that never had old data.
		if (!Directory.Exists (GetDataBasePath (intName))) {
			Directory.CreateDirectory (GetDataBasePath (intName));
		}
		if (!Directory.Exists (GetDataBasePath (stringName))) {
			Directory.CreateDirectory (GetDataBasePath (stringName));
		}
		if (!Directory.Exists (GetDataBasePath (floatName))) {
			Directory.CreateDirectory (GetDataBasePath (floatName));
		}

		// The file lists are captured before any directory is deleted and recreated further down.
		string[] intPath = Directory.GetFiles (GetDataBasePath (intName));
		string[] floatPath = Directory.GetFiles (GetDataBasePath (floatName));
		string[] stringPath = Directory.GetFiles (GetDataBasePath (stringName));

		Dictionary<string, string> stringD = new Dictionary<string, string> ();
		Dictionary<string, int> intD = new Dictionary<string, int> ();
		Dictionary<string, float> floatD = new Dictionary<string, float> ();

		//int処理
		foreach (var log in intPath) {
			try {
				// The file name is the key. A file that ES2.Load cannot read as int falls into the
				// catches, is skipped, and is gone once the directory is deleted below.
				var key = GetKeyFromPath (log);
				var growthData = ES2.Load<int> (log);
				if (intD.ContainsKey (key)) {
					if (intD [key] < growthData) {
						intD [key] = growthData;
					}
				} else {
					intD.Add (key, growthData);
				}
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}
		// The batch reaches the store before the old directory is removed. intMap is not updated,
		// so keys cached earlier keep returning their cached values.
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetIntPrefAll (intD);
		// Recursive delete followed by recreate leaves an empty directory, so a second run imports
		// nothing.
		Directory.Delete (GetDataBasePath (intName), true);
		if (!Directory.Exists (GetDataBasePath (intName))) {
			Directory.CreateDirectory (GetDataBasePath (intName));
		}

		//string処理
		foreach (var log in stringPath) {
			try {
				var key = GetKeyFromPath (log);
				var growthData = ES2.Load<string> (log);
				if (stringD.ContainsKey (key)) {
					stringD [key] = growthData; //古い物で上書き
				} else {
					stringD.Add (key, growthData);
				}
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetStringPrefAll (stringD);
		Directory.Delete (GetDataBasePath (stringName), true);
		if (!Directory.Exists (GetDataBasePath (stringName))) {
			Directory.CreateDirectory (GetDataBasePath (stringName));
		}

		//float処理
		foreach (var log in floatPath) {
			try {
				var key = GetKeyFromPath (log);
				var growthData = ES2.Load<float> (log);
				if (floatD.ContainsKey (key)) {
					if (floatD [key] < growthData) {
						floatD [key] = growthData;
					}
				} else {
					floatD.Add (key, growthData);
				}
			} catch (EndOfStreamException) {
				continue;
			} catch (ArgumentException) {
				continue;
			} catch (Exception) {
				continue;
			}
		}
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetFloatPrefAll (floatD);
		Directory.Delete (GetDataBasePath (floatName), true);
		if (!Directory.Exists (GetDataBasePath (floatName))) {
			Directory.CreateDirectory (GetDataBasePath (floatName));
		}
	}

	// Prefsのキー削除
	public static void DeleteAll() {
		// Empties all three store tables and then the caches, so no cached value outlives the
		// deletion.
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.DeleteAll<IntPref>();
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.DeleteAll<FloatPref>();
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.DeleteAll<StringPref>();
		Clear ();
	}

	// Prefsのキー削除
	public static void DeleteAllOld() {
		// Directory.Delete throws DirectoryNotFoundException for a missing directory, so all three
		// must already exist; the checks below recreate them empty.
		Directory.Delete(GetDataBasePath(intName),true);
		Directory.Delete (GetDataBasePath(stringName),true);
		Directory.Delete (GetDataBasePath(floatName),true);


		if (!Directory.Exists (GetDataBasePath (intName))) {
			Directory.CreateDirectory (GetDataBasePath (intName));
		}
		if (!Directory.Exists (GetDataBasePath (stringName))) {
			Directory.CreateDirectory (GetDataBasePath (stringName));
		}
		if (!Directory.Exists (GetDataBasePath (floatName))) {
			Directory.CreateDirectory (GetDataBasePath (floatName));
		}
	}

	// Prefsのキー削除
	public static void DeleteKey(string key) {
		// The key is removed from every cache and every type's table, because the same name can
		// exist under more than one type.
		intMap.Remove (key);
		floatMap.Remove (key);
		stringMap.Remove (key);
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(FloatPref, key)) {
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteByKey(FloatPref, key);
		}
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(IntPref, key)) {
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteByKey(IntPref, key);
		}
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(StringPref, key)) {
			SingletonMonoBehaviour<StorageManagerFacade>.Instance.DeleteByKey(StringPref, key);
		}
	}

	// Prefsが存在するかチェックする
	public static bool HasKey(string key) {
		// Checks only the store, in int, float, string order; true if any type holds the key.
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(IntPref, key)) return true;
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(FloatPref, key)) return true;
		if(SingletonMonoBehaviour<StorageManagerFacade>.Instance.prefDB.HasKey(StringPref, key)) return true;

		return false;
	}
		
//	int型取得
	public static int GetInt(string key, int defInt = 0 ) {

		//Dictionary上にあったら。
		if (intMap.ContainsKey (key)) {
			return intMap [key];
		}
		// Whatever GetIntPref returns for this default is cached, so a later call with a different
		// defInt is answered from intMap without using the new default.
		var data = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetIntPref (key, defInt);
		intMap.Add (key, data);

		return data;
	}

//	int型保存追加
	public static void SetInt(string key, int value ) {
		// Skips the store write when the cached value already equals value, e.g. SetInt("a", 3)
		// twice writes once. An uncached key always writes, even if the store already holds that
		// value.
		if (intMap.ContainsKey (key)) {
			if (intMap [key] == value) {
				return; //同じ値だったら通らない
			}
			intMap [key] = value;
		} else {
			intMap.Add (key, value);
		}
				
		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetIntPref (key, value);
	}

//	string取得
	public static string GetString(string key, string def = ""){

		//Dictionary上にあったら。
		if (stringMap.ContainsKey (key)) {
			return stringMap [key];
		}
		// As in GetInt, the first result is cached, so the def of later calls for this key is
		// ignored.
		var data = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetStringPref(key, def);
		stringMap.Add (key, data);

		return data;
	}

//	string保存追加
	public static void SetString(string key, string value){
	
		if (stringMap.ContainsKey (key)) {
			// String == compares content, so an equal string skips the write.
			if (stringMap [key] == value) {
				return; //同じ値だったら通らない
			}
			stringMap [key] = value;
		} else {
			stringMap.Add (key, value);
		}

		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetStringPref (key, value);
	}

//	float取得
	public static float GetFloat(string key, float def = 0.0f){

		//Dictionary上にあったら。
		if (floatMap.ContainsKey (key)) {
			return floatMap [key];
		}
		// As in GetInt, the first result is cached, so the def of later calls for this key is
		// ignored.
		var data = SingletonMonoBehaviour<StorageManagerFacade>.Instance.GetFloatPref (key, def);
		floatMap.Add (key, data);

		return data;
	}

//	float保存追加
	public static void SetFloat(string key, float value){

		if (floatMap.ContainsKey (key)) {
			// Exact float equality is used; NaN never equals itself, so setting NaN writes every
			// time.
			if (floatMap [key] == value) {
				return; //同じ値だったら通らない
			}
			floatMap [key] = value;
		} else {
			floatMap.Add (key, value);
		}

		SingletonMonoBehaviour<StorageManagerFacade>.Instance.SetFloatPref (key, value);
	}

	//--------------------------------------------------------------------
	//移行用ES２のやつ
	//--------------------------------------------------------------------
	private static string GetDataBasePath(string type){
		// Gives the legacy directory for one type: intName, floatName or stringName appended to
		// the Android files directory.
		return Path.Combine(GetPersistentInternal(), type);

	}
	public static string GetPersistentInternal()
	{
		// Asks the current Android activity for its files directory through JNI and returns its
		// canonical path. The using blocks dispose the Java proxies, and each call repeats the
		// lookup.
		using (var cls = new AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		using (var act = cls.GetStatic<AndroidJavaObject>("currentActivity"))
		using (var file = act.Call<AndroidJavaObject>("getFilesDir"))
			return file.Call<string>("getCanonicalPath");
	}

	private static string GetKeyFromPath(string path){
		// Path.GetFileName keeps any extension, so the key is the file's full name.
		return Path.GetFileName(path);
	}
}
