/*
 * Shows grammar items one page at a time. Show loads the ids matching the filters and sort and
 * sets up page navigation. UpdateView gives each record its absolute index into the list, and
 * OnReturn jumps to the page holding the index a record hands back.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PreparationGrammerGroupController : MonoBehaviour
{
		public IxdaLixPart[] typeRecordArray;

		public SimplePageNavi navi;

		private int nowPage;

		private List<int> list;

		public void UpdateView()
		{
				for (int i = 0; i < this.typeRecordArray.Length; i++) {
						// Absolute index: with 10 records, record 0 on page 3 shows item 20.
						int num = i + (this.nowPage - 1) * this.typeRecordArray.Length;
						if (num < this.list.Count) {
								this.typeRecordArray[i].part.GetComponent<PartSegmentRecordController>().Show(EnumCategory.Grammer, num, this.list, new Action<int>(this.OnReturn));
								this.typeRecordArray[i].part.SetActive(true);
						} else {
								this.typeRecordArray[i].part.SetActive(false);
						}
				}
		}

		public void Show(int levelSetting, int typeSetting, EnumMark markSetting, EnumSortType sortType, EnumSort enumSort)
		{
				this.list = SegmentStateDao.GetInst().Get(EnumCategory.Grammer, levelSetting, typeSetting, markSetting, sortType, enumSort);
				this.nowPage = 1;
				base.gameObject.SetActive(true);
				// The page count rounds up, so 25 items on 10 records give 24 / 10 + 1 = 3 pages.
				this.navi.Init(1, (this.list.Count - 1) / this.typeRecordArray.Length + 1, delegate(int page) {
						this.nowPage = page;
						this.UpdateView();
				});
				this.UpdateView();
		}

		public void OnReturn(int index)
		{
				// With 10 records, a returned index of 13 lands on page 2.
				this.nowPage = index / this.typeRecordArray.Length + 1;
				this.navi.UpdateNowPage(this.nowPage);
				this.UpdateView();
		}
}
