/*
 * Draws an immediate-mode GUI each frame: a text field, a button that calls
 * EasyNotificationUtil.Notify, a button labelled with the static defText that shows the current
 * notify code, and a cancel button.
 */
using UnityEngine;

public class DemoEasyNotification : MonoBehaviour
{
	private string stringToEdit="Test";
	public static string defText="def";
	void OnGUI(){
		stringToEdit =GUI.TextField(new Rect(Screen.width/2-100,Screen.height/2-100,200f,50f), stringToEdit, 200);
		if (GUI.Button(new Rect(Screen.width/2-50,Screen.height/2-20,100f,40f), "Speak")) {
			defText="notifying";
			EasyNotificationUtil.Notify(3,"FromUnity",1);
		}
		// The label is read from defText, which EasyNotificationManager can also write.
		if (GUI.Button(new Rect(Screen.width/2-50,Screen.height/2+100,100f,40f), defText)) {
			defText="code"+EasyNotificationUtil.GetNotifyCode();
		}
		if (GUI.Button(new Rect(Screen.width/2-50,Screen.height/2+200,100f,40f), "cancel")) {
			EasyNotificationUtil.Cancel(1);
		}
	}
}
