// Stand-in for the Android device: AndroidJavaClass/AndroidJavaObject answering the calls the game makes
// (activity folders in the data folder, package info, Toast, and the notification, Studyplus, prefs and clipboard plug-ins).
using System;
using System.Collections.Generic;
using System.IO;

namespace UnityEngine
{
    public delegate void AndroidJavaRunnable();

    public class AndroidJavaObject : IDisposable
    {
        internal readonly string className;
        internal readonly Dictionary<string, object> fields = new Dictionary<string, object>();

        /// <summary>
        /// The constructor is internal here. Unity's public AndroidJavaObject(className, args)
        /// creates a real Java object; here objects come only from answers or from
        /// AndroidJavaClass.
        /// </summary>
        internal AndroidJavaObject(string className)
        {
            this.className = className;
        }

        public void Call(string methodName, params object[] args)
        {
            AndroidDevice.Answer(this, methodName, args);
        }

        public ReturnType Call<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(AndroidDevice.Answer(this, methodName, args));
        }

        public void CallStatic(string methodName, params object[] args)
        {
            AndroidDevice.Answer(this, methodName, args);
        }

        public ReturnType CallStatic<ReturnType>(string methodName, params object[] args)
        {
            return As<ReturnType>(AndroidDevice.Answer(this, methodName, args));
        }

        public FieldType Get<FieldType>(string fieldName)
        {
            object value;
            if (fields.TryGetValue(fieldName, out value))
            {
                return As<FieldType>(value);
            }
            return As<FieldType>(AndroidDevice.Answer(this, fieldName, null));
        }

        public FieldType GetStatic<FieldType>(string fieldName)
        {
            return As<FieldType>(AndroidDevice.Answer(this, fieldName, null));
        }

        /// <summary>
        /// Nothing is released in this stub. Unity's Dispose frees the Java object reference.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// An answer of another type gives the type's default here (0 for an int from a null
        /// answer). Unity instead converts the Java value or throws.
        /// </summary>
        static T As<T>(object value)
        {
            return value is T ? (T)value : default(T);
        }
    }

    public class AndroidJavaClass : AndroidJavaObject
    {
        public AndroidJavaClass(string className)
            : base(className)
        {
        }
    }

    // A notification scheduled through the plug-in com.ixdalix.plugin.EasyNotificationUtil.
    public class AndroidNotification
    {
        public int Seconds;
        public string Message;
        public int Code;
    }

    // The device behind the Java calls.
    public static class AndroidDevice
    {
        public const string PackageName = "com.example.englishrpg";
        public const int VersionCode = 100;
        public const string VersionName = "1.0.0";

        // Notifications scheduled and not yet cancelled, in order.
        public static readonly List<AndroidNotification> Notifications = new List<AndroidNotification>();

        internal static object Answer(AndroidJavaObject target, string member, object[] args)
        {
            switch (target.className + "." + member)
            {
                case "com.unity3d.player.UnityPlayer.currentActivity":
                case "android.app.Activity.getApplicationContext":
                    return new AndroidJavaObject("android.app.Activity");
                // The runnable runs at once on the calling thread. Android posts it to the UI
                // thread unless the caller is already on that thread.
                case "android.app.Activity.runOnUiThread":
                    ((AndroidJavaRunnable)args[0])();
                    return null;
                case "android.app.Activity.getFilesDir":
                    return Folder("files");
                case "android.app.Activity.getExternalFilesDir":
                    return Folder("external-files");
                case "android.app.Activity.getCacheDir":
                    return Folder("cache");
                case "android.app.Activity.getExternalCacheDir":
                    return Folder("external-cache");
                case "java.io.File.getCanonicalPath":
                case "java.io.File.getAbsolutePath":
                case "java.io.File.getPath":
                    // Asking for the path creates the folder here; Java's File path getters do not
                    // touch the disk.
                    Directory.CreateDirectory((string)target.fields["path"]);
                    return target.fields["path"];
                case "android.app.Activity.getPackageName":
                    return PackageName;
                case "android.app.Activity.getPackageManager":
                    return new AndroidJavaObject("android.content.pm.PackageManager");
                case "android.content.pm.PackageManager.GET_META_DATA":
                    return 128;
                case "android.content.pm.PackageManager.getPackageInfo":
                    AndroidJavaObject info = new AndroidJavaObject("android.content.pm.PackageInfo");
                    info.fields["versionCode"] = VersionCode;
                    info.fields["versionName"] = VersionName;
                    return info;
                case "android.widget.Toast.LENGTH_SHORT":
                    return 0;
                case "android.widget.Toast.makeText":
                    AndroidJavaObject toast = new AndroidJavaObject("android.widget.Toast");
                    toast.fields["text"] = args[1];
                    return toast;
                case "android.widget.Toast.show":
                    Debug.Log("[Android] Toast: " + target.fields["text"]);
                    return null;
                case "com.ixdalix.plugin.EasyNotificationUtil.notify":
                    Notifications.RemoveAll(n => n.Code == (int)args[3]);
                    Notifications.Add(new AndroidNotification { Seconds = (int)args[1], Message = (string)args[2], Code = (int)args[3] });
                    Debug.Log("[Android] notify " + args[3] + " in " + args[1] + " s: " + args[2]);
                    return null;
                case "com.ixdalix.plugin.EasyNotificationUtil.cancel":
                case "com.ixdalix.plugin.EasyNotificationUtil.delete":
                    if (Notifications.RemoveAll(n => n.Code == (int)args[1]) > 0)
                    {
                        Debug.Log("[Android] " + member + " " + args[1]);
                    }
                    return null;
                case "com.ixdalix.plugin.EasyNotificationUtil.deleteAll":
                    Notifications.Clear();
                    return null;
                case "com.ixdalix.plugin.EasyNotificationUtil.getNotifyCode":
                    return -1;
                case "com.ixdalix.plugin.EasyStudyplusUtil.initialize":
                    Debug.Log("[Android] Studyplus initialize");
                    // The connect succeeds; the plug-in answers the object EasyStudyplusManager (UnitySendMessage).
                    GameObject manager = GameObject.Find("EasyStudyplusManager");
                    if (manager != null)
                    {
                        manager.SendMessage("OnNotifyCode", "studyplusDidConnect", SendMessageOptions.DontRequireReceiver);
                    }
                    return null;
                case "com.ixdalix.plugin.EasyStudyplusUtil.post":
                    Debug.Log("[Android] Studyplus post: " + args[1] + " (" + args[2] + ", " + args[3] + " s)");
                    return null;
                case "com.ixdalix.plugin.EasyPrefWrapper.getAllMap":
                    return "{\"stringDic\":{},\"intDic\":{},\"floatDic\":{}}";
                case "jp.ne.donuts.uniclipboard.Clipboard.setText":
                    GUIUtility.systemCopyBuffer = (string)args[0];
                    return null;
                case "jp.ne.donuts.uniclipboard.Clipboard.getText":
                    return GUIUtility.systemCopyBuffer;
                // An unknown class or member is only logged and yields null, or the type's default
                // through As. Unity throws an AndroidJavaException when the method or field is not
                // found.
                default:
                    Debug.Log("[Android] " + target.className + "." + member);
                    return null;
            }
        }

        static AndroidJavaObject Folder(string name)
        {
            AndroidJavaObject file = new AndroidJavaObject("java.io.File");
            file.fields["path"] = Path.Combine(Application.DataDir, name);
            return file;
        }
    }
}
