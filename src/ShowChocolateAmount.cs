/*
 * Mirrors the chocolate balance of the shared UserInfoDao into this object's TextMesh, refreshing
 * whenever that object notifies its observers.
 */
using UnityEngine;

public class ShowChocolateAmount : MonoBehaviour ,UserInfoDao.Observer {

	// Use this for initialization
	void Start () {
		UpdateText ();
		UserInfoDao userInfo = UserInfoDao.GetInst ();
		userInfo.addObserver (this);
	}
	public void UpdateText(){
		GetComponent<TextMesh>().text = UserInfoDao.GetInst().chocolate + string.Empty;
	}
	void OnDestroy(){
		// Unregistering happens only while the StorageManagerFacade instance exists.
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
