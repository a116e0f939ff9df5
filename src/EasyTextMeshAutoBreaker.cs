/*
 * Rewraps a TextMesh's text so no line is wider than widthInLocal. It measures words or characters
 * by assigning trial strings to the TextMesh and reading its renderer bounds. AutoBreak first
 * measures one space, then either wraps at space-separated words or hands the work to
 * AutoBreakForJp, which wraps character by character when forJp is set; both paths write the
 * result back and invoke onBreakFinish. With needDic set, the word path also records a world-space
 * rectangle per word, and OnClick hit-tests the mouse against those rectangles. If the space width
 * measures zero, breaking stays true and Update retries AutoBreak every frame.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using UnityEngine;
using Object = UnityEngine.Object;

//! @brief 文字列の自動改行
//! @details
//! 文字列が長すぎる場合に自動で改行する。\n\t判定は半角・全角スペースのみ。
//! @note TextMesh専用。
[RequireComponent(typeof(TextMesh))]
[ExecuteInEditMode]
public class EasyTextMeshAutoBreaker : MonoBehaviour
{
    //! @brief 使用するTextMeshのインスタンス
    TextMesh textMesh;
    //! @brief 改行実施前の文字列
    string origineText;
    //! @brief 改行後の文字列
    StringBuilder breakedText;
    //! @brief 日本語向けに1文字単位で改行するかどうかのフラグ
    public bool forJp;
    //! @brief 自動改行終了時にコールされるDelegate
    //! @sa AutoBreak, AutoBreakOnAwake
    public Action onBreakFinish;
    //! @brief awake時に自動改行を実施するかどうかを設定するフラグ
    public bool autoBreakOnAwake;
    //! @brief 文字列のGameObjectが表示されているエリアの矩形が入ったリスト
    Dictionary<Rect, string> rectList;
    //! @brief 単語単位でこの矩形データ生成するかどうかのフラグ
    //! @details このフラグをONにすると単語単位でのタップ判定が有効になる。
    public bool needDic;
    //! @brief 処理中かどうかを判定するフラグ
    bool breaking;

    //! @brief 改行条件となる横幅の最大値
    public float widthInLocal = 600;

    /// <summary>
    /// Punctuation that may never begin a line: when one of these overflows the width, it stays on
    /// the current line instead of following a newline.
    /// </summary>
    string[] nonBreakString = { ",", "。", "、", ".", "!", "?", "！", "？" };

    //! "@brief インスタンス生成時に\n"
    //! "@detail"
    //! "    TextMeshのインスタンス取得\n"
    //! "    autoBreakOnAwake=trueなら自動改行を実施"
    void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        if (autoBreakOnAwake) AutoBreak();
    }

    void Update()
    {
        // breaking is still true only when AutoBreak returned early because the space width
        // measured zero, so this retries each frame until a measurement succeeds.
        if (breaking)
        {
            AutoBreak();
        }
    }

    //! @param[in] onBreaked 自動改行終了時にコールされるDelegate
    //! @details
    //! textMeshの文字列を取得して自動改行を実施。
    //! 改行実施後はonBreakedをコールしつつ、breakedTextに改行後の文字列を格納する。
    //! 文字列は半角・全角スペース単位で分割され、
    //! "        分割された文字列が"
    //! "        1.改行実施エリアを超えた場合は改行を入れて次の行へ"
    //! "        2.改行エリアを超えなかった場合は半角スペースを入れて次の単語へ"
    public void AutoBreak(Action onBreaked = null)
    {
        // A fresh dictionary for each run drops rectangles from the previous layout; only the word
        // path fills it.
        if (needDic) rectList = new Dictionary<Rect, string>();

        // The stored callback is replaced only when one is given, so the Update retry, which
        // passes none, still fires the earlier callback.
        if (onBreaked != null) onBreakFinish = onBreaked;
        breaking = true;

        // Local distance covered by one world unit on each axis. Multiplying world-space renderer
        // bounds by it gives local widths comparable with widthInLocal, and dividing converts
        // back; an unrotated uniform scale of 2 gives 0.5.
        var point = transform.InverseTransformPoint(new Vector3(1, 1, 0)) - transform.InverseTransformPoint(new Vector3(0, 0, 0));
        var xScale = (float)(point.x);
        var yScale = (float)(point.y);

        breakedText = new StringBuilder();
        // Non-breaking spaces become ordinary spaces so they also serve as break points.
        origineText = textMesh.text.Replace('\u00A0',' ');

        //半角スペースの幅を計測
        textMesh.text = "1 1";
        var width = textMesh.GetComponent<Renderer>().bounds.size.x * xScale;
        textMesh.text = "1";
        // Space width is the width of "1 1" minus twice the width of "1", e.g. 30 − 2×10 = 10; the
        // TextMesh text stays overwritten until it is restored or replaced below.
        width -= textMesh.GetComponent<Renderer>().bounds.size.x * xScale * 2;

        //スペースの幅が取得できない場合は改行を実施しない
        if (width == 0)
        {
            // Restores the text that the measurement overwrote; breaking remains true so Update
            // tries again.
            textMesh.text = origineText;
            return;
        }

        breaking = false;

        if (forJp)
        {
            textMesh.text = origineText;
            AutoBreakForJp();
            return;
        }

        // Padding each newline with spaces makes it a token of its own after splitting on half-
        // and full-width spaces, e.g. "a\nb" gives "a", "\n", "b"; consecutive spaces give empty
        // tokens, which add no width but are still appended.
        var lines = origineText.Replace("\n", " \n ").Split(new char[] { ' ', '　' });

        // nowWidth is the local width used on the current line, trailing spaces included;
        // nowHeigth counts rows for the rectangle y positions.
        var nowWidth = 0.0f;
        var nowHeigth = 0;

        for (int i = 0; i < lines.Length; ++i)
        {
            var line = lines[i];

            textMesh.text = line;
            var sizeW = textMesh.GetComponent<Renderer>().bounds.size.x * xScale;
            var sizeH = textMesh.GetComponent<Renderer>().bounds.size.y * yScale;

            // A word wider than a whole line cannot fit anywhere, so it is split before whichever
            // character overflows; no rectangle is recorded for such a word.
            if (sizeW > widthInLocal)
            {
                for (int j = 0; j < lines[i].Length; ++j)
                {
                    var c = lines[i].Substring(j, 1);
                    textMesh.text = c;
                    var w = textMesh.GetComponent<Renderer>().bounds.size.x * xScale;

                    if (c == "\n") nowWidth = 0.0f;
                    else nowWidth += w;
                    // 禁則文字
                    if (nowWidth > widthInLocal && Array.IndexOf(nonBreakString, c) < 0)
                    {
                        breakedText.Append("\n");
                        // The character that overflowed opens the new line, so its width seeds
                        // nowWidth.
                        nowWidth = w;
                    }
                    breakedText.Append(c);
                }
                if (nowWidth != 0) breakedText.Append(" ");
                nowWidth += width;

                continue;
            }

            // A newline token resets the width and advances the row; the "\n" itself is appended
            // further down.
            if (line == "\n")
            {
                nowWidth = 0.0f;
                ++nowHeigth;
            }
            else if (line != " " && line != string.Empty)
            {
                // World-space rect: x advances by the local width used so far, converted back with
                // /xScale, and y steps down one line height × lineSpacing per row, then one more
                // height so the rect covers the text.
                Rect rect = new Rect();
                if (needDic)
                    rect = new Rect(
                    transform.position.x + nowWidth / xScale,
                    transform.position.y - nowHeigth * textMesh.lineSpacing * (sizeH) / yScale - sizeH / yScale,
                    sizeW / xScale,
                    sizeH / yScale
                    );
                nowWidth += sizeW;

                // Wraps before the word when it overflows, but never for a zero-width word. E.g.
                // with widthInLocal 600, nowWidth 550 and a word 80 wide, 630 > 600, so the new
                // line holds 80 plus one space.
                if (nowWidth > widthInLocal && sizeW != 0.0f)
                {
                    breakedText.Append("\n");
                    nowWidth = sizeW + width;
                    ++nowHeigth;

                    if (needDic)
                        rect = new Rect(
                        transform.position.x,
                        transform.position.y - nowHeigth * textMesh.lineSpacing * (sizeH) / yScale - sizeH / yScale,
                        sizeW / xScale,
                        sizeH / yScale
                        );
                }
                else nowWidth += width;

                // Dictionary.Add throws ArgumentException if the same Rect is already a key, so
                // keys must stay distinct within one run.
                if (needDic) rectList.Add(rect, line);


            }

            breakedText.Append(line);
            // The separating space is omitted right after a newline, where nowWidth is 0.
            if (nowWidth != 0) breakedText.Append(" ");
        }
        // The wrapped text replaces the measurement string left in the TextMesh.
        textMesh.text = breakedText.ToString();
        if (onBreakFinish != null)
        {
            onBreakFinish();
        }
    }

    /// <summary>
    /// Wraps one character at a time, so it suits text without spaces; it re-measures the space
    /// width and uses only the x scale.
    /// </summary>
    void AutoBreakForJp()
    {
        var point = transform.InverseTransformPoint(new Vector3(1, 0, 0)) - transform.InverseTransformPoint(new Vector3(0, 0, 0));
        var xScale = (float)(point.x);

        var sb = new StringBuilder();
        // AutoBreak restored the text just before this call, so this reads the original string
        // with non-breaking spaces already replaced.
        origineText = textMesh.text;

        //半角スペースの幅を計測
        textMesh.text = "1 1";
        var width = textMesh.GetComponent<Renderer>().bounds.size.x * xScale;
        textMesh.text = "1";
        width -= textMesh.GetComponent<Renderer>().bounds.size.x * xScale * 2;

        var nowWidth = 0.0f;

        for (int i = 0; i < origineText.Length; ++i)
        {
            var text = origineText.Substring(i, 1); ;

            textMesh.text = text;

            float w;
            // A lone space takes the measured space width instead of its own renderer bounds.
            if (text == " ")
            {
                w = width;
            }
            else
            {
                w = textMesh.GetComponent<Renderer>().bounds.size.x * xScale;
            }

            if (text == "\n") nowWidth = 0.0f;
            else nowWidth += w;
            // 禁則文字
            if (nowWidth > widthInLocal && w != 0 && Array.IndexOf(nonBreakString, text) < 0)
            {
                // w != 0 keeps zero-width characters from starting a line; the overflowing
                // character opens the new line, so its width seeds nowWidth.
                sb.Append("\n");
                nowWidth = w;
            }
            sb.Append(text);
        }

        textMesh.text = sb.ToString();

        if (onBreakFinish != null)
        {
            onBreakFinish();
        }
    }

    void OnClick()
    {
        // rectList exists only after AutoBreak has run with needDic set.
        if (!needDic) return;

        var mousePos = (Vector2)Input.mousePosition;
        // Converts the mouse position through the main camera into world space, the space of the
        // stored rectangles; only x and y are compared.
        var worldPos = (Vector2)Camera.main.ScreenToWorldPoint(mousePos);

        // The first rectangle containing the point wins, and its word, the rectangle and this
        // TextMesh go to the opened confirm.
        foreach (var key in rectList.Keys)
        {
            if (key.Contains(worldPos))
            {
                var confirmWordInfo = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmStoryWordInfo", false);
                confirmWordInfo.GetComponent<ConfirmStoryWordInfoController>().Show(rectList[key], key, textMesh);
                break;
            }
        }

    }

}
