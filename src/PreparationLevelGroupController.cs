/*
 * Lists the levels of a category one page at a time, each with a filtered count and a total count.
 * A tap hands the level to the callback before the group hides itself. Show resets to page 1 and
 * sets up navigation, and each page change redraws through UpdateView with the same filters.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PreparationLevelGroupController : MonoBehaviour
{
		public IxdaLixPart[] levelRecordArray;

		public Action<EnumCategory> onSelectLevel;

		public SimplePageNavi navi;

		private int nowPage;

		public void UpdateView(EnumCategory category, int typeId, EnumMark mark, Action<int> onSelectLevel)
		{
				for (int i = 0; i < this.levelRecordArray.Length; i++) {
						// Levels run from 0 to the factory's maximum inclusive. With 4 records,
						// page 2 shows levels 4 to 7, and rows above the maximum are hidden.
						int level = i + (this.nowPage - 1) * this.levelRecordArray.Length;
						if (level > StudyFactory.CreateFactory(category).GetMaxLevel()) {
								this.levelRecordArray[i].gameObject.SetActive(false);
						} else {
								this.levelRecordArray[i].gameObject.SetActive(true);
								PartPreparationSelectRecordController component = this.levelRecordArray[i].part.GetComponent<PartPreparationSelectRecordController>();
								string title;
								// Only ToeicWord takes its level names from the factory; other
								// categories use MyConst's long type names.
								if (category == EnumCategory.ToeicWord) {
										title = StudyFactory.CreateFactory(category).GetLevelName(level);
								} else {
										title = MyConst.GetTypeLongName(level);
								}
								int count = SegmentStateDao.GetInst().GetCount(category, level, 0, EnumMark.All);
								int count2 = SegmentStateDao.GetInst().GetCount(category, level, typeId, mark);
								// level is declared per iteration, so each row's delegate reports
								// its own level.
								component.Show(title, count2, count, delegate {
										onSelectLevel(level);
										base.gameObject.SetActive(false);
								}, false);
						}
				}
		}

		public void Show(EnumCategory category, int typeId, EnumMark mark, Action<int> onSelectLevel)
		{
				this.nowPage = 1;
				base.gameObject.SetActive(true);
				// The page count is max level / 4 + 1, so a maximum of 9 gives 3 pages.
				this.navi.Init(1, StudyFactory.CreateFactory(category).GetMaxLevel() / 4 + 1, delegate(int page) {
						this.nowPage = page;
						this.UpdateView(category, typeId, mark, onSelectLevel);
				});
				this.UpdateView(category, typeId, mark, onSelectLevel);
		}
}
