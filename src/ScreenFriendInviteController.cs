/*
 * Shows the player's user ID, builds a share message from it, and on Back closes this screen and
 * refreshes the friend screen it returns to.
 */
using UnityEngine;

public class ScreenFriendInviteController : MonoBehaviour {
	public TextMesh userIdText;

	// Use this for initialization
	void Start () {
		userIdText.text = UserInfoDao.GetInst().userId;
	}
	
		
	public void InviteButton(){
		EasyShare.Tweet(UserInfoDao.GetInst().userId + "のidで友達申請！ #英語物語", true, "ScreenFriendInvite");
	}

	public void BackButton() {
		var manager = SingletonMonoBehaviour<ScreenManager>.Instance;
		manager.Dismiss(gameObject, true);
		manager.Pop().GetComponent<ScreenFriendController>().UpdateView();
	}
}
