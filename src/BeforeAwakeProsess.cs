/*
 * In Awake, when the analytics facade's build flag is set and a data file exists under
 * persistentDataPath, moves that file into the Android activity's files directory, which is
 * resolved through JNI.
 */
using UnityEngine;

public class BeforeAwakeProsess : MonoBehaviour
{
    void Awake()
    {
        if (SingletonMonoBehaviour<AnalyticsFacade>.Instance.amazonBuild && IxdaLixUtil.HasFile(Application.persistentDataPath + "/EnglishRPGDynamic.bytes"))
        {
            // Intialize the JavaClass before you use it.
            AndroidJavaClass jc = new AndroidJavaClass("com.unity3d.player.UnityPlayer");

            // Get Activity
            AndroidJavaObject ajo = jc.GetStatic<AndroidJavaObject>("currentActivity");

            string stringPath;
            // Get FilesDir
            using (var pathObject = ajo.Call<AndroidJavaObject>("getFilesDir"))
            {
                stringPath = pathObject.Call<string>("getCanonicalPath");
            }
            // The move is skipped when a copy already exists at the target, and the source file is
            // then left where it is.
            if (!IxdaLixUtil.HasFile(stringPath + "/EnglishRPGDynamic.bytes"))
            {
                System.IO.File.Move(Application.persistentDataPath + "/EnglishRPGDynamic.bytes", stringPath + "/EnglishRPGDynamic.bytes");
            }
        }
    }
}
