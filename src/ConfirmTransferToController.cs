/*
 * Asks the player to confirm registering this device's data for transfer. Without a user ID it
 * shows an error popup and calls ConfigurationManager.ConfirmServer. Otherwise it runs
 * TransferLogic.Register under the loading animation and shows either the success popup or a
 * network error.
 */
using UnityEngine;

/// <summary>
/// 引継ぎ先確認ポップアップ
/// </summary>
public class ConfirmTransferToController : MonoBehaviour {
	/// <summary>
	/// 引継処理
	/// </summary>
	public void ButtonTransfer(){
		// Both empty and null IDs count as missing.
		if (UserInfoDao.GetInst().userId == string.Empty || UserInfoDao.GetInst().userId == null) {
			ConfirmCommon confirmCommon = ConfirmManager.Instance.ShowConfirm( "ConfirmCommon" , true ).GetComponent<ConfirmCommon>();
			confirmCommon.SetTitle( "引継できません。" );
			confirmCommon.SetNote( "引継に必要なidが取得できません。\nオンライン環境で再度試みてください。" );

			ConfigurationManager.ConfirmServer();

			return;
		}

		EffectManager.Instance.ShowLoadingWithAnim( delegate(){
			EffectManager.Instance.loadingController.SetLog("Register_1");
			// On success it sets PRE_KEY_TRANSFER_FLAG and refreshes the first shown screen as a
			// ScreenTopController.
			TransferLogic.Register( delegate( bool isSuccess ){
				if( isSuccess ){
					IxdaLixUtil.SetBool( "PRE_KEY_TRANSFER_FLAG" , true );
					ConfirmManager.Instance.ShowConfirm( "ConfirmTransferToSuccess" , true );
					ScreenManager.Instance.nowShownScreen[0].GetComponent<ScreenTopController>().UpdateView();
				}else{
					ConfirmManager.Instance.ShowConfirm( "ConfirmNetworkError" , true );
				}
			} );
		} );
	}

	/// <summary>
	/// 「閉じる」ボタン押下時
	/// </summary>
	public void ButtonClose(){
		ConfirmManager.Instance.Dismiss(this.gameObject);
	}
}
