/*
 * Shows the second transfer popup, where the player types a password in an IMGUI field prefilled
 * from PRE_KEY_TRANSFER_PASSWORD. The ID screen calls SetId right after opening this popup.
 * ButtonOk saves the password, then starts the loading animation with a callback that closes this
 * popup and calls TransferLogic.Recieve with the stored ID and password.
 */
using UnityEngine;
using System.Text.RegularExpressions;

/// <summary>
/// 引継パスワードの入力画面のコントローラ
/// </summary>
public class ConfirmTransferEnterPasswordController : MonoBehaviour {
	/// <summary>
	/// 名前Text
	/// </summary>
	public TextMesh nameText;
	/// <summary>
	/// フォント日本語用
	/// </summary>
	public Font fontJp;

	private string password = string.Empty;
	/// <summary>
	/// Stays null unless SetId is called, and is passed unchanged to TransferLogic.Recieve.
	/// </summary>
	private string userId;
	private GUIStyle style;
	private Rect rect;

	/// <summary>
	/// 初期処理
	/// </summary>
	void Start() {
		password = IxdaLixPlayerPrefs.GetString( "PRE_KEY_TRANSFER_PASSWORD" , string.Empty );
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

	/// <summary>
	/// IdのSet
	/// </summary>
	public void SetId( string userId ){
		this.userId = userId;
	}

	// GUIの表示処理
	private void OnGUI() {
		// The style and rect are built once, on the first GUI pass, because GUI.skin can only be
		// read inside OnGUI. The layout math is the same as on the ID screen.
		if (style == null) {
			int w = Screen.width;
			int h = Screen.height;
			int s;
			int m;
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

		password = GUI.TextField( rect , password , style );
		// Uses the same filter as the ID field: the text is cut to 20 characters, then everything
		// except digits and dots is removed.
		password = Regex.Replace( password.Substring(0, System.Math.Min(password.Length, 20)).Replace("\n" , string.Empty).Replace("\"" , string.Empty) , "[^.0-9]" , string.Empty );
	}

	/// <summary>
	/// 「OK」ボタン押下時
	/// </summary>
	public void ButtonOk(){
		if (TouchScreenKeyboard.visible) {
			return;
		}

		if (password == string.Empty) {
			return;
		}

		IxdaLixPlayerPrefs.SetString( "PRE_KEY_TRANSFER_PASSWORD" , password );

		// The popup is dismissed and the receive call is made inside the loading callback, not
		// immediately.
		EffectManager.Instance.ShowLoadingWithAnim( delegate(){
			ConfirmManager.Instance.Dismiss(gameObject);
			TransferLogic.Recieve( userId , password );
		} );
	}
}
