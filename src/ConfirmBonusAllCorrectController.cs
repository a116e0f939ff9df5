/*
 * Grants five cookies and logs the grant to analytics when the component starts; the OK button
 * only calls onFinish.
 */
using UnityEngine;

public class ConfirmBonusAllCorrectController : MonoBehaviour{

	//delegates
	public DelegateList.OnFinish onFinish;

	private void Start() 
	{
		UserInfoDao.GetInst ().ObtainCookie (5);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie ("BonusAllCorrect", "5", 5);
	}

	public void ButtonOk()
	{
		if(onFinish != null) {
			onFinish();
		}
	}
}
