/*
 * An IMGUI text field for editing the player's friend comment. It starts from the saved comment,
 * limits and filters the text every frame, and saves it when OK is pressed.
 */
using UnityEngine;
using System;

public class PopUpFriendCommentController : MonoBehaviour {
	public TextMesh nameText;
	string comment;
	public Font fontJp;
	public Action onFinish;
	GUIStyle style;
	Rect rect;
	void Start(){
		// "Message" is used when no comment has been saved yet.
		comment = IxdaLixPlayerPrefs.GetString("PRE_KEY_USECOMMENT", "Message");
		TouchScreenKeyboard.hideInput = true;
	}

	void OnGUI(){
		// The style and rect are built once, for a 720x1280 portrait layout fitted into the
		// screen. For example, a 1920x1080 screen gives 1920 * 1280 / 720 = 3413, which is more
		// than 1080, so w = 1080 * 720 / 1280 = 607 and h = 1080. The rect's x is then 1313 / 2 +
		// 607 * 25 / 720 = 656 + 21 = 677.
		if(style == null){
			int W = Screen.width;
			int H = Screen.height;
			int w, h;
			if(W * 1280 / 720 > H){
				w = H * 720 / 1280;
				h = H;
			}else{
				w = W;
				h = W * 1280 / 720;
			}
			style = new GUIStyle(GUI.skin.textField);
			style.alignment = TextAnchor.UpperCenter;
			style.fontSize = (int)(h * 26 / 1280);
			style.font = fontJp;
			rect = new Rect((int)((W-w)/2 + w * 25 / 720), 
			                         H / 2 - w * 30 / 1280, w * 670 / 720, ((int)(h*60/1280))*1.3F);
		}
		comment = GUI.TextField(rect, comment, style);
		// The text is cut to 50 characters before the word check, and a line break is inserted
		// after character 25 when the text is longer. FriendStatusController removes line breaks
		// again before it displays the message.
		comment = comment.Substring(0, Math.Min(comment.Length, 50));
		comment = PopUpTournamentNameController.CheckWord(comment);
		if(comment.Length > 25){
			comment = comment.Insert(25, "\n");
		}
	}

	/// <summary>
	/// Counts occurrences of c by removing them and comparing lengths. For example, "a\nb\n" with
	/// '\n' gives 4 - 2 = 2.
	/// </summary>
	public int CountChar(string s, char c){
		return s.Length - s.Replace(c.ToString(), string.Empty).Length;
	}
			
	public void ButtonOk(){
		// Taps are ignored while the on-screen keyboard is visible, so the text being typed is not
		// saved half-finished.
		if(TouchScreenKeyboard.visible){
			return;
		}
		IxdaLixPlayerPrefs.SetString("PRE_KEY_USECOMMENT", comment);
		SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(gameObject);
		if(onFinish != null){
			onFinish();
		}
	}
}
