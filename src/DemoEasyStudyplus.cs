/*
 * Draws an immediate-mode test screen with a centred text field and two buttons. Post sends the
 * field's text with a fixed amount of 30 and 120 seconds. Initialize passes a per-platform key and
 * secret pair to the plugin.
 */
using UnityEngine;

public class DemoEasyStudyplus : MonoBehaviour {
    string stringToEdit = "Test";
    void OnGUI()
    {
        // OnGUI runs several times per frame, so the typed text persists only because TextField's
        // result is stored back into the field; 200 caps its length.
        stringToEdit = GUI.TextField(new Rect(Screen.width / 2 - 100, Screen.height / 2 -100, 200, 50), stringToEdit, 200);

        if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2 - 20, 100, 40), "Post"))
        {
            // Any GetOs result other than "android" takes the second credential pair.
            if (IxdaLixUtil.GetOs() == "android")
            {
                EasyStudyplusUtil.PostWithTime("ANDROID_CONSUMER_KEY","ANDROID_CONSUMER_SECRET",stringToEdit, 30,120);                
            }
            else
            {
                EasyStudyplusUtil.PostWithTime("IOS_CONSUMER_KEY","IOS_CONSUMER_SECRET",stringToEdit, 30,120);                
            }
        }

        if (GUI.Button(new Rect(Screen.width / 2 - 50, Screen.height / 2 + 100, 100, 40), "Initialize"))
        {
            if (IxdaLixUtil.GetOs() == "android")
            {
                EasyStudyplusUtil.Initialize("ANDROID_CONSUMER_KEY","ANDROID_CONSUMER_SECRET");
            }
            else
            {
                EasyStudyplusUtil.Initialize("IOS_CONSUMER_KEY","IOS_CONSUMER_SECRET");
            }
        }
    }

    void Start () {
        // Text-to-speech is set up on start and stopped on quit; nothing else in this class uses
        // it.
        EasyTTSUtil.Initialize("en-US", null);
    }

    void OnApplicationQuit(){
        EasyTTSUtil.Stop();
    }

}
