/*
 * Keeps a text mesh's digits full-width. Each frame it compares the text with the last converted
 * value and, when other code has changed it, rewrites ASCII digits 0–9 as their full-width forms.
 */
using UnityEngine;

public class ConvertFuckinNumToGoodNum : MonoBehaviour
{
	// 表示文字を操作するコンポーネント
	private TextMesh _textMesh;

	// 前回のテキスト（アニメーション再生の判定用）
	private string _textOld = string.Empty;

	// 初期化
	void Start ()
	{
		_textMesh = base.gameObject.GetComponent<TextMesh> ();
	}

	// 毎フレーム更新
	void Update ()
	{
		if (_textOld != _textMesh.text) {
			refresh ();
		}
	}

	//文字を更新
	private void refresh ()
	{
		_textMesh.text = convert (_textMesh.text);
		// Storing the converted text stops the next frame from seeing a change and converting
		// again.
		_textOld = _textMesh.text;
	}

	//数値を全角に変換
	private string convert (string text)
	{
		string no = "０１２３４５６７８９";
		string temp = string.Empty;
		string ss = string.Empty;

		for (int i = 0; i < text.Length; i++) {			
			ss = text.Substring (i, 1);
			bool flag = false;

			for (int j = 0; j <= 9; j++) {
				// For example, "Lv12" becomes "Lv１２"; every other character, including a digit
				// that is already full-width, is copied unchanged.
				if (ss == j.ToString ()) {
					temp = temp + no.Substring (j, 1);
					flag = true;
				}
			}
			if (!flag) {
				temp = temp + ss;
			}
		}
		return temp;
	}
}
