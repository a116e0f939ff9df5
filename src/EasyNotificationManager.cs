/*
 * On start, reads EasyNotificationUtil's notify code and, unless it is -1, writes it as text into
 * DemoEasyNotification.defText. Pause and resume are only logged.
 */
using UnityEngine;

public class EasyNotificationManager : MonoBehaviour
{
	void Start(){
		int code=EasyNotificationUtil.GetNotifyCode();
		if(code!=-1){
			OnNotifyCode(code+string.Empty);
		}
	}
	public void OnNotifyCode(string code)
	{
		DemoEasyNotification.defText = code;
	}
	private void OnApplicationPause(bool pauseStatus) {
		if(pauseStatus){
			Debug.Log ("applicationWillResignActive or onPause");
		} else {
			Debug.Log ("applicationDidBecomeActive or onResume");

		}
	}
}
