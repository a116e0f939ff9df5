/*
 * Opens the confirm dialog for raising the friend limit and wires its yes and no buttons to the
 * confirm stack kept by ConfirmManager.
 */
using UnityEngine;

public class BuyFriendController : MonoBehaviour {
    public void ButtonBuyFriend()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save();
        GameObject co = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmAddMaxFriend", true);
        co.GetComponent<ConfirmAddMaxFriendController>().onYes = () => {
            // Whatever Pop returns gets its ConfirmCommon PopUpCommonYesOff called when friends do
            // not exceed the limit; 50 friends with a limit of 50 still passes.
            GameObject confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
            int friendLimit = UserInfoDao.GetInst().GetFriendLimit();
            int friendNowCount = FriendRelationModelDao.GetInst().GetFriendCount();
            if (friendNowCount <= friendLimit)
                confirmCommon.GetComponent<ConfirmCommon>().PopUpCommonYesOff();
        };
        co.GetComponent<ConfirmAddMaxFriendController>().onNo = () => {
            SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
        };
    }
}
