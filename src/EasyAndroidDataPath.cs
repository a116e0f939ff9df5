public static class EasyAndroidDataPath
{
	/// <summary>
	/// Determines whether this instance can use sdcard.
	/// </summary>
	/// <returns><c>true</c> if this instance can use sdcard; otherwise, <c>false</c>.</returns>
	public static bool CanUseSdcard()
	{
		//you can use file at here https://docs.unity3d.com/540/Documentation/ScriptReference/Application-persistentDataPath.html
		if (UnityEngine.Application.persistentDataPath == GetPersistentExternal())
		{
			// Exact string match against the canonical external files path; any difference in form
			// counts as not using external storage.
			return true;
		}
		return false;

	}

	/// <summary>
	/// Gets the persistent external.
	/// </summary>
	/// <returns>The persistent external.</returns>
    public static string GetPersistentExternal()
	{
		// Runs through Unity's current Android activity, so it only works in an Android player.
		// Each using block releases its Java reference.
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				// App-specific folder on external storage, resolved to a canonical path so it can
				// be compared as a string.
				using(UnityEngine.AndroidJavaObject fileDir =jo.Call<UnityEngine.AndroidJavaObject>("getExternalFilesDir",(object[])null)){
					return fileDir.Call<string>("getCanonicalPath");
				}
			}
		}
	}

	/// <summary>
	/// Gets the persistent internal.
	/// </summary>
	/// <returns>The persistent internal.</returns>
    public static string GetPersistentInternal()
    {
        using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
        {
            using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
            {
                // App-private folder on internal storage.
                using (UnityEngine.AndroidJavaObject fileDir = jo.Call<UnityEngine.AndroidJavaObject>("getFilesDir"))
                {
                    return fileDir.Call<string>("getCanonicalPath");
                }
            }
        }
    }

	/// <summary>
	/// Gets the cache internal.
	/// </summary>
	/// <returns>The cache internal.</returns>
	public static string GetCacheInternal()
	{
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				// App-private cache folder on internal storage.
				using(UnityEngine.AndroidJavaObject fileDir =jo.Call<UnityEngine.AndroidJavaObject>("getCacheDir")){
					return fileDir.Call<string>("getCanonicalPath");
				}
			}
		}
	}

	/// <summary>
	/// Gets the cache external.
	/// </summary>
	/// <returns>The cache external.</returns>
	public static string GetCacheExternal()
	{
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				// App-specific cache folder on external storage.
				using(UnityEngine.AndroidJavaObject fileDir =jo.Call<UnityEngine.AndroidJavaObject>("getExternalCacheDir")){
					return fileDir.Call<string>("getCanonicalPath");
				}
			}
		}
	}
}
