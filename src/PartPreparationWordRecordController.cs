/*
 * Shows one study item's title, its Japanese text for ToeicWord, and master and star marks read
 * from stored state. Show looks the item up by segmentIdList[index]. Back opens a detail popup
 * over the same list and index. MarkMaster flips the master flag and saves it.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PartPreparationWordRecordController : MonoBehaviour
{
		public TextMesh answerText;

		public TextMesh answerJpText;

		public SpriteRenderer master;

		public GameObject star;

		public Sprite masterOn;

		public Sprite masterOff;

		private ISegment segment;

		/// <summary>
		/// Null when no state is stored for this item; Back and MarkMaster then create a fresh one
		/// from GetFreshState before using it.
		/// </summary>
		private SegmentState segmentState;

		private Action<int> onReturned;

		private int index;

		private List<int> segmentIdList;

		private EnumCategory category;

		public void Show(EnumCategory category, int index, List<int> segmentIdList, Action<int> onReturned)
		{
				this.category = category;
				this.index = index;
				this.onReturned = onReturned;
				this.segmentIdList = segmentIdList;
				this.segment = StudyFactory.CreateFactory(category).GetSegment(segmentIdList[index]);
				this.segmentState = SegmentStateDao.GetInst().Get(category, segmentIdList[index]);
				this.answerText.text = this.segment.GetTitle();
				// For other categories the Japanese text mesh is left as it was.
				if (category == EnumCategory.ToeicWord) {
						this.answerJpText.text = this.segment.GetJp();
				}
				if (this.segmentState != null && this.segmentState.masterFlag == 1) {
						this.master.sprite = this.masterOn;
				} else {
						this.master.sprite = this.masterOff;
				}
				if (this.segmentState != null && this.segmentState.starFlag == 1) {
						this.star.SetActive(true);
				} else {
						this.star.SetActive(false);
				}
		}

		public void Back()
		{
				if (this.segmentState == null) {
						this.segmentState = SegmentStateDao.GetFreshState(this.category, this.segment.GetSegmentId());
				}
				// The popup receives the whole list, the current index and onReturned, so it can
				// page through neighbouring items and report back where it ended.
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpDetailSegment", 1).GetComponent<PopUpDetailSegmentController>().Show(this.category, this.index, this.segmentIdList, this.onReturned);
		}

		public void MarkMaster()
		{
				if (this.segmentState == null) {
						this.segmentState = SegmentStateDao.GetFreshState(this.category, this.segment.GetSegmentId());
				}
				if (this.segmentState.masterFlag == 1) {
						this.master.sprite = this.masterOff;
						this.segmentState.masterFlag = 0;
				} else {
						this.master.sprite = this.masterOn;
						this.segmentState.masterFlag = 1;
				}

				// Saved on every tap; a state made by GetFreshState goes to storage here as well.
				SegmentStateDao.GetInst().Put(this.segmentState);
		}
}
