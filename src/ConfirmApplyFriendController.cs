/*
 * Runs the dialog for sending a friend application to the helper returned by
 * HelperHolder.GetDetail. It shows the helper's record and a label of the player's free
 * application slots. On yes it checks the player's slots, then the helper's, before
 * FriendUtil.Apply, whose reply leads to an error, an already-registered notice or stored results.
 * The No button and the helper-full, already-registered and success paths call onFinish, so
 * SetOnFinish must run first.
 */
using UnityEngine;
using System.Collections;

public class ConfirmApplyFriendController : MonoBehaviour {
	
	public IxdaLixPart record;

	private System.Action onFinish;
	public void SetOnFinish(System.Action onFinish)
	{
		this.onFinish = onFinish;
	}

	public TextMesh friendApplyLimitText;
	
	void Start (){
		record.part.GetComponent<PartHelperRecordController> ().Show (0, HelperHolder.GetDetail () , null , false);
		record.part.GetComponent<PartHelperRecordController> ().UnableClickBack ();
		UpdateLimit ();
	}
	
    void UpdateLimit () {
		int limit = FriendRelationModelDao.GetInst ().GetApplingCount ();
		// Free slots are the friend limit minus current friends minus pending applications; a
		// limit of 30 with 25 friends and 3 applications shows 2.
		int count = UserInfoDao.GetInst ().GetFriendLimit () - FriendRelationModelDao.GetInst ().GetFriendCount () - limit;
		friendApplyLimitText.text = string.Format("申請上限まであと{0}人" , count);
    }
	
	public void PopUpCommonNoOff()
	{
		onFinish ();
		IxdaLixPlayerPrefs.SetString("PRE_KEY_CACHE_HELPER_ID", HelperHolder.GetDetail().fromId.ToString());
	}

	public void PopUpCommonYesOff()
	{
		int limit = FriendRelationModelDao.GetInst().GetApplingCount();
		int count =UserInfoDao.GetInst().GetFriendLimit() - FriendRelationModelDao.GetInst().GetFriendCount() - limit;
		// Zero or negative free slots stop the application here, before any server call.
		if (count <= 0)
		{
			SingletonMonoBehaviour<ConfirmManager> .Instance.Save ();
			ConfirmCommon com = SingletonMonoBehaviour<ConfirmManager> .Instance.ShowConfirm("ConfirmOverFriendLimit",true).GetComponent<ConfirmCommon>();
			com.GetComponent<ConfirmCommon>().onYes = () => {
				if(SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm.Count == 0)
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
			};
			return;
		}
		else
		{
			FriendDetailModel detail = HelperHolder.GetDetail();
			// -999 marks a detail whose JSON had no untilLimit, so the helper's capacity is
			// unknown and not checked; a known value of 0 or less blocks the request.
			if (detail.untilLimit != -999 && detail.untilLimit <= 0){
				ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommon" , true).GetComponent<ConfirmCommon> ();
				confirmCommon.SetTitle ("申請できませんでした。");
				confirmCommon.SetNote ("助っ人の友達上限がいっぱいで、、");
				confirmCommon.GetComponent<ConfirmCommon> ().onYes = () => {
					onFinish ();
				};
				return;
			}
			string id = HelperHolder.GetDetail ().fromId.ToString ();
			FriendUtil.Apply (id,(result) => {
				SingletonMonoBehaviour<ConfirmManager>.Instance.Save ();
				// A null or "0" reply counts as a network failure, whose dialog only pops.
				if (result == null || result == ("0"))
				{
					SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmNetworkError", true).GetComponent<ConfirmCommon> ().onYes = () => {
						SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
					};
					return;
				}
				// A "2" reply gets the already-registered notice; its yes clears the confirm stack
				// before onFinish.
				if(result == "2")
				{
					ConfirmCommon confirmCommon = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmCommon" , true).GetComponent<ConfirmCommon> ();
					confirmCommon.SetTitle ("IDは既に登録されています。");
					confirmCommon.SetNote ("承認後、再度フレンド画面をお開きください。");
					confirmCommon.GetComponent<ConfirmCommon> ().onYes = () => {
						SingletonMonoBehaviour<ConfirmManager>.Instance.Clear ();
						onFinish ();
					};
					return;
				}
				var dic = (System.Collections.IDictionary)MiniJSON.Json.Deserialize (result);
				FriendDetailModel appliedDetail = new FriendDetailModel (dic);
				SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put (appliedDetail);
				SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm ("ConfirmApplyDone" , true).GetComponent<ConfirmCommon> ().onYes = () => {
					// The pending relation is stored only after the user taps yes, with applying =
					// 1 and isFriend left at 0, which is what GetApplingCount counts.
					FriendRelationModel relationModal = new FriendRelationModel ();
					relationModal.fromId = long.Parse (id);
					relationModal.applying = 1;
					SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put (relationModal);
					SingletonMonoBehaviour<ConfirmManager>.Instance.Clear ();
					onFinish ();
				};
				return;
			});
		}
	}

    public void ApplingFriendButton()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Save ();
		SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen ("ScreenFriendAppling" ,(screen) => {
			screen.GetComponent <ScreenFriendAppling>().onFinish = () => {
				// Refreshes the label after the applications screen closes, since its pending
				// count may have changed.
				SingletonMonoBehaviour<ConfirmManager>.Instance.Pop ();
				UpdateLimit ();
			};
			screen.GetComponent <ScreenFriendAppling>().SetDateTime(System.DateTime.Now);
		}, false);
    }
}
