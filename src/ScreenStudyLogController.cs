/*
 * Runs the study log screen. Four selectors pick the category, level, type and mark, three sort
 * buttons pick a sort key and its direction, and a paged list shows the matching question ids.
 * Each selector hides the list, highlights itself and opens its group. The group's callback stores
 * the choice, clears selecting and calls UpdateView, which reloads the list and redraws.
 * SelectQuestion opens the detail popup over the current list, and the index it returns picks the
 * page.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using UnityEngine;

public class ScreenStudyLogController : MonoBehaviour, ILogQuestionSelectable
{
		public IxdaLixPart[] wordArray;

		public SimplePageNavi navi;

		public TextMesh sort1Text;

		public TextMesh sort2Text;

		public TextMesh sort3Text;

		public TextMesh select1Text;

		public TextMesh select2Text;

		public TextMesh select3Text;

		public TextMesh select4Text;

		private List<string> questionIdList;

		private int nowPage = 1;

		private EnumCategory categorySetting;

		private int levelSetting;

		private int typeSetting;

		private EnumMark markSetting;

		private EnumSort timeSort;

		private EnumSort wrongCountSort;

		private EnumSort correctCountSort;

		private EnumSortType sortType;

		public LogCategoryGroupController categoryGroup;

		public LogLevelGroupController levelGroup;

		public LogTypeGroupController typeGroup;

		public LogMarkGroupController markGroup;

		public GameObject wordRecordGroup;

		public GameObject sortGroup;

		public SpriteRenderer select1Back;

		public SpriteRenderer select2Back;

		public SpriteRenderer select3Back;

		public SpriteRenderer select4Back;

		/// <summary>
		/// True while a selector group is open; loading the list and drawing rows wait until a
		/// choice clears it.
		/// </summary>
		private bool selecting;

		private void Start()
		{
				this.levelSetting = 0;
				this.typeSetting = 0;
				this.markSetting = EnumMark.All;
				this.sortType = EnumSortType.TimeSort;
				this.timeSort = EnumSort.Desc;
				this.wrongCountSort = EnumSort.Desc;
				this.correctCountSort = EnumSort.Desc;
				this.categorySetting = EnumCategory.Word;
				// Start opens the category selector before any list is loaded. questionIdList
				// stays null until UpdateList runs, and the selecting flag keeps UpdatePage from
				// reading it.
				this.HideAll();
				this.Select1Back();
				this.UpdatePage();
		}

		public void CloseButton()
		{
				SingletonMonoBehaviour<ScreenManager>.Instance.Dismiss(base.gameObject, true);
				SingletonMonoBehaviour<ScreenManager>.Instance.ShowScreen("ScreenStudy", null, false);
		}

		private void UpdatePage()
		{
				// Only the active sort key shows its direction label: time in sort1Text, correct
				// count in sort2Text and wrong count in sort3Text; the others show a dash.
				switch (this.sortType) {
				case EnumSortType.TimeSort:
						this.sort1Text.text = MyConst.GetSortNameByType(this.sortType, this.timeSort);
						this.sort2Text.text = "-";
						this.sort3Text.text = "-";
						break;
				case EnumSortType.WrongCountSort:
						this.sort1Text.text = "-";
						this.sort2Text.text = "-";
						this.sort3Text.text = MyConst.GetSortNameByType(this.sortType, this.wrongCountSort);
						break;
				case EnumSortType.CorrectCountSort:
						this.sort1Text.text = "-";
						this.sort2Text.text = MyConst.GetSortNameByType(this.sortType, this.correctCountSort);
						this.sort3Text.text = "-";
						break;
				}
				string categoryName = StudyFactory.GetCategoryName(this.categorySetting);
				// Two category names are adjusted to fit the label: one is drawn at a smaller
				// size, and the other is replaced by a shorter name.
				if (categoryName == "ネイティブ発音") {
						categoryName = "<size=20>" + categoryName + "</size>";
				} else if (categoryName == "センター試験(改題)") {
						categoryName = "センター";
				}
				this.select1Text.text = categoryName;
				this.select2Text.text = StudyFactory.GetLevelName(this.categorySetting, this.levelSetting);
				this.select3Text.text = StudyFactory.GetTypeName(this.categorySetting, this.typeSetting);
				this.select4Text.text = MyConst.GetMarkName(this.markSetting);
				// Rows are drawn only once a selection has been made; while selecting, only the
				// labels update.
				if (!this.selecting) {
						this.sortGroup.SetActive(true);
						this.wordRecordGroup.SetActive(true);
						for (int i = 0; i < this.wordArray.Length; i++) {
								// Absolute index into questionIdList; with 8 rows, row 0 on page 2
								// is index 8.
								int num = i + (this.nowPage - 1) * this.wordArray.Length;
								if (num < this.questionIdList.Count) {
										this.wordArray [i].part.GetComponent<PartLogSelectRecordController>().Show(num, this.questionIdList [num]);
										this.wordArray [i].part.SetActive(true);
								} else {
										this.wordArray [i].part.SetActive(false);
								}
						}
						this.navi.UpdateNowPage(this.nowPage);

						// Clears the highlight that the select handlers set.
						this.select1Back.color = Color.white;
						this.select2Back.color = Color.white;
						this.select3Back.color = Color.white;
						this.select4Back.color = Color.white;
				}
		}

		public void SelectQuestion(int indexNo)
		{
				// The popup receives the whole id list so it can page beyond this screen's current
				// page.
				SingletonMonoBehaviour<PopUpManager>.Instance.ShowPopUpWithoutAnim("PopUpQuestionDetail", 1).GetComponent<PopUpQuestionDetailController>().Show(indexNo, this.questionIdList, new Action<int>(this.OnReturn));
		}

		public void OnReturn(int index)
		{
				// Shows the page holding the index the popup ended on, so index 13 with 8 rows
				// gives page 2; the list itself is not reloaded.
				this.nowPage = index / this.wordArray.Length + 1;
				this.UpdatePage();
		}

		/// <summary>
		/// A tap on a different sort key only switches to it and keeps that key's last direction,
		/// while a tap on the active key flips between Asc and Desc. Every tap returns to page 1
		/// and reloads. Sort2Back and Sort3Back do the same for correct and wrong counts.
		/// </summary>
		public void Sort1Back()
		{
				if (this.sortType == EnumSortType.TimeSort) {
						if (this.timeSort == EnumSort.Asc) {
								this.timeSort = EnumSort.Desc;
						} else if (this.timeSort == EnumSort.Desc) {
								this.timeSort = EnumSort.Asc;
						}
				} else {
						this.sortType = EnumSortType.TimeSort;
				}

				nowPage = 1;
				this.UpdateView();
		}

		public void Sort3Back()
		{
				if (this.sortType == EnumSortType.WrongCountSort) {
						if (this.wrongCountSort == EnumSort.Asc) {
								this.wrongCountSort = EnumSort.Desc;
						} else if (this.wrongCountSort == EnumSort.Desc) {
								this.wrongCountSort = EnumSort.Asc;
						}
				} else {
						this.sortType = EnumSortType.WrongCountSort;
				}
				nowPage = 1;
				this.UpdateView();
		}

		public void Sort2Back()
		{
				if (this.sortType == EnumSortType.CorrectCountSort) {
						if (this.correctCountSort == EnumSort.Asc) {
								this.correctCountSort = EnumSort.Desc;
						} else if (this.correctCountSort == EnumSort.Desc) {
								this.correctCountSort = EnumSort.Asc;
						}
				} else {
						this.sortType = EnumSortType.CorrectCountSort;
				}
				nowPage = 1;
				this.UpdateView();
		}

		private void UpdateView()
		{
				if (!this.selecting) {
						this.UpdateList();
				}
				this.UpdatePage();
		}

		private void UpdateList()
		{
				// Reloads the ids for the current filters and sort, then clamps nowPage to the new
				// page count. Five ids on 8 rows give (5 - 1) / 8 + 1 = 1 page, so page 3 becomes
				// 1, and an empty list still gives 1 page.
				this.questionIdList = QuestionStateDao.GetInst().GetList(this.categorySetting, this.levelSetting, this.typeSetting, this.markSetting, this.sortType, this.GetSort(this.sortType));
				int num = 1 + (this.questionIdList.Count - 1) / this.wordArray.Length;
				if (this.nowPage > num) {
						this.nowPage = num;
				}
				this.navi.Init(this.nowPage, num, delegate(int page) {
						this.nowPage = page;
						this.UpdatePage();
				});
		}

		private EnumSort GetSort(EnumSortType sortType)
		{
				switch (sortType) {
				case EnumSortType.TimeSort:
						return this.timeSort;

				case EnumSortType.WrongCountSort:
						return this.wrongCountSort;

				case EnumSortType.CorrectCountSort:
						return this.correctCountSort;
				}
				// Any value outside the three handled sort types falls back to Asc.
				return EnumSort.Asc;
		}

		public void Select1Back()
		{
				this.HideAll();
				// Highlights this selector until UpdatePage resets the colors after a choice.
				this.select1Back.color = new Color(1f, 0.7f, 0.5f);
				this.categoryGroup.Show(this.levelSetting, this.typeSetting, this.markSetting, delegate(EnumCategory category) {
						this.categorySetting = category;
						this.selecting = false;
						this.UpdateView();
				});
		}

		public void Select2Back()
		{
				this.HideAll();
				this.select2Back.color = new Color(1f, 0.7f, 0.5f);
				this.levelGroup.Show(this.categorySetting, this.typeSetting, this.markSetting, delegate(int level) {
						this.levelSetting = level;
						this.selecting = false;
						this.UpdateView();
				});
		}

		public void Select3Back()
		{
				this.HideAll();
				this.select3Back.color = new Color(1f, 0.7f, 0.5f);
				this.typeGroup.Show(this.categorySetting, this.levelSetting, this.markSetting, delegate(int typeId) {
						this.typeSetting = typeId;
						this.selecting = false;
						this.UpdateView();
				});
		}

		public void Select4Back()
		{
				this.HideAll();
				this.select4Back.color = new Color(1f, 0.7f, 0.5f);
				this.markGroup.Show(this.categorySetting, this.typeSetting, this.levelSetting, delegate(EnumMark mark) {
						this.markSetting = mark;
						this.selecting = false;
						this.UpdateView();
				});
		}

		private void HideAll()
		{
				// Set before anything is hidden, so any redraw before the next choice skips the
				// list.
				this.selecting = true;
				this.wordRecordGroup.SetActive(false);
				this.levelGroup.gameObject.SetActive(false);
				this.categoryGroup.gameObject.SetActive(false);
				this.typeGroup.gameObject.SetActive(false);
				this.markGroup.gameObject.SetActive(false);
				this.sortGroup.SetActive(false);

				this.select1Back.color = Color.white;
				this.select2Back.color = Color.white;
				this.select3Back.color = Color.white;
				this.select4Back.color = Color.white;
		}
}
