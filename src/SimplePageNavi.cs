/*
 * Holds a current and a last page, shows both numbers, and wraps around when the next or back
 * button moves past either end, passing each new page to the listener given to Init. Init has to
 * run before the buttons are used, because the button handlers call the listener directly. With a
 * single page Init hides the whole navigation object.
 */
using UnityEngine;
using System;

public class SimplePageNavi : MonoBehaviour
{
    /// <summary>今：</summary>
    public TextMesh nowPageText;

    /// <summary>戻ボタン</summary>
    public GameObject backButton;

    /// <summary>進ボタン</summary>
    public GameObject nextButton;

    /// <summary>最終ページ：</summary>
    public TextMesh lastPageText;

    /// <summary>今：</summary>
    private int nowPage;

    /// <summary>最終ページ：</summary>
    private int lastPage;

    /// <summary>リスナー</summary>
    private Action<int> onPageChangeListener;

    /// <summary>
    /// 今のページの更新
    /// </summary>
    /// <param name="nowPage"></param>
    public void UpdateNowPage(int nowPage)
    {
        // Sets the page without clamping it and without calling the listener, so only the display
        // changes.
        this.nowPage = nowPage;
        UpdateView();
    }

    /// <summary>
    /// ペジ情報をセットする
    /// nowは以上、last以下を指定すること
    /// </summary>
    /// <param name="nowPage"></param>
    /// <param name="lastPage"></param>
    public void Init(int nowPage, int lastPage, Action<int> onPageChangeListener)
    {
        // Out-of-range input is only logged; the one case that is corrected is now above last,
        // which is clamped to last.
        if (nowPage < 1)
        {
            Debug.LogError("now shouldn't be under 1 but :" + nowPage);
        }
        if (lastPage < 1)
        {
            Debug.LogError("last shouldn't be under 1 but :" + lastPage);
        }
        if (nowPage > lastPage)
        {
            Debug.LogError("now shouldn't over last but now:" + nowPage+" last:"+lastPage);
            nowPage = lastPage;

        }
        this.nowPage = nowPage;
        this.lastPage = lastPage;
        this.onPageChangeListener = onPageChangeListener;
        UpdateView();

        // With only one page, navigation is pointless, so the object is hidden.
        if (nowPage == 1 && lastPage == 1)
        {
            this.gameObject.SetActive(false);
        }
        else
        {
            this.gameObject.SetActive(true);
        }
    }

    /// <summary>
    /// 画面更新
    /// </summary>
    private void UpdateView()
    {
        if (nowPageText != null)
        {
            nowPageText.text = nowPage + "";
        }
        if (lastPageText != null)
        {
            lastPageText.text = lastPage + "";
        }
        //戻ボタンと進ボタンの処理
        if (lastPage >= 2)
        {
            nextButton.SetActive(true);
            backButton.SetActive(true);
        }
        else
        {
            //lastPage == 1 の時
            if (nowPage == lastPage)
            {
                nextButton.SetActive(false);
            }
            else
            {
                nextButton.SetActive(true);
            }
            if (nowPage == 1)
            {
                backButton.SetActive(false);
            }
            else
            {
                backButton.SetActive(true);
            }
        }
    }

    /// <summary>
    /// 次へ処理
    /// </summary>
    public void ButtonNext()
    {
        // Moving past the last page wraps to page 1; with lastPage 2, next from page 2 gives 1.
        nowPage++;
        if (nowPage > lastPage)
        {
            nowPage = 1;
        }
        UpdateView();
        onPageChangeListener(nowPage);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
    }

    /// <summary>
    /// 戻へ処理
    /// </summary>
    public void ButtonBack()
    {
        // Moving back from page 1 wraps to lastPage.
        nowPage--;
        if (nowPage < 1)
        {
            nowPage = lastPage;
        }
        UpdateView();
        onPageChangeListener(nowPage);
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
    }
}
