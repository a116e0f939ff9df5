/*
 * Shows a popup with an IMGUI text field for entering a transfer ID, prefilled from the value last
 * saved under PRE_KEY_TRANSFER_USERID. OnGUI redraws and filters the field on every GUI pass.
 * ButtonOk saves the ID and opens the password popup, passing the ID to it through SetId.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 引継IDの入力画面のコントローラ
/// </summary>
public class ConfirmTransferEnterIdController : MonoBehaviour {
	/// <summary>
	/// 名前Text
	/// </summary>
	public TextMesh nameText;
	/// <summary>
	/// フォント日本語用
	/// </summary>
	public Font fontJp;

	private string userId = string.Empty;
	private GUIStyle style;
	private Rect rect;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Start() {
		userId = IxdaLixPlayerPrefs.GetString( "PRE_KEY_TRANSFER_USERID" , string.Empty );
		TouchScreenKeyboard.hideInput = true;
	}
	
	/// <summary>
	/// 「閉じる」ボタン押下時
	/// </summary>
	public void ButtonClose(){
		if (TouchScreenKeyboard.visible) {
			return;
		}
		ConfirmManager.Instance.Dismiss(gameObject);
	}

	// GUIの表示処理
	private void OnGUI() {
		if (style == null) {
			int w = Screen.width;
			int h = Screen.height;
			int s;
			int m;
			// Fits a 720x1280 portrait area to the screen. For example, 1080x1920 gives 1920,
			// which is not greater than 1920, so s=1080 and m=1920, giving font size 60 and a
			// 930x90 field at x=75, y=935 (integer division throughout).
			if (w * 1280/720 > h) {
				s = h * 720 / 1280;
				m = h;
			}
			else {
				s = w;
				m = w * 1280 / 720;
			}
			style = new GUIStyle(GUI.skin.textField);
			style.alignment = TextAnchor.UpperCenter;
			style.fontSize = m * 40/1280;
			style.font = fontJp;
			rect = new Rect( (w - s) / 2 + s * 50/720 , h/2 - s * 30/1280 , s * 620/720 , m * 60/1280 );
		}

		userId = GUI.TextField( rect , userId , style );
		// Truncates to 20 characters first and then keeps only digits and dots, so "ab12.3"
		// becomes "12.3" and the result never exceeds 20 characters.
		userId = Regex.Replace( userId.Substring(0, System.Math.Min(userId.Length, 20)).Replace("\n" , string.Empty).Replace("\"" , string.Empty) , "[^.0-9]" , string.Empty );
	}

	/// <summary>
	/// 「OK」ボタン押下時
	/// </summary>
	public void ButtonOk(){
		if (TouchScreenKeyboard.visible) {
			return;
		}

		// The ID is not saved and the next popup is not opened until at least one digit or dot has
		// been entered.
		if (userId == string.Empty) {
			return;
		}

		IxdaLixPlayerPrefs.SetString( "PRE_KEY_TRANSFER_USERID" , userId );

		ConfirmManager.Instance.ShowConfirm( "ConfirmTransferEnterPassword" , true ).GetComponent<ConfirmTransferEnterPasswordController>().SetId( userId );
	}
}
