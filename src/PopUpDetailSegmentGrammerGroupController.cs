/*
 * POPUP 文法詳細
 */

using UnityEngine;

/// <summary>
/// Grammar section of the detail pop-up: shows title and explanation, and a chapter button for the
/// item's type.
/// </summary>
public class PopUpDetailSegmentGrammerGroupController : MonoBehaviour
{
    private GrammerSegment segment;

    public TextMesh titleText;
    public TextMesh explanationText;
    public GameObject chapterBack;


    public void Show(ISegment segment)
    {
        this.gameObject.SetActive(true);
        // Throws InvalidCastException if the caller passes an item that is not a GrammerSegment.
        this.segment = (GrammerSegment)segment;
        this.titleText.text = segment.GetTitle();
        // Concatenating with "" turns a null explanation into an empty string.
        this.explanationText.text = segment.GetExplanation() + "";
        this.explanationText.GetComponent<EasyTextMeshAutoBreaker>().AutoBreak();
        // A typeId of 0 hides the chapter button; any other value shows it.
        if (this.segment.typeId != 0)
        {
            this.chapterBack.SetActive(true);
        }
        else
        {
            this.chapterBack.SetActive(false);
        }
    }
    public void ChapterBack()
    {
        var c = SingletonMonoBehaviour<ConfirmManager>.Instance.ShowConfirm("ConfirmDetailGrammerType");
        var controller = c.GetSafeComponent<ConfirmDetailGrammerTypeController>();
        // Opens the type confirmation for the item last passed to Show.
        controller.Show(segment.typeId);
    }
}
