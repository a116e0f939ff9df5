/*
 * Reward dialog for finishing first in a tournament ranking, with buttons that open share pages
 * carrying a message about the current course. ShowTurnReward or ShowDeckCostReward must be called
 * before any share button. They set the province and the message template that the share methods
 * fill with the course name.
 */
using System;
using UnityEngine;

public class ConfirmTournamentRewardController : MonoBehaviour
{
    // コース名
    public TextMesh courseText;

    public Action callback;

    private Province province;
    private string postMessage = string.Empty;

    /**
    * 回答数1位の場合表示する
    */
    public void ShowTurnReward()
    {
        this.province = TournamentLogic.GetProvince();
        // The {0} placeholder is filled with province.nameJp only when a share button builds its
        // link.
        this.postMessage = "ゆる山ハイキング「{0}」コースを最速ハイカー10人中1着に！ ゲームで学ぶ英単語 #英語物語";
        this.courseText.text = string.Format("「{0}」コースで\n最速ハイカーに！", this.province.nameJp);
    }

    /**
    * デッキコスト1位の場合表示する
    */
    public void ShowDeckCostReward()
    {
        this.province = TournamentLogic.GetProvince();
        this.postMessage = "ゆる山ハイキング「{0}」コースを最軽装ハイカー10人中1位に！ ゲームで学ぶ英単語 #英語物語";
        this.courseText.text = string.Format("「{0}」コースで\n最軽装ハイカーに！", this.province.nameJp);
    }

    public void ButtonOk()
    {
        SingletonMonoBehaviour<ConfirmManager>.Instance.Dismiss(this.gameObject);
        if (this.callback != null)
        {
            this.callback();
        }
    }

    public void ShareTweetButton()
    {
        // The hashtag and the formatted message are URI-escaped separately before being joined
        // into the query string.
        Application.OpenURL("http://twitter.com/share?url=http://game-server.example&hashtags=" + Uri.EscapeUriString("英語物語") + "&text=" + Uri.EscapeUriString(string.Format(this.postMessage, this.province.nameJp)));
    }

    public void ShareFacebookButton()
    {
        Application.OpenURL("https://www.facebook.com/sharer/sharer.php?u=http://game-server.example");
    }

    public void ShareLineButton()
    {
        // Only the formatted message is escaped; the server address is appended right after it as
        // is.
        Application.OpenURL("http://line.me/R/msg/text/?" + WWW.EscapeURL(string.Format(this.postMessage, this.province.nameJp)) + "http://game-server.example");
    }
}
