using UnityEngine;



/// <summary>
/// 引継ぎ先情報取得成功ポップアップ
/// </summary>
public class ConfirmTransferToSuccessController : MonoBehaviour {
	/// <summary>
	/// ID表示
	/// </summary>
	public TextMesh idText;
	/// <summary>
	/// パスワード表示
	/// </summary>
	public TextMesh passwordText;

	void Start () {
		idText.text = UserInfoDao.GetInst().userId.ToString();

		// Stored as an int. If nothing is stored, the default 0 is shown as "0".
		int pass =  IxdaLixPlayerPrefs.GetInt("PRE_KEY_TRANSFER_FROM_PASSWORD" , 0);

		passwordText.text = pass.ToString();
	}
	
	/// <summary>
	/// 「閉じる」ボタン押下時
	/// </summary>
	public void ButtonClose() {
		ConfirmManager.Instance.Dismiss(gameObject);
	}
}
