/*
 * Keeps this object's TextMesh showing the shared UserInfoDao cookie count, drawn once in Start
 * and again on every observer notification.
 */
using UnityEngine;

public class ShowCookieAmount : MonoBehaviour ,UserInfoDao.Observer
{
	void Start () {
		UpdateText ();
		UserInfoDao userInfo = UserInfoDao.GetInst ();
		userInfo.addObserver (this);
	}
	public void UpdateText(){
		// Appending string.Empty converts the count to text, so 5 becomes "5".
		GetComponent<TextMesh>().text = UserInfoDao.GetInst().cookie + string.Empty;
	}
	void OnDestroy(){
		if (SingletonMonoBehaviour<StorageManagerFacade>.Instance != null) {
			UserInfoDao userInfo = UserInfoDao.GetInst ();
			userInfo.removeObserver (this);
		}
	}
	#region Observer implementation
	public void Notify (UserInfoDao userInfo)
	{
		UpdateText ();
	}
	#endregion
}
