/*
 * Receives status codes as strings. It acts only on the connect-success code, sending SuccessAuth
 * to its parent's components.
 */
using UnityEngine;

public class EasyStudyplusManager : MonoBehaviour {
    public const string SUCCESS = "studyplusDidConnect";
    public const string FAIL = "studyplusDidFailToConnect";
    public const string CANCEL = "studyplusDidCancel";
    public const string POST_SUCCESS = "studyplusDidPostStudyRecord";
    public const string POST_FAIL = "studyplusDidFailToPostStudyRecord";

    public void OnNotifyCode(string code){
        if (code == SUCCESS){
            transform.parent.SendMessage("SuccessAuth");
        }
    }
}
