/*
 * Shows a timed first-launch slideshow while assets download, then hands off to the first setup
 * confirm. Start launches the Progress coroutine, which waits until the slides move past the first
 * one, then polls LoadManager every frame for the percentage and sets finishDlFlag at 100. Update
 * draws the slide at pageState, auto-advances after displayTime seconds and, past the last slide,
 * either finishes or holds on the last slide until the download is done. OnFinishSlide runs its
 * hand-off once, guarded by completeFlag.
 */
using DG.Tweening;
using UnityEngine;

public class ScreenFirstSlideController : MonoBehaviour
{
    /// <summary>
    /// Seconds each slide stays up before Update advances it.
    /// </summary>
    private float displayTime = 6f;
    public TextMesh percentText;
    private float elapsedTime;
    public Sprite[] slides;
    public SpriteRenderer firstSlideView;
    public bool finishDlFlag;
    /// <summary>
    /// pageState is the slide index wanted and prev the one on screen; Update compares them to
    /// detect a page change.
    /// </summary>
    public int pageState;
    public int prev;
    /// <summary>
    /// Time.time when the current slide appeared; the auto-advance timer counts from it.
    /// </summary>
    public float st;
    /// <summary>
    /// Set by OnFinishSlide; stops Update and blocks a second finish.
    /// </summary>
    private bool completeFlag;
    public GameObject right;
    public GameObject left;

    private void Start()
    {
        StartCoroutine(Progress());
        prev = 0;
        pageState = 0;
        firstSlideView.sprite = slides[pageState];
        left.transform.DOScale(Vector3.one * 1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
        right.transform.DOScale(Vector3.one * 1.2f, 1f).SetLoops(-1, LoopType.Yoyo);
    }

    private void Update()
    {
        if (completeFlag)
        {
            return;
        }

        if (pageState < 0 || slides.Length <= pageState)
        {
            Debug.Log("ERROR: PageState is OUT OF RANGE !");
            return;
        }

        // A changed index plays the page sound, swaps the sprite and restarts the timer, so each
        // slide gets its own full displayTime.
        if (pageState != prev)
        {
            SingletonMonoBehaviour<SoundManagerFacede>.Instance.PlayEffect("SfxNextBackpage");
            firstSlideView.sprite = slides[pageState];
            prev = pageState;
            st = Time.time;
        }

        // With st at 10 and Time.time at 16.1, 6.1 exceeds 6 so pageState moves on; the next frame
        // sees the change and resets st.
        if (Time.time - st > displayTime)
        {
            pageState++;
        }

        // Past the last slide the index always steps back, so while the download is pending it
        // rises and falls every frame and the last slide stays up.
        if (pageState >= slides.Length)
        {
            if (finishDlFlag)
            {
                OnFinishSlide();
            }

            pageState--;
        }
    }

    private void Next()
    {
        if (pageState < slides.Length)
        {
            pageState++;
            if (pageState >= slides.Length && finishDlFlag)
            {
                OnFinishSlide();
            }
            else if (pageState >= slides.Length && !finishDlFlag)
            {
                pageState--;
            }
        }
    }

    private void Back()
    {
        if (0 < pageState)
        {
            pageState--;
        }
    }

    private System.Collections.IEnumerator Progress()
    {
        percentText.text = "ダウンロードの間に…";
        // Polling starts only once pageState leaves 0, so finishDlFlag cannot be set while the
        // first slide is showing.
        while (pageState == 0)
        {
            yield return null;
        }

        float percent = SingletonMonoBehaviour<LoadManager>.Instance.GetPersent();
        while (percent < 100.0f)
        {
            percent = SingletonMonoBehaviour<LoadManager>.Instance.GetPersent();
            percentText.text = string.Format("素材をダウンロード中... {0:f1}%", percent);
            yield return null;
        }

        percentText.text = "ダウンロードは完了しました。";
        finishDlFlag = true;
    }

    private void OnFinishSlide()
    {
        if (completeFlag)
        {
            return;
        }

        completeFlag = true;

        Debug.Log("On Finish Slide !");
        SingletonMonoBehaviour<LoadManager>.Instance.ClearZip();
        SingletonMonoBehaviour<EffectManager>.Instance.DismissLoading();
        SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_0_FinishSlide");

        IxdaLixUtil.SetBool("PRE_KEY_DONE_SLIDESHOW", true);

        SingletonMonoBehaviour<EffectManager>.Instance.AddFade(0.3f, delegate
        {
            SingletonMonoBehaviour<ScreenManager>.Instance.DismissAllScreen();
            // The install moment is stored as DateTime ticks in text form.
            IxdaLixPlayerPrefs.SetString("PRF_KEY_INSTALL_DAY", System.DateTime.Now.Ticks.ToString());
            SingletonMonoBehaviour<AnalyticsFacade>.Instance.Reach("0_Tutorial_0_Start");

            // The setup confirm opens only when no other confirm is currently shown.
            if (SingletonMonoBehaviour<ConfirmManager>.Instance.nowShownConfirm.Count == 0)
            {
                SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmFirstSetting", true);
            }
        });
    }
}
