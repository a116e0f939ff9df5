/*
 * Shows the user id and stored transfer password, and cancels a pending data transfer. Cancel runs
 * TransferLogic.Cancel behind a loading animation. On success it clears the transfer flag,
 * rebuilds the segment and question index tables, shows a success confirm and refreshes the top
 * screen; on failure it shows a network error.
 */
using UnityEngine;

public class ConfirmTransferCancelController : MonoBehaviour {

	public TextMesh idText;
	public TextMesh passwordText;

	void Start() {
		idText.text = UserInfoDao.GetInst().userId.ToString();
		// The password is kept as an int preference and shows 0 when none is stored.
		passwordText.text = IxdaLixPlayerPrefs.GetInt("PRE_KEY_TRANSFER_FROM_PASSWORD",0) + "";
	}

	public void ButtonCancel() {
		SingletonMonoBehaviour<EffectManager>.Instance.ShowLoadingWithAnim(()=>{
			TransferLogic.Cancel((isSuccess)=>{
				if(isSuccess){
					IxdaLixUtil.SetBool("PRE_KEY_TRANSFER_FLAG", false);
					if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<SegmentIndex>()) {
						SegmentIndex.CreateTabel();
					}
					if (!SingletonMonoBehaviour<StorageManagerFacade>.Instance.ExistTable<QuestionIndex>()) {
						QuestionIndex.CreateTabel();
					}
					SegmentIndex.UpdateTable();
					QuestionIndex.UpdateTable();
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmTransferCancelSuccess",true);
					SingletonMonoBehaviour<ScreenManager>.Instance.nowShownScreen[0].GetComponent<ScreenTopController>().UpdateView();
				}
				else{
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmNetworkError",true);
				}
			});
		});
	}
	
	public void ButtonClose() {
		SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(gameObject);
	}
}
