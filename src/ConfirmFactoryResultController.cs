/*
 * Fills a result popup with the correct-answer count and study time, shows a stamp sprite chosen
 * from that count, and runs a stored callback when OK closes the popup. ShowResult sets the
 * callback, so it has to run before ButtonOk for the callback to fire. The share button posts a
 * fixed hashtag text and does not include the shown results.
 */
using UnityEngine;

public class ConfirmFactoryResultController : MonoBehaviour {

	public TextMesh correctAmountText;
	public TextMesh timeAmountText;

	public SpriteRenderer imageSprite;

	/// <summary>
	/// Posts only the fixed hashtag text through EasyShare.Tweet; the counts shown by ShowResult
	/// are not part of the message.
	/// </summary>
	public void ButtonTwitter(){
        string text;
        text = " #英語物語 ";

        EasyShare.Tweet(text, true, "ScreenFriend", string.Empty);
    }

    /// <summary>
    /// Set by ShowResult and invoked by ButtonOk; null means OK only closes the popup.
    /// </summary>
    private System.Action action;

	public void ShowResult(int correctAmount, int timeAmount, System.Action action){
        this.action = action;

		//文字の表示
		this.correctAmountText.text = string.Format("{0}問正解！", correctAmount);
		
		// timeAmount is split into whole minutes and leftover seconds, e.g. 125 gives 2 and 5.
		int minute = timeAmount/60;
		int seccond = timeAmount%60;
		this.timeAmountText.text = string.Format("{0}分{1}秒学習したよ！", minute, seccond);
		

		//画像
        int stampNo = 0;
		/*
		 * ★1:うわーんできないよー！スタンプ
		 * ★2:完璧だよー！スタンプ
		 * ★3:完全攻略スタンプ
		 * ★4:リアリストスタンプ
		 * ★5:特別講師スタンプ
		 * ★6:ツウスタンプ
		 * ★7:博士スタンプ
		 * ★8:賢人スタンプ
		 * ★9:大英雄スタンプ
		 * ★10:大英雄スタンプ
         * ★11:歴戦スタンプ
         * ★12:本物スタンプ
         * ★13:伝説スタンプ
         * ★14:英雄スタンプ
         * ★15:天才スタンプ
         * ★16:至宝スタンプ
         * ★17:神のスタンプ
         * ★18:チャンピオンスタンプ
         * ★19:覇者スタンプ
         * ★20:テイアスタンプ
         * ★21:マスタースタンプ
         * ★22:始祖スタンプ
         * ★23:ロストスタンプ
         * ★24:不老スタンプ
		 */
		if(correctAmount < 5) stampNo = 34;
		else if(correctAmount < 10) stampNo = 18;
		else if(correctAmount < 20) stampNo = 1;
		else if(correctAmount < 30) stampNo = 35;
		else if(correctAmount < 40) stampNo = 7;
		else if(correctAmount < 50) stampNo = 31;
		else if(correctAmount < 60) stampNo = 17;
		else if(correctAmount < 70) stampNo = 2;
		else if(correctAmount < 80) stampNo = 37;
		else if(correctAmount < 90) stampNo = 36;

        else if(correctAmount < 100) stampNo = 22;
        else if(correctAmount < 144) stampNo = 27;
        else if(correctAmount < 146) stampNo = 30;
        else if(correctAmount < 150) stampNo = 27;
        else if(correctAmount < 200) stampNo = 20;
        else if(correctAmount < 300) stampNo = 8;
        else if(correctAmount < 400) stampNo = 10;
        else if(correctAmount < 500) stampNo = 15;
        else if(correctAmount < 600) stampNo = 33;
        else if(correctAmount < 700) stampNo = 13;
        else if(correctAmount < 800) stampNo = 23;
        else if(correctAmount < 900) stampNo = 14;
        else if(correctAmount < 1000) stampNo = 39;
        else stampNo = 40;


		// stampNo comes from the first threshold in the chain above that the count is below, e.g.
		// 45 correct fails every test up to < 50 and gives 31, so the path is
		// Sprite/Stamp/Stamp31; 144 and 145 give 30, 146 to 149 fall back to 27, and 1000 or more
		// gives 40.
		string path = "Sprite/Stamp/Stamp" + stampNo;
        // Resources.Load returns null when no asset exists at the path, which leaves the renderer
        // with no sprite.
        this.imageSprite.sprite = Resources.Load<Sprite>(path);
	}

    /// <summary>
    /// Dismisses the popup first and then runs the callback, so the callback runs with this popup
    /// already handed to ConfirmManager.
    /// </summary>
    public void ButtonOk() {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
        //アクションがあれば実行する
        if (this.action != null) {
            this.action();
        }
    }
}
