/*
 * Static bridge to an Android Java plugin. Each call fetches the current activity from UnityPlayer
 * and passes it, with the arguments, to a static method of the plugin class.
 */
using UnityEngine;

public class EasyStudyplusUtil {
	public static void Initialize(string consumerKey, string consumerSecret){
        AndroidJavaClass plugin = 
            new AndroidJavaClass ("com.ixdalix.plugin.EasyStudyplusUtil");
        AndroidJavaClass jc =   
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");             
        // The plugin receives the activity as its first argument in both calls.
        AndroidJavaObject  currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        plugin.CallStatic ("initialize",currentActivity,consumerKey,consumerSecret);
    }

    public static void PostWithTime(string consumerKey, string consumerSecret, string comment, int amount, int durationSeconds){
        AndroidJavaClass plugin = 
            new AndroidJavaClass ("com.ixdalix.plugin.EasyStudyplusUtil");
        AndroidJavaClass jc =   
            new AndroidJavaClass("com.unity3d.player.UnityPlayer");             
        AndroidJavaObject  currentActivity = jc.GetStatic<AndroidJavaObject>("currentActivity");
        plugin.CallStatic ("post",currentActivity,comment,amount,durationSeconds);
    }
}
