/*
 * Plays an ending credits sequence. Show makes a cover opaque and starts ListAnim, which starts
 * the BGM, fades the cover out, then queries the Endroll table by id and starts one Anim coroutine
 * per row at fixed intervals. Every row reuses the same images and texts, so each Anim first
 * completes leftover tweens, resets positions and then slides and fades the row in and out. At the
 * end, or on ButtonSkip, the object is destroyed, time scale is reset and onFinish is called. Only
 * a full playthrough stores the PK_END flag that shows the skip button next time.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class EndrollController : MonoBehaviour
{
    public Image shape;
    /// <summary>
    /// Speed step 1 to 4, cycled by ButtonSpeedy.
    /// </summary>
    int speed = 1;

    public TypefaceAnimator text;

    bool fromRight = true;

    public Image chara;
    public Image explore;
    public TypefaceAnimator comment;
    Action onFinish;

    public Text speedyText;

    public GameObject skipButton;

    public GameObject speedyButton;

    public Image fade;

    public Transform snow;

    public void ButtonSpeedy()
    {
        // Cycles 1→2→3→4→1, each step setting the global Time.timeScale, which also shortens the
        // WaitForSeconds delays below.
        speed++;
        if (speed > 4)
        {
            speed = 1;
        }
        switch (speed)
        {
            case 1:
                speedyText.text = "早送り";
                Time.timeScale = 1.0f;
                break;
            case 2:
                speedyText.text = "1.5倍";
                Time.timeScale = 1.5f;
                break;
            case 3:
                speedyText.text = "2倍";
                Time.timeScale = 2.0f;
                break;
            case 4:
                speedyText.text = "2.5倍";
                Time.timeScale = 2.5f;
                break;
        }
    }

    public void ButtonSkip()
    {
        StopCoroutine(ListAnim());
        // Destroy takes effect at the end of the frame, so the following lines still run;
        // timeScale is global and must be set back to 1.
        Destroy(this.gameObject);
        Time.timeScale = 1.0f;
        onFinish();
        SingletonMonoBehaviour<EasySoundManager>.Instance.fadeTime = 0.5f;
    }

    //! @brief 外部から表示する関数
    public void Show(Action onFinish)
    {
        this.onFinish = onFinish;
        StartCoroutine(ListAnim());
        fade.DOFade(1.0f, 0);
    }

    public IEnumerator ListAnim()
    {
        speedyButton.SetActive(true);

        // The skip button appears only once a full playthrough has stored PK_END.
        if (IxdaLixUtil.GetBool("PK_END", false))
        {
            skipButton.SetActive(true);
        }
        else
        {
            skipButton.SetActive(false);
        }

        yield return new WaitForSeconds(1f);
        // Long fade for the BGM change; it is set back to 0.5 when the sequence ends or is
        // skipped.
        SingletonMonoBehaviour<EasySoundManager>.Instance.fadeTime = 6;
        SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayBGM("Explore");

        yield return new WaitForSeconds(1f);

        fade.DOFade(0f, 3);

        yield return new WaitForSeconds(2.0f);


        var list = SingletonMonoBehaviour<StorageManagerFacade>.Instance.QueryStaticDB<Endroll>("Select * from Endroll Order by id asc");
        foreach (var endroll in list)
        {
            // Row "23" gets endTime 5, stretching both its final hold and its fade-out from 0.5 s
            // to 2.5 s.
            if (endroll.id == "23")
            {
                StartCoroutine(Anim(endroll, 5));
            }
            else
            {
                StartCoroutine(Anim(endroll, 1));
            }
            // The next row starts after a fixed gap, not when this Anim ends: 3.3 s without a
            // comment, 7 s with one, matching Anim's 2.8 s and 6.8 s runs at endTime 1.
            if (endroll.comment == String.Empty)
            {
                yield return new WaitForSeconds(3.3f);
            }
            else
            {
                yield return new WaitForSeconds(7);
            }
        }
        yield return new WaitForSeconds(4);
        fade.DOFade(1f, 2);
        snow.DOScale(0, 2);
        yield return new WaitForSeconds(3);
        Destroy(this.gameObject);
        Time.timeScale = 1.0f;
        onFinish();

        IxdaLixUtil.SetBool("PK_END", true);
        SingletonMonoBehaviour<EasySoundManager>.Instance.fadeTime = 0.5f;

    }

    public IEnumerator Anim(Endroll endroll, float endTime)
    {
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Card, "Card" + endroll.cardId, (sprite) =>
         {
             chara.sprite = sprite;
         });

        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Explore, endroll.explore, (sprite) =>
         {
             explore.sprite = sprite;
             explore.SetNativeSize();
         });
        SingletonMonoBehaviour<SpriteFactoryFacade>.Instance.LoadSprite(EnumSpriteType.Shape, endroll.shape, (sprite) =>
         {
             shape.sprite = sprite;
         });

        comment.GetComponent<Text>().text = endroll.comment;
        text.GetComponent<Text>().text = endroll.text;
        comment.progress = 0;

        shape.DOFade(0f, 0);
        explore.DOFade(0f, 0);
        // DOKill(true) completes tweens still running from the previous row so they snap to their
        // end state before the resets here.
        comment.transform.DOKill(true);
        chara.transform.DOKill(true);
        chara.transform.DOScaleY(0f, 0f);
        shape.transform.parent.DOScale(0f, 0f);
        // fromRight picks the starting side; the positions are mirrored and the shape's parent
        // then slides 100 units toward the other side over 7 s.
        if (fromRight)
        {
            shape.transform.parent.SetLocalPositionX(-50);
            chara.transform.SetLocalPositionX(-203);
            text.transform.SetLocalPositionX(126);
        }
        else
        {
            shape.transform.parent.SetLocalPositionX(50);
            chara.transform.SetLocalPositionX(203);
            text.transform.SetLocalPositionX(-126);
        }
        text.transform.DOKill(true);
        text.progress = 0;
        text.transform.SetLocalScaleY(1f);
        comment.transform.SetLocalScaleY(1f);
        // Waits one frame so the instant resets apply before the new tweens start.
        yield return null;
        if (fromRight)
        {

            shape.transform.parent.DOLocalMoveX(50, 7f, false);

        }
        else
        {
            shape.transform.parent.DOLocalMoveX(-50, 7, false);
        }
        // The next row enters from the opposite side.
        fromRight = !fromRight;


        shape.DOFade(1f, 1.5f).SetEase(Ease.InQuad);
        shape.transform.parent.DOScale(1f, 0);

        explore.DOFade(1f, 1.5f).SetEase(Ease.InQuad);
        yield return new WaitForSeconds(0.8f);
        text.Play();
        chara.transform.DOScaleY(0.5f, 1).SetEase(Ease.OutBack);
        yield return new WaitForSeconds(1f);
        if (endroll.comment != String.Empty)
        {
            yield return new WaitForSeconds(1f);
            comment.Play();
            yield return new WaitForSeconds(3);
        }
        // Hold, then fade and collapse everything over 0.5 × endTime seconds.
        yield return new WaitForSeconds(0.5f * endTime);
        shape.DOFade(0f, 0.5f * endTime).SetEase(Ease.InQuad);
        explore.DOFade(0f, 0.5f * endTime).SetEase(Ease.InQuad);
        chara.transform.DOScaleY(0, 0.5f * endTime).SetEase(Ease.OutCirc);
        text.transform.DOScaleY(0f, 0.5f * endTime);
        comment.transform.DOScaleY(0, 0.5f * endTime);

        yield return new WaitForSeconds(0.5f);


    }

    void UpdateText(float value)
    {
        text.progress = value;
    }

}
