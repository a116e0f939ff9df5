/*
 * POPUP 発音ルール詳細
 */

using UnityEngine;

/// <summary>
/// Pronunciation section of the detail pop-up: shows the rule's fields and, when the item has a
/// link, a button that opens it in a web view.
/// </summary>
public class PopUpDetailSegmentPronunciationGroupController : MonoBehaviour
{
    private ISegment segment;
    public TextMesh titleText;
    public TextMesh pronunciationIndexText;
    public TextMesh pronunciationExplanationText;
    public TextMesh pronunciationTrickText;
    public TextMesh pronunciationTitleText;
    public GameObject pronunciationLink;

    public void Show(ISegment segment, bool isForReview)
    {
        this.gameObject.SetActive(true);
        this.titleText.text = segment.GetTitle();

        this.segment = segment;
        // Only PronunciationSegment items are accepted; any other type makes this cast throw.
        var s = (PronunciationSegment)segment;
        // Concatenating with "" renders bookRef as text.
        this.pronunciationIndexText.text = s.bookRef + "";
        this.pronunciationExplanationText.text = s.explanation;
        this.pronunciationTrickText.text = s.trick;
        this.pronunciationTitleText.text = s.title;
        this.pronunciationExplanationText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        this.pronunciationTrickText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        this.pronunciationTitleText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        // Both null and empty links hide the link button.
        if (string.IsNullOrEmpty(s.link))
        {
            this.pronunciationLink.SetActive(false);
        } else
        {
            this.pronunciationLink.SetActive(true);
        }
    }

    public void LinkBack()
    {
        // A cast of null stays null, so the check below skips opening the web view when Show has
        // not run.
        var segment = (PronunciationSegment)this.segment;
        if (segment != null)
        {
            // Mutes BGM only if it was playing. When the web view closes, the callback unmutes it
            // and disables the web view, but only in the case where this call did the muting.
            bool needRecover = false;
            if (!SingletonMonoBehaviour<EasySoundManager>.Instance.IsMuteBGM())
            {
                SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(true);
                needRecover = true;
            }
            SingletonMonoBehaviour<WebViewManager>.Instance.Show(segment.link, this.gameObject, () =>
            {
                if (needRecover)
                {
                    SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(false);
                    SingletonMonoBehaviour<WebViewManager>.Instance.Disable();
                }
            });
        }
    }
}
