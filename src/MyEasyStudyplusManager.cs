/*
 * Receives string notification codes and compares them with the constants. Every code is logged as
 * an error, and only the connect-success code acts, by sending SuccessAuth to the parent
 * transform.
 */
using UnityEngine;

public class MyEasyStudyplusManager : MonoBehaviour {

	public const string SUCCESS = "studyplusDidConnect";
	public const string FAIL = "studyplusDidFailToConnect";
	public const string CANCEL = "studyplusDidCancel";
	public const string POST_SUCCESS = "studyplusDidPostStudyRecord";
	public const string POST_FAIL = "studyplusDidFailToPostStudyRecord";

	public void OnNotifyCode(string code) {
		UnityEngine.Debug.LogError("code" + code);
		if(code == MyEasyStudyplusManager.SUCCESS) {
			UnityEngine.Debug.LogError( "success" );
			transform.parent.SendMessage("SuccessAuth");
		}
	}

}
