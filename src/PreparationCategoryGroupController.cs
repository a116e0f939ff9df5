/*
 * Fills one row per category in StudyFactory's segment category list and hides rows beyond that
 * list's length. Each row shows the category name, the count matching the given level, type and
 * mark, and the count for level 0, type 0 and EnumMark.All as its total. Tapping a row hides this
 * group and passes the category to the callback.
 */
using System;
using System.Runtime.CompilerServices;
using UnityEngine;

public class PreparationCategoryGroupController : MonoBehaviour
{
		public IxdaLixPart[] recordArray;

		public void UpdateView(int level, int typeId, EnumMark mark, Action<EnumCategory> onSelectLevel)
		{
				EnumCategory[] categoryListForSegment = StudyFactory.GetCategoryListForSegment();
				for (int i = 0; i < this.recordArray.Length; i++) {
						if (i > categoryListForSegment.Length - 1) {
								this.recordArray[i].gameObject.SetActive(false);
						} else {
								this.recordArray[i].gameObject.SetActive(true);
								// Declared inside the loop so that each row's delegate captures
								// its own category and not the last one.
								EnumCategory category = categoryListForSegment[i];
								PartPreparationSelectRecordController component = this.recordArray[i].part.GetComponent<PartPreparationSelectRecordController>();
								string categoryName = StudyFactory.GetCategoryName(category);
								int count = SegmentStateDao.GetInst().GetCount(category, 0, 0, EnumMark.All);
								int count2 = SegmentStateDao.GetInst().GetCount(category, level, typeId, mark);
								component.Show(categoryName, count2, count, delegate {
										base.gameObject.SetActive(false);
										onSelectLevel(category);
								}, false);
						}
				}
		}

		public void Show(int levelId, int typeId, EnumMark mark, Action<EnumCategory> onSelectCategory)
		{
				base.gameObject.SetActive(true);
				this.UpdateView(levelId, typeId, mark, onSelectCategory);
		}
}
