/*
 * Popup for editing a deck name in an on-screen text field, limited to 8 characters and filtered
 * by PopUpTournamentNameController.CheckWord. SetPrefKey must be called before the field is drawn
 * or OK is pressed. It sets both the key that ButtonOk saves under and the starting text; Start
 * only hides the mobile keyboard's input line.
 */
using System;
using UnityEngine;

public class PopUpDeckNameController : MonoBehaviour
{
    public TextMesh nameText;

    public TextMesh noteText;

    private string userName;

    public Font fontJp;

    public Action onFinish;

    private GUIStyle style;

    private Rect rect;

    private string prefKey;

    // Use this for initialization
    private void Start()
    {
        TouchScreenKeyboard.hideInput = true;
    }

    public void SetPrefKey(string prefKey, string defName)
    {
        this.prefKey = prefKey;
        // Loads the saved name, or defName when nothing is stored under prefKey.
        this.userName = IxdaLixPlayerPrefs.GetString(prefKey, defName);
    }

    private void OnGUI()
    {
        // ローディング表示中は何もする必要ない
        if (SingletonMonoBehaviour<EffectManager>.Instance.isShownLoading())
        {
            return;
        }

        // Built once and cached, fitting a 720x1280 portrait frame in the display. For a 1920x1080
        // landscape display, 1920*1280/720 = 3413 exceeds 1080, so the frame is 607x1080, centred
        // with a left offset of 656, and the font is 33 px.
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
        // The cut to 8 characters comes before CheckWord, so removed characters can leave a
        // shorter name; "ab cd ef gh" is cut to "ab cd ef" and kept as "abcdef".
        this.userName = PopUpTournamentNameController.CheckWord(this.userName.Substring(0, Math.Min(this.userName.Length, 8)));
    }

    public void ButtonOk()
    {
        // キーボード表示されたら反応しない
        if (TouchScreenKeyboard.visible)
        {
            return;
        }

        // An empty name is replaced by a default before saving, so once the keyboard is hidden OK
        // always saves and closes the popup.
        if (this.userName == string.Empty)
        {
            this.userName = "名無し";
        }

        IxdaLixPlayerPrefs.SetString(this.prefKey, this.userName);
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);

        if (this.onFinish != null)
        {
            this.onFinish();
        }
    }
}
