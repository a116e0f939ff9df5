/*
 * Reveals a TextMesh's text one character at a time. StartType captures the current text as the
 * source, clears the mesh and shows the renderer, and Update then grows the visible prefix from
 * elapsed time until ShowAllText prints everything. ShowAllText then either schedules a restart
 * through Loop after loopIntervalSec or calls onFinish, never both. StopType only pauses the
 * reveal, and StartType begins again from zero.
 */
using System.Collections;
using UnityEngine;

[RequireComponent(typeof(TextMesh))]
public class EasyTextMeshTypeWritter : MonoBehaviour
{
    //! @brief 文字が流れ終わった時の動作を無限ループにするかどうかを設定する。
    public bool autoLoop;

    //! @brief 現在文字を流しているかどうかを判断するフラグ
    bool onTyping;
    //! @brief 文字列の長さ
    int textLength;
    //! @brief 現在の文字がどこまで表示されているかを保持する変数
    int nowLength;
    //! @brief タイプライターを実施するinstance
    TextMesh textMesh;
    //! @brief 表示前の文字
    string originalText;
    //! @brief 流れ終わるまでにかかっている時間
    float timeFromStart;

    //! @brief 表示処理終了後からループを開始するまでの時間間隔。初期値1.0f
    public float loopIntervalSec = 1.0f;

    //! @brief 次の文字が表示されるまでの時間間隔。初期値0.05f
    public float speedSec = 0.05f;

    //! @brief インスタンス生成時に自動でタイプライターを実施するかどうかのフラグ
    public bool autoStart = true;

    //! @brief この変数がtrueの場合、StartType時に即座に全文を表示する
    public bool autoFinish = false;

    //! @brief 表示終了時に実行される処理
    public DelegateList.OnFinish onFinish;

    /// <summary>
    /// Starts true so the first StartType skips the restore check, which would otherwise call
    /// Substring on a null originalText.
    /// </summary>
    bool isTypeFinished = true;

    /// <summary>
    /// インスタンス変数textMeshの取得
    /// TextMeshコンポーネントは非表示に
    /// </summary>
    void Awake()
    {
        textMesh = GetComponent<TextMesh>();
        // Kept hidden until StartType so the full text is not visible before typing begins.
        textMesh.GetComponent<Renderer>().enabled = false;
    }

    /// <summary>
    /// 起動時に設定が入っていればタイプライターをスタートさせる
    /// </summary>
    void Start()
    {
        if (autoStart)
        {
            StartType();
        }
    }

    public bool IsTypeFinished()
    {
        return isTypeFinished;
    }

    public void StopType()
    {
        onTyping = false;
    }

    public void StartType()
    {
        // If an earlier run was interrupted and the mesh still shows its partial prefix, the full
        // text is put back first so the restart captures the whole string, not the fragment.
        if (!isTypeFinished && textMesh.text == originalText.Substring(0, nowLength))
        {
            textMesh.text = originalText;
        }
        originalText = textMesh.text;
        textLength = originalText.Length;

        textMesh.text = string.Empty;

        textMesh.GetComponent<Renderer>().enabled = true;

        onTyping = true;
        timeFromStart = 0.0f;
        nowLength = 0;
        isTypeFinished = false;

        if (autoFinish)
        {
            ShowAllText();
        }
    }

    void Update()
    {
        if (onTyping)
        {
            timeFromStart += Time.deltaTime;

            // Characters due so far, truncated: with speedSec 0.05 and 0.23 s elapsed, 4
            // characters show.
            var currentLength = (int)(timeFromStart / speedSec);

            //現在のtimeFromStartから計算した文字数が最大文字長を超えていいたら
            if (currentLength >= textLength)
            {
                ShowAllText();
            }
            else if (currentLength > nowLength)
            {
                // The mesh is rewritten only when the count grows, so frames without a new
                // character change nothing.
                nowLength = currentLength;
                textMesh.text = originalText.Substring(0, currentLength);
            }
        }
    }

    /// <summary>
    /// 即座に文章をすべて表示させる
    /// </summary>
    public void ShowAll()
    {
        ShowAllText();
    }

    void ShowAllText()
    {
        textMesh.text = originalText;
        nowLength = textLength;
        onTyping = false;
        isTypeFinished = true;

        // While looping, onFinish is never called.
        if (autoLoop)
        {
            StartCoroutine(Loop());
        }
        else
        {
            if (onFinish != null)
            {
                onFinish();
            }
        }
    }

    //! @brief ループ処理を行う
    //! @details 表示終了後に、loopIntervalSec待ってから再度タイプライターを実行させる。
    IEnumerator Loop()
    {
        yield return new WaitForSeconds(loopIntervalSec);
        StartType();
    }

}
