/*
 * Pages the question categories into a fixed row of record slots, each showing answered against
 * total counts for the chosen level, type and mark. Show resets to page one and wires the page
 * navigator to redraw. Tapping a row reports the category to the callback and hides this group.
 */
using UnityEngine;

public class LogCategoryGroupController : MonoBehaviour {
	public IxdaLixPart[] recordArray;
	public SimplePageNavi navi;
	int nowPage;

	public void UpdateView(int level, int typeId, EnumMark mark, System.Action<EnumCategory> onSelectLevel){
		EnumCategory[] categories = StudyFactory.GetCategoryListForQuestion();

		for (int i=0;i<recordArray.Length;i++) {
			// Maps slot i on the current page to a category index; with 4 slots, page 2 slot 1
			// gives index 5, and slots past the list end are hidden.
			int j = i + (nowPage-1) * recordArray.Length;
			if(j > categories.Length - 1){
				recordArray[i].gameObject.SetActive(false);
				continue;
			}
			
			recordArray[i].gameObject.SetActive(true);
			EnumCategory category = categories[j];

			PartPreparationSelectRecordController controller = recordArray[i].part.GetComponent<PartPreparationSelectRecordController>();
            
			string name = StudyFactory.GetCategoryName(category);
			int answerdCount = QuestionStateDao.GetInst().GetAnsweredCount(category, level, typeId, mark);
			int goalCount = QuestionStateDao.GetInst().GetTotalCount(category, level, typeId, mark);

			controller.Show(name, answerdCount, goalCount, delegate(){
				onSelectLevel(category);
				gameObject.SetActive(false);
			}, true);
		}
	}

	public void Show(int levelId, int typeId, EnumMark mark, System.Action<EnumCategory> onSelectCategory){
		gameObject.SetActive(true);
		nowPage = 1;
		// Page count rounds up: 9 categories over 4 slots gives (9-1)/4+1 = 3 pages.
		navi.Init(1,(StudyFactory.GetCategoryListForQuestion().Length - 1) / recordArray.Length + 1, delegate(int page) {
			nowPage = page;
			UpdateView(levelId, typeId, mark, onSelectCategory);
		});
		UpdateView(levelId, typeId, mark, onSelectCategory);
	}
}
