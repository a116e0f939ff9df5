/*
 * Shows stats before and after a level-up. OK chains further level-up dialogs while more remain
 * and runs onFinish only after the last one.
 */
using UnityEngine;

public class ConfirmLevelUpController : MonoBehaviour {

	public TextMesh beforeLevel;
	public TextMesh beforeDc;
	public TextMesh beforeAp;
	public TextMesh beforeFr;

	public TextMesh afterLevel;
	public TextMesh afterDc;
	public TextMesh afterAp;
	public TextMesh afterFr;

	public DelegateList.OnFinish onFinish;

	void Start () {
		// The before values must be read before LevelUp runs, because the after fields read the
		// same properties once it has run.
		beforeLevel.text = UserInfoDao.GetInst().lv + "";
		beforeDc.text = UserInfoDao.GetInst().deckCost + "";
		beforeAp.text = UserInfoDao.GetInst().maxAp + "";
		beforeFr.text = UserInfoDao.GetInst().GetFriendLimit() + "";
		UserInfoDao.GetInst().LevelUp();
		afterLevel.text = UserInfoDao.GetInst().lv + "";
		afterDc.text = UserInfoDao.GetInst().deckCost + "";
		afterAp.text = UserInfoDao.GetInst().maxAp + "";
		afterFr.text = UserInfoDao.GetInst().GetFriendLimit() + "";
	}
	
	public void ButtonOk() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
		// While isLevelUp still reports true, a new copy of this dialog is opened and handed the
		// same onFinish.
		if (UserInfoDao.GetInst().isLevelUp()) {
			GameObject confirm = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmLevelUp", true);
			confirm.GetComponent<ConfirmLevelUpController>().onFinish = onFinish;
		} else if (onFinish != null) {
			onFinish();
		}
	}

}
