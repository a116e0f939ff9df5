/*
 * Runs a comment panel that slides in from below. It holds two or three pages of comments, each
 * page giving one string per record part, and Next and Back cycle through them with wraparound.
 * Show and Hide tween the panel by 539 units, and isMoving blocks a second tween until iTween
 * calls MoveFinish. SendText sends a message to the server, hides the panel, and echoes the
 * message locally to the current screen under the player's own ID.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

public class PopupTGEventCommentController : MonoBehaviour, ISendText
{
    /// <summary>
    /// Set while a slide tween runs and cleared only by MoveFinish.
    /// </summary>
    public bool isMoving;
	public IxdaLixPart[] comentRecordArray;
	private List<string[]> commentList;
	private int nowIndex;

    /// <summary>
    /// true :　非表示 false : 表示
    /// </summary>
    public bool isHide = true;

    /// <summary>
    /// before and center are always added, and after is optional, giving 2 or 3 pages. Each call
    /// restarts at the first page.
    /// </summary>
    public void SetComment(string[] before, string[] center, string[] after)
    {
        nowIndex = 0;
        commentList = new List<string[]>();
        commentList.Add(before);
        commentList.Add(center);
        if (after != null)
        {
            commentList.Add(after);
        }
        UpdateView();
    }

    #region Button
    public void ButtonNext()
    {
        if (commentList == null)
        {
            return;
        }
        // Wraps forward: with 3 pages, index 2 moves to 3 and resets to 0.
        nowIndex++;
        if (nowIndex >= commentList.Count)
        {
            nowIndex = 0;
        }
        UpdateView();
    }

    public void ButtonBack()
    {
        if (commentList == null)
        {
            return;
        }
        nowIndex--;
        if (nowIndex < 0)
        {
            // Wraps backward from 0 to the last page.
            nowIndex = commentList.Count - 1;
        }
        UpdateView();
    }
    #endregion

    void UpdateView()
    {
        int index = 0;
        foreach (IxdaLixPart part in comentRecordArray)
        {
            // The nth record part shows the nth string of the current page, so each page needs at
            // least as many strings as comentRecordArray has parts. SetComment must have run
            // first.
            part.part.GetComponent<PartTagCommentRecord>().ShowComment(commentList[nowIndex][index]);
            index++;
        }
    }

    #region 画面の上から現れたり、そちらにいったり

    public void Show(float spped = 0.1f)
    {
        if (isMoving)
        {
            return;
        }
        if (!isHide)
        {
            return;
        }
        isMoving = true;
        iTween.Stop(gameObject);
        // The panel snaps to the hidden position and then moves up by the same distance, so it
        // always ends at y 0 whatever a stopped tween left behind.
        transform.SetLocalPositionY(-530f - 9f);
        TweenFacade.MoveXYBy(gameObject, spped, 0f, 530f + 9f, gameObject, "MoveFinish");
        isHide = false;
    }

    /// <summary>
	/// タグにこのボタンを押された時に隠す
    /// </summary>
    public void Hide(float spped = 0.1f)
    {
        if (isMoving)
        {
            return;
        }
        if (isHide)
        {
            return;
        }
        isMoving = true;
        iTween.Stop(gameObject);
        // Mirrors Show: the panel snaps to y 0 and then moves down by 539.
        transform.SetLocalPositionY(0f);
        TweenFacade.MoveXYBy(gameObject, spped, 0f, -530f - 9f, gameObject, "MoveFinish");
        isHide = true;
    }

    void MoveFinish()
    {
        isMoving = false;
    }
    #endregion

    #region プレイヤーの発言のUI表示
    /// <summary>
    /// 送信したメッセージを表示して隠す
    /// </summary>
    public void SendText(string message)
    {
        // The server result is ignored, so the local echo does not wait for it.
        SingletonMonoBehaviour<TGMoClientController>.Instance.SendMessageToS(message, (result) =>
        {
        });
        Hide();
        var iTagMessageRecievable = SingletonMonoBehaviour<ScreenManager>.Instance.screen.GetComponentInChildren(typeof(ITagMessageRecievable)) as ITagMessageRecievable;
        // The echo carries the player's own Photon ID, so the screen shows it on the player's own
        // view.
        iTagMessageRecievable.RecieveMessage(message, PhotonNetwork.player.ID.ToString());
    }
    #endregion

    public void CloseButton()
    {
		SoundManagerFacede.Instance.PlayEffect("SfxOkomove");
        if (isHide)
        {
            Show();
        }
        else
        {
            Hide();
        }
    }
}
