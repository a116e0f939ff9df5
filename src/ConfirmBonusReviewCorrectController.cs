/*
 * Grants two cookies and logs them to analytics when the component starts; the OK button only
 * calls onFinish and does not dismiss the popup.
 */
using UnityEngine;
using System;

public class ConfirmBonusReviewCorrectController : MonoBehaviour{

	//delegates
	public System.Action onFinish;

	private void Start() 
	{
		UserInfoDao.GetInst ().ObtainCookie (2);
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Cookie ("BonusReview", "2", 2);
	}

	public void ButtonOk()
	{
		if(onFinish != null) {
			onFinish();
		}
	}
}
