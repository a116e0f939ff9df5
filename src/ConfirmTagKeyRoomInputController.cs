/*
 * Shows an on-screen text field for a tag-battle room key, keeps only digits and periods up to 20
 * characters, and on OK stores the key in IxdaLixPlayerPrefs and hands it to onFinish. Start loads
 * the last saved key into userId. OnGUI redraws and filters it on every GUI pass, and ButtonClear
 * empties it. ButtonOk saves under the same prefKey that Start reads, so the next opening starts
 * with the previous key.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class ConfirmTagKeyRoomInputController : MonoBehaviour
{
    public TextMesh nameText;

    public TextMesh noteText;

    private string userId;

    public Font fontJp;

    /// <summary>
    /// Key under which ButtonOk saves the accepted room key and from which Start reads it back.
    /// </summary>
    private string prefKey = "T_ROOM_KEY_CACHE";

    public Action<string> onFinish;

    private GUIStyle style;

    private Rect rect;

    // Use this for initialization
    private void Start()
    {
        TouchScreenKeyboard.hideInput = true;
        this.userId = IxdaLixPlayerPrefs.GetString(this.prefKey, string.Empty);
    }

    /// <summary>
    /// Closes through ConfirmManager without saving, so the previously stored key stays as it was.
    /// </summary>
    public void ButtonClose()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
        SingletonMonoBehaviour<ConfirmManager>.Instance.Pop();
    }

    public void ButtonClear()
    {
        this.userId = string.Empty;
    }

    private void OnGUI()
    {
        // ローディング表示中は何もする必要ない
        if (SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading())
        {
            return;
        }

        // The style and rect are built only on the first pass that is not skipped for loading,
        // then reused, so they keep the screen size of that moment. The layout fits a 720x1280
        // portrait frame inside the display. For a 1080x1920 display, 1080*1280/720 = 1920 is not
        // greater than 1920, so the frame is 1080x1920, the font is 60 px and the rect is x 75, y
        // 935, width 930, height 90.
        if (this.style == null)
        {
            int displayWidth = Screen.width;
            int displayHeight = Screen.height;
            int screenWidth;
            int screenHeight;

            if (((displayWidth * 1280) / 720) > displayHeight)
            {
                screenWidth = (displayHeight * 720) / 1280;
                screenHeight = displayHeight;
            }
            else
            {
                screenWidth = displayWidth;
                screenHeight = (displayWidth * 1280) / 720;
            }

            this.style = new GUIStyle(GUI.skin.textField);
            this.style.alignment = TextAnchor.UpperCenter;
            this.style.fontSize = (screenHeight * 40) / 1280;
            this.style.font = this.fontJp;
            this.style.normal.textColor = Color.white;

            this.rect = new Rect(
                (displayWidth - screenWidth) / 2 + ((screenWidth * 50) / 720),
                (displayHeight / 2) - ((screenWidth * 30) / 1280),
                (screenWidth * 620) / 720,
                (screenHeight * 60) / 1280
                );

            // レクト.xは.textフィールドを表示する左からのpx位置
            // レクト.yは.textフィールドを表示する上からのpx位置
            // レクトの幅は.テキストフィールドの幅
            // 高さ.とputフィールドの高さ
        }

        // 数字とピリオド以外を除去する
        this.userId = GUI.TextField(this.rect, this.userId, this.style);
        // Text is cut to 20 characters before filtering, so the kept key can be shorter than 20;
        // for example "12 3a.4" becomes "123.4".
        this.userId = Regex.Replace(this.userId.Substring(0, Math.Min(this.userId.Length, 20))
                .Replace("\n", string.Empty)
                .Replace("\"", string.Empty), "[^.0-9]", string.Empty);
    }

    public void ButtonOk()
    {
        // キーボード表示されたら反応しない
        if (TouchScreenKeyboard.visible)
        {
            return;
        }

        // 空だったら入力してないものとして反応しない
        if (string.IsNullOrEmpty(this.userId))
        {
            // Nothing is saved and onFinish is not called, so the popup stays open until a
            // non-empty key is entered.
            return;
        }

        // 入力できたらセーブしてタグバトル入室画面に戻る
        IxdaLixPlayerPrefs.SetString(this.prefKey, this.userId);
        // The key is saved before the popup is dismissed and before onFinish receives it, so Start
        // restores this value on the next opening.
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
        if (this.onFinish != null)
        {
            this.onFinish(this.userId);
        }
    }
}
