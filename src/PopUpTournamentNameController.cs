/*
 * Popup for the player's tournament display name, saved under "PRE_KEY_USERNAME", the same key the
 * tournament result screen reads for the record name. Start loads the stored name, defaulting to
 * "unknown". OnGUI cuts it to 8 characters and filters it on each pass, and ButtonOk saves it and
 * calls onFinish. CheckWord strips a fixed set of forbidden characters and is also used by the
 * deck-name popup.
 */
using System;
using System.Text.RegularExpressions;
using UnityEngine;

public class PopUpTournamentNameController : MonoBehaviour
{
    public TextMesh nameText;

    private string userName;

    public TextMesh noteText;

    public Font fontJp;

    public Action onFinish;

    private GUIStyle style;

    private Rect rect;

    // Use this for initialization
    private void Start()
    {
        this.userName = IxdaLixPlayerPrefs.GetString("PRE_KEY_USERNAME", "unknown");
        TouchScreenKeyboard.hideInput = true;
    }

    private void OnGUI()
    {
        // ローディング表示中は何もする必要ない
        if (SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading())
        {
            return;
        }

        // Built on the first non-loading pass and reused. For a 1080x1920 display the frame is
        // 1080x1920, giving a 60 px font and a field 930 wide and 90 high, centred horizontally.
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

        // 8文字以上入力できなくする
        // 改行禁止する
        this.userName = GUI.TextField(this.rect, this.userName, this.style);
        // Filtering runs after the 8-character cut on every GUI pass, so pasted text longer than 8
        // keeps only its first 8 characters, minus any forbidden ones among them.
        this.userName = CheckWord(this.userName.Substring(0, Math.Min(this.userName.Length, 8)));
    }

    public void ButtonOk()
    {
        // キーボード表示されたら反応しない
        if (TouchScreenKeyboard.visible)
        {
            return;
        }

        if (this.userName == string.Empty)
        {
            // A name emptied by the user or by the filter is saved as a default name rather than
            // as an empty string.
            this.userName = "名無し";
        }

        IxdaLixPlayerPrefs.SetString("PRE_KEY_USERNAME", this.userName);
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);

        if (this.onFinish != null)
        {
            this.onFinish();
        }
    }

    public static string CheckWord(string input)
    {
        // 使えない文字
        char[] ng = new char[] { '^', '\\', '"', '!', '#', '%', '<', '>', '(', ')', '&', ' ', '　', '©', '\'', '$', '-', '+', '|', '/', '\n' };
        string ngString = new string(ng);

        // Regex.Escape leaves '-' unescaped, but inside a character class a bare '-' between two
        // characters forms a range, so it is escaped by hand. The class then matches any single
        // listed character, so "a b-c!" becomes "abc".
        string pattern = string.Format("[{0}]", Regex.Escape(ngString).Replace("-", "\\-"));
        string res = Regex.Replace(input, pattern, string.Empty);
        return res;
    }
}
