/*
 * Popup with two buttons that each open a fixed external URL through Application.OpenURL, and
 * Close, which dismisses it through ConfirmManager.
 */
using UnityEngine;

public class ConfirmCheerController : MonoBehaviour, IClosable {
	
	public void PopUpCommonTw() {
        Application.OpenURL("http://redirect.example/redirect/URLManager?code=englishstory_tw");
    }
    
    public void PopUpCommonlFb() {
        Application.OpenURL("http://redirect.example/redirect/URLManager?code=englishstory_fb");
    }

    public void Close() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
