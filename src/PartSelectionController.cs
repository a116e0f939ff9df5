/*
 * Drives one answer choice in a quiz: a number sprite, the choice text, an optional sound button
 * and a circle or miss result mark, with an optional Japanese translation shown under it. A tap
 * reports this choice's number to the owning ISelectable through SelectSelection. The WithJp
 * methods move the text up and fade the translation in; Hide clears the texts and moves the text
 * back.
 */
using System;
using UnityEngine;
using System.Collections;

/// <summary>
/// 選択肢コントローラ
/// </summary>
public class PartSelectionController : IxdaLixPartableBehaviour<ISelectable>
{
    public SpriteRenderer noView;
    public TextMesh textView;
    public SpriteRenderer resultView;

    private int no;
    private string englishText;
    private string sound;

    public GameObject selectionSound;
    public TextMesh jpTextView;
    public SpriteRenderer backGround;

    public void EnableClick()
    {
        this.backGround.GetComponent<BoxCollider>().enabled = true;
    }

    public void DisableClick()
    {
        this.backGround.GetComponent<BoxCollider>().enabled = false;
    }

    public void ChangeColor(Color color)
    {
        // The color is applied one frame later through a coroutine, so this object must be active
        // when the call is made.
        StartCoroutine(this.ChangeColorAfterOneFrame(color));
    }

    private IEnumerator ChangeColorAfterOneFrame(Color color)
    {
        yield return null;

        this.backGround.color = color;
    }

    /// <summary>
    /// 普通に見せる
    /// </summary>
    /// <param name="no"></param>
    /// <param name="text"></param>
    /// <param name="sound"></param>
    public void Show(int no, string text, string sound, bool needKeepResult = false)
    {
        this.sound = sound;
        this.no = no;

        // The number sprite is looked up by the number as a string, for example no 3 gives the key
        // "3".
        this.noView.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer(EnumSpriteType.SelectionNo, no + string.Empty);
        // Passing needKeepResult true keeps the current circle or miss mark and the number
        // sprite's visibility as they are.
        if (!needKeepResult)
        {
            this.resultView.sprite = null;
            this.noView.gameObject.SetActive(true);
        }

		// Non-breaking spaces are turned into ordinary spaces before the text is shown.
		this.textView.text = text.Replace('\u00A0', ' ');

        // The sound button appears only when a sound text is given.
        if (sound != null)
        {
            this.selectionSound.SetActive(true);
        }
        else
        {
            this.selectionSound.SetActive(false);
        }
    }

    public void ShowWithAnim(int no, string text, string sound, bool needScaleAnim = false)
    {
        if (needScaleAnim)
        {
            // The scale-in tween runs over 0.3 seconds, and Show fills in the content at once
            // without waiting for it.
            TweenFacade.ScaleXYTo(this.gameObject, 0.3f, 1, 1, null);
        }
        this.Show(no, text, sound);
    }

    /// <summary>
    /// クリック無効のまま消えるからクリック有効に戻す必要がある。
    /// </summary>
    public void Hide()
    {
        this.resultView.sprite = null;
        this.textView.text = string.Empty;

        // 〇×のY位置を真ん中に戻す
        if (this.jpTextView != null)
        {
            // Local Y 45 puts the text back where it is expected to start, undoing the upward move
            // of 20 made by ShowCorrectWithJp and ShowWrongWithJp.
            this.textView.transform.SetLocalPositionY(45);
            this.jpTextView.text = string.Empty;
            IxdaLixUtil.FadeZelo(this.jpTextView.gameObject);
        }
    }

    public IEnumerator HideWithAnim(bool needScaleAnim = false)
    {
        if (needScaleAnim)
        {
            TweenFacade.ScaleXYTo(this.gameObject, 0.3f, 1, 0, null);
        }

        // The wait matches the 0.3-second scale-out, so the content is cleared only after the
        // choice has shrunk.
        yield return new WaitForSeconds(0.3f);

        Hide();
    }


    /// <summary>
    /// シーン独自の選択ボタンから呼び出される
    /// </summary>
    public void SelectionButton()
    {
        // The number sent to the owner is the one last passed to Show.
        owner.SelectSelection(no);
    }

    public void ShowCorrect(bool showSound = false)
    {
        this.selectionSound.SetActive(showSound);
        // With showSound true, the sound button takes the place of the number sprite.
        this.noView.gameObject.SetActive(!showSound);
        this.resultView.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer(EnumSpriteType.ResultMack, "Circle");
        this.resultView.gameObject.SetActive(true);
    }

    public void ShowWrong(bool showSound = false)
    {
        this.selectionSound.SetActive(showSound);
        this.noView.gameObject.SetActive(!showSound);
        this.resultView.sprite = SpriteFactoryFacade.Instance.GetSpriteFromContainer(EnumSpriteType.ResultMack, "Miss");
        this.resultView.gameObject.SetActive(true);
    }

    public void SelectionSound()
    {
        TTSManager.StopSpeach();  // ボタンから呼ばれているので、以前のは止めとく。
        // Reads out the sound text stored by Show.
        TTSManager.Instance.SendTextToSpeech(sound);
    }

    /// <summary>
    /// 正解時には日本語も見せる。テキストを変えて横幅を75pixにして真ん中にもってくる
    /// </summary>
    /// <param name="jpText"></param>
    public void ShowCorrectWithJp(string jpText)
    {
        this.ShowCorrect();

        // Text longer than 16 characters is cut to its first 15 plus "..", so 20 characters become
        // 17 on screen, while exactly 16 are shown in full.
        if (jpText.Length > 16)
        {
            this.jpTextView.text = jpText.Substring(0, 15) + "..";
        }
        else
        {
            this.jpTextView.text = jpText;
        }

        // 〇×下に日本語見せる
        TweenFacade.MoveXYBy(this.textView.gameObject, 0.2f, 0, 20, null);
        TweenFacade.FadeTo(this.jpTextView.gameObject, 0.5f, 1, null, null);
    }

    /// <summary>
    /// 不正解時には日本語も見せる。
    /// </summary>
    /// <param name="jpText"></param>
    public void ShowWrongWithJp(string jpText)
    {
        this.ShowWrong();
        // On a wrong answer the translation is shown in full, with no shortening.
        this.jpTextView.text = jpText;

        // 〇×下に日本語見せる
        TweenFacade.MoveXYBy(this.textView.gameObject, 0.2f, 0, 20, null);
        TweenFacade.FadeTo(this.jpTextView.gameObject, 0.5f, 1, null, null);
    }
}
