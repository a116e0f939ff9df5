/*
 * Wraps static methods of an Android Java plugin class through Unity's Java bridge. Each method
 * fetches the current activity from UnityPlayer and passes it as the first argument, followed by
 * its own parameters. Nothing is cached, so every call creates new class handles. It depends on
 * AndroidJavaClass, which Unity backs on the Android player.
 */
using UnityEngine;

public static class EasyNotificationUtil {

	public static void Cancel(int code) {
		AndroidJavaClass ajc=new AndroidJavaClass("com.ixdalix.plugin.EasyNotificationUtil");
		AndroidJavaClass ajc1=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context=ajc1.GetStatic<AndroidJavaObject>("currentActivity");
		ajc.CallStatic("cancel", new object[] { context, code });
	}

	public static void Delete(int code) {
		AndroidJavaClass ajc=new AndroidJavaClass("com.ixdalix.plugin.EasyNotificationUtil");
		AndroidJavaClass ajc1=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context=ajc1.GetStatic<AndroidJavaObject>("currentActivity");
		ajc.CallStatic("delete", new object[] { context, code });
	}

	/// <summary>
	/// Passes only the activity context, with no notification code.
	/// </summary>
	public static void DeleteAll() {
		AndroidJavaClass ajc=new AndroidJavaClass("com.ixdalix.plugin.EasyNotificationUtil");
		AndroidJavaClass ajc1=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context=ajc1.GetStatic<AndroidJavaObject>("currentActivity");
		ajc.CallStatic("deleteAll", new object[] { context });
	}

	public static void Notify(int second, string message, int code) {
		AndroidJavaClass ajc=new AndroidJavaClass("com.ixdalix.plugin.EasyNotificationUtil");
		AndroidJavaClass ajc1=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context=ajc1.GetStatic<AndroidJavaObject>("currentActivity");
		// Arguments are boxed into an object array in this order: context, then second, message
		// and code.
		ajc.CallStatic("notify", new object[] { context,  second,  message,  code });
	}
	
	public static int GetNotifyCode() {
		AndroidJavaClass ajc=new AndroidJavaClass("com.ixdalix.plugin.EasyNotificationUtil");
		AndroidJavaClass ajc1=new AndroidJavaClass("com.unity3d.player.UnityPlayer");
		AndroidJavaObject context=ajc1.GetStatic<AndroidJavaObject>("currentActivity");
		// CallStatic<int> converts the Java method's int result into the C# return value.
		return ajc.CallStatic<int>("getNotifyCode", new object[] { context });
	}
}
