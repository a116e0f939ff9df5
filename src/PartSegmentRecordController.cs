/*
 * Shows one segment row in a list: its title, plus a master checkbox read from the stored segment
 * state. Check toggles masterFlag between 0 and 1 and writes it back, and Back opens a detail
 * popup for the same list position. Show must run first, since both read the fields it sets.
 */
using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// ユニットが出題する、正解したパートを表現するモデル
/// </summary>
public class PartSegmentRecordController: MonoBehaviour {

	public TextMesh title;
	public SpriteRenderer masterCheckBox;
	public SpriteRenderer starBack;
	public Sprite masterOn;
	public Sprite masterOff;

	private ISegment segment;
	private SegmentState segmentState;
	private Action<int> onReturned;
	private int index;
	private List<int> segmentIdList;
	private EnumCategory category;

	public void Back() {
		// Fills in a fresh state when none has been stored.
		if(segmentState == null) {
			segmentState = SegmentStateDao.GetFreshState(category, segment.GetSegmentId());
		}
		SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment").GetComponent<PopUpDetailSegmentController>().Show(category, index, segmentIdList, onReturned);
	}

	/// <summary>
	/// パート表示を行う
	/// </summary>
	/// <param name="index">リストの位置</param>
	public void Show(EnumCategory category, int index, List<int> segmentIdList,  Action<int> onReturned) {
		this.category = category;
		this.index = index;
		this.onReturned = onReturned;
		this.segmentIdList = segmentIdList;

		segment = StudyFactory.CreateFactory(category).GetSegment(segmentIdList[index]);
		// segmentState may be null when nothing is stored for this segment; the box then shows as
		// off.
		segmentState = SegmentStateDao.GetInst().Get(category, segmentIdList[index]);

		title.text = StudyFactory.CreateFactory(category).GetSegmentTitle(segmentIdList[index]);
		if(segmentState != null) {
			if(segmentState.masterFlag == 1) {
				masterCheckBox.sprite = masterOn;
			} else {
				masterCheckBox.sprite = masterOff;
			}
		} else {
			masterCheckBox.sprite = masterOff;
		}
	}

	public void Check() {
		if(segmentState == null) {
			segmentState = SegmentStateDao.GetFreshState(category, segment.GetSegmentId());
		}
		// Any masterFlag other than 1 counts as off and is switched to 1.
		if(segmentState.masterFlag == 1) {
			masterCheckBox.sprite = masterOff;
			segmentState.masterFlag = 0;
		} else {
			masterCheckBox.sprite = masterOn;
			segmentState.masterFlag = 1;
		}
		// Put stores the toggled state, whether it was loaded or newly created.
		SegmentStateDao.GetInst().Put(segmentState);
	}


}
