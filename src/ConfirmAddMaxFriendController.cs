/*
 * Popup that shows the friend count against the friend limit and, on yes, spends ten chocolate to
 * raise the limit by one. onYes runs after a successful purchase; onNo runs on the no button, or
 * when chocolate is short and the lack-of-chocolate popup invokes its close action.
 */
using UnityEngine;

public class ConfirmAddMaxFriendController : MonoBehaviour {

	//delegates
	public DelegateList.OnYes onYes = null;
	public DelegateList.OnYes onNo = null;

	public TextMesh amountText;

	void Start () {
		int limit = UserInfoDao.GetInst ().GetFriendLimit ();
		int amount = FriendRelationModelDao.GetInst ().GetFriendCount ();
		if (amount > limit) {
			amountText.text = "現在<color=red>" + amount + "</color>人/Max" + limit + "人";
		} else {
			amountText.text = "現在" + amount + "人/Max" + limit + "人";
		}
	}

	public void PopUpCommonNoOff() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		if(onNo != null) {
			onNo();
		}
	}

    public void PopUpCommonYesOff() {
		if (!UserInfoDao.GetInst ().HasEnoughChocolate (10)) {
			SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);

			var confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLackOfChocolate").GetComponent<ConfirmLackOfChocolateController>();
            // Forwarding onNo through the replacement popup's close action tells the caller the
            // purchase did not happen, since this popup is already dismissed.
            confirm.close = () => {
                if (onNo != null) {
                    onNo();
                }
            };
            confirm.SetFromInfo("AddMaxFriend");

			return;
		}

		UserInfoDao.GetInst ().AddLimitFriend (1);

		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);

		if(onYes != null) {
			onYes();
		}

		UserInfoDao.GetInst ().ConsumeChocolate(10, "LimitFriend");
		SingletonMonoBehaviour<AnalyticsFacade>.Instance.Chocolate ("ConfirmAddMaxFriend", "bra", -10);

    }
}
