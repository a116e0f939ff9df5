/*
 * PopUpDetailSegment
 */

using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System;

/// <summary>
/// Detail pop-up for one study item. It holds a list of item ids and a cursor into it, and steps
/// through them with BackButton and NextButton. Every move runs UpdateView, which shows the item
/// and saves its viewing state. It can also read titles aloud on a repeat timer.
/// </summary>
public class PopUpDetailSegmentController : MonoBehaviour
{
    /// <summary>
    /// Item shown at the cursor. UpdateView reloads it from the factory for the current category
    /// and id.
    /// </summary>
    private ISegment segment;
    private SegmentState segmentState;
    /// <summary>
    /// Given only by the list overload of Show. ReturnButton passes it the current index; when it
    /// is null, ReturnButton pops the pop-up stack instead.
    /// </summary>
    private Action<int> onReturn;
    /// <summary>
    /// Cursor into segmentIdList. BackButton and NextButton keep it between 0 and Count - 1 and
    /// call ReturnButton instead of moving past either end.
    /// </summary>
    private int index;
    private EnumCategory category;
    private Action onStart;
    /// <summary>
    /// The list overload of Show replaces this with the caller's list. The single-item overload
    /// clears it and adds one id, so index 0 is then both the first and the last item.
    /// </summary>
    private List<int> segmentIdList = new List<int>();

    public TextMesh chapterText;
    public TextMesh levelText;
    public TextMesh timeText;
    public TextMesh showCountText;
    public SpriteRenderer starToggle;
    public SpriteRenderer masterToggle;
    public Sprite On;
    public Sprite Off;
    public GameObject reviewStartButtonGroup;
    public GameObject naviGroup;
    public PopUpDetailSegmentWordGroupController wordGroup;
    public PopUpDetailSegmentGrammerGroupController grammerGroup;
    public PopUpDetailSegmentPronunciationGroupController pronunciationGroup;
    public PopUpDetailSegmentToeicWordGroupController toeicWordGroup;
    public GameObject closeButton;
    public GameObject notReviewGroup;
    public GameObject reportButton;
    public TextMesh categoryText;

    /// <summary>
    /// Repeat mode: 0 is off, and 1 to 3 is how many times Repeat reads each item. AutoButton
    /// cycles it and RepeatReset sets it back to 0.
    /// </summary>
    public int repeatSetting = 0;

    public void AutoButton()
    {
        // 自動再生処理
        StopAllCoroutines();
        // Cycles 0→1→2→3→0. Pressing at 3 turns auto-play off.
        repeatSetting++;
        if (repeatSetting > 3)
        {
            repeatSetting = 0;
        }
        // StopAllCoroutines above ends any running Repeat and this stops speech already under way,
        // so only one Repeat loop can be speaking after a press.
        TTSManager.StopSpeach();
        switch(repeatSetting)
        {
            case 0:
                RepeatReset();
                // Case 0 goes through RepeatReset, so the field and the label stay in step.
                GameObject.Find("AutoButton").GetComponentInChildren<TextMesh>().text = "Auto:Off";
                break;
            case 1:
                GameObject.Find("AutoButton").GetComponentInChildren<TextMesh>().text = "Repeat 1";
                StartCoroutine(Repeat());
                break;
            case 2:
                GameObject.Find("AutoButton").GetComponentInChildren<TextMesh>().text = "Repeat 2";
                StartCoroutine(Repeat());
                break;
            case 3:
                GameObject.Find("AutoButton").GetComponentInChildren<TextMesh>().text = "Repeat 3";
                StartCoroutine(Repeat());
                break;
        }
    }

    public void RepeatReset()
    {
        repeatSetting = 0;
        // GameObject.Find can return null, for example while the button is inactive, so the label
        // is only updated when it is found.
        var autoButton = GameObject.Find("AutoButton");
        if(autoButton != null)
        {
            autoButton.GetComponentInChildren<TextMesh>().text = "Auto:Off";
        }
    }

    /// <summary>
    /// Reads the current title once, then loops. Each pass reads the title (repeatSetting - 1) more
    /// times, advances one item and reads it, waiting 1.3 s after each utterance, so each item is
    /// read repeatSetting times. The loop ends when repeatSetting returns to 0, which RepeatReset does,
    /// including through NextButton → ReturnButton on the last item.
    /// </summary>
    private IEnumerator Repeat()
    {
        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.GetTitle());
        yield return new WaitForSeconds(1.3f);
        while (this.repeatSetting != 0)
        {
            for (int i = 0; i < this.repeatSetting -1; i++)
            {
                SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.GetTitle());
                yield return new WaitForSeconds(1.3f);
            }
            // The title is read from this.segment after NextButton, so the new item is spoken.
            this.NextButton();
            // NextButton on the last item calls ReturnButton, which sets repeatSetting to 0. In
            // that case nothing more is spoken and the while test ends the loop after the wait.
            if (this.repeatSetting != 0)
            {
                SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.GetTitle());
            }
            yield return new WaitForSeconds(1.3f);
        }
    }

    // Use this for initialization
    void Awake()
    {
        // The button groups start hidden; the Show overload used decides which one becomes
        // visible.
        this.reviewStartButtonGroup.SetActive(false);
        this.naviGroup.SetActive(false);
        this.closeButton.SetActive(false);
        this.RepeatReset();
    }

    public void CloseButton()
    {
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
        // Dismisses this pop-up first, then pops the pop-up stack.
        SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
        this.RepeatReset();
    }

    public void ReviewStartButton()
    {
        // Starting review dismisses the pop-up and runs the callback. It does not pop the stack.
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
        if (this.onStart != null)
        {
            this.onStart();
        }
    }
    
    /// <summary>
    /// List mode. It shows segmentIdList[index], and Back and Next browse the neighbours. index
    /// must lie within the list.
    /// </summary>
    public void Show(EnumCategory category, int index, List<int> segmentIdList, Action<int> onReturn)
    {
        //2.5.1.38 試験対策機能
        this.naviGroup.SetActive(true);
        this.category = category;
        this.index = index;
        this.segmentIdList = segmentIdList;
        this.onReturn = onReturn;
        this.segment = StudyFactory.CreateFactory(category).GetSegment(segmentIdList[index]);
 
        // When no state is stored yet, a fresh state for the item is used in its place.
        this.segmentState = SegmentStateDao.GetInst().Get(category, this.segmentIdList[index]);
        if (this.segmentState == null)
        {
            this.segmentState = SegmentStateDao.GetFreshState(category, segment.GetSegmentId());
        }
        // The not-review group (Know/Unknow) is shown only for Word and Grammer items.
        if (category == EnumCategory.Word || category == EnumCategory.Grammer)
        {
            this.notReviewGroup.SetActive(true);
        }
        else
        {
            this.notReviewGroup.SetActive(false);
        }
        this.UpdateView();
    }

    /// <summary>
    /// Single-item mode with the report button shown (hideReview false).
    /// </summary>
    public void Show(EnumCategory category, int segmentId, Action onStart)
    {
        Show(category, segmentId, onStart, false);
    }

    public void Show(EnumCategory category, int segmentId, Action onStart, bool hideReview)
    {
        // Single-item mode. With index 0 in a one-entry list, both Back and Next go straight to
        // ReturnButton.
        this.index = 0;
        this.segmentIdList.Clear();
        this.segmentIdList.Add(segmentId);
        this.category = category;
        this.onStart = onStart;

        // A null onStart means view-only, so only the close button appears; otherwise the review
        // start group is shown.
        if (this.onStart == null)
        {
            // 閉じるボタン表示
            this.closeButton.SetActive(true);
            this.notReviewGroup.SetActive(false);
        }
        else
        {
            // 再生ボタン表示
            this.reviewStartButtonGroup.SetActive(true);
            this.notReviewGroup.SetActive(false);
            this.transform.FindChild("TypeBack").GetComponent<BoxCollider>().enabled = true;
        }

        if (hideReview)
        {
            this.reportButton.SetActive(false);
        }
        this.UpdateView();
    }

    private void UpdateView()
    {
        // Reloads the item and its state for the current cursor, so callers only need to change
        // index first.
        this.segment = StudyFactory.CreateFactory(category).GetSegment(segmentIdList[index]);
        this.segmentState = SegmentStateDao.GetInst().Get(category, segmentIdList[index]);
        this.categoryText.text = StudyFactory.CreateFactory(category).GetCategoryName();
        this.wordGroup.gameObject.SetActive(false);
        this.grammerGroup.gameObject.SetActive(false);
        this.pronunciationGroup.gameObject.SetActive(false);
        // Each group Show activates its own group. wordGroup, grammerGroup and pronunciationGroup
        // are hidden just above, so of those three only the group matching the category stays
        // visible.
        switch(category)
        {
            case EnumCategory.Word:
                this.wordGroup.Show(segment);
                break;
            case EnumCategory.ToeicWord:
                this.toeicWordGroup.Show(segment);
                break;
            case EnumCategory.Grammer:
                this.grammerGroup.Show(this.segment);
                break;
            case EnumCategory.Pronunciation:
                // The second argument is true when the pop-up was opened with a review start
                // callback.
                if (this.onStart == null)
                {
                    this.pronunciationGroup.Show(segment, false);
                }
                else
                {
                    this.pronunciationGroup.Show(segment, true);
                }
                break;
        }
        if (segmentState == null)
        {
            this.segmentState = SegmentStateDao.GetFreshState(category, segment.GetSegmentId());
        }
        this.chapterText.text = StudyFactory.CreateFactory(category).GetTypeName(segment.typeId);
        this.levelText.text = StudyFactory.CreateFactory(category).GetLevelName(segment.levelId) + "";
        // The time and count shown are the values stored before this view; they are updated only
        // after the labels are set.
        this.timeText.text = MyConst.GetTimeName(segmentState.time);
        this.showCountText.text = this.segmentState.showCount + "";
        if (segmentState.starFlag == 1)
        {
            this.starToggle.sprite = On;
        }
        else
        {
            this.starToggle.sprite = Off;
        }
        if (segmentState.masterFlag == 1)
        {
            this.masterToggle.sprite = On;
        }
        else
        {
            this.masterToggle.sprite = Off;
        }
        // Counts this view and stamps it. A DateTime tick is 100 ns, so dividing by 1,000,000
        // stores tenths of a second, for example 10,000,000 ticks becomes 10.
        this.segmentState.showCount += 1;
        this.segmentState.time = DateTime.Now.Ticks / 1000000;
        // Saves on every UpdateView, so each Back or Next step counts as a new view of the item it
        // lands on.
        SegmentStateDao.GetInst().Put(this.segmentState);
    }

    /// <summary>
    /// Flips starFlag between 1 and 0, swaps the sprite to match, and saves through the storage
    /// facade.
    /// </summary>
    public void StarToggle()
    {
        if(segmentState.starFlag == 1)
        {
            starToggle.sprite = Off;
            segmentState.starFlag = 0;
        }
        else
        {
            starToggle.sprite = On;
            segmentState.starFlag = 1;
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(this.segmentState);
    }

    /// <summary>
    /// Same flip-and-save pattern as StarToggle, but for masterFlag.
    /// </summary>
    public void MasterToggle()
    {
        if(segmentState.masterFlag == 1)
        {
            masterToggle.sprite = Off;
            segmentState.masterFlag = 0;
        }
        else
        {
            masterToggle.sprite = On;
            segmentState.masterFlag = 1;
        }
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(this.segmentState);
    }

    public void BackButton()
    {
        // At the first item, Back closes the pop-up instead of wrapping round.
        if (this.index == 0)
        {
            this.ReturnButton();
        } else {
			index--;
			UpdateView();
		}
    }

    public void ReturnButton()
    {
        //2.5.1.38 試験対策機能
        SingletonMonoBehaviour<PopUpManager>.Instance.Dismiss(this.gameObject);
        if (this.onReturn != null)
        {
            // Gives the caller the cursor as it is now, so it can resume from the last item
            // viewed.
            this.onReturn(this.index);
        }
        else
        {
            SingletonMonoBehaviour<PopUpManager>.Instance.Pop();
        }
        this.RepeatReset();
    }

    public void NextButton()
    {
        // At the last item, Next closes the pop-up, which also happens when Know, Unknow or Repeat
        // reach the end.
        if (this.index == this.segmentIdList.Count - 1)
        {
            this.ReturnButton();
        } else {
			index++;
			UpdateView();
		}
    }

    public void ReportButton()
    {
        // needRecover records whether this call muted the BGM, so closing the web view unmutes
        // only what was muted here.
        bool needRecover = false;
        if (!SingletonMonoBehaviour<EasySoundManager>.Instance.IsMuteBGM())
        {
            SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(true);
            needRecover = true;
        }

        // The item title, segment id, app version code and OS are URI-escaped and appended as
        // query values of the report form address.
        SingletonMonoBehaviour<WebViewManager>.Instance.Show("https://forms.example/d/REPORT_FORM_ID/viewform?entry.994317421&entry.1754003484" + Uri.EscapeUriString("=" + this.segment.GetTitle() + "&entry.1967020171=" + this.segment.segmentId + "&entry.1597154619=" + "Ver" + EasyBundleInfoUtil.GetVersionCode() + "_" + IxdaLixUtil.GetOs()), this.gameObject, () =>
            {
                if (needRecover)
                {
                    SingletonMonoBehaviour<EasySoundManager>.Instance.MuteBgm(false);
                }
            });
        this.RepeatReset();
    }

    public void SelectionSound()
    {
        // Stops current speech before reading the title, so taps do not queue up.
        TTSManager.StopSpeach();
        SingletonMonoBehaviour<TTSManager>.Instance.SendTextToSpeech(this.segment.GetTitle());
        this.RepeatReset();
    }

    public void KnowButton()
    {
        // Marks the item as mastered and saves it before moving on. UnknowButton below does the
        // same with masterFlag 0.
        this.segmentState.masterFlag = 1;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(this.segmentState);
        this.NextButton();
        this.RepeatReset();

    }

    public void UnknowButton()
    {
        this.segmentState.masterFlag = 0;
        SingletonMonoBehaviour<StorageManagerFacade>.Instance.Put(this.segmentState);
        this.NextButton();
        this.RepeatReset();
    }

}
