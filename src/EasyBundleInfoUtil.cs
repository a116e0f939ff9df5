/*
 * Reads the running Android app's package name and version details through Unity's Java bridge.
 * Each method first gets the current activity from UnityPlayer. The version methods then ask the
 * PackageManager for this package's PackageInfo and read one field from it. Every Java object sits
 * in a using block, so its reference is released once the value is read.
 */
using UnityEngine;

public class EasyBundleInfoUtil : MonoBehaviour
{
	public static string GetVersionCode()
	{
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				using (UnityEngine.AndroidJavaObject pm = jo.Call<UnityEngine.AndroidJavaObject>("getPackageManager"))
				{
					using (UnityEngine.AndroidJavaClass pmClass = new UnityEngine.AndroidJavaClass("android.content.pm.PackageManager"))
					{
						// The package name comes from the same activity, so the PackageInfo
						// describes this app. The flag constant is read from the PackageManager
						// class, not written as a literal.
						using (
							AndroidJavaObject pi = pm.Call<AndroidJavaObject>("getPackageInfo", jo.Call<string>("getPackageName"),
								pmClass.GetStatic<int>("GET_META_DATA")))
						{
							// versionCode is an int, and appending string.Empty turns it into
							// text, e.g. 12 becomes "12".
							return pi.Get<int>("versionCode")+string.Empty;
						}
					}
				}
			}
		}
	}

	public static string GetVersionName()
	{
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				using (UnityEngine.AndroidJavaObject pm = jo.Call<UnityEngine.AndroidJavaObject>("getPackageManager"))
				{
					using (UnityEngine.AndroidJavaClass pmClass = new UnityEngine.AndroidJavaClass("android.content.pm.PackageManager"))
					{
						using (
							AndroidJavaObject pi = pm.Call<AndroidJavaObject>("getPackageInfo", jo.Call<string>("getPackageName"),
								pmClass.GetStatic<int>("GET_META_DATA")))
						{
							return pi.Get<string>("versionName");
						}
					}
				}
			}
		}
	}

	/// <summary>
	/// Needs only the activity, so it skips the PackageManager lookup.
	/// </summary>
	public static string GetIdentifier()
	{
		using (UnityEngine.AndroidJavaClass jc = new UnityEngine.AndroidJavaClass("com.unity3d.player.UnityPlayer"))
		{
			using (UnityEngine.AndroidJavaObject jo = jc.GetStatic<UnityEngine.AndroidJavaObject>("currentActivity"))
			{
				return jo.Call<string>("getPackageName");
			}
		}
	}
}
