/*
 * POPUP 単語詳細
 */

using UnityEngine;

/// <summary>
/// Word section of the detail pop-up: shows title, meaning and pronunciation, and reads the answer
/// aloud.
/// </summary>
public class PopUpDetailSegmentWordGroupController : MonoBehaviour
{
    private WordTest segment;

    public TextMesh titleText;
    public TextMesh japaneseText;
    public TextMesh pronunciationText;


    public void Show(ISegment segment)
    {
        this.gameObject.SetActive(true);
        // Any item that is not a WordTest makes this cast throw.
        this.segment = (WordTest)segment;
        this.titleText.text = segment.GetTitle();
        this.japaneseText.text = segment.GetExplanation();
        this.pronunciationText.text = this.segment.answerPronunciation;
        // Stops current speech first, so a quick Back or Next does not overlap readings.
        if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
        {
            TTSManager.StopSpeach();
            SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.answer);
        }
    }

    public void DictionaryButton()
    {
        // Uses the answer field, not the title, as the dictionary query, then resets the parent's
        // auto-repeat.
        StudyLogic.OpenDictionary(this.segment.answer, this.gameObject);
        this.transform.GetComponentInParent<PopUpDetailSegmentController>().RepeatReset();
    }
}
