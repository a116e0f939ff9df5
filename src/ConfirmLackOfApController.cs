/*
 * Offers to refill AP for one chocolate. With enough chocolate, AP is set to its maximum and a
 * recovered notice is shown whose Yes and No both Pop the saved confirm state; then the chocolate
 * is consumed. Otherwise a lack-of-chocolate dialog opens whose close also Pops.
 */
using UnityEngine;

public class ConfirmLackOfApController : MonoBehaviour {

	public string targetName = string.Empty;

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
	}
	
	public void PopUpCommonYesOff() {
		if(!UserInfoDao.GetInst().HasEnoughChocolate(1)){
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			ConfirmLackOfChocolateController lackOfChocolate = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate", true).GetComponent<ConfirmLackOfChocolateController>();
			lackOfChocolate.SetFromInfo("LackOfAp");
			lackOfChocolate.close = () => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
			};
		}else{
			// The recovered amount is logged before SetAp, because afterwards it would read zero;
			// e.g. maxAp 50 and nowAp 12 log 38.
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Ap("ByChocolate", targetName, UserInfoDao.GetInst().maxAp - UserInfoDao.GetInst().nowAp);
			UserInfoDao.GetInst().SetAp(UserInfoDao.GetInst().maxAp);
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
			ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmRecoveriedAp", true).GetComponent<ConfirmCommon>();
			confirmCommon.onYes = () => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
			};
			confirmCommon.onNo = () => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
			};
			UserInfoDao.GetInst().ConsumeChocolate(1, "Ap");
			SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate("ApByChocorate", targetName, -1);
		}
	}

}
