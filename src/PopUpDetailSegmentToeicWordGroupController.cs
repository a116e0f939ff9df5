/*
 * POPUP 熟語詳細
 */

using UnityEngine;

/// <summary>
/// Idiom section of the detail pop-up: shows the item and reads its answer aloud when speech is
/// enabled.
/// </summary>
public class PopUpDetailSegmentToeicWordGroupController : MonoBehaviour
{
    private ToeicWord segment;
    public TextMesh titleText;
    public TextMesh japaneseText;
    public TextMesh pronunciationText;

    public void Show(ISegment segment)
    {
        this.gameObject.SetActive(true);
        this.segment = (ToeicWord)segment;
        this.titleText.text = segment.GetTitle();
        this.japaneseText.text = segment.GetExplanation();
        this.pronunciationText.text = this.segment.pronunciation;
        // Character size is set to 12 each time, whatever size the prefab had.
        this.japaneseText.characterSize = 12f;

        // The flag defaults to true, so speech plays until the setting is turned off.
        if (GameFlagDao.GetInst().GetFlag("CurrentToggleTts", true))
        {
            TTSManager.StopSpeach();
            SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.answer);
        }
    }

    public void DictionaryButton()
    {
        StudyLogic.OpenDictionary(this.segment.answer, this.gameObject);
        // Opening the dictionary also turns off auto-repeat on the parent detail pop-up.
        this.transform.GetComponentInParent<PopUpDetailSegmentController>().RepeatReset();
    }
}
